/*
 * Writes the point readings held in a dictionary of float arrays to SQL Server history tables at
 * 15-minute, hourly and daily granularity, building each statement as text and running it on a
 * connection string assembled from the settings Readini exposes. Each array carries the row key in
 * value[2] to value[5] (SiteId, FacilityTypeId, FacilityCode, PropertyId) and a type code in
 * value[7] that selects how the point is stored and summarised. It also carries the quarter values
 * in value[8] to value[11] for NowMin 15, 30, 45 and 0, the value written to the hourly table in
 * value[12], and the value DB_Min_Insert_Now stores in value[13]. From the caller's NowMin the
 * 15-minute methods derive either the current slot time or the slot before it, so a row
 * DB_Min_Insert_Now writes at one slot has the key and time DB_Min_Delete targets one slot later.
 * DB_Day_Update reads the day's 15-minute rows back, so its averages and sums reflect only rows
 * written before it runs.
 */
using System;
using System.Collections.Generic;
using System.Data.SqlClient;
using System.Linq;
using System.Text;
using System.Windows.Forms;

namespace BEMSDataGateway
{
    /// <summary>
    /// Keeps no connection between calls: every public method opens its own SqlConnection from
    /// ConnDBInfo inside a using block, so it is disposed even when a statement throws.
    /// </summary>
    class My_DB_DML
    {
        /// <summary>
        /// Builder for the DELETE text of DB_Min_Delete; like the other builders it is a field, so
        /// its contents are shared by the calls made on one instance.
        /// </summary>
        StringBuilder sb_delete = new StringBuilder();

        /// <summary>
        /// Type 1 in DB_Day_Update: the SELECT AVG over the day and the head of the DailyValue
        /// UPDATE built from its result.
        /// </summary>
        StringBuilder Up_Avg_sb = new StringBuilder();
        StringBuilder Tmp1_sb = new StringBuilder();

        /// <summary>
        /// Type 2 in DB_Day_Update: the SELECT SUM over the day and the head of the DailyValue
        /// UPDATE.
        /// </summary>
        StringBuilder Up_Sum_sb = new StringBuilder();
        StringBuilder Tmp2_sb = new StringBuilder();

        /// <summary>
        /// Up_Sum2_sb is the type 5 SELECT SUM; Tmp3_sb holds the type 3 INSERT of a new Daily row.
        /// </summary>
        StringBuilder Up_Sum2_sb = new StringBuilder();
        StringBuilder Tmp3_sb = new StringBuilder();

        /// <summary>
        /// Type 4 in DB_Day_Update: the SELECT SUM and the head of its DailyValue UPDATE.
        /// </summary>
        StringBuilder Up_On_sb = new StringBuilder();
        StringBuilder Tmp4_sb = new StringBuilder();

        /// <summary>
        /// Tmp5_sb to Tmp9_sb build the rest of DB_Day_Update's statements: the type 5 and type 6
        /// DailyValue heads, the shared WHERE tail, and the MaxValue and MinValue updates.
        /// </summary>
        StringBuilder Tmp5_sb = new StringBuilder();
        StringBuilder Tmp6_sb = new StringBuilder();
        StringBuilder Tmp7_sb = new StringBuilder();
        StringBuilder Tmp8_sb = new StringBuilder();
        StringBuilder Tmp9_sb = new StringBuilder();
        StringBuilder Tmp10_sb = new StringBuilder();

        /// <summary>
        /// Used by Expression_Insert for the 15-minute INSERT and the midnight Daily INSERT.
        /// </summary>
        StringBuilder TmpEx1_sb = new StringBuilder();
        StringBuilder TmpEx2_sb = new StringBuilder();
        
