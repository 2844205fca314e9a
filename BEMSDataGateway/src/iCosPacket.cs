using System;
using System.Runtime.InteropServices;

namespace BEMSDataGateway
{
    /// <summary>
    /// Packet type numbers read at offset 4 of every frame.
    /// </summary>
    public enum iCosPacketType
    {
        PACKET_MONITORING = 3,
        PACKET_LOGIN = 6
    }

    /// <summary>
    /// Serialize and Deserialize for the packets below, as the records in iCosAlarmNotify.cs do
    /// them: the struct's marshalled bytes in native byte order, and input shorter than the
    /// record refused.
    /// </summary>
    static class iCosPacketMarshal
    {
        public static byte[] Serialize(object packet)
        {
            var buffer = new byte[Marshal.SizeOf(packet)];
            var gch = GCHandle.Alloc(buffer, GCHandleType.Pinned);
            Marshal.StructureToPtr(packet, gch.AddrOfPinnedObject(), false);
            gch.Free();
            return buffer;
        }

        public static T Deserialize<T>(byte[] data)
        {
            if (data == null)
                throw new ArgumentNullException("data");
            if (data.Length < Marshal.SizeOf(typeof(T)))
                throw new ArgumentException("Data is shorter than the record size.", "data");

            var gch = GCHandle.Alloc(data, GCHandleType.Pinned);
            T packet = (T)Marshal.PtrToStructure(gch.AddrOfPinnedObject(), typeof(T));
            gch.Free();
            return packet;
        }
    }

