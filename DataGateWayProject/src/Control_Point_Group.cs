/*
 * Sends pending control values from the BEMS history tables to iCos tags through the native
 * SetTagValue call, then marks handled history rows with WriteServiceName 'datagateway' so later
 * selects skip them. Control_Group reads group history rows and looks each group name up in
 * GroupMatching.csv. Control_Point builds a dotted key for each point row and looks it up in
 * SettingFile.csv, the file Creating_Setting_File writes. Both methods first fill a field
 * DataTable and close the connection, then reopen it for each update. The temp and sb fields are
 * shared scratch buffers, so calls on one instance must not overlap.
 */
using System;
using System.Linq;
using System.Text;
using System.Data;
using System.Data.SqlClient;
using BEMSDataGateway;
using System.Runtime.InteropServices;
using System.IO;
using Microsoft.Win32;

namespace DataGateWayProject
{
    class Control_Point_Group
    {
        /// <summary>
        /// Split buffer for the current CSV line, reused by both methods; a nonempty line needs at
        /// least three comma fields in GroupMatching.csv and two in SettingFile.csv, or the
        /// indexing below throws.
        /// </summary>
        string[] temp;
        My_DB_DML MDD = new My_DB_DML();
        LogFileCreate LFC = new LogFileCreate();
        /// <summary>
        /// Holds the dotted point key for the row being handled; Control_Point clears it before the
        /// loop and after each row so that keys never run together.
        /// </summary>
        StringBuilder sb = new StringBuilder();
        /// <summary>
        /// Cleared before each Fill, so a second call on one instance does not add the earlier rows
        /// again.
        /// </summary>
        DataTable groupTable = new DataTable();
        /// <summary>
        /// Pending rows of BemsControlPointHistory, refilled by each Control_Point call.
        /// </summary>
        DataTable pointTable = new DataTable();

