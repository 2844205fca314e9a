/*
 * Runs Creating_Setting_File's two exports against a filled BemsMonitoringPointConfig table and
 * then with no database, comparing the CSV text exactly. The setting file has one line per row:
 * the first four columns joined with dots, the tag name, a mode, a running TagN, the description
 * and the last column. The tag file pairs a zero-based index with each tag name.
 */
using System;
using System.IO;
using Xunit;

namespace BEMSDataGateway.Tests
{
    public class SettingFileTests
    {
        [Fact]
        public void Exports_the_point_configuration_with_dotted_key_mode_and_tag_number()
        {
            using (var ws = new Workspace())
            {
                // IcosAuto, ModbusAuto and ModbusTcpAuto give the mode: 2, 6, 1, 4, 3, 5.
                ws.Exec("INSERT INTO BemsMonitoringPointConfig VALUES(1,2,3,4,1,0,'Supply','AHU_T',0,1);" +
                        "INSERT INTO BemsMonitoringPointConfig VALUES(1,2,3,5,0,0,'Return','AHU_R',1,2);" +
                        "INSERT INTO BemsMonitoringPointConfig VALUES(1,2,3,6,0,1,'','P6',0,3);" +
                        "INSERT INTO BemsMonitoringPointConfig VALUES(1,2,3,7,1,1,'','P7',0,4);" +
                        "INSERT INTO BemsMonitoringPointConfig VALUES(1,2,3,8,0,0,'','P8',0,6);" +
                        "INSERT INTO BemsMonitoringPointConfig VALUES(1,2,3,9,1,0,'','P9',1,7)");
                var export = new Creating_Setting_File();

                export.Create_Setting_Point_File();
                export.Create_Point_File();

                // Lines are joined with CRLF and have no trailing newline. An empty description
                // leaves two commas side by side.
                Assert.Equal("1.2.3.4,AHU_T,2,Tag1,Supply,1\r\n1.2.3.5,AHU_R,6,Tag2,Return,2\r\n" +
                             "1.2.3.6,P6,1,Tag3,,3\r\n1.2.3.7,P7,4,Tag4,,4\r\n1.2.3.8,P8,3,Tag5,,6\r\n1.2.3.9,P9,5,Tag6,,7",
                             File.ReadAllText("SettingFile.csv"));
                Assert.Equal("0,AHU_T\r\n1,AHU_R\r\n2,P6\r\n3,P7\r\n4,P8\r\n5,P9", File.ReadAllText("TagSetFile.csv"));
            }
        }

        [Fact]
        public void Without_a_database_the_last_export_stays_and_the_tag_file_throws()
        {
            using (var ws = new Workspace(database: false))
            {
                File.WriteAllText("SettingFile.csv", "1.2.3.4,AHU_T,2,Tag1,Supply,1");
                var export = new Creating_Setting_File();

                // The failed export leaves the earlier SettingFile.csv untouched and logs both its
                // own failure and the stream write failure.
                export.Create_Setting_Point_File();

                Assert.Equal("1.2.3.4,AHU_T,2,Tag1,Supply,1", File.ReadAllText("SettingFile.csv"));
                Assert.Contains("Create_Setting_Point_File Fail", ws.Log());
                Assert.Contains("WriteToStream Fail", ws.Log());
                // Without a database, Create_Point_File does not log and return; it throws.
                Assert.ThrowsAny<IndexOutOfRangeException>(() => export.Create_Point_File());
            }
        }
    }
}
