/*
 * Tests IcosComm against a Peer that listens on a port, reads the frames the client sends and
 * pushes frames back to it. Session connects under an id and then lets the peer accept; Tagged
 * also loads five tags from TB_POINT; Peer.Responses collects the response events that Peer.Next
 * waits on. Frames are compared by Peer.Kind, their "type/subtype" string, and decoded with each
 * record's Deserialize. The tests cover login and logout, refused connects, reconnecting after the
 * server drops, tag registration in batches, pushed values reaching the tag cache, alarms reaching
 * the response event, and control writes.
 */
using System;
using System.Linq;
using System.Runtime.InteropServices;
using System.Threading;
using Xunit;

namespace BEMSDataGateway.Tests
{
    public class IcosCommTests
    {
        private static IcosComm Session(Peer peer, string id = "gw")
        {
            var icos = new IcosComm();
            Assert.True(icos.Connect("127.0.0.1", peer.Port, id, "pw"));
            peer.Accept();
            return icos;
        }

        [Fact]
        public void A_session_logs_in_logs_out_and_disconnects()
        {
            using (var ws = new Workspace(database: false))
            using (var peer = new Peer())
            {
                var icos = Session(peer);
                // Taken before logging in, so that the login response is caught.
                var responses = Peer.Responses(icos);

                icos.IcosLogin("gw", "pw");
                var login = new iCosLogInRequest();
                login.Deserialize(peer.Read());
                peer.SendLoginResponse(1);
                var response = Peer.Next(responses);
                // A login response with result 1 is expected to mark the session as connected.
                Assert.True(icos.GetConnectionStatus("gw"));
                icos.IcosLogout("gw");
                var logout = new iCosLogInRequest();
                logout.Deserialize(peer.Read());
                icos.Disconnect("gw");

                Assert.Equal("6/1 gw pw", Peer.Kind(login.Serialize()) + " " + login.szId + " " + login.szPassword);
                Assert.Equal(Tuple.Create("gw", "6/2"), Tuple.Create(response.Item1, response.Item2));
                Assert.Equal(1, ((iCosLogInResponse)response.Item3).nResult);
                // The logout frame carries the id with an empty password.
                Assert.Equal("6/3 gw ", Peer.Kind(logout.Serialize()) + " " + logout.szId + " " + logout.szPassword);
                Assert.False(icos.GetConnectionStatus("gw"));
                // A null read means the peer's socket was closed by Disconnect.
                Assert.Null(peer.Read());
            }
        }

        [Fact]
        public void ReDisconnect_logs_out_before_it_closes()
        {
            using (var ws = new Workspace(database: false))
            using (var peer = new Peer())
            {
                var icos = Session(peer);

                // Unlike Disconnect alone, reDisconnect sends the logout frame before it closes
                // the socket.
                icos.reDisconnect("gw");

                Assert.Equal("6/3", Peer.Kind(peer.Read()));
                Assert.Null(peer.Read());
                Assert.False(icos.GetConnectionStatus("gw"));
            }
        }

        [Fact]
        public void A_session_is_refused_without_an_id_twice_or_with_no_server()
        {
            using (var ws = new Workspace(database: false))
            using (var peer = new Peer())
            {
                var icos = Session(peer);
                int closedPort;
                // The peer is disposed at once, so nothing is listening on this port.
                using (var closed = new Peer()) closedPort = closed.Port;

                Assert.False(icos.Connect("127.0.0.1", peer.Port, "", "pw"));
                Assert.False(icos.Connect("127.0.0.1", peer.Port, "gw", "pw"));
                // An empty id, an id already connected and a port with no listener each return
                // false; the failure is logged.
                Assert.False(icos.Connect("127.0.0.1", closedPort, "other", "pw"));
                Assert.Contains("Icos Connect Failed", ws.Log());
                Assert.False(icos.GetConnectionStatus("other"));
                icos.IcosLogin("other", "pw");
                // Login and Disconnect for an id with no session must not throw or touch the gw
                // session, which stays connected.
                icos.Disconnect("other");
                Assert.True(icos.GetConnectionStatus("gw"));
            }
        }

