/*
 * Holds a date and time as eight unsigned 16-bit fields in the order of the Win32 SYSTEMTIME
 * structure, for passing to native time calls.
 */
using System;
using System.Runtime.InteropServices;
using System.Windows;
using System.Net.Sockets;

namespace BEMSDataGateway
{
    public struct SYSTEMTIME                                    //Struct Convert System Time
    {
        [MarshalAs(UnmanagedType.U2)]
        public short Year;
        [MarshalAs(UnmanagedType.U2)]
        public short Month;
        [MarshalAs(UnmanagedType.U2)]
        public short DayOfWeek;
        [MarshalAs(UnmanagedType.U2)]
        public short Day;
        [MarshalAs(UnmanagedType.U2)]
        public short Hour;
        [MarshalAs(UnmanagedType.U2)]
        public short Minute;
        [MarshalAs(UnmanagedType.U2)]
        public short Second;
        [MarshalAs(UnmanagedType.U2)]
        public short Milliseconds;

        /// <summary>
        /// Each field comes from the UTC form of dt. DayOfWeek takes the enum's number, with Sunday
        /// as 0, and Milliseconds runs from 0 to 999.
        /// </summary>
        public SYSTEMTIME(DateTime dt)
        {
            dt = dt.ToUniversalTime();  // Convert to UTC time when passing to SetSystemTime.
            Year = (short)dt.Year;
            Month = (short)dt.Month;
            DayOfWeek = (short)dt.DayOfWeek;
            Day = (short)dt.Day;
            Hour = (short)dt.Hour;
            Minute = (short)dt.Minute;
            Second = (short)dt.Second;
            Milliseconds = (short)dt.Millisecond;
        }
    }
}
