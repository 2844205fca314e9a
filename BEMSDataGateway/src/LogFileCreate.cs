using System;
using System.IO;

namespace BEMSDataGateway
{
    /// <summary>
    /// Appends time-stamped lines to Log\yyyyMMdd.log in the working folder, one file a day.
    /// </summary>
    class LogFileCreate
    {
        private static readonly Object LogLock = new Object();

        public void Log(string msg)
        {
            lock (LogLock)
            {
                string dir = Path.Combine(Environment.CurrentDirectory, "Log");
                Directory.CreateDirectory(dir);
                File.AppendAllText(Path.Combine(dir, DateTime.Now.ToString("yyyyMMdd") + ".log"),
                    DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss.fff") + " " + msg + Environment.NewLine);
            }
        }
    }
}
