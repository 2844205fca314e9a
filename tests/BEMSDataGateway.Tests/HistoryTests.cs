/*
 * Checks how My_DB_DML writes point readings into the quarter-hour, hourly and daily history
 * tables, using readings built by Workspace.Reading from a property id, a statistic type and
 * quarter, hour and current values. Tests seed rows where needed, call the writers (delete then
 * insert the slot that ended, then insert the current slot; or the hour and day updates) and
 * compare the tables as printed by Rows15min and RowsDaily. The expected rows fix how each
 * statistic type is handled, what minute 15 and minute 0 add, and which writers log and which
 * throw when there is no database.
 */
using System;
using System.Collections.Generic;
using System.Data.Common;
using Xunit;

namespace BEMSDataGateway.Tests
{
    public class HistoryTests
    {
        /// <summary>
        /// substr from character 15 keeps the time from the minutes on, such as "30:00.000", so
        /// rows compare without date or hour.
        /// </summary>
        private const string Rows15min = "SELECT PropertyId||' '||substr(CreatedDateTime,15)||' '||CurrentValue FROM BemsMonitoringPointHistory15min ORDER BY PropertyId, CreatedDateTime, CurrentValue";
        private const string RowsDaily = "SELECT PropertyId||' '||CreatedDateTime||' '||DailyValue||' '||MaxValue||' '||MinValue FROM BemsMonitoringPointHistoryDaily ORDER BY PropertyId, CreatedDateTime";

        [Fact]
        public void A_quarter_replaces_the_slot_that_ended_and_records_the_current_slot()
        {
            using (var ws = new Workspace())
            {
                var readings = new Dictionary<string, float[]>
                {
                    { "avg", Workspace.Reading(1, 1, quarter: 12.5f, now: 3) },
                    { "sum", Workspace.Reading(2, 2, quarter: -4, now: 8) },
                    { "total", Workspace.Reading(3, 3, quarter: 40, now: 41) },
                    { "onoff", Workspace.Reading(4, 6, quarter: 1, now: 5) },
                    { "none", Workspace.Reading(5, 7, quarter: 9, now: 9) },
                };
                // The seeded rows sit in the slot that ended, minute 15: property 1 holds 99 and
                // property 3 holds 38.
                ws.Exec("INSERT INTO BemsMonitoringPointHistory15min VALUES(1,2,3,1,'" + DateTime.Now.ToString("yyyy-MM-dd HH:15:00.000") + "',99);" +
                        "INSERT INTO BemsMonitoringPointHistory15min VALUES(1,2,3,3,'" + DateTime.Now.ToString("yyyy-MM-dd HH:15:00.000") + "',38)");
                var dml = new My_DB_DML();

                // At minute 30 the delete clears property 1's 99 so the insert can put 12.5 in its
                // place, while property 3 keeps 38 and gets its quarter value 40 at minute 30;
                // type 2's quarter value of -4 is stored as 0.
                dml.DB_Min_Delete(readings, 30);
                dml.DB_Min_Insert(readings, 30);
                dml.DB_Min_Insert_Now(readings, 30);

                // The type 3 running total is stamped at the current slot and keeps the slot that
                // ended; types 2 and 5 write 0 now, type 6 writes 1 or 0, type 7 writes nothing.
                Assert.Equal("1 15:00.000 12.5;1 30:00.000 3.0;2 15:00.000 0.0;2 30:00.000 0.0;" +
                             "3 15:00.000 38.0;3 30:00.000 40.0;3 30:00.000 41.0;4 15:00.000 1.0;4 30:00.000 1.0", ws.Rows(Rows15min));
            }
        }

