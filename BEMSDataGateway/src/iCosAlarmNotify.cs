using System;
using System.Linq;
using System.Runtime.InteropServices;

namespace BEMSDataGateway
{
    /// <summary>
    /// Wire record for an alarm notification. Field order, types and SizeConst values fix the byte
    /// layout the control system expects, so reordering or resizing any field changes every offset
    /// after it. With no StructLayout attribute, the C# default is sequential layout with default
    /// packing, so alignment padding can follow the single-byte fields.
    /// </summary>
    public struct iCosAlarmNotify
    {
        [MarshalAs(UnmanagedType.I4)]
        public int nLength;            // sizeof(iCosAlarmNotify)
        [MarshalAs(UnmanagedType.I4)]
        public int nType;              // PACKET_TYPE_ALARM = 304
        [MarshalAs(UnmanagedType.I4)]
        public int nSubType;           // ALARM_NOTIFY = 1
        [MarshalAs(UnmanagedType.Struct)]
        public SYSTEMTIME tmAck;
        [MarshalAs(UnmanagedType.Struct)]
        public SYSTEMTIME tmDateTime;
        [MarshalAs(UnmanagedType.I4)]
        public int nChannel;
        [MarshalAs(UnmanagedType.I4)]
        public int nController;
        [MarshalAs(UnmanagedType.I4)]
        public int nDataType;
        [MarshalAs(UnmanagedType.I4)]
        public int nPoint;
        [MarshalAs(UnmanagedType.U1)]
        public byte byAlarmType;
        [MarshalAs(UnmanagedType.U1)]
        public byte byAlarmLevel;
        [MarshalAs(UnmanagedType.U1)]
        public byte byStatus;          // Ack(1), Occur(2)
        [MarshalAs(UnmanagedType.U1)]
        public byte bySound;
        [MarshalAs(UnmanagedType.U1)]
        public byte byIsClear;         // Alarm(0), Warning(1)
        /// <summary>
        /// Marshalled as exactly 3 bytes; the array assigned here should hold that many.
        /// </summary>
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 3)]
        public byte[] byTemp;
        /// <summary>
        /// Marshalled as exactly 8 bytes, the same length as a double.
        /// </summary>
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 8)]
        public byte[] byVal;
        /// <summary>
        /// Each ByValTStr field takes a fixed 256 bytes in the default ANSI charset. Longer strings
        /// are cut to 255 characters plus a terminating null. On read, the text stops at the first
        /// null.
        /// </summary>
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 256)]
        public string szAckUser;
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 256)]
        public string szAlarmMessage;
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 256)]
        public string szSoundFile;
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 256)]
        public string szAlarmScript;

        /// <summary>
        /// Serialize the struct
        /// </summary>
        /// <returns>A byte array containing the serialized</returns>
        public byte[] Serialize()
        {
            // Allocate a byte array for the struct data
            var buffer = new byte[Marshal.SizeOf(typeof(iCosAlarmNotify))];

            // Allocate a GCHandle and get the array pointer
            var gch = GCHandle.Alloc(buffer, GCHandleType.Pinned);
            // The buffer is pinned so the garbage collector cannot move it while unmanaged code
            // writes through this pointer.
            var pBuffer = gch.AddrOfPinnedObject();

            // Copy data from struct to the array and unpin the gc pointer
            Marshal.StructureToPtr(this, pBuffer, false);
            // The handle must be freed once the copy is done. A handle left pinned keeps the array
            // fixed in the heap and is never reclaimed.
            gch.Free();

            // Multi-byte values come out in the machine's native byte order, which is
            // little-endian on x86 Windows.
            return buffer;
        }

        /// <summary>
        /// Deserializes a byte array to the struct
        /// </summary>
        /// <param name="data">Byte array containing the object data</param>
        public void Deserialize(byte[] data)
        {
            if (data == null)
                throw new ArgumentNullException("data");
            // Shorter input is rejected before pinning, because PtrToStructure would otherwise
            // read past the end of the array. Bytes beyond the record size are ignored.
            if (data.Length < Marshal.SizeOf(typeof(iCosAlarmNotify)))
                throw new ArgumentException("Data is shorter than the record size.", "data");

            // Allocate a GCHandle for the byte array and get the array pointer
            var gch = GCHandle.Alloc(data, GCHandleType.Pinned);

            // Set the struct contents to the byte array data. (Copy from array to struct instance)
            this = (iCosAlarmNotify)Marshal.PtrToStructure(gch.AddrOfPinnedObject(),
            typeof(iCosAlarmNotify));

            gch.Free();
            // Unpin the gc pointer.
        }
    }

    #region SetAlarm(304/2)
    /// <summary>
    /// Alarm limit setting record. byAlarmType is followed by a double, so default packing inserts
    /// padding before fAlarmValue. Marshal.SizeOf counts that padding, and the peer must use the
    /// same alignment.
    /// </summary>
    public struct iCosAlarmSet
    {
        [MarshalAs(UnmanagedType.I4)]
        public int nLength;
        [MarshalAs(UnmanagedType.I4)]
        public int nType;              // PACKET_TYPE_ALARM = 304
        [MarshalAs(UnmanagedType.I4)]
        public int nSubType;           // ALARM_SET = 2
        [MarshalAs(UnmanagedType.I4)]
        public int nChannel;
        [MarshalAs(UnmanagedType.I4)]
        public int nController;
        [MarshalAs(UnmanagedType.I4)]
        public int nDataType;
        [MarshalAs(UnmanagedType.I4)]
        public int nPoint;
        [MarshalAs(UnmanagedType.U1)]
        public byte byAlarmType;
        /// <summary>
        /// An 8-byte IEEE double, written in native byte order.
        /// </summary>
        [MarshalAs(UnmanagedType.R8)]
        public double fAlarmValue;
        public byte[] Serialize()
        {
            // Allocate a byte array for the struct data
            var buffer = new byte[Marshal.SizeOf(typeof(iCosAlarmSet))];

            // Allocate a GCHandle and get the array pointer
            var gch = GCHandle.Alloc(buffer, GCHandleType.Pinned);
            // The buffer is pinned so its address stays valid during the copy below.
            var pBuffer = gch.AddrOfPinnedObject();

            // Copy data from struct to the array and unpin the gc pointer
            Marshal.StructureToPtr(this, pBuffer, false);
            // The handle is released right after the copy so the array is not held pinned.
            gch.Free();

            return buffer;
        }

        /// <summary>
        /// Deserializes a byte array to the struct
        /// </summary>
        /// <param name="data">Byte array containing the object data</param>
        public void Deserialize(byte[] data)
        {
            if (data == null)
                throw new ArgumentNullException("data");
            // Input shorter than the marshalled size, padding included, is refused before any
            // native read happens.
            if (data.Length < Marshal.SizeOf(typeof(iCosAlarmSet)))
                throw new ArgumentException("Data is shorter than the record size.", "data");

            // Allocate a GCHandle for the byte array and get the array pointer
            var gch = GCHandle.Alloc(data, GCHandleType.Pinned);

            // Set the struct contents to the byte array data. (Copy from array to struct instance)
            this = (iCosAlarmSet)Marshal.PtrToStructure(gch.AddrOfPinnedObject(),
            typeof(iCosAlarmSet));

            gch.Free();
            // Unpin the gc pointer.
        }
    }
    #endregion

    #region ackNotify(304/5)
    /// <summary>
    /// Acknowledgement record for one alarm. It carries two SYSTEMTIME values: tmAlarm is placed
    /// before the point identifiers and tmAck after them. Swapping them would shift every following
    /// offset.
    /// </summary>
    public struct iCosAlarmAckNotify
    {
        [MarshalAs(UnmanagedType.I4)]
        public int nLength;
        [MarshalAs(UnmanagedType.I4)]
        public int nType;              // PACKET_TYPE_ALARM = 304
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
        /// <summary>
        /// This is a fixed 256-byte ANSI field. Names longer than 255 characters are truncated.
        /// </summary>
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 256)]
        public string szName;
        public byte[] Serialize()
        {
            // Allocate a byte array for the struct data
            var buffer = new byte[Marshal.SizeOf(typeof(iCosAlarmAckNotify))];

            // Allocate a GCHandle and get the array pointer
            var gch = GCHandle.Alloc(buffer, GCHandleType.Pinned);
            // The buffer is pinned for the duration of the StructureToPtr copy.
            var pBuffer = gch.AddrOfPinnedObject();

            // Copy data from struct to the array and unpin the gc pointer
            Marshal.StructureToPtr(this, pBuffer, false);
            // The handle is freed once the bytes are written.
            gch.Free();

            return buffer;
        }

        /// <summary>
        /// Deserializes a byte array to the struct
        /// </summary>
        /// <param name="data">Byte array containing the object data</param>
        public void Deserialize(byte[] data)
        {
            if (data == null)
                throw new ArgumentNullException("data");
            // Records shorter than the full layout are rejected. Trailing extra bytes are ignored.
            if (data.Length < Marshal.SizeOf(typeof(iCosAlarmAckNotify)))
                throw new ArgumentException("Data is shorter than the record size.", "data");

            // Allocate a GCHandle for the byte array and get the array pointer
            var gch = GCHandle.Alloc(data, GCHandleType.Pinned);

            // Set the struct contents to the byte array data. (Copy from array to struct instance)
            this = (iCosAlarmAckNotify)Marshal.PtrToStructure(gch.AddrOfPinnedObject(),
            typeof(iCosAlarmAckNotify));

            gch.Free();
            // Unpin the gc pointer.
        }
    }
    #endregion
    #region DeleteAlarm(304/4)
    /// <summary>
    /// Deletion record for one alarm. It holds only fixed-size fields, so its size depends only on
    /// the field types and padding.
    /// </summary>
    public struct iCosAlarmDelete
    {
        [MarshalAs(UnmanagedType.I4)]
        public int nLength;
        [MarshalAs(UnmanagedType.I4)]
        public int nType;              // PACKET_TYPE_ALARM = 304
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
        public byte[] Serialize()
        {
            // Allocate a byte array for the struct data
            var buffer = new byte[Marshal.SizeOf(typeof(iCosAlarmDelete))];

            // Allocate a GCHandle and get the array pointer
            var gch = GCHandle.Alloc(buffer, GCHandleType.Pinned);
            // The buffer is pinned so the pointer stays valid while the struct is copied in.
            var pBuffer = gch.AddrOfPinnedObject();

            // Copy data from struct to the array and unpin the gc pointer
            Marshal.StructureToPtr(this, pBuffer, false);
            // The handle is released right after the copy.
            gch.Free();

            return buffer;
        }

        /// <summary>
        /// Deserializes a byte array to the struct
        /// </summary>
        /// <param name="data">Byte array containing the object data</param>
        public void Deserialize(byte[] data)
        {
            if (data == null)
                throw new ArgumentNullException("data");
            // The same length check as the other records: short input throws, longer input is
            // truncated to the record size.
            if (data.Length < Marshal.SizeOf(typeof(iCosAlarmDelete)))
                throw new ArgumentException("Data is shorter than the record size.", "data");

            // Allocate a GCHandle for the byte array and get the array pointer
            var gch = GCHandle.Alloc(data, GCHandleType.Pinned);

            // Set the struct contents to the byte array data. (Copy from array to struct instance)
            this = (iCosAlarmDelete)Marshal.PtrToStructure(gch.AddrOfPinnedObject(),
            typeof(iCosAlarmDelete));

            gch.Free();
            // Unpin the gc pointer.
        }
    }
    #endregion

    /// <summary>
    /// Bulk acknowledgement record, covering all alarms in a single message. nLength is not set by
    /// Serialize, so the caller fills it in.
    /// </summary>
    public struct iCosAlarmAllAck
    {
        [MarshalAs(UnmanagedType.I4)]
        public int nLength;            // sizeof(iCosAlarmAllAck)
        [MarshalAs(UnmanagedType.I4)]
        public int nType;              // PACKET_TYPE_ALARM = 304
        [MarshalAs(UnmanagedType.I4)]
        public int nSubType;           // ALARM_ALL_ACK = 6
        [MarshalAs(UnmanagedType.Struct)]
        public SYSTEMTIME tmAck;
        [MarshalAs(UnmanagedType.I4)]
        public int nUserLevel;
        /// <summary>
        /// This is a fixed 256-byte ANSI field. Text longer than 255 characters is truncated.
        /// </summary>
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 256)]
        public string szAckUser;

        /// <summary>
        /// Serialize the struct
        /// </summary>
        /// <returns>A byte array containing the serialized</returns>
        public byte[] Serialize()
        {
            // Allocate a byte array for the struct data
            var buffer = new byte[Marshal.SizeOf(typeof(iCosAlarmAllAck))];

            // Allocate a GCHandle and get the array pointer
            var gch = GCHandle.Alloc(buffer, GCHandleType.Pinned);
            // The buffer is pinned while StructureToPtr writes through this address.
            var pBuffer = gch.AddrOfPinnedObject();

            // Copy data from struct to the array and unpin the gc pointer
            Marshal.StructureToPtr(this, pBuffer, false);
            // The handle is freed right after the copy so the array is not left pinned.
            gch.Free();

            return buffer;
        }

        /// <summary>
        /// Deserializes a byte array to the struct
        /// </summary>
        /// <param name="data">Byte array containing the object data</param>
        public void Deserialize(byte[] data)
        {
            if (data == null)
                throw new ArgumentNullException("data");
            // Input shorter than the marshalled size is rejected before pinning.
            if (data.Length < Marshal.SizeOf(typeof(iCosAlarmAllAck)))
                throw new ArgumentException("Data is shorter than the record size.", "data");

            // Allocate a GCHandle for the byte array and get the array pointer
            var gch = GCHandle.Alloc(data, GCHandleType.Pinned);

            // Set the struct contents to the byte array data. (Copy from array to struct instance)
            this = (iCosAlarmAllAck)Marshal.PtrToStructure(gch.AddrOfPinnedObject(),
            typeof(iCosAlarmAllAck));

            gch.Free();
            // Unpin the gc pointer.
        }
    }
}
