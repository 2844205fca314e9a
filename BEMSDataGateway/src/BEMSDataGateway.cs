/*
 * Declares the shapes exchanged with native code. A point is addressed by channel, controller,
 * data type and point number. The value structs add a state, plus either a text buffer or an
 * overlaid digital/analog reading. Table holds history table names, and the delegates type the
 * error and message callbacks. The types contain no logic and only fix field order and marshaling.
 */
using System;
using System.Collections.Concurrent;
using System.IO.MemoryMappedFiles;
using System.Runtime.InteropServices;
using System.Security.Policy;
using System.Security.AccessControl;
using System.Security.Principal;
using System.Windows.Forms;

namespace BEMSDataGateway
{
    #region Delegate

    /// <summary>
    /// 오류 알림
    /// </summary>
    /// <param name="nErrorCode">오류 코드</param>
    public delegate int ErrorFunc(int nErrorCode);

    #endregion Delegate

    #region Structure
    // 아날로그나 디지털 구조체를 합치기 위한 Struct
    [StructLayoutAttribute(LayoutKind.Explicit, Size = 4)]
    public struct ArrayData
    {
        /// <summary>
        /// The byte and the double share offset 0, so writing one overwrites the start of the
        /// other; read whichever field matches the point's data type.
        /// </summary>
        [FieldOffsetAttribute(0)]
        public byte digital;
        [FieldOffsetAttribute(0)]
        public double analog;
    }

    [StructLayoutAttribute(LayoutKind.Explicit, Size = 256)]
    public struct MonitorData
    {
        [FieldOffsetAttribute(0)]
        public byte digital;
        [FieldOffsetAttribute(0)]
        public double analog;
    }

    // Point에 Query
    public struct PointText
    {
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

        /// <summary>
        /// Marshaled as a fixed inline buffer of 256 characters, so longer text is truncated when
        /// marshaled.
        /// </summary>
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 256)]
        public string szTextValue;
    }

    // Point Value
    [StructLayoutAttribute(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
    public struct PointValue
    {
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

        /// <summary>
        /// Embedded inline after nState, so the native side sees the union bytes directly after the
        /// five integers.
        /// </summary>
        [MarshalAs(UnmanagedType.Struct)]
        public ArrayData Values;
    }

    /// <summary>
    /// Has the same four leading fields as PointValue but no state or value, so it only addresses a
    /// point.
    /// </summary>
    [StructLayoutAttribute(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
    public struct TagAddr
    {
        [MarshalAs(UnmanagedType.I4)]
        public int nChannel;

        [MarshalAs(UnmanagedType.I4)]
        public int nController;

        [MarshalAs(UnmanagedType.I4)]
        public int nDataType;

        [MarshalAs(UnmanagedType.I4)]
        public int nPoint;
    }

    static class Table
    {
        /// <summary>
        /// The names differ by interval: 15-minute raw, 15-minute, hourly and daily.
        /// </summary>
        public const string RawT = "BemsMonitoringPointHistory15minRawData";
        public const string FiFt = "BemsMonitoringPointHistory15min";
        public const string Hourly = "BemsMonitoringPointHistoryHourly";
        public const string Daily = "BemsMonitoringPointHistoryDaily";
    }

    delegate void MessageDelegate(string msg);
    delegate void TestDelegate2();
    #endregion Structure
}
