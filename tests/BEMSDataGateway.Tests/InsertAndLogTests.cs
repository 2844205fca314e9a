/*
 * Checks that My_SqlDBInsert.Insert returns true and writes a row when the workspace database
 * exists, and false when it does not. It also checks that the dated log file gets time-stamped
 * lines whose wording follows Form1.Enable_EnglishMode. Each Workspace makes the current directory
 * a fresh folder, so the code under test finds its settings, database and log there.
 */
using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using Xunit;

namespace BEMSDataGateway.Tests
{
    public class InsertAndLogTests
    {
        [Fact]
        public void A_single_insert_is_true_with_the_database_and_false_without()
        {
            using (var ws = new Workspace())
            using (var form = new Form1())
            {
                form.Show();
                // The three strings land in FacilityTypeId, FacilityCode and PropertyId, and 21.5
                // lands in CurrentValue. SiteId 1 is not passed, so the expected row shows that
                // the insert supplies it itself.
                Assert.True(new My_SqlDBInsert().Insert("2", "3", "4", 21.5));
                // Stamped with the time of the insert; the open window shows the status.
                Assert.Equal("1 2 3 4 " + DateTime.Now.ToString("yyyy-MM-dd") + " 21.5",
                             ws.Rows("SELECT SiteId||' '||FacilityTypeId||' '||FacilityCode||' '||PropertyId||' '||substr(CreatedDateTime,1,10)||' '||CurrentValue FROM BemsMonitoringPointHistory15min"));
                Assert.Contains("INSERT INTO BemsMonitoringPointHistory15min", ws.Log());
                Assert.Equal("연결", form.DBAddressTxt.Text);
            }
            // With database: false no BEMS.db is made, and Insert reports the failure as false
            // rather than throwing.
            using (var ws = new Workspace(database: false))
            {
                Assert.False(new My_SqlDBInsert().Insert("2", "3", "4", 21.5));
            }
        }

        [Fact]
        public void The_log_gets_a_time_stamped_line_in_the_language_switched_on()
        {
            using (var ws = new Workspace(database: false))
            {
                var readings = new Dictionary<string, float[]> { { "avg", Workspace.Reading(1, 1) } };

                new LogFileCreate().Log("gateway started");
                Form1.Enable_EnglishMode = false;
                // No database exists here, so each DB_Min_Insert call fails and logs an error in
                // the language switched on at that moment.
                new My_DB_DML().DB_Min_Insert(readings, 15);
                Form1.Enable_EnglishMode = true;
                new My_DB_DML().DB_Min_Insert(readings, 15);

                string log = ws.Log();
                // Multiline lets ^ and $ match one log line, and \r? allows CRLF line endings; the
                // stamp carries milliseconds.
                Assert.Matches(new Regex(@"^\d{4}-\d\d-\d\d \d\d:\d\d:\d\d\.\d{3} gateway started\r?$", RegexOptions.Multiline), log);
                // The Korean-mode error must come before the English one, in the order the calls
                // were made.
                Assert.True(log.IndexOf("DB_Min_Insert 에러") < log.IndexOf("DB_Min_Insert Error"));
            }
        }
    }
}
