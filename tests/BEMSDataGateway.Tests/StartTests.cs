/*
 * Drives start-up end to end: showing Form1 exports the points, connects to the Peer at the port
 * taken from BEMSDataGateway.ini, sends a login frame and then a tag registration frame.
 */
using System.IO;
using Xunit;

namespace BEMSDataGateway.Tests
{
    public class StartTests
    {
        [Fact]
        public void The_window_exports_the_points_logs_in_and_registers_them()
        {
            using (var ws = new Workspace())
            using (var peer = new Peer())
            {
                ws.Exec("INSERT INTO BemsMonitoringPointConfig VALUES(1,2,3,4,1,0,'Supply','AHU_T',0,1); INSERT INTO TB_POINT VALUES(1,1,101,0,'AHU_T')");
                // The settings file must contain the exact text ICOS_Port=9000 for this
                // replacement to take effect.
                File.WriteAllText("BEMSDataGateway.ini", File.ReadAllText("BEMSDataGateway.ini").Replace("ICOS_Port=9000", "ICOS_Port=" + peer.Port));

                using (var form = new Form1())
                {
                    form.Show();
                    peer.Accept();
                    var login = new iCosLogInRequest();
                    // The login frame arrives first and the registration frame second, so they are
                    // read in that order.
                    login.Deserialize(peer.Read());
                    var registration = new iCosMonitorRegTagArray();
                    registration.Deserialize(peer.Read());

                    Assert.Equal("127.0.0.1,1433", form.DBAddressTxt.Text);
                    Assert.Equal("1.2.3.4,AHU_T,2,Tag1,Supply,1", File.ReadAllText("SettingFile.csv"));
                    Assert.Equal("datagateway bems", login.szId + " " + login.szPassword);
                    // Subtype 26 registers one point, and point 101 comes from the TB_POINT row
                    // named AHU_T.
                    Assert.Equal(new[] { 26, 1, 101 }, new[] { registration.nSubType, registration.nPntCnt, registration.Tags[0].nPoint });
                    Assert.Contains("Started with 1 points", ws.Log());
                }
            }
        }
    }
}