        /// <summary>
        /// Builds a SQL Server connection string from the host, port, database, login and password
        /// a new Readini exposes after ReadData; host and port are joined as "host,port", the form
        /// SqlClient uses for a TCP port. Each call runs ReadData again, so every DB method builds
        /// its connection from the settings as read at that moment.
        /// </summary>
        public string ConnDBInfo()
        {
            BEMSDataGateway.Readini ri = new BEMSDataGateway.Readini();

            ri.ReadData();
            string ip = ri.UserIP;
            string port = ri.UserPort;
            string login = ri.UserID;
            string pwd = ri.UserPW;
            string db = ri.UserDB;

            // Persist Security Info=True keeps the password readable in the ConnectionString
            // property after the connection opens.
            string strConn = "Data Source = " + ip + "," + port + "; Initial Catalog =" + db + "; Persist Security Info=True; User ID =" + login + "; Password =" + pwd;
            return strConn;
        }
        /// <summary>
        /// 직전 15분 시각의 데이터 DB 삭제
        /// </summary>
        public void DB_Min_Delete(IDictionary<string, float[]> MyDic, int NowMin)
        {
            // Previous quarter-hour slot: at NowMin 0 it is minute 45 of the hour before,
            // otherwise NowMin minus 15 in the current hour. For example NowMin 30 at 10:30 gives
            // 10:15, and NowMin 0 at 00:00 gives 23:45 of the previous day because AddHours(-1)
            // also moves the date back.
            int Min = 0;
            string NowMinute = "";
            if (NowMin == 0)
            {
                Min = 45;
                // Min is spliced into the DateTime format string; digits are not format
                // specifiers, so they pass through as literal text and 45 comes out as "45".
                NowMinute = DateTime.Now.AddHours(-1).ToString("yyyy-MM-dd HH:" + Min + ":00.000");
            }
            else
            {
                Min = NowMin - 15;
                NowMinute = DateTime.Now.ToString("yyyy-MM-dd HH:" + Min + ":00.000");
            }

            string query = "";
            string strConn = ConnDBInfo();

            using (SqlConnection sqlConn = new SqlConnection(strConn))
            {
                // One open connection serves every DELETE of this call and is closed after the
                // loop.
                sqlConn.Open();

                foreach (KeyValuePair<string, float[]> item in MyDic)
                {
                    // value[7] is the point's type code; value[2] to value[5] form the row key
                    // used in the WHERE clause.
                    float[] value = item.Value;

                    // Each matching 15-minute row at the previous slot time is deleted for this
                    // point, so an insert for that slot does not leave duplicate rows. Type 3 rows
                    // are stamped with their own slot and stay.
                    if (value[7] != 7 && value[7] != 3)
                    {
                        #region

                        // Key values are floats appended in their default text form, so
                        // whole-number codes print without a decimal point, e.g. 12f becomes "12".
                        sb_delete.Append("DELETE FROM ");
                        sb_delete.Append("BemsMonitoringPointHistory15min");
                        sb_delete.Append(" WHERE SiteId = ");
                        sb_delete.Append(value[2]);
                        sb_delete.Append(" AND FacilityTypeId = ");
                        sb_delete.Append(value[3]);
                        sb_delete.Append(" AND FacilityCode = ");
                        sb_delete.Append(value[4]);
                        sb_delete.Append(" AND PropertyId = ");
                        sb_delete.Append(value[5]);
                        // Only rows stamped exactly at the previous slot time match; rows at other
                        // times for the same point are untouched.
                        sb_delete.Append(" AND CreatedDateTime = '" + NowMinute + "'");

                        query = sb_delete.ToString();

                        // Nothing here catches exceptions, so a failing DELETE throws out of the
                        // method and the remaining items are not processed.
                        SqlCommand sqlcom = new SqlCommand(query, sqlConn);
                        sqlcom.ExecuteNonQuery();
                        sqlcom.Dispose();

                        #endregion
                    }
                }

                sqlConn.Close();
                sqlConn.Dispose();
            }

            sb_delete.Clear();
        }
        /// <summary>
        /// 15분 업로드 된 데이터 DB 저장
        /// </summary>
        public void DB_Min_Insert(IDictionary<string, float[]> MyDic, int NowMin)
        {
            // Logger used only by the SqlException handler at the end of the method.
            LogFileCreate lc = new LogFileCreate();

            // Same previous-slot time as DB_Min_Delete, so non-type-3 rows land on exactly the
            // slot that DB_Min_Delete clears when it runs first with the same NowMin.
            int Min = 0;
            string NowMinute = "";

            if (NowMin == 0)
            {
                Min = 45;
                NowMinute = DateTime.Now.AddHours(-1).ToString("yyyy-MM-dd HH:" + Min + ":00.000");
            }
            else
            {
                Min = NowMin - 15;
                NowMinute = DateTime.Now.ToString("yyyy-MM-dd HH:" + Min + ":00.000");
            }

            string query = "";
            // Current slot time, e.g. NowMin 15 at 10:15 gives 10:15:00.000; type 3 rows and the
            // midnight check below use it.
            string NowInsertMinute = DateTime.Now.ToString("yyyy-MM-dd HH:" + NowMin + ":00.000");
            // Declared outside the loop: when NowMin is not 0, 15, 30 or 45 the switch assigns
            // nothing, so the first item gets 0 and later items get the previous item's value.
            float setDBdata = 0;
            string strConn = ConnDBInfo();
            // Only SqlException is caught: the first failing statement ends the loop, so later
            // items are not inserted in this call, and other exception types reach the caller.
            try
            {
                #region

                using (SqlConnection sqlConn = new SqlConnection(strConn))
                {
                    foreach (KeyValuePair<string, float[]> item in MyDic)
                    {
                        float[] value = item.Value;

                        if (value[7] != 7)
                        {
                            #region

                            // Opened and closed once per stored item; if a statement throws while
                            // it is open, the using block still disposes it.
                            sqlConn.Open();

                            // Picks the reading for the quarter just finished: NowMin 15 reads
                            // value[8], 30 reads value[9], 45 reads value[10], 0 reads value[11].
                            switch (NowMin)
                            {
                                case 15: setDBdata = value[8]; break;

                                case 30: setDBdata = value[9]; break;

                                case 45: setDBdata = value[10]; break;

                                case 0: setDBdata = value[11]; break;

                            }

                            // Type 2 readings are floored at zero, e.g. -0.3 is stored as 0.
                            if (value[7] == 2)
                            {
                                if (setDBdata < 0)
                                {
                                    setDBdata = 0;
                                }
                            }

                            // Type 3 rows are stamped with the current slot instead of the
                            // previous one: at NowMin 30 at 10:30 a type 3 row gets 10:30 while
                            // the others get 10:15.
                            if (value[7] == 3)
                            {
                                // The float is rounded as a double to 4 decimals with halves away
                                // from zero, e.g. 3.14159 is written as 3.1416.
                                query = "INSERT INTO BemsMonitoringPointHistory15min"
                                    + "(SiteId,FacilityTypeId,FacilityCode,PropertyId,CreatedDateTime,CurrentValue) "
                                    + "VALUES(" + value[2] + "," + value[3] + "," + value[4] + "," + value[5] + ",'" +
                                    NowInsertMinute + "'," + Math.Round(setDBdata, 4, MidpointRounding.AwayFromZero) + ")";
                            }
                            else
                            {
                                query = "INSERT INTO BemsMonitoringPointHistory15min"
                                    + "(SiteId,FacilityTypeId,FacilityCode,PropertyId,CreatedDateTime,CurrentValue) "
                                    + "VALUES(" + value[2] + "," + value[3] + "," + value[4] + "," + value[5] + ",'" +
                                    NowMinute + "'," + Math.Round(setDBdata, 4, MidpointRounding.AwayFromZero) + ")";
                            }

                            // True only on the 00:15 run: NowInsertMinute is built from today's
                            // date, the current hour and NowMin, so it equals today's
                            // "00:15:00.000" string only when the hour is 00 and NowMin is 15.
                            if (NowInsertMinute == DateTime.Now.ToString("yyyy-MM-dd 00:15:00.000"))
                            {
                                if (value[7] != 3)
                                {
                                    // Seeds the day's Daily row for non-type-3 points, dated that
                                    // midnight, with DailyValue, MaxValue and MinValue all set to
                                    // this first reading; DB_Day_Update's UPDATEs later match it
                                    // by key and date. The two INSERTs are sent as one batch with
                                    // no separator, which SQL Server accepts.
                                    query = query + "INSERT INTO BemsMonitoringPointHistoryDaily"
                                        + "(SiteId,FacilityTypeId,FacilityCode,PropertyId,CreatedDateTime,DailyValue,MaxValue,MinValue) "
                                        + "VALUES(" + value[2] + "," + value[3] + "," + value[4] + "," + value[5] + ",'" +
                                        Convert.ToDateTime(NowInsertMinute).ToString("yyyy-MM-dd 00:00:00.000") + "'," +
                                        Math.Round(setDBdata, 4, MidpointRounding.AwayFromZero) + "," +
                                        Math.Round(setDBdata, 4, MidpointRounding.AwayFromZero) + "," +
                                        Math.Round(setDBdata, 4, MidpointRounding.AwayFromZero) + ")";
                                }
                            }

                            SqlCommand sqlcom = new SqlCommand(query, sqlConn);

                            sqlcom.ExecuteNonQuery();
                            sqlcom.Dispose();
                            sqlConn.Close();

                            #endregion
                        }
                    }

                    sqlConn.Dispose();
                }

                #endregion
            }
            catch (SqlException se)
            {
                // Both the exception and the failing statement text are logged, in the language
                // chosen by Form1.Enable_EnglishMode.
                if (Form1.Enable_EnglishMode == true)
                {
                    lc.Log("[DBinsert.cs] DB_Min_Insert Error : " + se +
                        Environment.NewLine + Environment.NewLine);
                    lc.Log("[DBinsert.cs] DB_Min_Insert Error query: " + query);
                }
                else
                {
                    lc.Log("[DBinsert.cs] DB_Min_Insert 에러 : " + se +
                        Environment.NewLine + Environment.NewLine);
                    lc.Log("[DBinsert.cs] DB_Min_Insert 에러 쿼리문: " + query);
                }
            }
        }
        /// <summary>
        /// 해당 시간에 올라온 데이터 DB 삽입
        /// </summary>
        public void DB_Min_Insert_Now(IDictionary<string, float[]> MyDic, int NowMin)
        {
            string query = "";
            // Current slot time, not the previous one. For types other than 3 the row has the key
            // and time DB_Min_Delete targets one slot later: a row written at 10:45 is what the
            // delete at NowMin 0 at 11:00 removes.
            string NowML = DateTime.Now.ToString("yyyy-MM-dd HH:" + NowMin + ":00.000");
            string strConn = ConnDBInfo();
            float setDBdata = 0;

            using (SqlConnection sqlConn = new SqlConnection(strConn))
            {
                #region

                foreach (KeyValuePair<string, float[]> item in MyDic)
                {
                    float[] value = item.Value;

                    // Type 7 points are skipped here as in the other 15-minute methods.
                    if (value[7] != 7)
                    {
                        #region

                        // Types 2 and 5 store 0 whatever the reading is. Type 6 stores 1 when
                        // value[13] is positive and 0 otherwise (0.4 gives 1, -2 gives 0). All
                        // other types store value[13] unchanged.
                        if (value[7] == 2 || value[7] == 5)
                        {
                            setDBdata = 0;
                        }
                        else if (value[7] == 6)
                        {
                            if (value[13] > 0)
                            {
                                setDBdata = 1;
                            }
                            else
                            {
                                setDBdata = 0;
                            }
                        }
                        else
                        {
                            setDBdata = value[13];
                        }

                        // Opened and closed once per stored item, as in DB_Min_Insert.
                        sqlConn.Open();

                        query = "INSERT INTO BemsMonitoringPointHistory15min" +
                                "(SiteId,FacilityTypeId,FacilityCode,PropertyId,CreatedDateTime,CurrentValue) " +
                                "VALUES(" + value[2] + "," + value[3] + "," + value[4] + "," + value[5] + ",'" +
                                NowML + "'," + Math.Round(setDBdata, 4, MidpointRounding.AwayFromZero) + ")";


                        // This method has no exception handler, so a failing INSERT throws out of
                        // it and skips the remaining items.
                        SqlCommand sqlcom = new SqlCommand(query, sqlConn);
                        sqlcom.ExecuteNonQuery();
                        sqlcom.Dispose();

                        sqlConn.Close();
                        #endregion
                    }
                }

                sqlConn.Dispose();
                #endregion
            }
        }
        /// <summary>
        /// 매시간 DB 업로드
        /// </summary>
        public void DB_Hour_Update(IDictionary<string, float[]> MyDic, int NowMin, string Hour)
        {
            string query = "";
            string strConn = ConnDBInfo();
            string NowHour = "";
            string QueryOutDBdate = "";

            // At NowMin 0 the target is the hour that just ended: Hour is parsed, moved back one
            // hour and truncated to HH:00, so 11:00 gives 10:00. Otherwise Hour is used as given,
            // without parsing, so it must already be text SQL Server can compare with
            // CreatedDateTime.
            if (NowMin == 0)
            {
                NowHour = Convert.ToDateTime(Hour).AddHours(-1).ToString("yyyy-MM-dd HH:00:00.000");
            }
            else
            {
                NowHour = Hour;
            }

            using (SqlConnection sqlConn = new SqlConnection(strConn))
            {
                #region

                foreach (KeyValuePair<string, float[]> item in MyDic)
                {
                    float[] value = item.Value;

                    if (value[7] != 7)
                    {
                        #region

                        sqlConn.Open();

                        // Type 2 negatives are clamped to 0 in value[12] of the caller's own
                        // array, so the caller sees the clamped value after this method returns.
                        if (value[7] == 2)
                        {
                            if (value[12] < 0)
                            {
                                value[12] = 0;
                            }
                        }

                        // The 15 run opens the hour's row with an INSERT at NowHour; the 30, 45
                        // and next-hour 0 runs UPDATE the row keyed by NowHour, and an UPDATE that
                        // finds no row changes nothing.
                        if (NowMin == 15)
                        {
                            query = "INSERT INTO BemsMonitoringPointHistoryHourly" +
                                    "(SiteId,FacilityTypeId,FacilityCode,PropertyId,CreatedDateTime,CurrentValue) " +
                                    "VALUES(" + value[2] + ", " + value[3] + ", " + value[4] + ", " +
                                    value[5] + ", '" + NowHour + "', " +
                                    Math.Round(value[12], 4, MidpointRounding.AwayFromZero) +
                                    ")";
                        }
                        else
                        {
                            // Type 3 at minute 0 inserts a row for the new hour, Hour truncated to
                            // HH:00 (11:00 stays 11:00), instead of updating the hour that just
                            // ended.
                            if (value[7] == 3 && NowMin == 0)
                            {
                                QueryOutDBdate = Convert.ToDateTime(Hour).ToString("yyyy-MM-dd HH:00:00.000");
                                query = "INSERT INTO BemsMonitoringPointHistoryHourly" +
                                    "(SiteId,FacilityTypeId,FacilityCode,PropertyId,CreatedDateTime,CurrentValue) " +
                                    "VALUES(" + value[2] + ", " + value[3] + ", " + value[4] + ", " +
                                    value[5] + ", '" + QueryOutDBdate + "', " +
                                    Math.Round(value[12], 4, MidpointRounding.AwayFromZero) +
                                    ")";
                            }
                            else
                            {
                                // An UPDATE that matches no row succeeds with zero rows affected;
                                // no INSERT follows it.
                                query = "UPDATE BemsMonitoringPointHistoryHourly SET CurrentValue = " +
                                    Math.Round(value[12], 4, MidpointRounding.AwayFromZero) + " WHERE SiteId = " +
                                    value[2] + " AND FacilityTypeId = " + value[3] + " AND FacilityCode = " +
                                    value[4] + " AND PropertyId = " + value[5] + " AND CreatedDateTime = '" +
                                    NowHour + "'";
                            }
                        }
                        
                        // No exception handler: a failing statement throws out of the method and
                        // later items are not written.
                        SqlCommand sqlcom = new SqlCommand(query, sqlConn);
                        sqlcom.ExecuteNonQuery();
                        sqlcom.Dispose();

                        sqlConn.Close();

                        #endregion
                    }
                }

                sqlConn.Dispose();

                #endregion

            }
        }
        /// <summary>
        /// 일별 통계치 DB 업로드 (00시 정각에는 전날 기준)
        /// </summary>
        public void DB_Day_Update(IDictionary<string, float[]> MyDic, int NowMin, string Hour)
        {
            string strConn = ConnDBInfo();
            string NowDay = "";

            // The 00:00 run targets the day that just ended: Hour at 00:00 gives the previous date
            // at 00:00:00.000, which is logged. Every other run targets Hour's own date at
            // midnight.
            if (NowMin == 0 && Convert.ToDateTime(Hour).ToString("HH") == "00")
            {
                NowDay = Convert.ToDateTime(Hour).AddDays(-1).ToString("yyyy-MM-dd 00:00:00.000");
                LogFileCreate lc = new LogFileCreate();

                if (Form1.Enable_EnglishMode)
                {
                    lc.Log("[DBinsert.cs] DailyDate at 00:00= " + NowDay + Environment.NewLine);
                }
                else
                {
                    lc.Log("[DBinsert.cs] 00시00분 일때의 DailyDate = " + NowDay + Environment.NewLine);
                }
            }
            else
            {
                NowDay = Convert.ToDateTime(Hour).ToString("yyyy-MM-dd 00:00:00.000");
            }

            using (SqlConnection sqlConn = new SqlConnection(strConn))
            {
                #region

                foreach (KeyValuePair<string, float[]> item in MyDic)
                {
                    // Per-item scratch values, declared inside the loop so nothing carries over
                    // from the previous item.
                    object avg = 0;
                    object sum = 0;
                    object ontime = 0;
                    object sum2 = 0;
                    string UP_query = "";
                    string max_min = "";
                    float setDBdata = 0;
                    float OneDayAvg = 0;
                    float OneDaySum = 0;
                    float OneDaySum2 = 0;
                    float OneDayOnTime = 0;

                    float[] value = item.Value;

                    // The value fed to the MaxValue and MinValue updates is the finished quarter's
                    // reading, or value[12] for type 3. When NowMin is not 0, 15, 30 or 45, it
                    // stays 0.
                    if (value[7] != 3)
                    {
                        switch (NowMin)
                        {
                            case 15: setDBdata = value[8]; break;

                            case 30: setDBdata = value[9]; break;

                            case 45: setDBdata = value[10]; break;

                            case 0: setDBdata = value[11]; break;
                        }
                    }
                    else
                    {
                        setDBdata = value[12];
                    }

                    // Type 2 negatives become 0 before they reach the max/min updates, e.g. -1.2
                    // is compared as 0.
                    if (value[7] == 2)
                    {
                        if (setDBdata < 0)
                        {
                            setDBdata = 0;
                        }
                    }

                    // Opened per item and closed at the end of each iteration; an item that is
                    // skipped closes it before the next one.
                    sqlConn.Open();

                    // Convert.ToInt32 rounds the float code to the nearest integer before the
                    // cases are matched.
                    switch (Convert.ToInt32(value[7]))
                    {
                        // Type 0 skips this item only; items later in the dictionary still get
                        // their daily update.
                        case 0:
                            sqlConn.Close();
                            continue;

                        case 1:     //평균값
                            // Averages the day's 15-minute rows. BETWEEN 00:00:00 and 23:45:00 is
                            // inclusive at both ends, so it spans all 96 quarter-hour stamps of
                            // that date.
                            Up_Avg_sb.Append("SELECT AVG(CurrentValue) FROM BemsMonitoringPointHistory15min ");
                            Up_Avg_sb.Append("WHERE CreatedDateTime BETWEEN '" + Convert.ToDateTime(NowDay).ToString("yyyy-MM-dd 00:00:00") + "'");
                            Up_Avg_sb.Append("AND '" + Convert.ToDateTime(NowDay).ToString("yyyy-MM-dd 23:45:00") + "' ");
                            Up_Avg_sb.Append("AND SiteId = " + value[2] + " ");
                            Up_Avg_sb.Append("AND FacilityTypeId = " + value[3] + " ");
                            Up_Avg_sb.Append("AND FacilityCode = " + value[4] + " ");
                            Up_Avg_sb.Append("AND PropertyId = " + value[5] + " ");

                            max_min = Up_Avg_sb.ToString();

                            SqlCommand avgcom = new SqlCommand(max_min, sqlConn);
                            avg = avgcom.ExecuteScalar();
                            avgcom.Dispose();
                            Up_Avg_sb.Clear();

                            // A day with no 15-minute rows makes AVG return DBNull. This item is
                            // then skipped, and the remaining dictionary items are still
                            // processed.
                            if (avg.GetType() != typeof(System.DBNull))
                            {
                                // ExecuteScalar returns the aggregate as an object, and it is
                                // converted through double to float.
                                OneDayAvg = (float)Convert.ToDouble(avg);
                            }
                            else
                            {
                                sqlConn.Close();
                                continue;
                            }

                            // Only the head of the UPDATE is built here; the key and date WHERE
                            // clause is appended after the switch.
                            Tmp1_sb.Append("UPDATE ");
                            Tmp1_sb.Append("BemsMonitoringPointHistoryDaily");
                            Tmp1_sb.Append(" SET DailyValue  = ");
                            Tmp1_sb.Append(Math.Round(OneDayAvg, 4, MidpointRounding.AwayFromZero));
                            Tmp1_sb.Append(" WHERE ");

                            UP_query = Tmp1_sb.ToString();

                            Tmp1_sb.Clear();

                            break;

                        case 2:     //합계값
                            // Type 2 stores the SUM of the day's 15-minute rows, with the same
                            // date range and key as type 1.
                            Up_Sum_sb.Append("SELECT SUM(CurrentValue) FROM BemsMonitoringPointHistory15min ");
                            Up_Sum_sb.Append("WHERE CreatedDateTime BETWEEN '" + Convert.ToDateTime(NowDay).ToString("yyyy-MM-dd 00:00:00") + "'");
                            Up_Sum_sb.Append("AND '" + Convert.ToDateTime(NowDay).ToString("yyyy-MM-dd 23:45:00") + "' ");
                            Up_Sum_sb.Append("AND SiteId = " + value[2] + " ");
                            Up_Sum_sb.Append("AND FacilityTypeId = " + value[3] + " ");
                            Up_Sum_sb.Append("AND FacilityCode = " + value[4] + " ");
                            Up_Sum_sb.Append("AND PropertyId = " + value[5] + " ");

                            max_min = Up_Sum_sb.ToString();

                            SqlCommand sumcom = new SqlCommand(max_min, sqlConn);
                            sum = sumcom.ExecuteScalar();
                            sumcom.Dispose();
                            Up_Sum_sb.Clear();

                            if (sum.GetType() != typeof(System.DBNull))
                            {
                                OneDaySum = (float)Convert.ToDouble(sum);
                            }
                            else
                            {
                                sqlConn.Close();
                                continue;
                            }

                            Tmp2_sb.Append("UPDATE ");
                            Tmp2_sb.Append("BemsMonitoringPointHistoryDaily");
                            Tmp2_sb.Append(" SET DailyValue = ");
                            Tmp2_sb.Append(Math.Round(OneDaySum, 4, MidpointRounding.AwayFromZero));
                            Tmp2_sb.Append(" WHERE ");

                            UP_query = Tmp2_sb.ToString();

                            Tmp2_sb.Clear();

                            break;

                        case 3:     //누적값
                            // Type 3 writes a DailyValue only on the 00:00 run, as an INSERT of a
                            // new Daily row dated the new day (Hour's date, not NowDay), with
                            // value[12] as DailyValue, MaxValue and MinValue. On other runs
                            // UP_query stays empty and only the max/min updates below run.
                            if (NowMin == 0 && Convert.ToDateTime(Hour).ToString("HH") == "00")
                            {
                                string QueryOutDBdate = Convert.ToDateTime(Hour).ToString("yyyy-MM-dd 00:00:00.000");

                                Tmp3_sb.Append("INSERT INTO ");
                                Tmp3_sb.Append("BemsMonitoringPointHistoryDaily");
                                Tmp3_sb.Append("(SiteId,FacilityTypeId,FacilityCode,PropertyId,CreatedDateTime,DailyValue,MaxValue,MinValue)");
                                Tmp3_sb.Append(" VALUES(" + value[2] + ", " + value[3] + ", " + value[4] + ", " +
                                    value[5] + ", '" + QueryOutDBdate + "', " + Math.Round(value[12], 4, MidpointRounding.AwayFromZero) +
                                    ", " + Math.Round(value[12], 4, MidpointRounding.AwayFromZero) +
                                    ", " + Math.Round(value[12], 4, MidpointRounding.AwayFromZero) +
                                    ")");

                                UP_query = Tmp3_sb.ToString();

                                Tmp3_sb.Clear();
                            }

                            break;

                        case 4:     //ON-TIME 값
                            // Type 4 is also a SUM over the same range and key; apart from the
                            // builders used, it matches types 2 and 5.
                            Up_On_sb.Append("SELECT SUM(CurrentValue) FROM BemsMonitoringPointHistory15min ");
                            Up_On_sb.Append("WHERE CreatedDateTime BETWEEN '" + Convert.ToDateTime(NowDay).ToString("yyyy-MM-dd 00:00:00") + "'");
                            Up_On_sb.Append("AND '" + Convert.ToDateTime(NowDay).ToString("yyyy-MM-dd 23:45:00") + "' ");
                            Up_On_sb.Append("AND SiteId = " + value[2] + " ");
                            Up_On_sb.Append("AND FacilityTypeId = " + value[3] + " ");
                            Up_On_sb.Append("AND FacilityCode = " + value[4] + " ");
                            Up_On_sb.Append("AND PropertyId = " + value[5] + " ");

                            max_min = Up_On_sb.ToString();

                            SqlCommand OnCom = new SqlCommand(max_min, sqlConn);
                            ontime = OnCom.ExecuteScalar();
                            OnCom.Dispose();
                            Up_On_sb.Clear();

                            if (ontime.GetType() != typeof(System.DBNull))
                            {
                                OneDayOnTime = (float)Convert.ToDouble(ontime);
                            }
                            else
                            {
                                sqlConn.Close();
                                continue;
                            }

                            Tmp4_sb.Append("UPDATE ");
                            Tmp4_sb.Append("BemsMonitoringPointHistoryDaily");
                            Tmp4_sb.Append(" SET DailyValue  = ");
                            Tmp4_sb.Append(Math.Round(OneDayOnTime, 4, MidpointRounding.AwayFromZero));
                            Tmp4_sb.Append(" WHERE ");

                            UP_query = Tmp4_sb.ToString();

                            Tmp4_sb.Clear();

                            break;

                        case 5:     //합계2값
                            // Type 5 is summed like type 2, but its max/min input is not floored
                            // at zero.
                            Up_Sum2_sb.Append("SELECT SUM(CurrentValue) FROM BemsMonitoringPointHistory15min ");
                            Up_Sum2_sb.Append("WHERE CreatedDateTime BETWEEN '" + Convert.ToDateTime(NowDay).ToString("yyyy-MM-dd 00:00:00") + "'");
                            Up_Sum2_sb.Append("AND '" + Convert.ToDateTime(NowDay).ToString("yyyy-MM-dd 23:45:00") + "' ");
                            Up_Sum2_sb.Append("AND SiteId = " + value[2] + " ");
                            Up_Sum2_sb.Append("AND FacilityTypeId = " + value[3] + " ");
                            Up_Sum2_sb.Append("AND FacilityCode = " + value[4] + " ");
                            Up_Sum2_sb.Append("AND PropertyId = " + value[5] + " ");

                            max_min = Up_Sum2_sb.ToString();

                            SqlCommand sum2com = new SqlCommand(max_min, sqlConn);
                            sum2 = sum2com.ExecuteScalar();
                            sum2com.Dispose();
                            Up_Sum2_sb.Clear();

                            if (sum2.GetType() != typeof(System.DBNull))
                            {
                                OneDaySum2 = (float)Convert.ToDouble(sum2);
                            }
                            else
                            {
                                sqlConn.Close();
                                continue;
                            }

                            Tmp5_sb.Append("UPDATE ");
                            Tmp5_sb.Append("BemsMonitoringPointHistoryDaily");
                            Tmp5_sb.Append(" SET DailyValue  = ");
                            Tmp5_sb.Append(Math.Round(OneDaySum2, 4, MidpointRounding.AwayFromZero));
                            Tmp5_sb.Append(" WHERE ");

                            UP_query = Tmp5_sb.ToString();

                            Tmp5_sb.Clear();

                            break;

                        case 6:     //ON/OFF 값
                            // Type 6 stores the current reading itself as DailyValue, not an
                            // aggregate of the day.
                            Tmp6_sb.Append("UPDATE ");
                            Tmp6_sb.Append("BemsMonitoringPointHistoryDaily");
                            Tmp6_sb.Append(" SET DailyValue  = ");
                            Tmp6_sb.Append(Math.Round(setDBdata, 4, MidpointRounding.AwayFromZero));
                            Tmp6_sb.Append(" WHERE ");

                            UP_query = Tmp6_sb.ToString();

                            Tmp6_sb.Clear();

                            break;

                        case 7:     //통계값 없음
                            break;

                        // Type 8 gets no DailyValue; only the max/min updates below are sent for
                        // it.
                        case 8:
                            break;
                    }

                    // Type 7 has no daily statistic, so nothing is sent for it. Type 3 skips the
                    // WHERE tail because its UP_query is either empty or a complete INSERT, and
                    // type 8 because its UP_query is empty.
                    if (value[7] != 7)
                    {
                        // Completes the DailyValue UPDATE, e.g. "UPDATE
                        // BemsMonitoringPointHistoryDaily SET DailyValue = 5.2 WHERE SiteId = 1
                        // AND ... AND CreatedDateTime = '<NowDay>'".
                        if (value[7] != 3 && value[7] != 8)
                        {
                            Tmp7_sb.Append("SiteId = ");
                            Tmp7_sb.Append(value[2]);
                            Tmp7_sb.Append(" AND FacilityTypeId = ");
                            Tmp7_sb.Append(value[3]);
                            Tmp7_sb.Append(" AND FacilityCode = ");
                            Tmp7_sb.Append(value[4]);
                            Tmp7_sb.Append(" AND PropertyId = ");
                            Tmp7_sb.Append(value[5]);
                            Tmp7_sb.Append(" AND CreatedDateTime = '" + NowDay + "'");

                            UP_query = UP_query + Tmp7_sb.ToString();

                            Tmp7_sb.Clear();
                        }

                        // MaxValue keeps the larger of the stored value and the reading: stored
                        // 12.5 and reading 14 gives 14, stored 14 and reading 12.5 keeps 14. A
                        // NULL MaxValue matches neither WHEN, so the CASE yields NULL and it stays
                        // NULL. The leading space separates this from the previous statement in
                        // the batch.
                        Tmp8_sb.Append(" UPDATE ");
                        Tmp8_sb.Append("BemsMonitoringPointHistoryDaily");
                        Tmp8_sb.Append(" SET MaxValue = CASE WHEN MaxValue <= ");
                        Tmp8_sb.Append(Math.Round(setDBdata, 4, MidpointRounding.AwayFromZero));
                        Tmp8_sb.Append(" THEN ");
                        Tmp8_sb.Append(Math.Round(setDBdata, 4, MidpointRounding.AwayFromZero));
                        Tmp8_sb.Append(" WHEN MaxValue >= ");
                        Tmp8_sb.Append(Math.Round(setDBdata, 4, MidpointRounding.AwayFromZero));
                        Tmp8_sb.Append(" THEN MaxValue END ");
                        Tmp8_sb.Append("WHERE SiteId = ");
                        Tmp8_sb.Append(value[2]);
                        Tmp8_sb.Append(" AND FacilityTypeId = ");
                        Tmp8_sb.Append(value[3]);
                        Tmp8_sb.Append(" AND FacilityCode = ");
                        Tmp8_sb.Append(value[4]);
                        Tmp8_sb.Append(" AND PropertyId = ");
                        Tmp8_sb.Append(value[5]);
                        Tmp8_sb.Append(" AND CreatedDateTime = '");
                        Tmp8_sb.Append(NowDay);
                        Tmp8_sb.Append("'");

                        UP_query = UP_query + Tmp8_sb.ToString();

                        Tmp8_sb.Clear();

                        // MinValue mirrors this with the smaller value, e.g. stored 3 and reading
                        // 2.5 gives 2.5, stored 2 and reading 2.5 keeps 2.
                        Tmp9_sb.Append(" UPDATE ");
                        Tmp9_sb.Append("BemsMonitoringPointHistoryDaily");
                        Tmp9_sb.Append(" SET MinValue = CASE WHEN MinValue >= ");
                        Tmp9_sb.Append(Math.Round(setDBdata, 4, MidpointRounding.AwayFromZero));
                        Tmp9_sb.Append(" THEN ");
                        Tmp9_sb.Append(Math.Round(setDBdata, 4, MidpointRounding.AwayFromZero));
                        Tmp9_sb.Append(" WHEN MinValue <= ");
                        Tmp9_sb.Append(Math.Round(setDBdata, 4, MidpointRounding.AwayFromZero));
                        Tmp9_sb.Append(" THEN MinValue END ");
                        Tmp9_sb.Append("WHERE SiteId = ");
                        Tmp9_sb.Append(value[2]);
                        Tmp9_sb.Append(" AND FacilityTypeId = ");
                        Tmp9_sb.Append(value[3]);
                        Tmp9_sb.Append(" AND FacilityCode = ");
                        Tmp9_sb.Append(value[4]);
                        Tmp9_sb.Append(" AND PropertyId = ");
                        Tmp9_sb.Append(value[5]);
                        Tmp9_sb.Append(" AND CreatedDateTime = '");
                        Tmp9_sb.Append(NowDay);
                        Tmp9_sb.Append("'");

                        UP_query = UP_query + Tmp9_sb.ToString();

                        // The DailyValue statement (if any) and both CASE updates run as one
                        // batch; if no Daily row exists for NowDay, every UPDATE in it affects
                        // zero rows instead of failing.
                        SqlCommand upcom = new SqlCommand(UP_query, sqlConn);
                        upcom.ExecuteNonQuery();
                        upcom.Dispose();

                        Tmp9_sb.Clear();
                    }
                    
                    // Closed for every item that reaches the end of the loop, matching the Open
                    // near its top.
                    sqlConn.Close();
                }

                sqlConn.Dispose();

                #endregion
            }
        }
        /// <summary>
        /// Inserts every dictionary item, whatever its type code, as a 15-minute row stamped with
        /// the current slot, taking the value for NowMin from value[8] to value[11]. Unlike
        /// DB_Min_Insert it has no type filter, no negative clamp and no exception handler.
        /// </summary>
        public void Expression_Insert(IDictionary<string, float[]> MyDic, int NowMin)
        {
            string query = "";

            // Current slot time, e.g. NowMin 45 at 10:45 gives 10:45:00.000.
            string NowInsertMinute = DateTime.Now.ToString("yyyy-MM-dd HH:" + NowMin + ":00.000");
            float setDBdata = 0;
            string strConn = ConnDBInfo();
            
            using (SqlConnection sqlConn = new SqlConnection(strConn))
            {
                foreach (KeyValuePair<string, float[]> item in MyDic)
                {
                    float[] value = item.Value;

                    sqlConn.Open();

                    // Same quarter mapping as DB_Min_Insert; setDBdata carries over from the
                    // previous item when NowMin is not one of the four quarters.
                    switch (NowMin)
                    {
                        case 15: setDBdata = value[8]; break;

                        case 30: setDBdata = value[9]; break;

                        case 45: setDBdata = value[10]; break;

                        case 0: setDBdata = value[11]; break;

                    }

                    // TmpEx1_sb is cleared right after its text is copied, so each item's INSERT
                    // starts from an empty builder.
                    TmpEx1_sb.Append("INSERT INTO ");
                    TmpEx1_sb.Append("BemsMonitoringPointHistory15min");
                    TmpEx1_sb.Append("(SiteId,FacilityTypeId,FacilityCode,PropertyId,CreatedDateTime,CurrentValue) ");
                    TmpEx1_sb.Append("VALUES(");
                    TmpEx1_sb.Append(value[2]);
                    TmpEx1_sb.Append(",");
                    TmpEx1_sb.Append(value[3]);
                    TmpEx1_sb.Append(",");
                    TmpEx1_sb.Append(value[4]);
                    TmpEx1_sb.Append(",");
                    TmpEx1_sb.Append(value[5]);
                    TmpEx1_sb.Append(",'");
                    TmpEx1_sb.Append(NowInsertMinute);
                    TmpEx1_sb.Append("',");
                    TmpEx1_sb.Append(Math.Round(setDBdata, 4, MidpointRounding.AwayFromZero));
                    TmpEx1_sb.Append(")");

                    query = TmpEx1_sb.ToString();

                    TmpEx1_sb.Clear();
                    
                    // On the 00:15 run a Daily row for that midnight joins the same batch, seeding
                    // DailyValue, MaxValue and MinValue with this reading.
                    if (NowInsertMinute == DateTime.Now.ToString("yyyy-MM-dd 00:15:00.000"))
                    {
                        TmpEx2_sb.Append("INSERT INTO ");
                        TmpEx2_sb.Append("BemsMonitoringPointHistoryDaily");
                        TmpEx2_sb.Append("(SiteId,FacilityTypeId,FacilityCode,PropertyId,CreatedDateTime,DailyValue,MaxValue,MinValue) ");
                        TmpEx2_sb.Append("VALUES(");
                        TmpEx2_sb.Append(value[2]);
                        TmpEx2_sb.Append(",");
                        TmpEx2_sb.Append(value[3]);
                        TmpEx2_sb.Append(",");
                        TmpEx2_sb.Append(value[4]);
                        TmpEx2_sb.Append(",");
                        TmpEx2_sb.Append(value[5]);
                        TmpEx2_sb.Append(",'");
                        TmpEx2_sb.Append(Convert.ToDateTime(NowInsertMinute).ToString("yyyy-MM-dd 00:00:00.000"));
                        TmpEx2_sb.Append("',");
                        TmpEx2_sb.Append(Math.Round(setDBdata, 4, MidpointRounding.AwayFromZero));
                        TmpEx2_sb.Append(",");
                        TmpEx2_sb.Append(Math.Round(setDBdata, 4, MidpointRounding.AwayFromZero));
                        TmpEx2_sb.Append(",");
                        TmpEx2_sb.Append(Math.Round(setDBdata, 4, MidpointRounding.AwayFromZero));
                        TmpEx2_sb.Append(")");

                        query = query + TmpEx2_sb.ToString();

                        TmpEx2_sb.Clear();
                    }

                    // A SqlException here propagates and ends the loop, leaving later items
                    // unwritten.
                    SqlCommand sqlcom = new SqlCommand(query, sqlConn);

                    sqlcom.ExecuteNonQuery();
                    sqlcom.Dispose();

                    sqlConn.Close();
                }

                sqlConn.Dispose();
            }
        }
    }
}
