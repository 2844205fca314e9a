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
            {
                Assert.True(new My_SqlDBInsert().INsert("2", "3", "4", 21.5));
                Assert.Equal("1 2 3 4 2016-09-08 08:43:00.000 21.5",
                             ws.Rows("SELECT SiteId||' '||FacilityTypeId||' '||FacilityCode||' '||PropertyId||' '||CreatedDateTime||' '||CurrentValue FROM BemsMonitoringPointHistory15min"));
                Assert.Contains("INSERT INTO BemsMonitoringPointHistory15min", ws.Log());
            }
            using (var ws = new Workspace(database: false))
            {
                Assert.False(new My_SqlDBInsert().INsert("2", "3", "4", 21.5));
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
                new My_DB_DML().DB_Min_Insert(readings, 15);
                Form1.Enable_EnglishMode = true;
                new My_DB_DML().DB_Min_Insert(readings, 15);

                string log = ws.Log();
                Assert.Matches(new Regex(@"^\d{4}-\d\d-\d\d \d\d:\d\d:\d\d\.\d{3} gateway started\r?$", RegexOptions.Multiline), log);
                Assert.True(log.IndexOf("DB_Min_Insert 에러") < log.IndexOf("DB_Min_Insert Error"));
            }
        }
    }
}
