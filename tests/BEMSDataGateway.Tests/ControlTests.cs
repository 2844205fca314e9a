/*
 * Runs Control_Point_Group against the workspace database and a Peer that stands in for the
 * server, checking that pending group and point commands in the history tables are sent as write
 * frames and then marked with a service name. Forwarder seeds two tags, opens a session, loads the
 * tag addresses and hands the session to the forwarder; Write decodes the next frame the peer
 * received. Several tests let a pass fail partway, then check that rows left unmarked go out on
 * the next pass and that rows already sent do not.
 */
using System.IO;
using Xunit;

namespace BEMSDataGateway.Tests
{
    public class ControlTests
    {
        // A session under the settings file's ICOS_ID, with tags AI (analog) and DI (digital).
        private static Control_Point_Group Forwarder(Workspace ws, Peer peer)
        {
            // AI is point 30 with data type 0 and DI is point 32 with data type 3; Write reads
            // types below 2 as analog, so AI values show as numbers such as 21.5 and DI values as
            // bytes.
            ws.Exec("INSERT INTO TB_POINT VALUES(1,2,30,0,'AI'); INSERT INTO TB_POINT VALUES(1,2,32,3,'DI')");
            var icos = new IcosComm();
            Assert.True(icos.Connect("127.0.0.1", peer.Port, "datagateway", "bems"));
            peer.Accept();
            // Loads the tags just inserted, so the names in the CSV files resolve to points 30 and
            // 32 in the frames that are sent.
            icos.InitTagAddress(1, "127.0.0.1", "BEMS", "sa", "bems");
            var forwarder = new Control_Point_Group();
            forwarder.setIcosSocket(icos);
            return forwarder;
        }

        private static string Write(Peer peer)
        {
            var write = new iCosMonitorValue();
            byte[] frame = peer.Read();
            write.Deserialize(frame);
            // Gives "type/subtype point value", for example "3/5 30 1" for a write of 1 to AI.
            return Peer.Kind(frame) + " " + write.nPoint + " " + (write.nDataType < 2 ? write.Values.analog : write.Values.digital);
        }

        [Fact]
        public void Group_commands_go_to_every_tag_of_the_group_and_are_marked()
        {
            using (var ws = new Workspace())
            using (var peer = new Peer())
            {
                var forwarder = Forwarder(ws, peer);
                ws.Exec("INSERT INTO BemsControlGroup VALUES(1,'Floor1'); INSERT INTO BemsControlGroup VALUES(2,'Floor2');" +
                        "INSERT INTO BemsControlGroupHistory VALUES(1,0,'2026-12-14 10:00:00.000',1,NULL,NULL);" +
                        "INSERT INTO BemsControlGroupHistory VALUES(2,0,'2026-12-14 10:00:00.000',0,NULL,NULL)");
                // The padded " Floor1 " still matches (both tags are written), the blank line is
                // skipped, and Floor3 has no pending row, so nothing is sent for it.
                File.WriteAllText("GroupMatching.csv", "1,Floor1,AI\r\n1, Floor1 ,DI\r\n\r\n1,Floor3,AI\r\n");

                forwarder.Control_Group();

                // Floor2 has no line: it is marked all the same, and nothing is sent for it.
                Assert.Equal(new[] { "3/5 30 1", "3/5 32 1" }, new[] { Write(peer), Write(peer) });
                // ActionDateTime is set and WriteServiceName is datagateway on both rows, Floor2's
                // included.
                Assert.Equal("1 datagateway;2 datagateway", ws.Rows("SELECT GroupId||' '||WriteServiceName FROM BemsControlGroupHistory WHERE ActionDateTime IS NOT NULL ORDER BY GroupId"));
                Assert.Contains("Perform Control_Group", ws.Log());
            }
        }

