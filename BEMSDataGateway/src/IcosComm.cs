/*
 * Keeps one TCP connection per user id to a monitoring server, sends fixed-size login, tag
 * registration and control packets over it, and caches the values that the server pushes back.
 * InitTagAddress first fills AddressData and AddressIndex from the TB_POINT table, and every tag
 * lookup afterwards depends on them. Connect stores a ClientData and starts RecvThread, which
 * reads length-prefixed frames, writes pushed values into the tag cache and raises iCosResponse
 * for login and alarm frames. ManagerConnection, started by InitThread, tries to reconnect and log
 * in again each client whose socket reports not connected. Connect, Disconnect, reDisconnect,
 * ManagerConnection and the frame handling in RecvThread all take the iCosCommObj lock.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Sockets;
using System.Net;
using System.Runtime.InteropServices;
using System.Data.OleDb;
using System.Data;
using System.Windows.Forms;
using System.IO;
using System.Threading;

namespace BEMSDataGateway
{
    public class IcosComm
    {
        /// <summary>
        /// Raised with the client's id, the frame's type and subtype, and the deserialized packet,
        /// or with null for type 4 frames whose subtype has no packet of its own.
        /// </summary>
        public delegate void iCosCallback(string userid, int nType, int nSubType, Object obj);      // receive message callback

        LogFileCreate LFC = new LogFileCreate();
        /// <summary>
        /// These packet fields are shared by the receive threads of all clients, and each
        /// Deserialize call overwrites them, so they are only touched inside the iCosCommObj lock
        /// in RecvThread.
        /// </summary>
        private iCosMonitorValue _valuePacket;
        private iCosMonitorText _textPacket;
        private iCosLogInResponse _loginPacket;
        private iCosMonitorValueArray _valueArrayPacket;
        private iCosMonitorTextArray _textArrayPacket;
        private iCosAlarmAckFromServer _alarmAckServerPacket;
        private iCosAlarmNotify _alarmNotifyPacket;
        private iCosAlarmAllAck _alarmAllAckPacket;

        private Thread ConnectionManageThread;          // 현재 연결상태를 모니터링하는 스레드

        /// <summary>
        /// Holds the receive thread most recently started by Connect, and each call overwrites it.
        /// thread_managerconnection does the same for threads started by ManagerConnection.
        /// </summary>
        private Thread thread_connect;
        private Thread thread_managerconnection;

        public event iCosCallback iCosResponse;         // 스레드에서 받은 메시지를 form1 으로 전송
        /// <summary>
        /// Maps a tag name to its address and its latest pushed state, analog, digital and text
        /// values. InitTagAddress fills it, and RecvThread updates the values.
        /// </summary>
        private Dictionary<string, iCosTag> AddressData = new Dictionary<string, iCosTag>();
        /// <summary>
        /// Maps a point number to its tag index. RecvThread maps the nPoint of pushed values back
        /// to tag names through it, so a point is matched by its number alone, whatever its channel
        /// or controller.
        /// </summary>
        private Dictionary<int, iCosTagIndex> AddressIndex = new Dictionary<int, iCosTagIndex>();
        /// <summary>
        /// Maps a user id to its connection. The same id is the dictionary key, the thread's icosId
        /// and the login name sent by IcosLogin.
        /// </summary>
        private Dictionary<string, ClientData> Clients = new Dictionary<string, ClientData>();
        private Object iCosCommObj = new Object();

        
        /// <summary>
        /// Each call starts another ManagerConnection loop on a background thread, so it is meant
        /// to be called once, after which dropped clients are retried every 10 seconds.
        /// </summary>
        public void InitThread()
        {
            try
            {
                ConnectionManageThread = new Thread(ManagerConnection);
                ConnectionManageThread.IsBackground = true;
                ConnectionManageThread.Start();

                LFC.Log("=============================");

                if (Form1.Enable_EnglishMode)
                {
                    LFC.Log("[IcosComm.cs] InitThread start");
                } else {
                    LFC.Log("[IcosComm.cs] InitThread 시작");
                }

            }
            catch (ThreadStartException)
            {
                if (Form1.Enable_EnglishMode)
                {
                    LFC.Log("[IcosComm.cs] InitThread down");
                } else {
                    LFC.Log("[IcosComm.cs] InitThread 다운" + Environment.NewLine);
                }
            }
        }

        /// <summary>
        /// nDbType 0 reads an Access file at dbPath through Jet OLE DB, and 1 reads SQL Server,
        /// with dbPath as the server and dbname as the catalog. Any other value reads nothing and
        /// returns false. It returns true when at least one row had a non-empty tag name. Any
        /// exception, such as a non-numeric column, returns false, but rows already added stay in
        /// both maps.
        /// </summary>
        public bool InitTagAddress(int nDbType,string dbPath,string dbname,string dbid,string dbpassword) // Tag Table Init
        {
            bool result = false;
            // Columns are read by position: 0 is channel, 1 controller, 2 point, 3 data type and 4
            // tag name, so the table's column order matters.
            string query = "SELECT * FROM TB_POINT";
            // Declared here so that the catch can close them.
            OleDbConnection oleConn = null;
            System.Data.SqlClient.SqlConnection dbConn = null;

            try
            {
                string szTag;
                int nCount;
                string szConn;

                if (nDbType == 0)
                {
                    szConn = "Provider=Microsoft.Jet.OLEDB.4.0;Data Source=" + dbPath;
                    DataSet dataSet = new DataSet();

                    oleConn = new OleDbConnection(szConn);
                    OleDbCommand oleCmd = new OleDbCommand(query, oleConn);
                    OleDbDataAdapter oleDA = new OleDbDataAdapter(oleCmd);
                    oleConn.Open();
                    oleDA.Fill(dataSet, "TB_POINT");
                    nCount = dataSet.Tables[0].Rows.Count;

                    // Example: rows (1,2,10,0,AHU1) and (1,3,10,1,AHU2) add both tags to
                    // AddressData, but only AHU1 goes into AddressIndex under point 10, so pushes
                    // for point 10 update AHU1 only.
                    for (int i = 0; i < nCount; i++)
                    {
                        iCosTag cTag = new iCosTag();
                        iCosTagIndex cIndex = new iCosTagIndex();
 
                        cTag.nChannel = Convert.ToInt32(dataSet.Tables[0].Rows[i][0]);
                        cTag.nController = Convert.ToInt32(dataSet.Tables[0].Rows[i][1]);
                        cTag.nDataType = Convert.ToInt32(dataSet.Tables[0].Rows[i][3]);
                        cTag.nPoint = Convert.ToInt32(dataSet.Tables[0].Rows[i][2]);
                        // A new tag starts with state 0 and zero or empty values, and keeps them
                        // until a push for its point arrives.
                        cTag.nState = 0;
                        cTag.szText = "";
                        cTag.analog = 0.0;
                        cTag.digital = 0;
                        szTag = dataSet.Tables[0].Rows[i][4].ToString();
                        
                        cIndex.szTag = szTag;
                        cIndex.nChannel = Convert.ToInt32(dataSet.Tables[0].Rows[i][0]);
                        cIndex.nController = Convert.ToInt32(dataSet.Tables[0].Rows[i][1]);
                        cIndex.nDataType = Convert.ToInt32(dataSet.Tables[0].Rows[i][3]);
                        cIndex.nPoint = Convert.ToInt32(dataSet.Tables[0].Rows[i][2]);
                        
                        // A tag name repeated in a later row keeps its first row's address. A row
                        // with an empty name still enters AddressIndex below, but GetKnownTag
                        // ignores it.
                        if (!string.IsNullOrEmpty(szTag))
                        {
                            if (!AddressData.ContainsKey(szTag)) AddressData.Add(szTag, cTag);
                            result = true;
                        }

                        if (!AddressIndex.ContainsKey(cTag.nPoint))
                        {
                            AddressIndex.Add(cIndex.nPoint, cIndex);
                        }
                    }


                    dataSet.Dispose();
                    oleConn.Close();
                    oleConn.Dispose();
                    oleCmd.Dispose();
                    oleDA.Dispose();
                }
                else if(nDbType == 1)
                {
                    szConn = "Data Source = '" + dbPath + "'; Initial Catalog ='" + dbname + "';Persist Security Info=True; User ID = '" + dbid + "'; Password = '" + dbpassword + "'";
                    dbConn = new System.Data.SqlClient.SqlConnection();
                    System.Data.SqlClient.SqlCommand cmd = new System.Data.SqlClient.SqlCommand();

                    cmd.CommandText = query;
                    cmd.Connection = dbConn;

                    dbConn.ConnectionString = szConn;
                    dbConn.Open();
                    System.Data.SqlClient.SqlDataAdapter SqlDA = new System.Data.SqlClient.SqlDataAdapter(cmd);
                    DataSet dataSet = new DataSet();
                    // Fill without a table name puts the rows in Tables[0], which the loop below
                    // reads.
                    SqlDA.Fill(dataSet);

                    
                    nCount = dataSet.Tables[0].Rows.Count;

                    for (int i = 0; i < nCount; i++)
                    {
                        iCosTag cTag = new iCosTag();
                        iCosTagIndex cIndex = new iCosTagIndex();

                        cTag.nChannel = Convert.ToInt32(dataSet.Tables[0].Rows[i][0]);
                        cTag.nController = Convert.ToInt32(dataSet.Tables[0].Rows[i][1]);
                        cTag.nDataType = Convert.ToInt32(dataSet.Tables[0].Rows[i][3]);
                        cTag.nPoint = Convert.ToInt32(dataSet.Tables[0].Rows[i][2]);
                        cTag.nState = 0;
                        cTag.szText = "";
                        cTag.analog = 0.0;
                        cTag.digital = 0;
                        szTag = dataSet.Tables[0].Rows[i][4].ToString();

                        cIndex.szTag = szTag;
                        cIndex.nChannel = Convert.ToInt32(dataSet.Tables[0].Rows[i][0]);
                        cIndex.nController = Convert.ToInt32(dataSet.Tables[0].Rows[i][1]);
                        cIndex.nDataType = Convert.ToInt32(dataSet.Tables[0].Rows[i][3]);
                        cIndex.nPoint = Convert.ToInt32(dataSet.Tables[0].Rows[i][2]);

                        if (!string.IsNullOrEmpty(szTag))
                        {
                            if (!AddressData.ContainsKey(szTag)) AddressData.Add(szTag, cTag);
                            result = true;
                        }

                        if (!AddressIndex.ContainsKey(cTag.nPoint))
                        {
                            AddressIndex.Add(cIndex.nPoint, cIndex);
                        }
                    }

                    dbConn.Close();
                    dbConn.Dispose();
                    cmd.Dispose();
                    SqlDA.Dispose();
                    dataSet.Dispose();
                }
            }
            catch
            {
                if (oleConn != null) oleConn.Dispose();
                if (dbConn != null) dbConn.Dispose();
                result = false;
            }
            return result;
        }

        //  리시브 스레드
        public void RecvThread(Object target)
        {
            // target must be a ClientData. Its socket and stream are used for the whole life of
            // the thread, so after a reconnect swaps them, ManagerConnection starts a new
            // RecvThread instead of reusing this one.
            ClientData client = (ClientData)target;
            // szBuffer holds the whole frame with its length prefix, so its offsets match the
            // packet layouts, with the type at 4 and the subtype at 8. rBuffer receives only the
            // body after the prefix.
            byte[] szBuffer = new byte[8192];       // read buffer
            byte[] rBuffer = new byte[8192];           // 최대 메시지 사이즈 8192 설정 하지만 초과시 메시지 에러
            byte[] szLenBuffer = new byte[4];           // get message length
            int nDataLength = 0;
            int nPackType = 0;
            int nPackSubType = 0;

            // Ends when Connected turns false, the server closes, or a length read throws.
            while (client.clientSocket.Connected)
            {
                //  메시지 읽기
                try
                {
                    // A read of 0 bytes means the server closed the connection; closing
                    // the socket turns Connected false so that ManagerConnection reconnects.
                    // The length may arrive in pieces, like the body below.
                    int nLen = 0;
                    // The initial value only satisfies definite assignment, because the first pass
                    // of the loop always reads and overwrites n.
                    int n = 1;
                    while (nLen < 4 && (n = client.readStream.Read(szLenBuffer, nLen, 4 - nLen)) > 0) nLen += n;
                    if (n == 0)
                    {
                        client.clientSocket.Close();
                        break;
                    }
                }
                catch (Exception e)
                {
                    if (Form1.Enable_EnglishMode)
                    {
                        LFC.Log("[IcosComm.cs] client.readStream.Read fail : " + e + ", " + Environment.NewLine);
                    } else {
                        LFC.Log("[IcosComm.cs] client.readStream.Read 실패 : " + e + ", " + Environment.NewLine);
                    }

                    
                    // Leaving the loop ends this thread. ManagerConnection reconnects only once
                    // the socket reports not connected.
                    break;
                }

                // Parsing, cache updates and the callback run under the lock, so they do not
                // interleave with Connect, Disconnect or a reconnect. The wait for the next
                // frame stays outside it, or an idle connection would hold the lock.
                lock (iCosCommObj)
                {
                    try
                    {
                        // The prefix is read in machine byte order and counts itself, so a length
                        // of 40 means a 36-byte body.
                        nDataLength = BitConverter.ToInt32(szLenBuffer, 0);
                        // Lengths outside 1..8191 read no body, and the next pass reads the next
                        // four bytes as a length. For lengths 1 to 3 the count nDataLength - 4 is
                        // negative, so Array.Copy throws and the outer catch logs it.
                        if(nDataLength > 0 && nDataLength < 8192)
                        {
                            // A frame may arrive in several segments, so the body is read until
                            // it is whole.
                            for (int nRead = 0; nRead < nDataLength - 4; )
                            {
                                int n = client.readStream.Read(rBuffer, nRead, nDataLength - 4 - nRead);
                                // The IOException is logged by the catch below. The next length
                                // read then returns zero or throws, and the loop ends.
                                if (n == 0) throw new IOException("connection closed in a frame");
                                nRead += n;
                            }
                            // Example: a frame of length 40 copies 4 prefix bytes and 36 body
                            // bytes into szBuffer[0..39]. Bytes beyond that still hold data from
                            // earlier, longer frames.
                            Array.Copy(szLenBuffer, 0, szBuffer, 0, 4);       
                            Array.Copy(rBuffer, 0, szBuffer, 4, nDataLength - 4);

                            nPackType = BitConverter.ToInt32(szBuffer, 4);
                            nPackSubType = BitConverter.ToInt32(szBuffer, 8);
                        }
                        else
                        {
                            // continue skips the dispatch, so a rejected length never reprocesses
                            // the previous frame's type and subtype.
                            continue;
                        }

                        //패킷 타입에 맞게 데이터 파싱
                        if (nPackType == (int)iCosPacketType.PACKET_MONITORING)
                        {
                            // Subtype 4 carries a single point. Byte 20 chooses the layout: 0 to 5
                            // use the value layout, 6 the text layout, and any other byte drops
                            // the frame.
                            if (nPackSubType == 4) // 관제점 값 푸시
                            {
                                if (szBuffer[20] >= 0 && szBuffer[20] <= 5)
                                {
                                    // GetKnownTag returns null for a point missing from
                                    // AddressIndex or whose tag name is empty, and such pushes are
                                    // ignored.
                                    _valuePacket.Deserialize(szBuffer);
                                    string szTag = GetKnownTag(_valuePacket.nPoint);
                                    if (szTag != null)
                                    {
                                        AddressData[szTag].nState = _valuePacket.nState;
                                        AddressData[szTag].analog = _valuePacket.Values.analog;
                                        AddressData[szTag].digital = _valuePacket.Values.digital;
                                    }
                                }
                                else if (szBuffer[20] == 6)
                                {
                                    _textPacket.Deserialize(szBuffer);
                                    string szTag = GetKnownTag(_textPacket.nPoint);
                                    if (szTag != null)
                                    {
                                        AddressData[szTag].nState = _textPacket.nState;
                                        AddressData[szTag].szText = _textPacket.szTextValue;
                                    }
                                }

                            }
                            else if (nPackSubType == 22) // 관제점 값 푸시
                            {
                                
                                // Values is preallocated to 50 entries before Deserialize. The
                                // loop is bounded by both nPntCnt and Values.Length, so a count
                                // larger than the array cannot index past it.
                                _valueArrayPacket.Values = new PointValue[50];
                                _valueArrayPacket.Deserialize(szBuffer);
                                for (int i = 0; i < _valueArrayPacket.nPntCnt && _valueArrayPacket.Values != null && i < _valueArrayPacket.Values.Length; i++)
                                {
                                    string szTag = GetKnownTag(_valueArrayPacket.Values[i].nPoint);
                                    if (szTag == null) continue;
                                    AddressData[szTag].nState = _valueArrayPacket.Values[i].nState;
                                    AddressData[szTag].analog = _valueArrayPacket.Values[i].Values.analog;
                                    AddressData[szTag].digital = _valueArrayPacket.Values[i].Values.digital;
                                }
                            }
                            else if (nPackSubType == 23) // 관제점 값 푸시
                            {
                                // Text arrays are preallocated to 5 entries, with the same double
                                // bound on the loop as value arrays.
                                _textArrayPacket.Values = new PointText[5];
                                _textArrayPacket.Deserialize(szBuffer);
                                for (int i = 0; i < _textArrayPacket.nPntCnt && _textArrayPacket.Values != null && i < _textArrayPacket.Values.Length; i++)
                                {
                                    string szTag = GetKnownTag(_textArrayPacket.Values[i].nPoint);
                                    if (szTag == null) continue;
                                    AddressData[szTag].nState = _textArrayPacket.Values[i].nState;
                                    AddressData[szTag].szText = _textArrayPacket.Values[i].szTextValue;
                                }
                            }
                        }
                        else if (nPackType == (int)iCosPacketType.PACKET_LOGIN)
                        {
                            if (nPackSubType == 2) // Login 응답
                            {
                                // Login replies and the alarm frames below go to iCosResponse,
                                // while monitoring frames only update the cache and raise nothing.
                                _loginPacket.Deserialize(szBuffer);
                                // The handler runs on this receive thread inside the lock, so
                                // other receive threads and ManagerConnection wait while it runs.
                                iCosResponse(client.icosId, nPackType, nPackSubType, _loginPacket);
                            }
                        }
                        else if (nPackType == 4 && nPackSubType == 11) // 알람 발생 통보
                        {
                            _alarmNotifyPacket.Deserialize(szBuffer);
                            iCosResponse(client.icosId, nPackType, nPackSubType, _alarmNotifyPacket);

                        }
                        else if (nPackType == 4 && nPackSubType == 9) // 서버 알람 확인 통보
                        {
                            _alarmAckServerPacket.Deserialize(szBuffer);
                            iCosResponse(client.icosId, nPackType, nPackSubType, _alarmAckServerPacket);

                        }
                        else if (nPackType == 4 && nPackSubType == 16) // 전체 알람 확인 통보
                        {
                            _alarmAllAckPacket.Deserialize(szBuffer);
                            iCosResponse(client.icosId, nPackType, nPackSubType, _alarmAllAckPacket);
                        }
                        else if (nPackType == 4)
                        { 
                            // Type 4 frames with any other subtype are reported with a null
                            // packet, and frames of types not handled above are dropped without
                            // notice.
                            iCosResponse(client.icosId, nPackType, nPackSubType, null);
                        }
                    }
                    catch (Exception e)
                    {
                        // A frame that fails to parse is logged, and the loop goes on to read the
                        // next frame.
                        if (Form1.Enable_EnglishMode)
                        {
                            LFC.Log("[IcosComm.cs] Icos Communication failure : " + e + ", " + Environment.NewLine);
                        } else {
                            LFC.Log("[IcosComm.cs] Icos 통신실패 : " + e + ", " + Environment.NewLine);
                        }
                    }
                }
            }

            if (Form1.Enable_EnglishMode)
            {
                LFC.Log("[IcosComm.cs] Icos Terminate control point thread" + Environment.NewLine);
            } else {
                LFC.Log("[IcosComm.cs] Icos 관제점 쓰레드 종료" + Environment.NewLine);
            }
        }

        /// <summary>
        /// Never returns. Every 10 seconds it takes the lock and makes one attempt for each client
        /// whose socket is not connected. Socket.Connect blocks, so an unreachable server holds up
        /// other clients, Connect calls and frame handling for as long as the attempt lasts.
        /// </summary>
        public void ManagerConnection()
        {
            while(true)
            {
                Thread.Sleep(10000);
                lock (iCosCommObj)
                {
                    if (Clients.Count >= 1)
                    {
                        foreach (KeyValuePair<string, ClientData> client in Clients)
                        {
                            if (!client.Value.clientSocket.Connected)
                            {
                                string ipaddr = client.Value.ipAddress;
                                int nport = client.Value.nPort;
                                string id = client.Value.icosId;
                                string pwd = client.Value.icosPassword;

                                Socket szSocket = null;
                                IPEndPoint ep = new IPEndPoint(IPAddress.Parse(ipaddr), nport);

                                szSocket = new Socket(AddressFamily.InterNetwork, SocketType.Stream, ProtocolType.IP);
                                try
                                {
                                    szSocket.Connect(ep);
                                    NetworkStream szStream = new NetworkStream(szSocket);

                                    // Only fields of the stored ClientData change, not the
                                    // dictionary, so the foreach enumerator stays valid. The old
                                    // stream and socket are closed before they are replaced.
                                    Clients[id].readStream.Close();
                                    Clients[id].clientSocket.Close();
                                    Clients[id].clientSocket = szSocket;
                                    Clients[id].readStream = szStream;

                                    // The receive thread gets its own ClientData, which shares the
                                    // new socket and stream. RecvThread reads only the socket, the
                                    // stream and the id from it.
                                    ClientData aClient = new ClientData();
                                    aClient.clientSocket = szSocket;
                                    aClient.readStream = szStream;
                                    aClient.ipAddress = ipaddr;
                                    aClient.nPort = nport;
                                    aClient.icosId = id;
                                    aClient.icosPassword = pwd;

                                    thread_managerconnection = new Thread(RecvThread);
                                    thread_managerconnection.IsBackground = true;
                                    thread_managerconnection.Start(aClient);

                                    // IcosLogin looks up Clients[id], which now holds the new
                                    // socket, and sends the stored password again.
                                    IcosLogin(id, pwd);

                                    // The one-second pause happens for each reconnected client
                                    // while the lock is still held.
                                    Thread.Sleep(1000);

                                    if (Form1.Enable_EnglishMode)
                                    {
                                        LFC.Log("[IcosComm.cs] ManagerConnection reconnect succeeded" + Environment.NewLine);
                                    } else {
                                        LFC.Log("[IcosComm.cs] ManagerConnection 재접속 성공" + Environment.NewLine);
                                    }
                                }
                                catch
                                {
                                    // The old, disconnected socket stays in Clients, so the next
                                    // 10-second pass tries this client again.
                                    szSocket.Close();
                                    szSocket.Dispose();

                                    if (Form1.Enable_EnglishMode)
                                    {
                                        LFC.Log("[IcosComm.cs] ManagerConnection reconnect failed" + Environment.NewLine);
                                    } else {
                                        LFC.Log("[IcosComm.cs] ManagerConnection 재접속 실패" + Environment.NewLine);
                                    }
                                }
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Returns true only when a new id connects. An empty id, or one already in Clients,
        /// returns false without connecting, so an id must be removed with Disconnect before it can
        /// connect again. Connection failures are logged and return false, but an address that
        /// IPAddress.Parse rejects throws to the caller. No login is sent here, so IcosLogin must
        /// follow.
        /// </summary>
        public bool Connect(string icosAddr, int icosPort, string icosId, string icosPassword)      // 소켓 연결, stream open
        {
            bool bResult = false;

            lock (iCosCommObj)
            {
                Socket szSocket = null;
                IPEndPoint ep = new IPEndPoint(IPAddress.Parse(icosAddr), icosPort);

                szSocket = new Socket(AddressFamily.InterNetwork, SocketType.Stream, ProtocolType.IP);
                try
                {
                    if (!string.IsNullOrEmpty(icosId) && !Clients.ContainsKey(icosId))
                    {
                        szSocket.Connect(ep);
                        NetworkStream szStream = new NetworkStream(szSocket);

                        ClientData aClient = new ClientData();
                        aClient.clientSocket = szSocket;
                        aClient.readStream = szStream;
                        aClient.ipAddress = icosAddr;
                        aClient.nPort = icosPort;
                        aClient.icosId = icosId;
                        aClient.icosPassword = icosPassword;

                        // The entry is added under the lock and only after the socket has
                        // connected, so ManagerConnection never sees it half set up.
                        Clients.Add(icosId, aClient);

                        //  리시브 스레드 생성
                        thread_connect = new Thread(RecvThread);
                        thread_connect.IsBackground = true;
                        thread_connect.Start(aClient);

                        bResult = true;
                    }
                    else
                    {
                        szSocket.Close();
                        return bResult;
                    }
                }
                catch
                {
                    if (Form1.Enable_EnglishMode)
                    {
                        LFC.Log("[IcosComm.cs] Icos Connect Failed" + Environment.NewLine);
                    } else {
                        LFC.Log("[IcosComm.cs] Icos Connect 실패" + Environment.NewLine);
                    }

                    szSocket.Close();
                    szSocket.Dispose();

                    return bResult;
                }
            }

            return bResult;
        }

        /// <summary>
        /// Closing the socket makes the next read in that client's RecvThread fail, which ends the
        /// thread. Removing the entry stops ManagerConnection from reconnecting it. No logout is
        /// sent.
        /// </summary>
        public void Disconnect(string icosId)       // 소켓 연결 끊기
        {
            if (string.IsNullOrEmpty(icosId) || !Clients.ContainsKey(icosId)) return;

            lock (iCosCommObj)
            {
                Clients[icosId].clientSocket.Close();
                Clients.Remove(icosId);
            }
        }

        public void reDisconnect(string icosId)
        {
            if (string.IsNullOrEmpty(icosId) || !Clients.ContainsKey(icosId)) return;
            // The logout is written while the socket is still open, before the entry is closed and
            // removed.
            IcosLogout(icosId);

            lock (iCosCommObj)
            {
                Clients[icosId].clientSocket.Close();
                Clients.Remove(icosId);
            }
        }

        /// <summary>
        /// Needs a Clients entry from Connect, and sends nothing while that socket is not
        /// connected. The reply arrives later as a login subtype 2 frame through RecvThread and
        /// iCosResponse. The stored id and password are what ManagerConnection uses to log in
        /// again.
        /// </summary>
        public void IcosLogin(string userid, string password)       // 로그인 체크
        {
            if (string.IsNullOrEmpty(userid) || !Clients.ContainsKey(userid)) return;

            iCosLogInRequest sLogin;
            sLogin = new iCosLogInRequest();

            if (Clients[userid].clientSocket.Connected)       // 소켓 연결 상태 체크
            {
                // nLength is the marshalled size of the whole struct with its own length field,
                // which matches how RecvThread treats the prefix.
                sLogin.nLength = Marshal.SizeOf(sLogin);
                sLogin.nType = (int)iCosPacketType.PACKET_LOGIN;
                sLogin.nSubType = 1;
                sLogin.szId = userid;
                sLogin.szPassword = password;
                Clients[userid].icosId = userid;
                Clients[userid].icosPassword = password;

                // A temporary stream over the shared socket. NetworkStream(Socket) does not own
                // the socket, so closing the stream leaves the connection open for RecvThread.
                NetworkStream szStream = new NetworkStream(Clients[userid].clientSocket);

                szStream.Write(sLogin.Serialize(), 0, Marshal.SizeOf(sLogin));

                szStream.Close();
                szStream.Dispose();
            }
        }

        public void IcosLogout(string userid)       // 로그아웃 체크
        {
            if (string.IsNullOrEmpty(userid) || !Clients.ContainsKey(userid)) return;

            iCosLogInRequest sLogout;
            sLogout = new iCosLogInRequest();

            if (Clients[userid].clientSocket.Connected)
            {
                sLogout.nLength = Marshal.SizeOf(sLogout);
                sLogout.nType = (int)iCosPacketType.PACKET_LOGIN;
                // Logout reuses the login request layout, with subtype 3 and an empty password.
                sLogout.nSubType = 3;
                sLogout.szId = userid;
                sLogout.szPassword = "";

                NetworkStream szStream = new NetworkStream(Clients[userid].clientSocket);

                szStream.Write(sLogout.Serialize(), 0, Marshal.SizeOf(sLogout));

                szStream.Close();
                szStream.Dispose();
            }
        }

        /// <summary>
        /// Sends one subtype 2 packet for each known tag in the comma-separated list and skips
        /// unknown names. nCnt is only checked to be at least 1 and is never compared with the
        /// list. Returns 1 whenever the user exists, even if nothing was sent.
        /// </summary>
        public int IcosRegTag(string userid, int nCnt, string tags)      // Tag Register
        {
            if (string.IsNullOrEmpty(userid) || !Clients.ContainsKey(userid)) return 0;

            if (nCnt < 1) return 0;

            // Names are not trimmed, so "A, B" looks up " B" with its leading space.
            string[] strTags = tags.Split(',');
            foreach (string tag in strTags)
            {
                if (!AddressData.ContainsKey(tag))
                {
                    continue;
                }

                iCosMonitorRegTag sRegTag;
                sRegTag = new iCosMonitorRegTag();

                if (Clients[userid].clientSocket.Connected)
                {
                    sRegTag.nLength = Marshal.SizeOf(sRegTag);
                    sRegTag.nType = (int)iCosPacketType.PACKET_MONITORING;
                    sRegTag.nSubType = 2;
                    sRegTag.nChannel = AddressData[tag].nChannel;
                    sRegTag.nController = AddressData[tag].nController;
                    sRegTag.nDataType = AddressData[tag].nDataType;
                    sRegTag.nPoint = AddressData[tag].nPoint;

                    // RegTag keeps each name once, in order of first registration, and records
                    // only tags handled while the socket was connected. GetRegTags returns the
                    // list in that order.
                    if (!Clients[userid].RegTag.Contains(tag)) Clients[userid].RegTag.Add(tag);

                    NetworkStream szStream = new NetworkStream(Clients[userid].clientSocket);

                    szStream.Write(sRegTag.Serialize(), 0, Marshal.SizeOf(sRegTag));

                    szStream.Close();
                    szStream.Dispose();
                }
            }

            return 1;
        }

        /// <summary>
        /// Mirrors IcosRegTag with subtype 3 and removes each handled name from RegTag. It returns
        /// 1 whenever the user exists.
        /// </summary>
        public int IcosUnregTag(string userid, int nCnt, string tags)     // Tag Unregister
        {
            if (string.IsNullOrEmpty(userid) || !Clients.ContainsKey(userid)) return 0;

            if (nCnt < 1) return 0;

            string[] strTags = tags.Split(',');
            foreach (string tag in strTags)
            {
                if (!AddressData.ContainsKey(tag))
                {
                    continue;
                }

                iCosMonitorRegTag sRegTag;
                sRegTag = new iCosMonitorRegTag();

                if (Clients[userid].clientSocket.Connected)
                {
                    sRegTag.nLength = Marshal.SizeOf(sRegTag);
                    sRegTag.nType = (int)iCosPacketType.PACKET_MONITORING;
                    sRegTag.nSubType = 3;
                    sRegTag.nChannel = AddressData[tag].nChannel;
                    sRegTag.nController = AddressData[tag].nController;
                    sRegTag.nDataType = AddressData[tag].nDataType;
                    sRegTag.nPoint = AddressData[tag].nPoint;

                    if (Clients[userid].RegTag.Contains(tag)) Clients[userid].RegTag.Remove(tag);

                    NetworkStream szStream = new NetworkStream(Clients[userid].clientSocket);

                    szStream.Write(sRegTag.Serialize(), 0, Marshal.SizeOf(sRegTag));

                    szStream.Close();
                    szStream.Dispose();
                }
            }

            return 1;
        }

        /// <summary>
        /// Sends a subtype 5 packet with state 1 for a known tag. Data types below 2 send fvalue as
        /// analog, and other types send it as a digital byte with the fraction dropped, so 1.7
        /// sends 1. A missing user, tag or connection sends nothing and reports no error.
        /// </summary>
        public void IcosControlValue(string userid, string tag, float fvalue)       // Anolog & Digital control 
        {
            if (string.IsNullOrEmpty(userid) || !Clients.ContainsKey(userid)) return;

            if (!AddressData.ContainsKey(tag)) return;


            iCosMonitorValue sValData;
            sValData = new iCosMonitorValue();

            if (Clients[userid].clientSocket.Connected)
            {
                NetworkStream szStream = new NetworkStream(Clients[userid].clientSocket);
                sValData.nLength = Marshal.SizeOf(sValData);
                sValData.nType = (int)iCosPacketType.PACKET_MONITORING;
                sValData.nSubType = 5;
                sValData.nChannel = AddressData[tag].nChannel;
                sValData.nController = AddressData[tag].nController;
                sValData.nDataType = AddressData[tag].nDataType;
                sValData.nPoint = AddressData[tag].nPoint;
                sValData.nState = 1;
                sValData.nReserved1 = 0;
                sValData.nReserved2 = 0;
                if (sValData.nDataType < 2) sValData.Values.analog = fvalue;
                else sValData.Values.digital = (byte)fvalue;

                szStream.Write(sValData.Serialize(), 0, Marshal.SizeOf(sValData));

                szStream.Close();
                szStream.Dispose();
            }
        }

        /// <summary>
        /// Uses the text layout with subtype 5 whatever the tag's data type, and as in
        /// IcosControlValue, a missing user, tag or connection sends nothing.
        /// </summary>
        public void IcosControlText(string userid, string tag, string txtvalue)     // Text control
        {
            if (string.IsNullOrEmpty(userid) || !Clients.ContainsKey(userid)) return;

            if (!AddressData.ContainsKey(tag)) return;

            iCosMonitorText sTxtData;
            sTxtData = new iCosMonitorText();

            if (Clients[userid].clientSocket.Connected)
            {
                NetworkStream szStream = new NetworkStream(Clients[userid].clientSocket);
                sTxtData.nLength = Marshal.SizeOf(sTxtData);
                sTxtData.nType = (int)iCosPacketType.PACKET_MONITORING;
                sTxtData.nSubType = 5;
                sTxtData.nChannel = AddressData[tag].nChannel;
                sTxtData.nController = AddressData[tag].nController;
                sTxtData.nDataType = AddressData[tag].nDataType;
                sTxtData.nPoint = AddressData[tag].nPoint;
                sTxtData.nState = 1;
                sTxtData.nReserved1 = 0;
                sTxtData.nReserved2 = 0;
                sTxtData.szTextValue = txtvalue;

                szStream.Write(sTxtData.Serialize(), 0, Marshal.SizeOf(sTxtData));

                szStream.Close();
                szStream.Dispose();
            }
        }

        /// <summary>
        /// Packs known tags into subtype 26 packets of up to 50. seen counts every name,
        /// including unknown ones. A packet is flushed at 50 entries or once cnt or seen reaches
        /// nCnt. With 120 known names and nCnt 120, it sends 50, 50, then 20. If nCnt is 3 and
        /// there are 5 names, the third name flushes, and each later name goes in its own packet.
        /// </summary>
        public void IcosRegTagArray(string userid, int nCnt, string tags)       // Tag Register array
        {
            if (string.IsNullOrEmpty(userid) || !Clients.ContainsKey(userid)) return;

            if (nCnt < 1) return;

            if (!Clients[userid].clientSocket.Connected) return;

            {
                iCosMonitorRegTagArray sRegTag;
                sRegTag = new iCosMonitorRegTagArray();
                sRegTag.Tags = new TagAddr[50];

                // A single stream carries every packet of this call, and since it does not own the
                // socket, the connection stays open.
                NetworkStream szStream = new NetworkStream(Clients[userid].clientSocket);

                string[] strTags = tags.Split(',');
                int cnt = 0;
                int seen = 0;
                foreach (string tag in strTags)
                {
                    if (!AddressData.ContainsKey(tag))
                    {
                        seen += 1;
                        continue;

                    }

                    // nPntCnt = cnt + 1 keeps the count equal to the number of entries filled so
                    // far in the current packet.
                    sRegTag.nLength = Marshal.SizeOf(sRegTag);
                    sRegTag.nType = (int)iCosPacketType.PACKET_MONITORING;
                    sRegTag.nSubType = 26;
                    sRegTag.nPntCnt = cnt + 1;
                    sRegTag.Tags[cnt].nChannel = AddressData[tag].nChannel;
                    sRegTag.Tags[cnt].nController = AddressData[tag].nController;
                    sRegTag.Tags[cnt].nDataType = AddressData[tag].nDataType;
                    sRegTag.Tags[cnt].nPoint = AddressData[tag].nPoint;
                    seen += 1;
                    cnt++;

                    // Each known tag is recorded in RegTag as soon as it is added to a packet,
                    // before that packet is written.
                    if (!Clients[userid].RegTag.Contains(tag)) Clients[userid].RegTag.Add(tag);

                    if (cnt >= 50 || cnt >= nCnt || seen >= nCnt)
                    {

                        szStream.Write(sRegTag.Serialize(), 0, Marshal.SizeOf(sRegTag));
                        cnt = 0;
                        // Resetting cnt starts the next packet at entry 0.
                        sRegTag.nPntCnt = 0;

                    }
                }

                // Sends what remains when no flush condition was met, for example 5 known names
                // with nCnt 10, which go out as one packet of 5.
                if (cnt > 0)
                {
                    szStream.Write(sRegTag.Serialize(), 0, Marshal.SizeOf(sRegTag));
                }
            }
        }

        /// <summary>
        /// Mirrors IcosRegTagArray with subtype 27 and removes names from RegTag. The same batching
        /// of up to 50 and the same flush rules on cnt and seen apply.
        /// </summary>
        public void IcosUnregTagArray(string userid, int nCnt, string tags)       // Tag Unregister array
        {
            if (string.IsNullOrEmpty(userid) || !Clients.ContainsKey(userid)) return;

            if (nCnt < 1) return;

            if (!Clients[userid].clientSocket.Connected) return;

            {
                iCosMonitorRegTagArray sRegTag;
                sRegTag = new iCosMonitorRegTagArray();
                sRegTag.Tags = new TagAddr[50];

                NetworkStream szStream = new NetworkStream(Clients[userid].clientSocket);

                string[] strTags = tags.Split(',');
                int cnt = 0;
                int seen = 0;
                foreach (string tag in strTags)
                {
                    if (!AddressData.ContainsKey(tag))
                    {
                        seen += 1;
                        continue;
                    
                    }

                    sRegTag.nLength = Marshal.SizeOf(sRegTag);
                    sRegTag.nType = (int)iCosPacketType.PACKET_MONITORING;
                    sRegTag.nSubType = 27;
                    sRegTag.nPntCnt = cnt + 1;
                    sRegTag.Tags[cnt].nChannel = AddressData[tag].nChannel;
                    sRegTag.Tags[cnt].nController = AddressData[tag].nController;
                    sRegTag.Tags[cnt].nDataType = AddressData[tag].nDataType;
                    sRegTag.Tags[cnt].nPoint = AddressData[tag].nPoint;
                    seen += 1;
                    cnt++;

					if (Clients[userid].RegTag.Contains(tag)) Clients[userid].RegTag.Remove(tag);


                    if (cnt >= 50 || cnt >= nCnt || seen >= nCnt)
                    {

                        szStream.Write(sRegTag.Serialize(), 0, Marshal.SizeOf(sRegTag));
                        cnt = 0;
                        sRegTag.nPntCnt = 0;


                    }
                }

                if (cnt > 0)
                {
                    szStream.Write(sRegTag.Serialize(), 0, Marshal.SizeOf(sRegTag));
                }
            }
        }

        public string IcosGetTagText(string strTag)
        {
            string szTxt = "";

            // Unknown tags, and tags that have never received a text push, give an empty string.
            if (string.IsNullOrEmpty(strTag) || !AddressData.ContainsKey(strTag)) return szTxt;

            szTxt = AddressData[strTag].szText;

            return szTxt;
        }

        public double IcosGetTagValue(string strTag)
        {
            double szVal = 0.0;

            if (string.IsNullOrEmpty(strTag) || !AddressData.ContainsKey(strTag)) return szVal;

            // Data types 0 and 1 return the analog value and 2 to 5 the digital value. Any other
            // type returns 0.0, as do unknown tags.
            if (AddressData[strTag].nDataType < 2) szVal = AddressData[strTag].analog;
            else if (AddressData[strTag].nDataType > 1 && AddressData[strTag].nDataType < 6) szVal = AddressData[strTag].digital;

            return szVal;
        }

        private string GetKnownTag(int nPnt)
        {
            iCosTagIndex cIndex;
            // Returns a name only when it is present in both maps, so callers can index
            // AddressData with the result directly.
            if (!AddressIndex.TryGetValue(nPnt, out cIndex) || cIndex == null) return null;
            if (string.IsNullOrEmpty(cIndex.szTag) || !AddressData.ContainsKey(cIndex.szTag)) return null;
            return cIndex.szTag;
        }

        public string GetTagNameByIndex(int nPnt)
        {
            // Unlike GetKnownTag, returns an empty string for unknown points, and it can return a
            // name that AddressData lacks, such as an empty one.
            string szTag = "";

            if (AddressIndex.ContainsKey(nPnt))
            {
                szTag = AddressIndex[nPnt].szTag;
            }

            return szTag;
        }

        public int GetRegTagCount(string userid)
        {
            int szVal = 0;

            if (string.IsNullOrEmpty(userid) || !Clients.ContainsKey(userid)) return szVal;

            szVal = Clients[userid].RegTag.Count;

            return szVal;
        }

        public string GetRegTags(string userid)
        {
            string szVal = "";

            if (string.IsNullOrEmpty(userid) || !Clients.ContainsKey(userid)) return szVal;

            // Example: a RegTag of A, B and C gives "A,B,C", and an empty list gives an empty
            // string.
            for (int i = 0; i < Clients[userid].RegTag.Count; i++)
            {
                szVal += Clients[userid].RegTag[i];
                if (i < Clients[userid].RegTag.Count - 1) szVal += ",";
            }

            return szVal;
        }

        public bool GetConnectionStatus(string userid)
        {
            if (string.IsNullOrEmpty(userid) || !Clients.ContainsKey(userid)) return false;

            // Reflects Socket.Connected, which reports the state as of the last operation, so a
            // link that dropped silently reads true until a read or write fails.
            if (Clients[userid].clientSocket.Connected) return true;

            return false;
        }

        public bool GetTagAddress(string strTag, ref int nChannel, ref int nController,  ref int nType, ref int nPoint, ref int nState)
        {
            // For unknown tags it returns false and leaves the ref arguments unchanged. nState is
            // the last pushed state, or 0 before any push.
            if (string.IsNullOrEmpty(strTag) || !AddressData.ContainsKey(strTag)) return false;

            nChannel = AddressData[strTag].nChannel;
            nController = AddressData[strTag].nController;
            nType = AddressData[strTag].nDataType;
            nPoint = AddressData[strTag].nPoint;
            nState = AddressData[strTag].nState;

            return true;
        }
    }
}