        [Fact]
        public void The_monitor_reconnects_and_logs_in_again_after_the_server_drops()
        {
            using (var ws = new Workspace(database: false))
            using (var peer = new Peer())
            {
                var icos = Session(peer);
                icos.IcosLogin("gw", "pw");
                peer.Read();
                // InitThread starts the monitor; after Drop the client is expected to reconnect on
                // its own, and Accept(20) waits for it.
                icos.InitThread();

                peer.Drop();
                peer.Accept(20);
                var login = new iCosLogInRequest();
                // The first frame on the new connection is a login with the id and password given
                // at the first connect.
                login.Deserialize(peer.Read());

                Assert.Equal("6/1 gw pw", Peer.Kind(login.Serialize()) + " " + login.szId + " " + login.szPassword);
                Assert.True(icos.GetConnectionStatus("gw"));
                // Leaves the monitor, which runs on, nothing to reconnect.
                icos.Disconnect("gw");
            }
        }

        private static IcosComm Tagged(Workspace ws, Peer peer, string id = "gw")
        {
            // Five tags on points 30 to 34: AI and AI2 analog (types 0 and 1), DI digital (type
            // 3), TXT and TXT2 text (type 6).
            ws.Exec("INSERT INTO TB_POINT VALUES(1,2,30,0,'AI'); INSERT INTO TB_POINT VALUES(1,2,31,6,'TXT');" +
                    "INSERT INTO TB_POINT VALUES(1,2,32,3,'DI'); INSERT INTO TB_POINT VALUES(1,2,33,1,'AI2');" +
                    "INSERT INTO TB_POINT VALUES(1,2,34,6,'TXT2')");
            var icos = Session(peer, id);
            Assert.True(icos.InitTagAddress(1, "127.0.0.1", "BEMS", "sa", "bems"));
            return icos;
        }

        [Fact]
        public void Tags_register_in_batches_of_50_and_unregister()
        {
            using (var ws = new Workspace())
            using (var peer = new Peer())
            {
                // The recursive query inserts tags T1 to T120 on points 1 to 120, all of type 0.
                ws.Exec("INSERT INTO TB_POINT WITH RECURSIVE n(i) AS (SELECT 1 UNION ALL SELECT i + 1 FROM n WHERE i < 120) SELECT 1, 2, i, 0, 'T' || i FROM n");
                var icos = Session(peer);
                icos.InitTagAddress(1, "127.0.0.1", "BEMS", "sa", "bems");
                string all = string.Join(",", Enumerable.Range(1, 120).Select(i => "T" + i));
                Func<string> batch = () =>
                {
                    var array = new iCosMonitorRegTagArray();
                    byte[] frame = peer.Read();
                    array.Deserialize(frame);
                    return Peer.Kind(frame) + " " + array.nPntCnt + " from " + array.Tags[0].nPoint;
                };

                // The count is 121 but "unknown" has no tag, so 120 points go out, 50 per frame:
                // 50, 50, then 20.
                icos.IcosRegTagArray("gw", 121, all + ",unknown");
                Assert.Equal(new[] { "3/26 50 from 1", "3/26 50 from 51", "3/26 20 from 101" }, new[] { batch(), batch(), batch() });
                Assert.Equal(120, icos.GetRegTagCount("gw"));

                // Unregistering 60 points sends 50 and then 10, leaving 60 registered.
                icos.IcosUnregTagArray("gw", 60, string.Join(",", Enumerable.Range(1, 60).Select(i => "T" + i)));
                Assert.Equal(new[] { "3/27 50 from 1", "3/27 10 from 51" }, new[] { batch(), batch() });
                Assert.Equal(60, icos.GetRegTagCount("gw"));

                // Each known name goes out in its own 3/2 frame and "nope" is skipped, yet the
                // return value is 1.
                Assert.Equal(1, icos.IcosRegTag("gw", 2, "T1,nope,T2"));
                Assert.Equal(1, icos.IcosUnregTag("gw", 1, "T61"));
                var tag = new iCosMonitorRegTag();
                Assert.Equal(new[] { "3/2 1", "3/2 2", "3/3 61" }, new[] { peer.Read(), peer.Read(), peer.Read() }.Select(f => { tag.Deserialize(f); return Peer.Kind(f) + " " + tag.nPoint; }));
                Assert.StartsWith("T62,T63,", icos.GetRegTags("gw"));
                // The remaining T62 to T120 come first in the list, and the re-registered T1 and
                // T2 are appended at its end.
                Assert.EndsWith(",T120,T1,T2", icos.GetRegTags("gw"));
            }
        }

