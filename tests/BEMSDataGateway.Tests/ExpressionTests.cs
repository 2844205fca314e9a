/*
 * Drives Expression_Process.ReadCSV_Passing_Expression, which reads formula lines from
 * Expression.csv, evaluates each formula with the readings of the tags it names and stores the
 * result under the line's dotted key in the history tables that the run mode and the line's flags
 * select. Matching turns the CSV's tag names into reading keys, and Rows prints a table's
 * property, time of day and value for comparison.
 */
using System;
using System.Collections.Generic;
using System.IO;
using Xunit;

namespace BEMSDataGateway.Tests
{
    public class ExpressionTests
    {
        /// <summary>
        /// Tag10 begins with Tag1, so a formula holding both shows whether putting in Tag1's value
        /// also changes Tag10.
        /// </summary>
        private static readonly Dictionary<string, string> Matching = new Dictionary<string, string> { { "Tag1", "AHU_T" }, { "Tag2", "AHU_R" }, { "Tag10", "AHU_X" } };

        private static string Rows(Workspace ws, string table)
        {
            // substr from character 12 drops the date, leaving the time, such as "10:30:00.000".
            return ws.Rows("SELECT PropertyId||' '||substr(CreatedDateTime,12)||' '||CurrentValue FROM " + table + " ORDER BY PropertyId");
        }

        [Fact]
        public void Formula_points_go_to_the_tables_their_flags_name()
        {
            using (var ws = new Workspace())
            {
                // The four flags turn on Raw, FiftMin, Hour and Daily in that order, as the tables
                // below show: f1 writes to all four, f2 only to the quarter table, f3 only to the
                // raw table; the blank line is skipped.
                File.WriteAllText("Expression.csv", "f1,T.T.T.T,Tag1*2+Tag2,1.2.3.9\r\n\r\nf2,F.T.F.F,(Tag1+Tag2)/4,1.2.3.8\r\nf3,T.F.F.F,Tag1+Tag10,1.2.3.7\r\n");
                var readings = new Dictionary<string, float[]>
                {
                    { "AHU_T", Workspace.Reading(1, 1, quarter: 3, hour: 10, now: 1.5f) },
                    { "AHU_R", Workspace.Reading(2, 1, quarter: 6, hour: 20, now: 2) },
                    { "AHU_X", Workspace.Reading(3, 1, now: 10) },
                };
                string hour = DateTime.Now.ToString("yyyy-MM-dd HH:00:00.000");
                string h = DateTime.Now.ToString("HH");
                var expression = new Expression_Process();

                // The Raw run at minute 30 uses the current readings: f3 = 1.5 + 10 = 11.5 and f1
                // = 1.5 * 2 + 2 = 5.
                expression.ReadCSV_Passing_Expression(readings, hour, 30, "Raw", Matching);
                expression.ReadCSV_Passing_Expression(readings, hour, 30, "FiftMin", Matching);
                expression.ReadCSV_Passing_Expression(readings, hour, 30, "Hour", Matching);
                expression.ReadCSV_Passing_Expression(readings, hour, 30, "Daily", Matching);

                // Raw takes the current readings, Tag1 leaving Tag10 whole, FiftMin the quarter's
                // slot; Hour waits for minute 0; Daily sums the formula's quarter rows of the day.
                Assert.Equal("7 " + h + ":30:00.000 11.5;9 " + h + ":30:00.000 5.0", Rows(ws, "BemsMonitoringPointHistory15minRawData"));
                // FiftMin uses the quarter values: f2 = (3 + 6) / 4 = 2.25 and f1 = 3 * 2 + 6 =
                // 12.
                Assert.Equal("8 " + h + ":30:00.000 2.25;9 " + h + ":30:00.000 12.0", Rows(ws, "BemsMonitoringPointHistory15min"));
                Assert.Equal("", Rows(ws, "BemsMonitoringPointHistoryHourly"));
                // f1's only quarter row today is the 12 the FiftMin run just wrote, so the daily
                // value, max and min are all 12.
                Assert.Equal("9 " + DateTime.Now.ToString("yyyy-MM-dd") + " 00:00:00.000 12.0 12.0 12.0",
                             ws.Rows("SELECT PropertyId||' '||CreatedDateTime||' '||DailyValue||' '||MaxValue||' '||MinValue FROM BemsMonitoringPointHistoryDaily"));

                expression.ReadCSV_Passing_Expression(readings, hour, 0, "Hour", Matching);
                // At minute 0 the Hour run uses the hour values, f1 = 10 * 2 + 20 = 40, and the
                // minute is written unpadded, giving ":0:".
                Assert.Equal("9 " + h + ":0:00.000 40.0", Rows(ws, "BemsMonitoringPointHistoryHourly"));
                Assert.Contains("[ReadCSV_Passing_Expression] HourCompleted", ws.Log());
            }
        }

        [Fact]
        public void At_midnight_the_daily_run_closes_the_day_just_ended_from_its_own_rows()
        {
            using (var ws = new Workspace())
            {
                File.WriteAllText("Expression.csv", "f1,F.F.F.T,Tag1,1.2.3.9\r\n");
                // The day that just ended has quarter rows 2 and 6 and a day row of 4; the row of
                // 100 is stamped at the new day's midnight, so it falls outside that day.
                ws.Exec("INSERT INTO BemsMonitoringPointHistory15min VALUES(1,2,3,9,'2026-12-14 08:15:00.000',2);" +
                        "INSERT INTO BemsMonitoringPointHistory15min VALUES(1,2,3,9,'2026-12-14 23:45:00.000',6);" +
                        "INSERT INTO BemsMonitoringPointHistory15min VALUES(1,2,3,9,'2026-12-15 00:0:00.000',100);" +
                        "INSERT INTO BemsMonitoringPointHistoryDaily VALUES(1,2,3,9,'2026-12-14 00:00:00.000',4,4,4)");
                var readings = new Dictionary<string, float[]> { { "AHU_T", Workspace.Reading(1, 1) } };

                new Expression_Process().ReadCSV_Passing_Expression(readings, "2026-12-15 00:00:00.000", 0, "Daily", Matching);

                // The day row is rebuilt from its own quarter rows, so it reads 2 + 6 = 8 with max
                // 6 and min 2, and the seeded 4 does not lower the min.
                Assert.Equal("9 2026-12-14 00:00:00.000 8.0 6.0 2.0",
                             ws.Rows("SELECT PropertyId||' '||CreatedDateTime||' '||DailyValue||' '||MaxValue||' '||MinValue FROM BemsMonitoringPointHistoryDaily"));
            }
        }

        [Fact]
        public void A_key_of_fewer_than_four_parts_stops_the_file()
        {
            using (var ws = new Workspace())
            {
                File.WriteAllText("Expression.csv", "f1,T.F.F.F,Tag1,1.2.3.9\r\nf2,T.F.F.F,Tag1,1.2.3\r\nf3,T.F.F.F,Tag1,1.2.3.7\r\n");
                var readings = new Dictionary<string, float[]> { { "AHU_T", Workspace.Reading(1, 1, now: 4) } };

                // f2's three-part key throws IndexOutOfRangeException, which escapes, so f3 is
                // never reached.
                Assert.Throws<IndexOutOfRangeException>(() => new Expression_Process().ReadCSV_Passing_Expression(readings, "2026-12-14 10:00:00.000", 30, "Raw", Matching));

                // f1, processed before the failing line, keeps the row it wrote, with the value 4.
                Assert.Equal("9 " + DateTime.Now.ToString("HH") + ":30:00.000 4.0", Rows(ws, "BemsMonitoringPointHistory15minRawData"));
            }
        }
    }
}