        [Fact]
        public void The_00_15_slot_also_opens_the_day_row()
        {
            using (var ws = new Workspace())
            {
                // Fixing the local hour at 0 puts minute 15 at 00:15, the slot expected to open
                // the day's row.
                ws.SetLocalHour(0);
                var readings = new Dictionary<string, float[]>
                {
                    { "avg", Workspace.Reading(1, 1, quarter: 12.5f) },
                    { "total", Workspace.Reading(3, 3, quarter: 40) },
                };
                string today = DateTime.Now.ToString("yyyy-MM-dd 00:00:00.000");

                new My_DB_DML().DB_Min_Insert(readings, 15);
                // Only property 1 gets a day row; property 3, of type 3, gets none from this
                // insert.
                Assert.Equal("1 " + today + " 12.5 12.5 12.5", ws.Rows(RowsDaily));

                // A formula point has no type filter: it opens its day row whatever its type.
                new My_DB_DML().Expression_Insert(new Dictionary<string, float[]> { { "f", Workspace.Reading(9, 3, quarter: 7) } }, 15);
                Assert.Equal("1 " + today + " 12.5 12.5 12.5;9 " + today + " 7.0 7.0 7.0", ws.Rows(RowsDaily));
                // Expression_Insert also writes its quarter row, at minute 15 with value 7.
                Assert.Contains("9 15:00.000 7.0", ws.Rows(Rows15min));
            }
        }

        [Fact]
        public void Without_a_database_the_quarter_insert_logs_and_the_others_throw()
        {
            using (var ws = new Workspace(database: false))
            {
                var readings = new Dictionary<string, float[]> { { "avg", Workspace.Reading(1, 1) } };
                var dml = new My_DB_DML();

                dml.DB_Min_Insert(readings, 15);

                Assert.Contains("DB_Min_Insert Error", ws.Log());
                // ThrowsAny accepts SqlException because it derives from DbException; the open
                // fails because the database file does not exist.
                Assert.ThrowsAny<DbException>(() => dml.DB_Min_Delete(readings, 15));
                Assert.ThrowsAny<DbException>(() => dml.DB_Hour_Update(readings, 15, "2026-12-14 10:00:00.000"));
            }
        }

        [Fact]
        public void An_hour_row_is_opened_at_15_updated_after_and_closed_at_minute_0()
        {
            using (var ws = new Workspace())
            {
                // The hour value sits at index 12 of each reading array, which is why the steps
                // below set [12] to move a point's hour value between calls.
                var readings = new Dictionary<string, float[]>
                {
                    { "avg", Workspace.Reading(1, 1, hour: 10) },
                    { "sum", Workspace.Reading(2, 2, hour: -5) },
                    { "total", Workspace.Reading(3, 3, hour: 100) },
                    { "none", Workspace.Reading(4, 7, hour: 1) },
                };
                var dml = new My_DB_DML();

                dml.DB_Hour_Update(readings, 15, "2026-12-14 10:00:00.000");
                readings["avg"][12] = 20;
                dml.DB_Hour_Update(readings, 30, "2026-12-14 10:00:00.000");
                readings["avg"][12] = 30;
                readings["total"][12] = 130;
                // The time now names the next hour, yet avg's 30 lands in the row opened at the
                // earlier hour, while type 3 keeps 100 there and opens the new hour with 130; type
                // 7 never gets an hourly row.
                dml.DB_Hour_Update(readings, 0, "2026-12-14 11:00:00.000");

                // A negative sum is clamped to 0, in the caller's array too; at minute 0 the
                // running total opens the new hour's row.
                Assert.Equal(0, readings["sum"][12]);
                Assert.Equal("1 2026-12-14 10:00:00.000 30.0;2 2026-12-14 10:00:00.000 0.0;" +
                             "3 2026-12-14 10:00:00.000 100.0;3 2026-12-14 11:00:00.000 130.0",
                             ws.Rows("SELECT PropertyId||' '||CreatedDateTime||' '||CurrentValue FROM BemsMonitoringPointHistoryHourly ORDER BY PropertyId, CreatedDateTime"));
            }
        }

        /// <summary>
        /// Each property gets two quarter rows, 2 and 6, on the same day as its day row, which
        /// holds 4 for the daily value, max and min.
        /// </summary>
        private static void SeedDay(Workspace ws, params int[] properties)
        {
            foreach (int p in properties)
                ws.Exec("INSERT INTO BemsMonitoringPointHistory15min VALUES(1,2,3," + p + ",'2026-12-14 08:15:00.000',2);" +
                        "INSERT INTO BemsMonitoringPointHistory15min VALUES(1,2,3," + p + ",'2026-12-14 09:15:00.000',6);" +
                        "INSERT INTO BemsMonitoringPointHistoryDaily VALUES(1,2,3," + p + ",'2026-12-14 00:00:00.000',4,4,4)");
        }

