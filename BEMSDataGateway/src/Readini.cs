using System;
using System.Collections.Generic;
using System.IO;

namespace BEMSDataGateway
{
    /// <summary>
    /// Reads the key=value lines of BEMSDataGateway.ini in the working folder. Section headers
    /// and lines starting with ';' are skipped; a missing key leaves its field empty.
    /// </summary>
    class Readini
    {
        public string UserIP, UserPort, UserDB, UserID, UserPW;
        public string ICOS_IP, ICOS_Port, ICOS_ID, ICOS_PW;
        public string EnglishMode;

        public void ReadData()
        {
            Dictionary<string, string> values = new Dictionary<string, string>();
            foreach (string line in File.ReadAllLines(Path.Combine(Environment.CurrentDirectory, "BEMSDataGateway.ini")))
            {
                int eq = line.IndexOf('=');
                if (eq > 0 && !line.StartsWith(";")) values[line.Substring(0, eq).Trim()] = line.Substring(eq + 1).Trim();
            }

            UserIP = Value(values, "UserIP");
            UserPort = Value(values, "UserPort");
            UserDB = Value(values, "UserDB");
            UserID = Value(values, "UserID");
            UserPW = Value(values, "UserPW");
            ICOS_IP = Value(values, "ICOS_IP");
            ICOS_Port = Value(values, "ICOS_Port");
            ICOS_ID = Value(values, "ICOS_ID");
            ICOS_PW = Value(values, "ICOS_PW");
            EnglishMode = Value(values, "EnglishMode");
        }

        private static string Value(Dictionary<string, string> values, string key)
        {
            string value;
            return values.TryGetValue(key, out value) ? value : "";
        }
    }
}
