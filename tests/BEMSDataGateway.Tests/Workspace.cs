using System;
using System.Collections.Generic;
using System.IO;
using Mono.Data.Sqlite;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace BEMSDataGateway.Tests
{
    /// <summary>
    /// A fresh working folder for one test: the settings file shipped beside the program and a
    /// BEMS.db made from BEMS.sql, as the README's start does.
    /// </summary>
    public sealed class Workspace : IDisposable
    {
        // Receive threads may still log after a test; they log into this parent folder.
        private static readonly string Parent = Path.Combine(Path.GetTempPath(), "bems-tests");
        public readonly string Dir = Path.Combine(Parent, Guid.NewGuid().ToString("N"));

        public Workspace(bool database = true)
        {
            string exeDir = AppDomain.CurrentDomain.BaseDirectory;
            Directory.CreateDirectory(Dir);
            File.Copy(Path.Combine(exeDir, "BEMSDataGateway.ini"), Path.Combine(Dir, "BEMSDataGateway.ini"));
            Environment.CurrentDirectory = Dir;
            Form1.Enable_EnglishMode = true;
            if (database) Exec(File.ReadAllText(Path.Combine(exeDir, "BEMS.sql")));
        }

        public void Exec(string sql)
        {
            using (var conn = new SqliteConnection("Data Source=" + Path.Combine(Dir, "BEMS.db")))
            using (var cmd = new SqliteCommand(sql, conn))
            {
                conn.Open();
                cmd.ExecuteNonQuery();
            }
        }

        public object Scalar(string sql)
        {
            using (var conn = new SqliteConnection("Data Source=" + Path.Combine(Dir, "BEMS.db")))
            using (var cmd = new SqliteCommand(sql, conn))
            {
                conn.Open();
                return cmd.ExecuteScalar();
            }
        }

        /// <summary>
        /// The first column of every row, joined with ';'.
        /// </summary>
        public string Rows(string sql)
        {
            using (var conn = new SqliteConnection("Data Source=" + Path.Combine(Dir, "BEMS.db")))
            using (var cmd = new SqliteCommand(sql, conn))
            {
                conn.Open();
                var rows = new List<string>();
                using (var reader = cmd.ExecuteReader())
                    while (reader.Read()) rows.Add(Convert.ToString(reader.GetValue(0)));
                return string.Join(";", rows);
            }
        }

        /// <summary>
        /// A reading as the program keeps it: the key 1.2.3.property in slots 2 to 5, the
        /// statistic type in 7, the quarter slots 8 to 11, the hour slot 12, the current value 13.
        /// </summary>
        public static float[] Reading(int property, int type, float quarter = 0, float hour = 0, float now = 0)
        {
            return new float[] { 0, 0, 1, 2, 3, property, 0, type, quarter, quarter, quarter, quarter, hour, now };
        }

        /// <summary>
        /// Moves this process into a whole-hour time zone in which DateTime.Now reads the given
        /// hour, for the code that stamps rows by the clock; Dispose moves it back.
        /// </summary>
        public void SetLocalHour(int hour)
        {
            int offset = ((hour - DateTime.UtcNow.Hour) % 24 + 24) % 24;
            SetUtcOffset(offset > 12 ? offset - 24 : offset);
        }

        public void SetUtcOffset(int hours)
        {
            Environment.SetEnvironmentVariable("TZ", "Etc/GMT" + (hours > 0 ? "-" : "+") + Math.Abs(hours));
            TimeZoneInfo.ClearCachedData();
        }

        public string Log()
        {
            string file = Path.Combine(Dir, "Log", DateTime.Now.ToString("yyyyMMdd") + ".log");
            return File.Exists(file) ? File.ReadAllText(file) : "";
        }

        public void Dispose()
        {
            Environment.CurrentDirectory = Parent;
            Environment.SetEnvironmentVariable("TZ", null);
            TimeZoneInfo.ClearCachedData();
            try { Directory.Delete(Dir, true); } catch (IOException) { }
        }
    }
}