        [Fact]
        public void The_day_row_takes_each_statistic_type_and_the_max_and_min()
        {
            using (var ws = new Workspace())
            {
                SeedDay(ws, 1, 2, 3, 4, 5, 6, 7);
                var readings = new Dictionary<string, float[]>
                {
                    { "avg", Workspace.Reading(1, 1, quarter: 9) },
                    { "sum", Workspace.Reading(2, 2, quarter: 1) },
                    { "total", Workspace.Reading(3, 3, hour: 50) },
                    { "ontime", Workspace.Reading(4, 4, quarter: 9) },
                    { "sum2", Workspace.Reading(5, 5, quarter: 9) },
                    { "onoff", Workspace.Reading(6, 6, quarter: 1) },
                    { "none", Workspace.Reading(7, 7, quarter: 9) },
                };

                // Types 2, 4 and 5 set the daily value to 2 + 6 = 8, type 6 sets it to its quarter
                // value 1, and types 1 and 3 show 4; max and min compare the seeded 4 with the
                // quarter value, or for type 3 with the hour value 50, and type 7 changes nothing.
                new My_DB_DML().DB_Day_Update(readings, 30, "2026-12-14 10:00:00.000");

                Assert.Equal("1 2026-12-14 00:00:00.000 4.0 9.0 4.0;2 2026-12-14 00:00:00.000 8.0 4.0 1.0;" +
                             "3 2026-12-14 00:00:00.000 4.0 50.0 4.0;4 2026-12-14 00:00:00.000 8.0 9.0 4.0;" +
                             "5 2026-12-14 00:00:00.000 8.0 9.0 4.0;6 2026-12-14 00:00:00.000 1.0 4.0 1.0;" +
                             "7 2026-12-14 00:00:00.000 4.0 4.0 4.0", ws.Rows(RowsDaily));

                // At midnight the running total closes the day just ended and opens the new one.
                new My_DB_DML().DB_Day_Update(new Dictionary<string, float[]> { { "total", Workspace.Reading(3, 3, hour: 70) } }, 0, "2026-12-15 00:00:00.000");
                // The day that ended gets max 70 from the running total while its daily value
                // stays 4, and the new day opens at 70 for all three fields.
                Assert.Contains("3 2026-12-14 00:00:00.000 4.0 70.0 4.0;3 2026-12-15 00:00:00.000 70.0 70.0 70.0", ws.Rows(RowsDaily));
            }
        }

        [Fact]
        public void Type_0_type_8_or_a_day_without_readings_skips_only_that_point()
        {
            using (var ws = new Workspace())
            {
                SeedDay(ws, 6, 7);

                // Property 1 is type 0 and has no rows; the call still updates property 6 to daily
                // 1 and min 1.
                new My_DB_DML().DB_Day_Update(new Dictionary<string, float[]> { { "zero", Workspace.Reading(1, 0) }, { "onoff", Workspace.Reading(6, 6, quarter: 1) } }, 30, "2026-12-14 10:00:00.000");
                Assert.Equal("6 2026-12-14 00:00:00.000 1.0 4.0 1.0;7 2026-12-14 00:00:00.000 4.0 4.0 4.0", ws.Rows(RowsDaily));

                // Type 8 has no daily value of its own but keeps the max and min.
                new My_DB_DML().DB_Day_Update(new Dictionary<string, float[]> { { "empty", Workspace.Reading(2, 1) }, { "eight", Workspace.Reading(7, 8, quarter: 9) }, { "onoff", Workspace.Reading(6, 6, quarter: 9) } }, 30, "2026-12-14 10:00:00.000");
                // Property 2 has no rows for the day and is skipped; type 8 keeps daily 4 while
                // max rises to 9, and onoff's 9 becomes its daily value and max while its earlier
                // min of 1 remains.
                Assert.Equal("6 2026-12-14 00:00:00.000 9.0 9.0 1.0;7 2026-12-14 00:00:00.000 4.0 9.0 4.0", ws.Rows(RowsDaily));
            }
        }
    }
}