        [Fact]
        public void Registering_with_no_count_or_an_unknown_id_sends_nothing()
        {
            using (var ws = new Workspace())
            using (var peer = new Peer())
            {
                var icos = Tagged(ws, peer);

                Assert.Equal(0, icos.IcosRegTag("gw", 0, "AI"));
                Assert.Equal(0, icos.IcosUnregTag("gw", 0, "AI"));
                Assert.Equal(0, icos.IcosRegTag("nobody", 1, "AI"));
                icos.IcosRegTagArray("gw", 0, "AI");
                icos.IcosUnregTagArray("nobody", 1, "AI");
                icos.IcosLogout("gw");

                // The first frame the peer reads is the logout, so the zero counts and the unknown
                // id sent nothing.
                Assert.Equal("6/3", Peer.Kind(peer.Read()));
                Assert.Equal(0, icos.GetRegTagCount("gw"));
                Assert.Equal("", icos.GetRegTags("nobody"));
            }
        }

        private static PointValue Value(int point, int type, double analog, byte digital = 0)
        {
            var data = new ArrayData();
            // Types 0 and 1 carry an analog value and the others a digital byte, the same split
            // Write uses in ControlTests.
            if (type < 2) data.analog = analog; else data.digital = digital;
            return new PointValue { nChannel = 1, nController = 2, nDataType = type, nPoint = point, nState = 1, Values = data };
        }

        [Fact]
        public void Pushed_values_and_texts_reach_the_tag_cache()
        {
            using (var ws = new Workspace())
            using (var peer = new Peer())
            {
                var icos = Tagged(ws, peer);
                var responses = Peer.Responses(icos);
                var value = new iCosMonitorValue { nLength = Marshal.SizeOf(typeof(iCosMonitorValue)), nType = 3, nSubType = 4, nChannel = 1, nController = 2, nDataType = 0, nPoint = 30, nState = 1, Values = Value(30, 0, 21.5).Values };
                var text = new iCosMonitorText { nLength = Marshal.SizeOf(typeof(iCosMonitorText)), nType = 3, nSubType = 4, nChannel = 1, nController = 2, nDataType = 6, nPoint = 31, nState = 1, szTextValue = "RUN" };
                var values = new iCosMonitorValueArray { nLength = Marshal.SizeOf(typeof(iCosMonitorValueArray)), nType = 3, nSubType = 22, nPntCnt = 3, Values = new PointValue[50] };
                values.Values[0] = Value(32, 3, 0, 1);
                values.Values[1] = Value(33, 1, 7.25);
                values.Values[2] = Value(99, 1, 8);
                var texts = new iCosMonitorTextArray { nLength = Marshal.SizeOf(typeof(iCosMonitorTextArray)), nType = 3, nSubType = 23, nPntCnt = 1, Values = new PointText[5] };
                texts.Values[0] = new PointText { nChannel = 1, nController = 2, nDataType = 6, nPoint = 34, nState = 2, szTextValue = "AUTO" };
                // A data type above 6 is not read.
                var strange = value;
                strange.nDataType = 7;
                // This last frame has data type 7 and the value 99; AI must still read 21.5
                // afterwards.
                strange.Values.analog = 99;

                // The value array arrives in two segments.
                byte[] array = values.Serialize();
                // The value array is cut after 30 bytes and the rest sent after a pause, so the
                // reader must join a record that arrives in two parts.
                foreach (byte[] packet in new[] { value.Serialize(), text.Serialize(), array.Take(30).ToArray() })
                    peer.Send(packet);
                Thread.Sleep(300);
                foreach (byte[] packet in new[] { array.Skip(30).ToArray(), texts.Serialize(), strange.Serialize() })
                    peer.Send(packet);
                // The login response goes last and is awaited through the response event, marking
                // the point by which the frames sent before it are expected to be handled.
                peer.SendLoginResponse(1);
                Peer.Next(responses);

                int channel = 0, controller = 0, type = 0, point = 0, state = 0;
                Assert.True(icos.GetTagAddress("TXT2", ref channel, ref controller, ref type, ref point, ref state));
                // DI's byte 1 reads as 1.0, TXT2 takes state 2 from the text array, and point 33
                // is looked up by its point number to give AI2.
                Assert.Equal(new object[] { 21.5, "RUN", 1.0, 7.25, "AUTO", 2, "AI2" },
                             new object[] { icos.IcosGetTagValue("AI"), icos.IcosGetTagText("TXT"), icos.IcosGetTagValue("DI"), icos.IcosGetTagValue("AI2"), icos.IcosGetTagText("TXT2"), state, icos.GetTagNameByIndex(33) });
                // Unknown names give 0.0 and "", a text tag has no numeric value, and point 99
                // from the array, which has no tag, has no name.
                Assert.Equal(new object[] { 0.0, "", 0.0, "" }, new object[] { icos.IcosGetTagValue("nope"), icos.IcosGetTagText("nope"), icos.IcosGetTagValue("TXT"), icos.GetTagNameByIndex(99) });
            }
        }

