/*
 * Evaluates the arithmetic expressions listed in Expression.csv against in-memory tag values and
 * stores each result in a monitoring history table. ReadCSV_Passing_Expression reads the file line
 * by line and swaps each TagN token for a float taken from AllDic through MatchingDic. It
 * evaluates the text with a VBScript ScriptControl, rounds it and inserts it into the table picked
 * by Table_Type. For the Daily type it calls DB_Day_Update instead, which builds the day's row
 * from the max, min and sum over the 15-minute table. The StringBuilder fields belong to the
 * instance, so every query built in them must be cleared before the next one starts.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Data.SqlClient;
using System.Diagnostics;
using MSScriptControl;
using System.Text.RegularExpressions;


namespace BEMSDataGateway
{
    /// <summary>
    /// Has no constructor logic; each call reads Expression.csv from the working directory afresh,
    /// so edits to the file take effect on the next call.
    /// </summary>
    class Expression_Process
    {
        /// <summary>
        /// Receives the single completion line with the elapsed time at the end of
        /// ReadCSV_Passing_Expression.
        /// </summary>
        private LogFileCreate LFC = new LogFileCreate();

        /// <summary>
        /// Holds the comma-split columns of the line being processed; it is overwritten for each
        /// line, and column 2 is rewritten in place as tags are substituted.
        /// </summary>
        string[] temp;
            /// <summary>
            /// Each builder holds one query text at a time in DB_Day_Update and is cleared after
            /// ToString, so the next query starts from an empty buffer.
            /// </summary>
            StringBuilder Tmp1_sb = new StringBuilder();
            StringBuilder Tmp2_sb = new StringBuilder();
            StringBuilder Tmp3_sb = new StringBuilder();
            StringBuilder Tmp4_sb = new StringBuilder();
            StringBuilder Tmp5_sb = new StringBuilder();
            StringBuilder Tmp8_sb = new StringBuilder();
            StringBuilder Tmp9_sb = new StringBuilder();
            StringBuilder Tmp10_sb = new StringBuilder();
        
        /// <summary>
        /// Expression.csv 파일을 읽어 '식계산' 한 값을 DB에 Insert 하는 메소드
        /// </summary>
        /// <param name="AllDic"></param>
        /// <param name="Hour"></param>
        /// <param name="NowMin"></param>
        /// <param name="Table_Type"></param>
        /// <param name="MatchingDic"></param>
        public void ReadCSV_Passing_Expression(IDictionary<string, float[]> AllDic, string Hour, int NowMin, String Table_Type, IDictionary<string, string> MatchingDic)
        {
            // 시작
            Stopwatch stopWatch = new Stopwatch();

            // CSV 읽기
            StreamReader streamReader = new StreamReader("Expression.csv", System.Text.Encoding.GetEncoding("euc-kr"));
            // Supplies the slot index for the 15-minute case from the current minute.
            Parsing parsing = new Parsing();
            // Supplies the connection string, which is read once here and reused for every insert
            // in the loop.
            My_DB_DML My_DB = new My_DB_DML();

            // This array is replaced by the Split result on the first line, so its initial size
            // has no effect.
            string[] KeyParts = new string[4];
            // Every result opens a new SqlConnection with this string, and DB_Day_Update fetches
            // its own copy.
            string DB_Query_Connect = My_DB.ConnDBInfo();
            string query = "";
            // Replaced by the Split of column 1, so its initial size has no effect.
            string[] Table_Check = new string[3];
            // Counts substitutions on the current line, and only a count above zero leads to
            // evaluation and a database write.
            int Replaced = 0;

            // Reset before Start so the elapsed time covers only this pass over the file.
            stopWatch.Reset();
            stopWatch.Start();

            // 줄 단위로 읽어서 처리
            while (!streamReader.EndOfStream)
            {
                // Lines are read one at a time, so a large file is never held in memory at once.
                String line = streamReader.ReadLine();
                // Skips blank lines before the split, so column indexing never runs on them.
                if ("".Equals(line))
                    continue;
                // Columns are comma separated, so an expression in column 2 cannot contain a
                // comma. For "x,T.F.F,Tag1+Tag10,A.B.C.D", column 1 is the table flags, column 2
                // the expression and column 3 the key.
                temp = line.Split(',');
                // The key must have at least four dot-separated parts; with fewer, reading
                // KeyParts[3] throws.
                KeyParts = temp[3].Split('.');
                string SiteId = KeyParts[0];
                string FacilityTypeId = KeyParts[1];
                string FacilityCode = KeyParts[2];
                string PropertyId = KeyParts[3];

                // 어떤 Table 에 넣어야 하는지 체크
                Table_Check = temp[1].Split('.');

                if (!"".Equals(line))
                {
                    // Holds the raw VBScript result until it is converted to double and rounded.
                    Object Expression_obj = 0;
                    // A new VBScript engine is created for every non-empty line, so no script
                    // state carries over between expressions.
                    ScriptControl SC = new ScriptControl();
                    SC.Language = "VBScript";

                    // \d{1,5} 이면 숫자가 1~5 자리
                    string TagPattern = @"Tag\d{1,5}";
                    // Matches "Tag" followed by one to five digits, so a token such as Tag123456
                    // is read only as far as its fifth digit.
                    Regex regex = new Regex(TagPattern);

                    // A token is replaced only where no digit follows, so Tag1 leaves Tag10 whole.
                    foreach (Match m in regex.Matches(temp[2]))
                    {
                        // 어떤 테이블에 넣는지 체크
                        if (Table_Type == "Raw" && Table_Check[0] == "T")
                        {
                            // m으로 되어있는거 바꿔치기
                            temp[2] = Regex.Replace(temp[2], m.Value + @"(?!\d)", AllDic[MatchingDic[m.Value]][13].ToString());
                            // Matches are found on the text as it was before any replacement. A
                            // tag that appears twice is replaced everywhere on its first match,
                            // but its second match still adds to Replaced.
                            Replaced++;
                        }
                        else if (Table_Type == "FiftMin" && Table_Check[1] == "T")
                        {
                            // The returned slot is used as the index into the tag's float array,
                            // so it must fall inside that array's length.
                            int Slot = parsing.Select_MinTime_Data(NowMin);

                            // m으로 되어있는거 바꿔치기
                            temp[2] = Regex.Replace(temp[2], m.Value + @"(?!\d)", AllDic[MatchingDic[m.Value]][Slot].ToString());
                            Replaced++;
                        }
                        else if (Table_Type == "Hour" && Table_Check[2] == "T" && NowMin == 0)
                        {
                            // Hour substitutes only when NowMin is 0. At any other minute no tag
                            // is replaced, Replaced stays 0 and nothing is written.
                            temp[2] = Regex.Replace(temp[2], m.Value + @"(?!\d)", AllDic[MatchingDic[m.Value]][12].ToString());
                            Replaced++;
                        }
                        else if (Table_Type == "Daily" && Table_Check[3] == "T")
                        {
                            // Daily reads the same array index as Hour.
                            temp[2] = Regex.Replace(temp[2], m.Value + @"(?!\d)", AllDic[MatchingDic[m.Value]][12].ToString());
                            Replaced++;
                        }
                    }


                    // 만약에 식계산을 하고 넣을 곳이 있다면
                    if (Replaced > 0)
                    {
                        // 식 계산
                        Expression_obj = SC.Eval(temp[2]);

                        // 결과값
                        string Result = Convert.ToString(System.Math.Round(Convert.ToDouble(Expression_obj), 4, MidpointRounding.AwayFromZero));

                        // One connection is opened per evaluated line and closed when the using
                        // block ends.
                        using (SqlConnection conn = new SqlConnection(DB_Query_Connect))
                        {
                            conn.Open();
                            // NowMin is put into the format as literal text, so NowMin 15 gives
                            // minute "15" and seconds "00".
                            string Now = DateTime.Now.ToString("yyyy-MM-dd HH:" + NowMin + ":00.000");

                            // Only the four listed types write anything; any other Table_Type
                            // value opens the connection and leaves without an insert.
                            switch (Table_Type)
                            {
                                case "Raw":
                                    // Raw results go to the 15-minute raw table keyed by the four
                                    // key parts and the timestamp.
                                    query = "INSERT INTO BemsMonitoringPointHistory15minRawData(SiteId,FacilityTypeId,FacilityCode,PropertyId,CreatedDateTime,CurrentValue) VALUES("
                                               + "@SiteId,@FacilityTypeId,@FacilityCode,@PropertyId,@CreatedDateTime,@CurrentValue)";
                                    // The result is bound as a string parameter, so SQL Server
                                    // converts it to the column type.
                                    SqlCommand cmd = new SqlCommand(query, conn);
                                    AddKeyParameters(cmd, SiteId, FacilityTypeId, FacilityCode, PropertyId);
                                    cmd.Parameters.AddWithValue("@CreatedDateTime", Now);
                                    cmd.Parameters.AddWithValue("@CurrentValue", Result);
                                    cmd.ExecuteNonQuery();

                                    // The command and connection are released inside the case; the
                                    // using block then disposes the same connection again on exit.
                                    cmd.Dispose();

                                    conn.Close();
                                    conn.Dispose();

                                    break;
                                // FiftMin results go to the 15-minute table, which DB_Day_Update
                                // later reads for its daily max, min and sum.
                                case "FiftMin":
                                    query = "INSERT INTO BemsMonitoringPointHistory15min(SiteId,FacilityTypeId,FacilityCode,PropertyId,CreatedDateTime,CurrentValue) VALUES("
                                            + "@SiteId,@FacilityTypeId,@FacilityCode,@PropertyId,@CreatedDateTime,@CurrentValue)";
                                    SqlCommand cmd1 = new SqlCommand(query, conn);
                                    AddKeyParameters(cmd1, SiteId, FacilityTypeId, FacilityCode, PropertyId);
                                    cmd1.Parameters.AddWithValue("@CreatedDateTime", Now);
                                    cmd1.Parameters.AddWithValue("@CurrentValue", Result);
                                    cmd1.ExecuteNonQuery();

                                    cmd1.Dispose();

                                    conn.Close();
                                    conn.Dispose();

                                    break;
                                // Hourly results go to the hourly table with the same key and
                                // timestamp format.
                                case "Hour":
                                    query = "INSERT INTO BemsMonitoringPointHistoryHourly(SiteId,FacilityTypeId,FacilityCode,PropertyId,CreatedDateTime,CurrentValue) VALUES("
                                            + "@SiteId,@FacilityTypeId,@FacilityCode,@PropertyId,@CreatedDateTime,@CurrentValue)";
                                    SqlCommand cmd2 = new SqlCommand(query, conn);
                                    AddKeyParameters(cmd2, SiteId, FacilityTypeId, FacilityCode, PropertyId);
                                    cmd2.Parameters.AddWithValue("@CreatedDateTime", Now);
                                    cmd2.Parameters.AddWithValue("@CurrentValue", Result);
                                    cmd2.ExecuteNonQuery();

                                    cmd2.Dispose();

                                    conn.Close();
                                    conn.Dispose();

                                    break;
                                case "Daily":
                                    // The connection opened above is not used here; DB_Day_Update
                                    // opens its own connection and builds the daily timestamp from
                                    // Hour, not from Now.
                                    DB_Day_Update(SiteId, FacilityTypeId, FacilityCode, PropertyId, Result, NowMin, Hour);

                                    break;
                            }
                        }
                    }
                    // Replaced is reset for every line, so one row's substitutions never enable the
                    // next row.
                    Replaced = 0;
                }
            }
            // Closed only after every line is handled; an exception inside the loop leaves this
            // step unreached.
            streamReader.Close();
            streamReader.Dispose();

            // 끝
            stopWatch.Stop();
            // The elapsed time is the TimeSpan's default string form.
            string ElapsedTime = stopWatch.Elapsed.ToString();

            // The language of the log message follows a static flag on Form1.
            if ( Form1.Enable_EnglishMode)
                LFC.Log("[ReadCSV_Passing_Expression] " + Table_Type + "Completed, Run time : " + ElapsedTime);
            else
                LFC.Log("[ReadCSV_Passing_Expression] " + Table_Type + "수행 완료, 수행시간 : " + ElapsedTime);
        }

        /// <summary>
        /// Every command in this class uses the same four parameter names, so one helper binds the
        /// key parts to all of them.
        /// </summary>
        private static void AddKeyParameters(SqlCommand cmd, string SiteId, string FacilityTypeId, string FacilityCode, string PropertyId)
        {
            cmd.Parameters.AddWithValue("@SiteId", SiteId);
            cmd.Parameters.AddWithValue("@FacilityTypeId", FacilityTypeId);
            cmd.Parameters.AddWithValue("@FacilityCode", FacilityCode);
            cmd.Parameters.AddWithValue("@PropertyId", PropertyId);
        }

        // Daily Update
        /// <summary>
        /// Daily에 해당하는 값을 DB에 추가하는 메소드
        /// </summary>
        /// <param name="SiteId"></param>
        /// <param name="FacilityTypeId"></param>
        /// <param name="FacilityCode"></param>
        /// <param name="PropertyId"></param>
        /// <param name="Value"></param>
        /// <param name="NowMin"></param>
        /// <param name="Hour"></param>
        public void DB_Day_Update(string SiteId, string FacilityTypeId, string FacilityCode, string PropertyId, string Value, int NowMin, String Hour)
        {
            // Holds the day key in the form "yyyy-MM-dd 00:00:00.000"; it is used in the day
            // range, the inserted row and every update's WHERE clause.
            string Now = "";

            My_DB_DML My_DB = new My_DB_DML();
            String DB_Query_Connect = My_DB.ConnDBInfo();

            // At minute 0 of hour 00 the key moves back one day, so the run at midnight finishes
            // the day that just ended. An Hour at 00 on the 10th gives the 9th at 00:00:00.000; an
            // Hour at 14 on the 10th gives the 10th.
            if (NowMin == 0 && Convert.ToDateTime(Hour).ToString("HH") == "00")
            {
                Now = Convert.ToDateTime(Hour).AddDays(-1).ToString("yyyy-MM-dd 00:00:00.000");
            }
            else
            {
                Now = Convert.ToDateTime(Hour).ToString("yyyy-MM-dd 00:00:00.000");
            }

            using (SqlConnection conn = new SqlConnection(DB_Query_Connect))
            {
                // The aggregates default to 0, and they keep that value when a query returns
                // DBNull because no rows matched.
                Object Count = 0;
                Object S_Max = 0;
                Object S_Min = 0;
                string SQL = "";
                string SQL2 = "";
                int Chk = 0;
                double Max_Tmp = 0;
                double Min_Tmp = 0;
                double Sum_Tmp = 0;
                conn.Open();

                // Search Max - From BemsMonitoringPointHistory15min
                // The day searched is the day of the key, so at midnight it is the day just ended.
                string MinHour = Convert.ToDateTime(Now).ToString("yyyy-MM-dd 00:00:00.000");
                // The range ends at 23:59:59.000 and both bounds are inclusive.
                string MaxHour = Convert.ToDateTime(Now).ToString("yyyy-MM-dd 23:59:59.000");

                // The dates are written into the text while the key parts stay parameters; Tmp2_sb
                // must be empty before this, which the Clear calls ensure.
                Tmp2_sb.Append("select Max(CurrentValue) FROM ");
                Tmp2_sb.Append("BemsMonitoringPointHistory15min");
                Tmp2_sb.Append(" where ");
                Tmp2_sb.Append("SiteId = @SiteId and " +
                                    " FacilityTypeId = @FacilityTypeId and " +
                                    "FacilityCode = @FacilityCode and " +
                                    "PropertyId = @PropertyId and " +
                                    "CreatedDateTime >= '" + MinHour + "' and " +
                                    "CreatedDateTime <= '" + MaxHour + "'");
                SQL2 = Tmp2_sb.ToString();
                Tmp2_sb.Clear();

                SqlCommand cmdTmp_02 = new SqlCommand(SQL2, conn);
                AddKeyParameters(cmdTmp_02, SiteId, FacilityTypeId, FacilityCode, PropertyId);
                SQL2 = "";
                // Over no matching rows, MAX returns DBNull, not an empty result, which the type
                // check below handles.
                S_Max = cmdTmp_02.ExecuteScalar();
                cmdTmp_02.Dispose();

                if (S_Max.GetType() != typeof(System.DBNull))
                {
                    Max_Tmp = Convert.ToDouble(S_Max);
                }

                // Search Min - From BemsMonitoringPointHistory15min
                Tmp4_sb.Append("select Min(CurrentValue) FROM ");
                Tmp4_sb.Append("BemsMonitoringPointHistory15min");
                Tmp4_sb.Append(" where ");
                Tmp4_sb.Append("SiteId = @SiteId and " +
                                " FacilityTypeId = @FacilityTypeId and " +
                                "FacilityCode = @FacilityCode and " +
                                "PropertyId = @PropertyId and " +
                                "CreatedDateTime >= '" + MinHour + "' and " +
                                "CreatedDateTime <= '" + MaxHour + "'");
                SQL2 = Tmp4_sb.ToString();
                Tmp4_sb.Clear();

                SqlCommand cmdTmp_04 = new SqlCommand(SQL2, conn);
                AddKeyParameters(cmdTmp_04, SiteId, FacilityTypeId, FacilityCode, PropertyId);
                SQL2 = "";
                S_Min = cmdTmp_04.ExecuteScalar();
                cmdTmp_04.Dispose();

                // When no 15-minute rows exist, Min_Tmp stays 0.
                if (S_Min.GetType() != typeof(System.DBNull))
                {
                    Min_Tmp = Convert.ToDouble(S_Min);
                }

                // Search Sum - From BemsMonitoringPointHistory15min
                Tmp5_sb.Append("select Sum(CurrentValue) FROM ");
                Tmp5_sb.Append("BemsMonitoringPointHistory15min");
                Tmp5_sb.Append(" where ");
                Tmp5_sb.Append("SiteId = @SiteId and " +
                                " FacilityTypeId = @FacilityTypeId and " +
                                "FacilityCode = @FacilityCode and " +
                                "PropertyId = @PropertyId and " +
                                "CreatedDateTime >= '" + MinHour + "' and " +
                                "CreatedDateTime <= '" + MaxHour + "'");
                SQL2 = Tmp5_sb.ToString();
                Tmp5_sb.Clear();

                SqlCommand cmdTmp_03 = new SqlCommand(SQL2, conn);
                AddKeyParameters(cmdTmp_03, SiteId, FacilityTypeId, FacilityCode, PropertyId);
                SQL2 = "";
                // S_Max is reused here to hold the sum.
                S_Max = cmdTmp_03.ExecuteScalar();
                cmdTmp_03.Dispose();

                if (S_Max.GetType() != typeof(System.DBNull))
                {
                    Sum_Tmp = Convert.ToDouble(S_Max);
                }


                // Search Chk - From BemsMonitoringPointHistoryDaily
                Tmp1_sb.Append("select count(*) FROM ");
                Tmp1_sb.Append("BemsMonitoringPointHistoryDaily");
                Tmp1_sb.Append(" where ");
                Tmp1_sb.Append("SiteId = @SiteId and " +
                                " FacilityTypeId = @FacilityTypeId and " +
                                "FacilityCode = @FacilityCode and " +
                                "PropertyId = @PropertyId and " +
                                "CreatedDateTime = '" + MinHour + "'");
                SQL = Tmp1_sb.ToString();
                Tmp1_sb.Clear();

                SqlCommand cmdTmp = new SqlCommand(SQL, conn);
                AddKeyParameters(cmdTmp, SiteId, FacilityTypeId, FacilityCode, PropertyId);
                SQL = "";
                // COUNT(*) always returns a number, so this DBNull check never changes Chk.
                Count = cmdTmp.ExecuteScalar();
                cmdTmp.Dispose();

                if (Count.GetType() != typeof(System.DBNull))
                {
                    Chk = Convert.ToInt32(Count);
                }


                // If 문 : Chk 가 0 일 경우
                // The row is made under the key that the updates below use.
                if (Chk == 0)
                {
                    // Hour is overwritten with the day key so the inserted row carries the same
                    // CreatedDateTime that the updates match on.
                    Hour = Now;

                    Tmp3_sb.Append("INSERT INTO ");
                    Tmp3_sb.Append("BemsMonitoringPointHistoryDaily");
                    Tmp3_sb.Append("(SiteId,FacilityTypeId,FacilityCode,PropertyId,CreatedDateTime,DailyValue,MaxValue,MinValue)");
                    // The new row starts with DailyValue 0 and with the max and min found above;
                    // the three updates below then set all three columns again.
                    Tmp3_sb.Append(" VALUES(@SiteId, @FacilityTypeId, @FacilityCode, @PropertyId, '" + Hour + "',0," + Max_Tmp + "," + Min_Tmp + ")");
                    SQL += Tmp3_sb.ToString();
                    Tmp3_sb.Clear();

                    SqlCommand cmd = new SqlCommand(SQL, conn);
                    AddKeyParameters(cmd, SiteId, FacilityTypeId, FacilityCode, PropertyId);

                    cmd.ExecuteNonQuery();
                    cmd.Dispose();

                    SQL = "";
                }

                // 무조건 UPDATE
                Tmp8_sb.Append(" UPDATE ");
                Tmp8_sb.Append("BemsMonitoringPointHistoryDaily");
                Tmp8_sb.Append(" SET MaxValue = ");
                // The number is appended as text with nothing between it and the following WHERE.
                Tmp8_sb.Append(Max_Tmp);
                Tmp8_sb.Append("WHERE SiteId = ");
                Tmp8_sb.Append("@SiteId");
                Tmp8_sb.Append(" AND FacilityTypeId = ");
                Tmp8_sb.Append("@FacilityTypeId");
                Tmp8_sb.Append(" AND FacilityCode = ");
                Tmp8_sb.Append("@FacilityCode");
                Tmp8_sb.Append(" AND PropertyId = ");
                Tmp8_sb.Append("@PropertyId");
                Tmp8_sb.Append(" AND CreatedDateTime = '");
                // Now is the key, already shifted back a day at midnight. The update therefore
                // targets the row that was inserted or counted for that key.
                Tmp8_sb.Append(Now);
                Tmp8_sb.Append("'");
                // SQL was emptied after the insert, so it now holds only this update.
                SQL += Tmp8_sb.ToString();
                Tmp8_sb.Clear();



                // BemsMonitoringPointHistoryDaily - MaxValue Update
                SqlCommand cmd2 = new SqlCommand(SQL, conn);
                AddKeyParameters(cmd2, SiteId, FacilityTypeId, FacilityCode, PropertyId);
                cmd2.ExecuteNonQuery();
                cmd2.Dispose();

                SQL = "";

                // 무조건 UPDATE
                Tmp9_sb.Append(" UPDATE ");
                Tmp9_sb.Append("BemsMonitoringPointHistoryDaily");
                Tmp9_sb.Append(" SET MinValue = ");
                Tmp9_sb.Append(Min_Tmp);
                Tmp9_sb.Append("WHERE SiteId = ");
                Tmp9_sb.Append("@SiteId");
                Tmp9_sb.Append(" AND FacilityTypeId = ");
                Tmp9_sb.Append("@FacilityTypeId");
                Tmp9_sb.Append(" AND FacilityCode = ");
                Tmp9_sb.Append("@FacilityCode");
                Tmp9_sb.Append(" AND PropertyId = ");
                Tmp9_sb.Append("@PropertyId");
                Tmp9_sb.Append(" AND CreatedDateTime = '");
                Tmp9_sb.Append(Now);
                Tmp9_sb.Append("'");
                // Tmp9_sb is not cleared here; it is cleared after the third update.
                SQL += Tmp9_sb.ToString();

                SqlCommand cmd3 = new SqlCommand(SQL, conn);
                AddKeyParameters(cmd3, SiteId, FacilityTypeId, FacilityCode, PropertyId);
                cmd3.ExecuteNonQuery();
                cmd3.Dispose();

                SQL = "";

                // 무조건 UPDATE
                Tmp10_sb.Append(" UPDATE ");
                Tmp10_sb.Append("BemsMonitoringPointHistoryDaily");
                Tmp10_sb.Append(" SET DailyValue = ");
                // DailyValue receives the sum of the day's 15-minute values, not the Value passed
                // in.
                Tmp10_sb.Append(Sum_Tmp);
                Tmp10_sb.Append("WHERE SiteId = ");
                Tmp10_sb.Append("@SiteId");
                Tmp10_sb.Append(" AND FacilityTypeId = ");
                Tmp10_sb.Append("@FacilityTypeId");
                Tmp10_sb.Append(" AND FacilityCode = ");
                Tmp10_sb.Append("@FacilityCode");
                Tmp10_sb.Append(" AND PropertyId = ");
                Tmp10_sb.Append("@PropertyId");
                Tmp10_sb.Append(" AND CreatedDateTime = '");
                Tmp10_sb.Append(Now);
                Tmp10_sb.Append("'");
                SQL += Tmp10_sb.ToString();

                SqlCommand cmd4 = new SqlCommand(SQL, conn);
                AddKeyParameters(cmd4, SiteId, FacilityTypeId, FacilityCode, PropertyId);
                cmd4.ExecuteNonQuery();
                cmd4.Dispose();

                // Clears the last two builders so a later call on this instance starts with empty
                // buffers.
                Tmp9_sb.Clear();
                Tmp10_sb.Clear();

                // Closed explicitly before the using block disposes it again.
                conn.Close();
                conn.Dispose();
            }
        }
    }
}
