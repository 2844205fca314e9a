/*
 * Sends pending scheduled control values from the database to the ICOS link and marks the history
 * rows that were handled. Control_Group matches each pending group row's name against
 * GroupMatching.csv. Control_Point builds a dotted key for each pending point row and matches it
 * against ControlFile.csv. Both methods fill a field DataTable, close the connection while they
 * scan the CSV and send values, then reopen it for each UPDATE that sets WriteServiceName so the
 * row is not selected again. setIcosSocket must be called before either method, because every send
 * goes through the static socket.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using System.IO;
using System.Text;
using System.Windows.Forms;



namespace BEMSDataGateway
{
    class Control_Point_Group
    {
        /// <summary>
        /// Static, so the socket set through any instance is shared by all instances. Until
        /// setIcosSocket runs it is null, and the first matched send throws into the catch.
        /// </summary>
        private static IcosComm iCosSocket;

        private LogFileCreate LFC = new LogFileCreate();
        private Readini Ri = new Readini();
        private My_DB_DML MDD = new My_DB_DML();

        //ICOS
        private string szICOS_ID;

        /// <summary>
        /// Key builder for Control_Point, reused across rows and calls, so it must be cleared after
        /// each row and again in finally.
        /// </summary>
        private StringBuilder sb = new StringBuilder();
        /// <summary>
        /// Being a field, a Fill without the Clear in finally would add this pass's rows to the
        /// previous pass's rows.
        /// </summary>
        private DataTable groupTable = new DataTable();
        private DataTable pointTable = new DataTable();
        private string[] temp;

        public void setIcosSocket(IcosComm socket)
        {
            iCosSocket = socket;
        }

        /// <summary>
        /// Every selected row is marked done after the CSV scan whether or not a line matched, so a
        /// group missing from GroupMatching.csv is dropped rather than retried. A CSV line with
        /// fewer than three fields throws and ends the pass. Rows already handled stay marked,
        /// while the current row and later rows stay pending for the next call.
        /// </summary>
        public void Control_Group()
        {
            StreamReader GroupCSV = null;
            try
            {
                string strDB = "";
                string strDB1 = "";
                string GetDBInfo = MDD.ConnDBInfo();
                // The ini is read on every call, so a changed ICOS_ID applies from the next pass.
                Ri.ReadData();
                szICOS_ID = Ri.ICOS_ID;
    

                using (SqlConnection DBConn = new SqlConnection(GetDBInfo))
                {             
                        DBConn.Open();
                        // The RIGHT OUTER JOIN keeps history rows whose GroupId has no
                        // BemsControlGroup row; their GroupName comes back as DBNull.
                        // WriteServiceName IS NULL selects only rows that no pass has marked yet.
                        strDB = "SELECT G.GroupName, H.GroupId, H.ExtendID, H.ScheduleDateTime, H.ControlValue, H.WriteServiceName, H.ActionDateTime FROM BemsControlGroup G RIGHT OUTER JOIN BemsControlGroupHistory H ON G.GroupId = H.GroupId WHERE WriteServiceName IS NULL";
                    SqlCommand cmd = new SqlCommand(strDB, DBConn);
                    SqlDataAdapter DA = new SqlDataAdapter(cmd);
                    DA.Fill(groupTable);
                    cmd.ExecuteNonQuery();
                    cmd.Dispose();
                    DBConn.Close();

                    foreach (DataRow dr in groupTable.Rows)
                    {

                        // Opened afresh for each row, so every row scans the whole file from the
                        // start. The file is resolved against the current directory and decoded as
                        // euc-kr.
                        GroupCSV = new StreamReader("GroupMatching.csv", Encoding.GetEncoding("euc-kr"));
                        while (!GroupCSV.EndOfStream)
                        {
                            String Group = GroupCSV.ReadLine();
                            if (Group.Length > 0)
                            {
                                // Lines read as index, group name, ICOS tag. For example " 3 ,
                                // Lobby , AHU1.SP " trims to Lobby and AHU1.SP, so a row whose
                                // GroupName is Lobby sends its ControlValue to AHU1.SP. Every
                                // matching line sends, so one group can drive several tags.
                                temp = Group.Split(',');
                                temp[0] = temp[0].Trim();
                                temp[1] = temp[1].Trim();
                                temp[2] = temp[2].Trim();
                                if (temp[1] == Convert.ToString(dr["GroupName"]))
                                {
                                    iCosSocket.IcosControlValue(szICOS_ID, temp[2], (float)Convert.ToDouble(dr["ControlValue"])); //Icos제어2nd
                                }
                            }
                        }
                        DBConn.Open();
                        // Runs once per row, matched or not. The row is found by GroupId plus
                        // ScheduleDateTime and stamped with the local time as text.
                        strDB1 = "UPDATE BemsControlGroupHistory SET WriteServiceName = 'datagateway', ActionDateTime = @ActionDateTime WHERE GroupId = @GroupId AND ScheduleDateTime = @ScheduleDateTime";
                        SqlCommand cmd2 = new SqlCommand(strDB1, DBConn);
                        cmd2.Parameters.AddWithValue("@ActionDateTime", DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss"));
                        cmd2.Parameters.AddWithValue("@GroupId", Convert.ToString(dr["GroupId"]));
                        // Milliseconds are kept (.fff) so the key matches the stored time exactly.
                        cmd2.Parameters.AddWithValue("@ScheduleDateTime", Convert.ToDateTime(dr["ScheduleDateTime"]).ToString("yyyy-MM-dd HH:mm:ss.fff"));
                        cmd2.ExecuteNonQuery();
                        cmd2.Dispose();
                        DBConn.Close();
                        GroupCSV.Close();
                        GroupCSV.Dispose();
                    }
                    DA.Dispose();
                    DBConn.Dispose();
                }
                
                // Reached only when the whole pass finished; a failure logs the exception instead.
                if(Form1.Enable_EnglishMode == true)
                {
                    LFC.Log("[Control_Point_Group.cs] Perform Control_Group");
                }
                else
                {
                    LFC.Log("[Control_Point_Group.cs] Control_Group 수행");
                }
            }
            catch (System.Exception ex)
            {
                if(Form1.Enable_EnglishMode == true)
                {
                    LFC.Log("[Control_Point_Group.cs] Control_Group Error" + ex);
                }
                else
                {
                    LFC.Log("[Control_Point_Group.cs] Control_Group 오류" + ex);
                }
                
            }
            finally
            {
                // Cleared even when the pass failed, so rows from this pass are not sent again on
                // the next call, since the table is a field.
                groupTable.Clear();
                if (GroupCSV != null) GroupCSV.Dispose();
            }
        }
        /// <summary>
        /// Sends pending point commands mapped in ControlFile.csv. Nothing happens when the file is
        /// absent from the working folder.
        /// </summary>
        public void Control_Point()
        {
            // Declared outside the try so finally can dispose it if a row fails mid-scan.
            StreamReader ExistCSV = null;
            try
            {
                string strDB = "";
                string strDB1 = "";
                string GetDBInfo = MDD.ConnDBInfo();
                // The existence check and the reader below both resolve against the current
                // directory, so they see the same file.
                string filepath = Environment.CurrentDirectory + "\\ControlFile.csv";
                FileInfo controlFile = new FileInfo(filepath); //file exists check

                if (controlFile.Exists)
                {

                    ExistCSV = new StreamReader("ControlFile.csv", Encoding.GetEncoding("euc-kr"));

                    Ri.ReadData();
                    szICOS_ID = Ri.ICOS_ID;

                    using (SqlConnection DBConn = new SqlConnection(GetDBInfo))
                    {
                        DBConn.Open();

                        strDB = "SELECT SiteId, FacilityTypeId, FacilityCode, PropertyId, CreateDateTime, ControlValue FROM BemsControlPointHistory WHERE WriteServiceName IS NULL";

                        SqlCommand cmd = new SqlCommand(strDB, DBConn);
                        SqlDataAdapter DA = new SqlDataAdapter(cmd);

                        DA.Fill(pointTable);

                        cmd.ExecuteNonQuery();
                        cmd.Dispose();
                        DBConn.Close();
                        // Unlike Control_Group, a row is marked only when a CSV line matches its
                        // key. Unmatched rows keep WriteServiceName NULL and are selected and
                        // scanned again on every call.
                        foreach (DataRow dr in pointTable.Rows)
                        {
                            //Mapping Key!
                            sb.Append(dr["SiteId"]);
                            sb.Append(".");
                            sb.Append(dr["FacilityTypeId"]);
                            sb.Append(".");
                            sb.Append(dr["FacilityCode"]);
                            sb.Append(".");
                            sb.Append(dr["PropertyId"]);

                            // One reader serves all rows, so it is rewound for each row.
                            // DiscardBufferedData drops text already buffered from the old
                            // position; without it the scan would carry on from where the previous
                            // row stopped.
                            ExistCSV.BaseStream.Seek(0, SeekOrigin.Begin);
                            ExistCSV.DiscardBufferedData();

                            while (!ExistCSV.EndOfStream)
                            {
                                String Exist = ExistCSV.ReadLine();

                                if (Exist.Length > 0)
                                {
                                    // Lines need at least two fields, the key and then the ICOS
                                    // tag. A one-field line throws and ends the pass, leaving
                                    // later rows pending.
                                    temp = Exist.Split(',');
                                    temp[0] = temp[0].Trim();
                                    temp[1] = temp[1].Trim();

                                    // Each matching line sends and runs its own UPDATE, so a
                                    // duplicated key sends the value more than once.
                                    if (sb.ToString() == temp[0])
                                    {
                                        //ICOS Control Write!
                                        iCosSocket.IcosControlValue(szICOS_ID, temp[1], (float)(Convert.ToDouble(dr["ControlValue"]))); //Icos제어2nd

                                        //DB Update
                                        DBConn.Open();
                                        // Matched on all four key parts plus CreateDateTime with
                                        // milliseconds. The service name written here differs in
                                        // case from the one Control_Group writes.
                                        strDB1 = "UPDATE BemsControlPointHistory SET WriteServiceName = 'DataGateway', ActionDateTime = @ActionDateTime WHERE FacilityTypeId = @FacilityTypeId AND FacilityCode = @FacilityCode AND SiteId = @SiteId AND PropertyId = @PropertyId AND CreateDateTime = @CreateDateTime";

                                        SqlCommand cmd2 = new SqlCommand(strDB1, DBConn);
                                        cmd2.Parameters.AddWithValue("@ActionDateTime", DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss"));
                                        cmd2.Parameters.AddWithValue("@FacilityTypeId", Convert.ToString(dr["FacilityTypeId"]));
                                        cmd2.Parameters.AddWithValue("@FacilityCode", Convert.ToString(dr["FacilityCode"]));
                                        cmd2.Parameters.AddWithValue("@SiteId", Convert.ToString(dr["SiteId"]));
                                        cmd2.Parameters.AddWithValue("@PropertyId", Convert.ToString(dr["PropertyId"]));
                                        cmd2.Parameters.AddWithValue("@CreateDateTime", Convert.ToDateTime(dr["CreateDateTime"]).ToString("yyyy-MM-dd HH:mm:ss.fff"));
                                        cmd2.ExecuteNonQuery();
                                        cmd2.Dispose();
                                        DBConn.Close();
                                    }
                                }
                            }
                            sb.Clear();//key clear
                        }
                        DA.Dispose();
                        DBConn.Dispose();
                    }
                    ExistCSV.Close();
                    ExistCSV.Dispose();

                    // Logged only when the file existed and the pass ended without an exception; a
                    // missing file logs nothing at all.
                    if (Form1.Enable_EnglishMode == true)
                    {
                        LFC.Log("[Control_Point_Group.cs] Perform Control_Point" + System.Environment.NewLine);
                    }
                    else
                    {
                        LFC.Log("[Control_Point_Group.cs] Control_Point 수행" + System.Environment.NewLine);
                    }
                }
            }
            catch (System.Exception ex)
            {
                if(Form1.Enable_EnglishMode == true)
                {
                    LFC.Log("[Control_Point_Group.cs] Control_Point Error" + ex);
                }
                else
                {
                    LFC.Log("[Control_Point_Group.cs] Control_Point 오류" + ex);
                }
                
            }
            finally
            {
                // Cleared even when the pass failed, or the next call would send these rows again
                // and its first key would start with this one.
                pointTable.Clear();
                sb.Clear();
                if (ExistCSV != null) ExistCSV.Dispose();
            }
        }
    }
}
