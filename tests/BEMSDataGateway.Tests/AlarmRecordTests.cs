/*
 * Serializes each alarm record to bytes, deserializes the bytes into a fresh instance and compares
 * chosen fields, so the byte layout must survive the round trip in both directions. A second test
 * checks that Deserialize refuses null and buffers shorter than the record, and a third checks
 * that a SYSTEMTIME built from a local time holds it in UTC, with Workspace fixing the UTC offset
 * so the result can be predicted.
 */
using System;
using System.Runtime.InteropServices;
using Xunit;

namespace BEMSDataGateway.Tests
{
    public class AlarmRecordTests
    {
        [Fact]
        public void Alarm_records_come_back_from_their_bytes()
        {
            var time = new SYSTEMTIME(new DateTime(2026, 12, 14, 9, 30, 5, 250, DateTimeKind.Utc));
            var notify = new iCosAlarmNotify { nLength = Marshal.SizeOf(typeof(iCosAlarmNotify)), nType = 4, nSubType = 11, tmDateTime = time, nPoint = 30, byStatus = 2, byTemp = new byte[3], byVal = BitConverter.GetBytes(12.5), szAlarmMessage = "High temperature" };
            var set = new iCosAlarmSet { nPoint = 31, byAlarmType = 1, fAlarmValue = 27.5 };
            var ack = new iCosAlarmAckNotify { nPoint = 32, tmAck = time, szName = "operator" };
            var delete = new iCosAlarmDelete { nPoint = 33, tmAlarm = time };
            var allAck = new iCosAlarmAllAck { nSubType = 16, nUserLevel = 3, szAckUser = "admin" };

            byte[] bytes = notify.Serialize();
            var notify2 = new iCosAlarmNotify();
            notify2.Deserialize(bytes);
            var set2 = new iCosAlarmSet();
            set2.Deserialize(set.Serialize());
            var ack2 = new iCosAlarmAckNotify();
            ack2.Deserialize(ack.Serialize());
            var delete2 = new iCosAlarmDelete();
            delete2.Deserialize(delete.Serialize());
            var allAck2 = new iCosAlarmAllAck();
            allAck2.Deserialize(allAck.Serialize());

            Assert.Equal(Marshal.SizeOf(typeof(iCosAlarmNotify)), bytes.Length);
            Assert.Equal(bytes.Length, BitConverter.ToInt32(bytes, 0));
            // The source time is already UTC, so Hour 9 and Milliseconds 250 come back unchanged
            // through SYSTEMTIME and the byte round trip.
            Assert.Equal(new object[] { 30, (byte)2, 12.5, "High temperature", (short)9, (short)250 },
                         new object[] { notify2.nPoint, notify2.byStatus, BitConverter.ToDouble(notify2.byVal, 0), notify2.szAlarmMessage, notify2.tmDateTime.Hour, notify2.tmDateTime.Milliseconds });
            Assert.Equal(new object[] { 31, 27.5, 32, "operator", (short)30, 33, (short)5, 3, "admin" },
                         new object[] { set2.nPoint, set2.fAlarmValue, ack2.nPoint, ack2.szName, ack2.tmAck.Minute, delete2.nPoint, delete2.tmAlarm.Second, allAck2.nUserLevel, allAck2.szAckUser });
        }

        [Fact]
        public void A_record_is_refused_from_no_bytes_or_too_few()
        {
            var notify = new iCosAlarmNotify();

            Assert.Throws<ArgumentNullException>(() => notify.Deserialize(null));
            // A buffer one byte short of the marshalled size is refused with ArgumentException,
            // while null gets ArgumentNullException; eight bytes are too few for iCosAlarmAllAck.
            Assert.Throws<ArgumentException>(() => notify.Deserialize(new byte[Marshal.SizeOf(typeof(iCosAlarmNotify)) - 1]));
            Assert.Throws<ArgumentException>(() => new iCosAlarmAllAck().Deserialize(new byte[8]));
        }

        [Fact]
        public void SYSTEMTIME_holds_the_time_in_UTC()
        {
            using (var ws = new Workspace(database: false))
            {
                // With the offset at +9 hours, 09:00 local becomes 00:00 UTC on the same day, so
                // Hour and Minute are 0 and the day number is unchanged.
                ws.SetUtcOffset(9);

                var time = new SYSTEMTIME(new DateTime(2026, 12, 14, 9, 0, 0, DateTimeKind.Local));

                Assert.Equal(new short[] { 2026, 12, 1, 14, 0, 0 }, new[] { time.Year, time.Month, time.DayOfWeek, time.Day, time.Hour, time.Minute });
            }
        }
    }
}
