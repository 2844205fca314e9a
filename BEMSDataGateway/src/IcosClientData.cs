using System.Collections.Generic;
using System.Net.Sockets;

namespace BEMSDataGateway
{
    /// <summary>
    /// A tag loaded from TB_POINT, with the last state and value the control server pushed.
    /// </summary>
    public class iCosTag
    {
        public int nChannel;
        public int nController;
        public int nDataType;
        public int nPoint;
        public int nState;
        public string szText;
        public double analog;
        public byte digital;
    }

    /// <summary>
    /// Maps a point number back to its tag name and address.
    /// </summary>
    public class iCosTagIndex
    {
        public string szTag;
        public int nChannel;
        public int nController;
        public int nDataType;
        public int nPoint;
    }

    /// <summary>
    /// One session with the control server: its socket, address, login and registered tags.
    /// </summary>
    public class ClientData
    {
        public Socket clientSocket;
        public NetworkStream readStream;
        public string ipAddress;
        public int nPort;
        public string icosId;
        public string icosPassword;
        public List<string> RegTag = new List<string>();
    }
}