    // Login(6/1), Logout(6/3)
    public struct iCosLogInRequest
    {
        [MarshalAs(UnmanagedType.I4)]
        public int nLength;
        [MarshalAs(UnmanagedType.I4)]
        public int nType;
        [MarshalAs(UnmanagedType.I4)]
        public int nSubType;
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 256)]
        public string szId;
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 256)]
        public string szPassword;

        public byte[] Serialize() { return iCosPacketMarshal.Serialize(this); }
        public void Deserialize(byte[] data) { this = iCosPacketMarshal.Deserialize<iCosLogInRequest>(data); }
    }

    // Login response(6/2)
    public struct iCosLogInResponse
    {
        [MarshalAs(UnmanagedType.I4)]
        public int nLength;
        [MarshalAs(UnmanagedType.I4)]
        public int nType;
        [MarshalAs(UnmanagedType.I4)]
        public int nSubType;
        [MarshalAs(UnmanagedType.I4)]
        public int nResult;

        public byte[] Serialize() { return iCosPacketMarshal.Serialize(this); }
        public void Deserialize(byte[] data) { this = iCosPacketMarshal.Deserialize<iCosLogInResponse>(data); }
    }

    // Register(3/2), Unregister(3/3)
    public struct iCosMonitorRegTag
    {
        [MarshalAs(UnmanagedType.I4)]
        public int nLength;
        [MarshalAs(UnmanagedType.I4)]
        public int nType;
        [MarshalAs(UnmanagedType.I4)]
        public int nSubType;
        [MarshalAs(UnmanagedType.I4)]
        public int nChannel;
        [MarshalAs(UnmanagedType.I4)]
        public int nController;
        [MarshalAs(UnmanagedType.I4)]
        public int nDataType;
        [MarshalAs(UnmanagedType.I4)]
        public int nPoint;

        public byte[] Serialize() { return iCosPacketMarshal.Serialize(this); }
        public void Deserialize(byte[] data) { this = iCosPacketMarshal.Deserialize<iCosMonitorRegTag>(data); }
    }

    // Register array(3/26), Unregister array(3/27)
    public struct iCosMonitorRegTagArray
    {
        [MarshalAs(UnmanagedType.I4)]
        public int nLength;
        [MarshalAs(UnmanagedType.I4)]
        public int nType;
        [MarshalAs(UnmanagedType.I4)]
        public int nSubType;
        [MarshalAs(UnmanagedType.I4)]
        public int nPntCnt;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 50)]
        public TagAddr[] Tags;

        public byte[] Serialize() { return iCosPacketMarshal.Serialize(this); }
        public void Deserialize(byte[] data) { this = iCosPacketMarshal.Deserialize<iCosMonitorRegTagArray>(data); }
    }

    // Value push(3/4), Value write(3/5); nDataType's byte is at offset 20
    public struct iCosMonitorValue
    {
        [MarshalAs(UnmanagedType.I4)]
        public int nLength;
        [MarshalAs(UnmanagedType.I4)]
        public int nType;
        [MarshalAs(UnmanagedType.I4)]
        public int nSubType;
        [MarshalAs(UnmanagedType.I4)]
        public int nChannel;
        [MarshalAs(UnmanagedType.I4)]
        public int nController;
        [MarshalAs(UnmanagedType.I4)]
        public int nDataType;
        [MarshalAs(UnmanagedType.I4)]
        public int nPoint;
        [MarshalAs(UnmanagedType.I4)]
        public int nState;
        [MarshalAs(UnmanagedType.I4)]
        public int nReserved1;
        [MarshalAs(UnmanagedType.I4)]
        public int nReserved2;
        [MarshalAs(UnmanagedType.Struct)]
        public ArrayData Values;

        public byte[] Serialize() { return iCosPacketMarshal.Serialize(this); }
        public void Deserialize(byte[] data) { this = iCosPacketMarshal.Deserialize<iCosMonitorValue>(data); }
    }

    // Text push(3/4) of a data type 6 point, Text write(3/5)
    public struct iCosMonitorText
    {
        [MarshalAs(UnmanagedType.I4)]
        public int nLength;
        [MarshalAs(UnmanagedType.I4)]
        public int nType;
        [MarshalAs(UnmanagedType.I4)]
        public int nSubType;
        [MarshalAs(UnmanagedType.I4)]
        public int nChannel;
        [MarshalAs(UnmanagedType.I4)]
        public int nController;
        [MarshalAs(UnmanagedType.I4)]
        public int nDataType;
        [MarshalAs(UnmanagedType.I4)]
        public int nPoint;
        [MarshalAs(UnmanagedType.I4)]
        public int nState;
        [MarshalAs(UnmanagedType.I4)]
        public int nReserved1;
        [MarshalAs(UnmanagedType.I4)]
        public int nReserved2;
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 256)]
        public string szTextValue;

        public byte[] Serialize() { return iCosPacketMarshal.Serialize(this); }
        public void Deserialize(byte[] data) { this = iCosPacketMarshal.Deserialize<iCosMonitorText>(data); }
    }

    // Value array push(3/22)
    public struct iCosMonitorValueArray
    {
        [MarshalAs(UnmanagedType.I4)]
        public int nLength;
        [MarshalAs(UnmanagedType.I4)]
        public int nType;
        [MarshalAs(UnmanagedType.I4)]
        public int nSubType;
        [MarshalAs(UnmanagedType.I4)]
        public int nPntCnt;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 50)]
        public PointValue[] Values;

        public byte[] Serialize() { return iCosPacketMarshal.Serialize(this); }
        public void Deserialize(byte[] data) { this = iCosPacketMarshal.Deserialize<iCosMonitorValueArray>(data); }
    }

    // Text array push(3/23)
    public struct iCosMonitorTextArray
    {
        [MarshalAs(UnmanagedType.I4)]
        public int nLength;
        [MarshalAs(UnmanagedType.I4)]
        public int nType;
        [MarshalAs(UnmanagedType.I4)]
        public int nSubType;
        [MarshalAs(UnmanagedType.I4)]
        public int nPntCnt;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 5)]
        public PointText[] Values;

        public byte[] Serialize() { return iCosPacketMarshal.Serialize(this); }
        public void Deserialize(byte[] data) { this = iCosPacketMarshal.Deserialize<iCosMonitorTextArray>(data); }
    }

    // Alarm ack from the server(4/9), the fields of iCosAlarmAckNotify
    public struct iCosAlarmAckFromServer
    {
        [MarshalAs(UnmanagedType.I4)]
        public int nLength;
        [MarshalAs(UnmanagedType.I4)]
        public int nType;
        [MarshalAs(UnmanagedType.I4)]
        public int nSubType;
        [MarshalAs(UnmanagedType.Struct)]
        public SYSTEMTIME tmAlarm;
        [MarshalAs(UnmanagedType.I4)]
        public int nChannel;
        [MarshalAs(UnmanagedType.I4)]
        public int nController;
        [MarshalAs(UnmanagedType.I4)]
        public int nDataType;
        [MarshalAs(UnmanagedType.I4)]
        public int nPoint;
        [MarshalAs(UnmanagedType.Struct)]
        public SYSTEMTIME tmAck;
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 256)]
        public string szName;

        public byte[] Serialize() { return iCosPacketMarshal.Serialize(this); }
        public void Deserialize(byte[] data) { this = iCosPacketMarshal.Deserialize<iCosAlarmAckFromServer>(data); }
    }
}