        #region [DLLImport]
        /// <summary>
        /// Native iCos tag writer called with the Cdecl convention; both callers ignore the float
        /// it returns, and the string argument marshals as ANSI by default.
        /// </summary>
        [DllImport("ICosSocket.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern float SetTagValue(string szTag, float fValue);
        #endregion

        #region [BemsControlGroupHistory Control]
        //BemsControlGroupHistory Control Start Method
        public void Control_Group()
        {
            string sqlSelectGroup = "";
            string sqlUpdateGroup = "";

            string connectionString = MDD.ConnDBInfo();
            using (SqlConnection conn = new SqlConnection(connectionString))
            {
                conn.Open();
                // The right outer join keeps history rows whose GroupId has no group, and those
                // rows get a null GroupName; only rows with no WriteServiceName yet are read.
                sqlSelectGroup = "SELECT G.GroupName, H.GroupId, H.ExtendID, H.ScheduleDateTime, H.ControlValue, H.WriteServiceName, H.ActionDateTime " +
                                 "FROM BemsControlGroup G " +
                                 "RIGHT OUTER JOIN BemsControlGroupHistory H ON G.GroupId = H.GroupId " +
                                 "WHERE WriteServiceName IS NULL";

                SqlCommand command = new SqlCommand(sqlSelectGroup, conn);
                SqlDataAdapter dataAdapter = new SqlDataAdapter(command);
                groupTable.Clear();
                dataAdapter.Fill(groupTable);
                command.ExecuteNonQuery();
                conn.Close();

                // GroupMatching.csv is reopened and read in full for every history row, and one
                // group can match several lines, each of which sends to its own tag.
                foreach (DataRow row in groupTable.Rows)
                {
                    // Decoded as EUC-KR, so a file saved in another encoding would give names that
                    // no longer match the database text.
                    using (StreamReader reader = new StreamReader("GroupMatching.csv", Encoding.GetEncoding("euc-kr")))
                    {
                        while (!reader.EndOfStream)
                        {
                            string line = reader.ReadLine();
                            if (line.Length <= 0) continue;
                            temp = line.Split(',');
                            temp[0] = temp[0].Trim(); //Site
                            temp[1] = temp[1].Trim(); //BemsData
                            temp[2] = temp[2].Trim(); //Icos Tag Name
                            // Field 1 holds the group name and field 2 the iCos tag; the value
                            // passes through double to float, so for example 21.123456789 is sent
                            // as about 21.123457.
                            if (temp[1] == Convert.ToString(row["GroupName"]))
                            {
                                SetTagValue(temp[2], (float)(Convert.ToDouble(row["ControlValue"])));
                                LFC.Log(temp[1] + (float)(Convert.ToDouble(row["ControlValue"])) + "값을 iCos로 송신하였습니다" + System.DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss"));
                            }
                        }
                        reader.Close();
                    }

                    // The row is marked as written whether or not any CSV line matched, so an
                    // unmatched group is not tried again.
                    conn.Open();
                    // GroupId together with ScheduleDateTime identifies the history row;
                    // ActionDateTime is stored to whole seconds only.
                    sqlUpdateGroup = "UPDATE BemsControlGroupHistory SET WriteServiceName = 'datagateway', ActionDateTime = @ActionDateTime WHERE GroupId = @GroupId AND ScheduleDateTime = @ScheduleDateTime";
                    SqlCommand command2 = new SqlCommand(sqlUpdateGroup, conn);
                    command2.Parameters.AddWithValue("@ActionDateTime", System.DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss"));
                    command2.Parameters.AddWithValue("@GroupId", row["GroupId"]);
                    // Milliseconds are kept (.fff) so the parameter equals the stored time.
                    command2.Parameters.AddWithValue("@ScheduleDateTime", Convert.ToDateTime(row["ScheduleDateTime"]).ToString("yyyy-MM-dd HH:mm:ss.fff"));
                    command2.ExecuteNonQuery();
                    conn.Close();
                }
                dataAdapter.Dispose();
            }
        }
        //BemsControlGroupHistory Control End Method
        #endregion

        #region [BemsControlPointHistory Control]
        //BemsControlPointHistory Control Start Method
        public void Control_Point()
        {
            string sqlSelect = "";
            string sqlUpdate = "";
            string connectionString = MDD.ConnDBInfo();
            // Opened once and rewound for each row; the using block closes it even when a row
            // throws.
            using (StreamReader reader = new StreamReader("SettingFile.csv", Encoding.GetEncoding("euc-kr")))
            using (SqlConnection conn = new SqlConnection(connectionString))
            {
                conn.Open();
                // Selects every point history row not yet written; the four key columns and
                // CreateDateTime are reused in the UPDATE to find the same row.
                sqlSelect = "SELECT SiteId, FacilityTypeId, FacilityCode, PropertyId, CreateDateTime, ControlValue FROM BemsControlPointHistory WHERE WriteServiceName IS NULL";
                SqlCommand command = new SqlCommand(sqlSelect, conn);
                SqlDataAdapter dataAdapter = new SqlDataAdapter(command);
                // Cleared before each Fill, with the key builder, so rows and key text left by an
                // earlier call are not used again.
                pointTable.Clear();
                sb.Clear();
                dataAdapter.Fill(pointTable);
                command.ExecuteNonQuery();
                conn.Close();

                foreach (DataRow row in pointTable.Rows)
                {
                    sb.Append(row["SiteId"]);
                    sb.Append(".");
                    sb.Append(row["FacilityTypeId"]);
                    sb.Append(".");
                    sb.Append(row["FacilityCode"]);
                    sb.Append(".");
                    sb.Append(row["PropertyId"]);
                    // Seeking the base stream alone would leave earlier buffered text in the
                    // reader, so the buffer is discarded as well before the file is scanned again
                    // from the top.
                    reader.BaseStream.Seek(0, SeekOrigin.Begin);
                    reader.DiscardBufferedData();
                    while (!reader.EndOfStream)
                    {
                        string line = reader.ReadLine();
                        if (line.Length <= 0) continue;
                        temp = line.Split(',');
                        temp[0] = temp[0].Trim();
                        temp[1] = temp[1].Trim(); //Icos Tag Name

                        if (sb.ToString() == temp[0])
                        {
                            // Unlike in Control_Group, a row is marked as written only after a
                            // matching line has sent its value; an unmatched row stays pending for
                            // the next call, and each extra matching line sends and updates again.
                            SetTagValue(temp[1], (float)(Convert.ToDouble(row["ControlValue"])));
                            conn.Open();
                            sqlUpdate = "UPDATE BemsControlPointHistory SET WriteServiceName = 'datagateway', ActionDateTime = @ActionDateTime WHERE FacilityTypeId = @FacilityTypeId AND FacilityCode = @FacilityCode AND SiteId = @SiteId AND PropertyId = @PropertyId AND CreateDateTime = @CreateDateTime";
                            SqlCommand command2 = new SqlCommand(sqlUpdate, conn);
                            command2.Parameters.AddWithValue("@ActionDateTime", System.DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss"));
                            command2.Parameters.AddWithValue("@FacilityTypeId", row["FacilityTypeId"]);
                            command2.Parameters.AddWithValue("@FacilityCode", row["FacilityCode"]);
                            command2.Parameters.AddWithValue("@SiteId", row["SiteId"]);
                            command2.Parameters.AddWithValue("@PropertyId", row["PropertyId"]);
                            // Milliseconds are kept so the parameter equals the stored
                            // CreateDateTime, which together with the four key columns picks out
                            // one history row.
                            command2.Parameters.AddWithValue("@CreateDateTime", Convert.ToDateTime(row["CreateDateTime"]).ToString("yyyy-MM-dd HH:mm:ss.fff"));
                            command2.ExecuteNonQuery();
                            conn.Close();
                        }
                    }
                    sb.Clear();
                }
                dataAdapter.Dispose();
            }
        }
        //BemsControlPointHistory Control End Method
        #endregion
    }
}