        [Fact]
        public void Alarms_reach_the_response_event()
        {
            using (var ws = new Workspace(database: false))
            using (var peer = new Peer())
            {
                var icos = Session(peer);
                var responses = Peer.Responses(icos);
                var notify = new iCosAlarmNotify { nLength = Marshal.SizeOf(typeof(iCosAlarmNotify)), nType = 4, nSubType = 11, nPoint = 30, byTemp = new byte[3], byVal = new byte[8], szAlarmMessage = "High" };
                var ack = new iCosAlarmAckFromServer { nLength = Marshal.SizeOf(typeof(iCosAlarmAckFromServer)), nType = 4, nSubType = 9, szName = "op" };
                var allAck = new iCosAlarmAllAck { nLength = Marshal.SizeOf(typeof(iCosAlarmAllAck)), nType = 4, nSubType = 16, szAckUser = "admin" };
                var other = new iCosLogInResponse { nLength = Marshal.SizeOf(typeof(iCosLogInResponse)), nType = 4, nSubType = 5 };

                foreach (byte[] packet in new[] { notify.Serialize(), ack.Serialize(), allAck.Serialize(), other.Serialize() })
                    peer.Send(packet);

                var received = Enumerable.Range(0, 4).Select(i => Peer.Next(responses)).ToList();
                Assert.Equal(new[] { "4/11", "4/9", "4/16", "4/5" }, received.Select(r => r.Item2));
                Assert.Equal("High", ((iCosAlarmNotify)received[0].Item3).szAlarmMessage);
                Assert.Equal("op", ((iCosAlarmAckFromServer)received[1].Item3).szName);
                Assert.Equal("admin", ((iCosAlarmAllAck)received[2].Item3).szAckUser);
                // A type 4 frame with subtype 5 still raises the event, but with no record
                // attached.
                Assert.Null(received[3].Item3);
            }
        }

        [Fact]
        public void Control_writes_carry_analog_digital_and_text_values()
        {
            using (var ws = new Workspace())
            using (var peer = new Peer())
            {
                var icos = Tagged(ws, peer);

                icos.IcosControlValue("gw", "AI", 21.5f);
                // DI is digital, so 1.7 is sent as the byte 1.
                icos.IcosControlValue("gw", "DI", 1.7f);
                icos.IcosControlText("gw", "TXT", "AUTO");
                icos.IcosControlValue("gw", "nope", 1);
                icos.IcosControlValue("nobody", "AI", 1);
                icos.IcosControlText("gw", "nope", "x");
                // The unknown tag and id send nothing, so after the three writes the next frame is
                // the logout.
                icos.IcosLogout("gw");

                var analog = new iCosMonitorValue();
                analog.Deserialize(peer.Read());
                var digital = new iCosMonitorValue();
                digital.Deserialize(peer.Read());
                var text = new iCosMonitorText();
                text.Deserialize(peer.Read());
                Assert.Equal(new object[] { "3/5", 30, 1, 21.5, 32, (byte)1, 31, "AUTO" },
                             new object[] { Peer.Kind(analog.Serialize()), analog.nPoint, analog.nState, analog.Values.analog, digital.nPoint, digital.Values.digital, text.nPoint, text.szTextValue });
                Assert.Equal("6/3", Peer.Kind(peer.Read()));
            }
        }
    }
}