        [Fact]
        public void A_failed_group_pass_leaves_its_commands_pending_and_sends_none_twice()
        {
            using (var ws = new Workspace())
            using (var peer = new Peer())
            {
                var forwarder = Forwarder(ws, peer);
                ws.Exec("INSERT INTO BemsControlGroup VALUES(1,'Floor1'); INSERT INTO BemsControlGroup VALUES(2,'Floor2');" +
                        "INSERT INTO BemsControlGroupHistory VALUES(1,0,'2026-12-14 10:00:00.000',1,NULL,NULL);" +
                        "INSERT INTO BemsControlGroupHistory VALUES(2,0,'2026-12-14 10:00:00.000',NULL,NULL,NULL)");

                // This test has not yet written GroupMatching.csv, so the pass logs an error,
                // marks neither row and sends nothing; only two frames arrive in all, as read at
                // the end.
                forwarder.Control_Group();
                Assert.Contains("Control_Group Error", ws.Log());
                Assert.Equal("2", ws.Rows("SELECT count(*) FROM BemsControlGroupHistory WHERE WriteServiceName IS NULL"));

                // Group 2's missing value fails the pass after group 1 was sent; once it has a
                // value, the next pass sends group 2 alone.
                File.WriteAllText("GroupMatching.csv", "1,Floor1,AI\r\n1,Floor2,DI\r\n");
                forwarder.Control_Group();
                ws.Exec("UPDATE BemsControlGroupHistory SET ControlValue = 0 WHERE GroupId = 2");
                forwarder.Control_Group();

                Assert.Equal(new[] { "3/5 30 1", "3/5 32 0" }, new[] { Write(peer), Write(peer) });
                // Every row is marked, and group 1 was sent once over three passes, so a sent
                // command is marked even when a later one fails the pass.
                Assert.Equal("0", ws.Rows("SELECT count(*) FROM BemsControlGroupHistory WHERE WriteServiceName IS NULL"));
            }
        }

        [Fact]
        public void The_other_version_marks_a_group_command_stored_with_milliseconds()
        {
            using (var ws = new Workspace())
            {
                // The command's time carries 250 milliseconds, and the CSV's only line names
                // Floor9, which has no row.
                ws.Exec("INSERT INTO BemsControlGroup VALUES(1,'Floor1'); INSERT INTO BemsControlGroupHistory VALUES(1,0,'2026-12-14 10:00:00.250',1,NULL,NULL)");
                File.WriteAllText("GroupMatching.csv", "1,Floor9,AI\r\n");

                // This Control_Point_Group, from the DataGateWayProject namespace, is run with no
                // session set; the row is expected to be marked regardless.
                new DataGateWayProject.Control_Point_Group().Control_Group();

                // ifnull makes a row left unmarked read as "1 ", so the assertion shows plainly
                // whether the mark was written.
                Assert.Equal("1 datagateway", ws.Rows("SELECT GroupId||' '||ifnull(WriteServiceName,'') FROM BemsControlGroupHistory"));
            }
        }

        [Fact]
        public void Point_commands_mapped_in_ControlFile_csv_are_sent_and_marked()
        {
            using (var ws = new Workspace())
            using (var peer = new Peer())
            {
                var forwarder = Forwarder(ws, peer);
                // Three pending commands: property 4 with 21.5 and a time carrying 250
                // milliseconds, property 5 with 1, and property 6 with no value.
                ws.Exec("INSERT INTO BemsControlPointHistory VALUES(1,2,3,4,'2026-12-14 10:00:00.250',21.5,NULL,NULL);" +
                        "INSERT INTO BemsControlPointHistory VALUES(1,2,3,5,'2026-12-14 10:00:00.000',1,NULL,NULL);" +
                        "INSERT INTO BemsControlPointHistory VALUES(1,2,3,6,'2026-12-14 10:00:00.000',NULL,NULL,NULL)");

                forwarder.Control_Point();
                // Without ControlFile.csv the pass sends nothing and writes nothing to the log.
                Assert.Equal("", ws.Log());

                File.WriteAllText("ControlFile.csv", "1.2.3.4,AI\r\n1.2.3.6,DI\r\n");
                forwarder.Control_Point();
                // Property 4 goes out first; property 6's missing value then fails the pass and
                // leaves it unmarked.
                Assert.Equal("3/5 30 21.5", Write(peer));
                Assert.Contains("Control_Point Error", ws.Log());

                // 1.2.3.6's missing value failed that pass; once it has one, the next pass sends
                // it alone. The unmapped 1.2.3.5 stays pending.
                ws.Exec("UPDATE BemsControlPointHistory SET ControlValue = 1 WHERE PropertyId = 6");
                forwarder.Control_Point();
                Assert.Equal("3/5 32 1", Write(peer));
                // If property 4 had been sent again, the frame read just above would have been its
                // 21.5, so a single "3/5 32 1" there shows no command was repeated.
                Assert.Equal("4 DataGateway;5 ;6 DataGateway", ws.Rows("SELECT PropertyId||' '||ifnull(WriteServiceName,'') FROM BemsControlPointHistory ORDER BY PropertyId"));
                Assert.Contains("Perform Control_Point", ws.Log());
            }
        }
    }
}
