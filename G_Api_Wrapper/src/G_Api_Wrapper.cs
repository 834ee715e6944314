using System;
using System.Linq;
using System.Text;
using System.Runtime.InteropServices;
using System.Dynamic;

namespace G_Api_Wrapper
{
    /// <summary>Class that exposes the functions provided by the dll g_api_can.dll</summary>
    public class GAPI_CAN
    {
        #region CAN API DLL Interface

        /// <summary>
        /// data is passed by reference to its first byte. The native side reads from that address,
        /// so callers pass the first element of an array holding at least dlc bytes.
        /// </summary>
        [DllImport("g_api_can.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern UInt32 G_Can_CyclicMsgs_DefineMsg(UInt32 portHandle, UInt32 id, UInt16 cycleTime, Byte sendState, Byte group, Byte msgCount, ref Byte data, Byte dlc);

        /// <summary>
        /// The parameter struct is passed by reference, so its field order and sizes must match the
        /// native definition exactly.
        /// </summary>
        [DllImport("g_api_can.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern UInt32 G_Can_CyclicMsgs_Ramp_Define(UInt32 portHandle, ref G_Can_CyclicMsgs_Ramp_Define_Parameters_t parameters);

        [DllImport("g_api_can.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern UInt32 G_Can_Monitor_BufferMode_Start(UInt32 portHandle, Byte mode, UInt32 bufferSize);

        [DllImport("g_api_can.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern UInt32 G_Can_Monitor_BufferMode_Stop(UInt32 portHandle);

        /// <summary>
        /// bufferItems receives raw bytes. The wrapper below converts them into
        /// G_Can_Monitor_BufferItem_t values.
        /// </summary>
        [DllImport("g_api_can.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern UInt32 G_Can_Monitor_BufferMode_GetItems(UInt32 portHandle, UInt32 bufferSize, ref UInt32 numberOfItems, ref Byte bufferItems);

        #endregion CAN API DLL Interface

        #region C# wrapper methods

        public static UInt32 Call_G_Can_CyclicMsgs_DefineMsg(UInt32 portHandle, UInt32 id, UInt16 cycleTime, Byte sendState, Byte group, Byte msgCount, ref Byte data, Byte dlc)
        {
            return (G_Can_CyclicMsgs_DefineMsg(portHandle, id, cycleTime, sendState, group, msgCount, ref data, dlc));
        }

        public static UInt32 Call_G_Can_CyclicMsgs_Ramp_Define(UInt32 portHandle, ref G_Can_CyclicMsgs_Ramp_Define_Parameters_t parameters)
        {
            return (G_Can_CyclicMsgs_Ramp_Define(portHandle, ref parameters));
        }

        public static UInt32 Call_G_Can_Monitor_BufferMode_Start(UInt32 portHandle, Byte mode, UInt32 bufferSize)
        {
            return (G_Can_Monitor_BufferMode_Start(portHandle, mode, bufferSize));
        }

        public static UInt32 Call_G_Can_Monitor_BufferMode_Stop(UInt32 portHandle)
        {
            return (G_Can_Monitor_BufferMode_Stop(portHandle));
        }

        public static UInt32 Call_G_Can_Monitor_BufferMode_GetItems(UInt32 portHandle, UInt32 bufferSize, ref UInt32 numberOfItems, ref G_Can_Monitor_BufferItem_t[] bufferItems)
        {
            // The native call fills this scratch array, which holds exactly bufferSize bytes. Its
            // contents are then cut into struct-sized slices. With the 24-byte item layout below,
            // a bufferSize of 2400 holds 100 items. If numberOfItems times the struct size exceeds
            // bufferSize, SubArray throws ArgumentException while slicing.
            byte[] bufferItemsDummy = new Byte[bufferSize];
            UInt32 rslt;

            // Passing the first element by ref hands the native side the address of the pinned
            // array. For that reason bufferSize must be at least 1, or indexing element 0 throws
            // IndexOutOfRangeException.
            rslt = G_Can_Monitor_BufferMode_GetItems(portHandle, bufferSize, ref numberOfItems, ref bufferItemsDummy[0]);

            // G_NO_ERROR is compared, not a local constant. Success therefore means whatever value
            // that static field holds at call time.
            if (GAPI.G_NO_ERROR == rslt)
            {
                // Each item occupies Marshal.SizeOf bytes in the native buffer, and that size is
                // used as the stride. For this layout it is 8+4+2+1+1+8 = 24 bytes.
                UInt32 SizeOfStruct = (UInt32)Marshal.SizeOf(typeof(G_Can_Monitor_BufferItem_t));
                bufferItems = GAPI_Helpers.ByteArrayToStructureArray<G_Can_Monitor_BufferItem_t>(bufferItemsDummy, numberOfItems, SizeOfStruct);
            }
            else
            {
                // On failure callers get an empty array rather than null or a previous result.
                // They can iterate it without a null check.
                bufferItems = new G_Can_Monitor_BufferItem_t[0];
            }

            return (rslt);
        }

        #endregion C# wrapper methods

        #region C# structures


        /// <summary>
        /// The field order and types form the native memory layout, so reordering, retyping or
        /// removing the reserved bytes would shift every following field the library reads.
        /// </summary>
        public struct G_Can_CyclicMsgs_Ramp_Define_Parameters_t
        {
            public UInt32 Id;
            /// <summary>
            /// This embedded struct is 4 bytes (two bytes and a UInt16) and sits inline at this
            /// position in the layout.
            /// </summary>
            public GAPI_Common.G_Common_Signal_t Signal;
            public Byte Mode;
            public Byte Direction;
            public UInt16 MinValue;
            public UInt16 MaxValue;
            public UInt16 UpdateRate;
            /// <summary>
            /// The Double is 8-byte aligned in sequential layout, so padding may be inserted before
            /// it. Changing the preceding fields changes that padding.
            /// </summary>
            public Double Increment;
            public UInt32 RampSum;
            public UInt16 NumberOfFlanks;
            public Byte reserved1;
            public Byte reserved2;
        }

        /// <summary>
        ///	Timestamp	[10 us] of received CAN message
        ///	Id          ID of received CAN message.
        /// Flags       Flags
        /// Dlc         DLC size of CAN message
        /// DataLength  Actual length of the created frame
        ///	Data        Data bytes of CAN message
        /// </summary>
        public struct G_Can_Monitor_BufferItem_t
        {
            /// <summary>
            /// The 8-byte Timestamp first keeps the struct 8-byte aligned. The following fields
            /// pack into 16 bytes before Data.
            /// </summary>
            public UInt64 Timestamp;
            public UInt32 Id;
            public UInt16 Flags;
            public Byte Dlc;
            public Byte DataLength;
            /// <summary>
            /// ByValArray embeds exactly 8 bytes inline. Marshalling always produces an 8-element
            /// array, but a default-constructed item has Data set to null.
            /// </summary>
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 8)]
            public Byte[] Data;

            /// <summary>
            /// Formats the timestamp in decimal and the ID in hex, followed by each data byte as
            /// two hex digits. Example: Timestamp 1500, Id 0x1A2 and data 01 02 … give "1500 1A2 [
            /// 01 02 …]". Calling it on a default item throws NullReferenceException because Data
            /// is null.
            /// </summary>
            public override string ToString()
            {
                string s = string.Format("{0} {1:X} [", Timestamp, Id);

                // All 8 array bytes are printed, not just Dlc or DataLength of them.
                for (int i = 0; i < Data.Length; i++)
                {
                    s = s + " " + string.Format("{0:X2}", Data[i]);
                }
                s += "]";

                return s;
            }
        }

        #endregion C# structures
    }

    /// <summary>Helper class</summary>
    public class GAPI_Helpers
    {
        /// <summary>
        /// Walks the native memory byte by byte until a zero terminator, then decodes the bytes as
        /// UTF-8. A null pointer and an empty string both yield an empty string. The pointer must
        /// reference a terminated string, or the scan reads past it.
        /// </summary>
        public static string PtrToStringUtf8(IntPtr ptr) // ptr is nul-terminated
        {
            if (ptr == IntPtr.Zero)
                return "";
            int len = 0;
            while (System.Runtime.InteropServices.Marshal.ReadByte(ptr, len) != 0) len++;
            if (len == 0)
                return "";
            byte[] array = new byte[len];
            System.Runtime.InteropServices.Marshal.Copy(ptr, array, 0, len);
            return System.Text.Encoding.UTF8.GetString(array);
        }

        /// <summary>
        /// Copies length elements starting at index into a new array. An index or length outside
        /// data makes Array.Copy throw.
        /// </summary>
        public static T[] SubArray<T>(T[] data, Int32 index, Int32 length)
        {
            T[] result = new T[length];
            Array.Copy(data, index, result, 0, length);
            return result;
        }

        /// <summary>
        /// The byte array must hold at least Marshal.SizeOf(T) bytes, because PtrToStructure reads
        /// that many from its start regardless of the array length.
        /// </summary>
        public static T ByteArrayToStructure<T>(byte[] bytes) where T : struct
        {
            T stuff;
            // Pinning keeps the garbage collector from moving the array while its raw address is
            // in use.
            GCHandle handle = GCHandle.Alloc(bytes, GCHandleType.Pinned);
            try
            {
                stuff = (T)Marshal.PtrToStructure(handle.AddrOfPinnedObject(), typeof(T));
            }
            finally
            {
                handle.Free();
            }
            return stuff;
        }

        /// <summary>
        /// The offset argument is the stride of one structure, not a start offset. Slice i begins
        /// at i*offset and is offset bytes long. Example: with 3 structures of 24 bytes, the slices
        /// start at 0, 24 and 48, and the byte array needs at least 72 bytes. If numOfStructures is
        /// 0, the result is an empty array.
        /// </summary>
        public static T[] ByteArrayToStructureArray<T>(byte[] bytes, UInt32 numOfStructures, UInt32 offset) where T : struct
        {
            T[] stuff = new T[numOfStructures];
            byte[] bytesSub;

            for (UInt32 i = 0; i < numOfStructures; i++)
            {
                // Convert.ToInt32 throws OverflowException if the slice start exceeds
                // Int32.MaxValue. A start that fits but runs past the end of bytes makes
                // Array.Copy throw ArgumentException.
                bytesSub = SubArray<byte>(bytes, Convert.ToInt32(i * offset), Convert.ToInt32(offset));

                // The slice is pinned so its address stays fixed while PtrToStructure reads from
                // it. Free runs in finally so a failed conversion never leaves the handle pinned.
                GCHandle handle = GCHandle.Alloc(bytesSub, GCHandleType.Pinned);
                try
                {
                    stuff[i] = (T)Marshal.PtrToStructure(handle.AddrOfPinnedObject(), typeof(T));
                }
                finally
                {
                    handle.Free();
                }
            }

            return stuff;
        }
    }

    /// <summary>Class that exposes the functions provided by the dll g_api_common.dll</summary>
    public class GAPI_Common
    {
        #region Common API DLL Interface

        /// <summary>
        /// The StringBuilder is marshalled as a character buffer using the default ANSI character
        /// set.
        /// </summary>
        [DllImport("g_api_common.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern UInt32 G_Common_OpenInterface(StringBuilder interfaceName, ref UInt32 portHandle);

        [DllImport("g_api_common.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern UInt32 G_Common_CloseInterface(UInt32 portHandle);

        [DllImport("g_api_common.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern UInt32 G_Common_InitInterface(UInt32 portHandle);

        /// <summary>
        /// The response struct is large because of its inline interface array, so it is passed by
        /// reference and filled in place.
        /// </summary>
        [DllImport("g_api_common.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern UInt32 G_Common_GetControllerInfo(UInt32 portHandle, ref G_Common_GetControllerInfo_Rsp_t rsp);

        #endregion Common API DLL Interface

        #region C# wrapper methods

        public static UInt32 Call_G_Common_OpenInterface(StringBuilder interfaceName, ref UInt32 portHandle)
        {
            return (G_Common_OpenInterface(interfaceName, ref portHandle));
        }

        public static UInt32 Call_G_Common_CloseInterface(UInt32 portHandle)
        {
            return (G_Common_CloseInterface(portHandle));
        }

        public static UInt32 Call_G_Common_InitInterface(UInt32 portHandle)
        {
            return (G_Common_InitInterface(portHandle));
        }

        public static UInt32 Call_G_Common_GetControllerInfo(UInt32 portHandle, ref G_Common_GetControllerInfo_Rsp_t rsp)
        {
            return (G_Common_GetControllerInfo(portHandle, ref rsp));
        }

        #endregion C# wrapper methods

        #region C# structures

        /// <summary>
        /// Response structure for the function G_Common_GetControllerInfo
        /// </summary>
        public struct G_Common_GetControllerInfo_Rsp_t
        {
            public Byte ControllerFamily;
            public Byte ControllerType;
            /// <summary>
            /// The reserved bytes pad the header so Flags begins on a 4-byte boundary, matching the
            /// native layout.
            /// </summary>
            public Byte reserved1;
            public Byte reserved2;
            public UInt32 Flags;
            public UInt32 ResetStatusRegister;
            public UInt32 Hardwareversion;
            public UInt32 SoftwareVersion;
            public UInt32 NumberOfInterfaces;
            /// <summary>
            /// Always 512 inline entries of 2 bytes each, 1024 bytes in total. Only the first
            /// NumberOfInterfaces entries carry data.
            /// </summary>
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 512)]
            public Interface_t[] Interfaces;
        }

        /// <summary>
        /// Structure Signal_t
        /// </summary>
        public struct G_Common_Signal_t
        {
            /// <summary>
            /// This layout is 4 bytes long and is embedded in the CAN ramp parameters, so its size
            /// must stay 4.
            /// </summary>
            public Byte Size;
            public Byte ByteOrder;
            public UInt16 Offset;
        }

        /// <summary>
        /// Structure Interface_t
        /// </summary>
        public struct Interface_t
        {
            public Byte InterfaceType;
            public Byte InterfaceNumber;
        }

        #endregion C# structures
    }

    /// <summary>Class that exposes the functions provided by the dll g_api_lvds.dll</summary>
    public class GAPI_LVDS
    {
        #region LVDS DLL Interface

        /// <summary>
        /// Backed by byte so it marshals as a single byte. The numeric values are what the native
        /// library receives, so entries must not be renumbered.
        /// </summary>
        public enum G_Lvds_Common_Data_DataMode_t : byte
        {
            NONE = 0,                       // No data mode programmed.
            I2C_MASTER_TO_DESERIALIZER = 1, // I2C master to deserializer.
            I2C_MASTER_TO_SERIALIZER = 2,   // I2C master to serializer.
            SPI_MASTER_TO_DESERIALIZER = 3, // SPI master to deserializer.
            SPI_MASTER_TO_SERIALIZER = 4,   // SPI master to serializer.
            SPI_PASSTHROUGH_DUAL = 5,       // SPI passthrough for dual cable.
            SPI_RECEIVER_DUAL = 6,          // SPI receiver for dual cable.
            UART_TO_DESERIALIZER = 7,       // UART to deserializer.
            UART_TO_SERIALIZER = 8,         // UART to serializer.
            SPI_TRANSMITTER_DUAL = 9,	    // SPI transmitter for dual cable.
            SPI_SLAVE_TO_DESERIALIZER = 10,	// SPI-Slave to deserializer.
            SPI_SLAVE_TO_SERIALIZER = 11,	// SPI-Slave to serializer.
            I2C_SLAVE_TO_DESERIALIZER = 12,	// I2C-Slave to deserializer.
            I2C_SLAVE_TO_SERIALIZER = 13,	// I2C-Slave to serializer.
            UNKNOWN = 14,                   // Unknown data mode.
            INVALID = 15,                   // Invalid data mode.
            G_LVDS_DATAMODE_16BITS = 16     // 16-bit register addresses.
        }

        public enum G_Lvds_FrameGenerator_FileType_t : byte
        {
            UNKNOWN = 0,
            BMP = 1
        }

        /// <summary>
        /// The values are read from a single-byte field in GetHardwareInfo2, so they must match the
        /// native numbering.
        /// </summary>
        public enum G_Lvds_FrameGenerator_Serializer_t : byte
        {
            UNKNOWN = 0,					// Unattached or unknown serializer.
            MAX9247 = 1,					// Connected to MAX9247 serializer.
            MAX9209_MAX9213 = 2,			// Connected to MAX9209/MAX9213 serializer and deserializer.
            DS90C241 = 3,					// Connected to DS90C241 serializer.
            INAP125T24 = 4,					// Connected to iNA serializer.
            APIX_INAP375T = 5,				// Connected to APIX or iNA serializer.
            DS90UR905Q = 6,					// Connected to DS90UR905Q serializer.
            DS90UB925Q = 7,					// Connected to DS90UB925Q serializer.
            DS90C385A = 8,					// Connected to DS90C385A serializer.
            /// <summary>
            /// MAX9275 and MAX9273 share the same description but are distinct numbers. The value
            /// received, not the name, identifies the case.
            /// </summary>
            MAX9275 = 9,					// Connected to one of the following serializer: MAX9273 or MAX9274 or MAX9275
            MAX9273 = 10,					// Connected to one of the following serializer: MAX9273 or MAX9274 or MAX9275
            MAX9271 = 11,					// Connected to MAX9271 serializer.
            DS90UB947Q = 12,				// Connected to DS90UB947Q serializer.
            MAX9259 = 13,					// Connected to MAX9259 deserializer.
            DS90UB913 = 14,					// Connected to DS90UB913 deserializer.
            RGB888T = 15,					// Connected to RGB888T.
            MAX9295A = 16,					// Connected to MAX9295A serializer.
            DS90UB953 = 17,					// Connected to DS90UB953 serializer.
            APIX_INAP375T_MII = 18,			// Connected to APIX or iNA serializer, MII.
            INAP562T = 19,					// Connected to INAP562T serializer.
            DS90UB971 = 20,					// Connected to DS90UB971 serializer.
            DS90UB981 = 21,					// Connected to DS90UB981 serializer.
            NONE__MIPI_CSI2_TX = 22,		// No IC connected.
            NONE__MIPI_DSI_TX = 23,			// No IC connected.
            NONE__OPEN_LDI_TX = 24,			// No IC connected.
        }

        /// <summary>
        /// TxData always marshals as 256 inline bytes. Only NumberOfTxBytes of them are meaningful,
        /// so the array must be set to 256 elements before the call.
        /// </summary>
        public struct G_Lvds_Common_Data_I2cTransferEx_Cmd_t
        {
            public UInt32 CmdFlags;             // Specifies which of the supplied data should be used.
            public byte NumberOfTxBytes;        // Number of bytes to write.
            public byte NumberOfRxBytes;        // Number of bytes to read.
            public byte SendStartMask;          // Each Bit[N, N+1] masks if start or restart should be send before the next byte.
            public byte reserved;               // Reserved data.
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 256)]
            public Byte[] TxData;      // This buffer contains the data to transmit.
        }

        /// <summary>
        /// RxData is filled inline, and NumberOfRxBytes tells how many of its 256 bytes were
        /// received.
        /// </summary>
        public struct G_Lvds_Common_Data_I2cTransferEx_Rsp_t
        {
            public UInt32 RspFlags;             // Specifies which of the supplied data should be used.
            public byte NumberOfAckBytes;       // Number of acknowledged bytes.
            public byte NumberOfRxBytes;        // Number of bytes to read.
            public byte reserved1;              // Reserved data.
            public byte reserved2;              // Reserved data.
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 256)]
            public Byte[] RxData;      // This buffer contains the received data.
        }

        /// <summary>
        /// Data is a fixed 256-byte inline block, and the field order with its reserved bytes makes
        /// up the layout the library expects.
        /// </summary>
        public struct G_Lvds_Common_Data_Register_Write_Cmd_t
        {
            public UInt32 CmdFlags;             // Specify the GAPI_FLAG_LVDS_COMMAND_WRITE_VIA_I2C_SERIAL_DATA_SIGNAL command.
            public UInt16 RegisterAddress;      // Value of chip register.
            public byte DeviceAddress;          // Indicates the chip address with write indication (Bit0 = 0).
            public byte RegisterValue;          // Value of chip register.
            public byte NumberOfRegisters;      // Number of registers.
            public byte reserved1;              // Reserved data.
            public byte reserved2;              // Reserved data.
            public byte reserved3;              // Reserved data.
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 256)]
            public Byte[] Data;				   // Data to transmit.
        }

        /// <summary>
        /// The command header travels separately from the pixel data, which is passed as a ref to
        /// the first byte of the frame buffer.
        /// </summary>
        public struct G_Lvds_FrameGenerator_DisplayBuffer_Cmd_t
        {
            public UInt32 CmdFlags;				// Informs which command is sent to interface.
            public UInt32 Length;				// Length of buffer.
            public UInt16 HorizontalOffset;		// Number of pixels which should not be displayed on the left and right side.
            public UInt16 VerticalOffset;		// Number of pixels which should not be displayed at the top and bottom.
            public UInt16 HorizontalSize;		// Horizontal size of area which should be displayed.
            public UInt16 VerticalSize;		    // Vertical size of area which should be displayed.
        }
        public struct G_Lvds_FrameGenerator_GetFileInfo_Rsp_t
        {
            public G_Lvds_FrameGenerator_FileType_t FileType;   // Type of file: 0=unknown, 1=BMP.
            public byte reserved;               // Reserved data.
            public UInt16 BitDepth;             // Bit depth of BMP pixels (BITMAPINFOHEADER.biBitCount).
            public UInt32 FileSize;             // Size of file in bytes (BITMAPFILEHEADER.bfSize).
            public UInt32 Width;                // Width of picture (BITMAPINFOHEADER.biWidth).
            public UInt32 Height;               // Height of picture (BITMAPINFOHEADER.biHeight).
        }

        /// <summary>
        /// Timing fields mirror SetDisplayProperties2_Cmd_t in the same order, after a flags word.
        /// Values read here can be copied field by field into a set command.
        /// </summary>
        public struct G_Lvds_FrameGenerator_GetHardwareInfo2_Rsp_t
        {
            public UInt32 HWInfoFlags;			// BitMask that describes which hardware info are valid.
            public UInt32 PixelClockFrequency;	// Frequency in Hz.
            public UInt32 H_BlankWidth;			// Horizontal blanking time = (Horizontal back porch + Horizontal Sync width + Horizontal fron porch) in clock cycles. 
            public UInt32 H_Total;				// Hoizontal total duration in clock cycles of 1 line. This parameter and H_Blank determine the duration of the active video.
            public UInt32 H_SyncWidth;			// Horizontal sync time in clock cycles. !Shall be below H_BlankWidth!
            public UInt32 H_FrontPorch;			// Horizontal front porch time in clock cycles. !Shall be below H_BlankWidth!
            public UInt32 V_BlankWidth;			// Vertical blanking time = (Vertical back porch + Vertical Sync + Vertical fron porch) in clock cycles * H_Total.
            public UInt32 V_Total;				// Vertical total duration in clock cycles = H_Total * number of lines.
            public UInt32 V_SyncWidth;			// Vertical sync time in clock cycles * H_Total. !Shall be below V_BlankWidth!
            public UInt32 V_FrontPorch;			// Vertical front porch time in clock cycles * H_Total.
            public UInt16 FpgaVersion;			// Version of string-FPGA bit-file.
            /// <summary>
            /// A single-byte enum followed by a reserved byte keeps the struct length a multiple of
            /// 4.
            /// </summary>
            public G_Lvds_FrameGenerator_Serializer_t Serializer;	// Type of connected Serializer/Deserializer;
            public byte reserved;               // Reserved data.
        }

        public struct G_Lvds_FrameGenerator_GetMemoryInfo_Rsp_t
        {
            public UInt32 Flags;				// Flag indicates that more parameter are valid.
            public UInt32 MemorySize;			// Total size of memory in byte.
            public UInt32 FreeMemory;			// Size of free memory in byte.
            public UInt32 NumberOfFiles;		// Number of stored files
            /// <summary>
            /// FileNumbers always holds 256 entries, and only the first NumberOfFiles are file ids.
            /// </summary>
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 256)]
            public Byte[] FileNumbers;          // File stored ids.
        }

        public struct G_Lvds_FrameGenerator_SetDisplayProperties2_Cmd_t
        {
            public UInt32 CmdFlags;
            public UInt32 PixelClock;			// Pixel clock in Hz.
            public UInt32 H_BlankWidth;			// Horizontal blanking time = (Horizontal back porch + Horizontal Sync width + Horizontal fron porch) in clock cycles. 
            public UInt32 H_Total;				// Hoizontal total duration in clock cycles of 1 line. This parameter and H_Blank determine the duration of the active video.
            public UInt32 H_SyncWidth;			// Horizontal sync time in clock cycles. !Shall be below H_BlankWidth!
            public UInt32 H_FrontPorch;			// Horizontal front porch time in clock cycles. !Shall be below H_BlankWidth!
            public UInt32 V_BlankWidth;			// Vertical blanking time = (Vertical back porch + Vertical Sync + Vertical fron porch) in clock cycles * H_Total.
            public UInt32 V_Total;				// Vertical total duration in clock cycles = H_Total * number of lines.
            public UInt32 V_SyncWidth;			// Vertical sync time in clock cycles * H_Total. !Shall be below V_BlankWidth!
            public UInt32 V_FrontPorch;			// Vertical front porch time in clock cycles * H_Total.
        } // 40 bytes + Control command - total 48 byte

        /// <summary>Function reads information about the specific file.</summary>
        [DllImport("g_api_lvds.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern UInt32 G_Lvds_FrameGenerator_GetFileInfo(UInt32 portHandle, byte fileNumber, ref G_Lvds_FrameGenerator_GetFileInfo_Rsp_t rsp);

        /// <summary>Function to read the latest settings of the programmable display settings of the serializer chip.</summary>
        /// <returns>Returns no error code.</returns>
        [DllImport("g_api_lvds.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern UInt32 G_Lvds_FrameGenerator_GetHardwareInfo2(UInt32 portHandle, ref G_Lvds_FrameGenerator_GetHardwareInfo2_Rsp_t rsp);

        /// <summary>Function returns information about memory space and files in storage maintained by the belonged interface.</summary>
        [DllImport("g_api_lvds.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern UInt32 G_Lvds_FrameGenerator_GetMemoryInfo(UInt32 portHandle, ref G_Lvds_FrameGenerator_GetMemoryInfo_Rsp_t rsp);

        /// <summary>Function sets the display properties for the serializer.</summary>
        /// <returns>Returns no error code.</returns>
        [DllImport("g_api_lvds.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern UInt32 G_Lvds_FrameGenerator_SetDisplayProperties2(UInt32 portHandle, ref G_Lvds_FrameGenerator_SetDisplayProperties2_Cmd_t cmd);

        /// <summary>Sends a LVDS configuration file to the interface.</summary>
        /// <returns>GAPI_NO_ERROR or an error code from "g_api_error_def.h" otherwise.</returns>
        [DllImport("g_api_lvds.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern UInt32 G_Lvds_Common_Config_Set(UInt32 portHandle, UInt32 cmdFlags, StringBuilder filename);

        /// <summary> Function writes registers via I²C. Both the I²C addresses and the register contents are given in the file.</summary>
        /// <returns>Returns the number of successfully written registers. If the returned value is smaller than the expected value; an I²C error has occurred.</returns>
        [DllImport("g_api_lvds.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern UInt32 G_Lvds_I2C_Write_Register_From_File(UInt32 portHandle, G_Lvds_Common_Data_DataMode_t dataMode, StringBuilder path, ref UInt32 register_written);

        /// <summary>Sends a buffer to the interface to display a (part of the) given frame.</summary>
        /// <returns>Returns no error code.</returns>
        [DllImport("g_api_lvds.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern UInt32 G_Lvds_FrameGenerator_DisplayBuffer(UInt32 portHandle, ref G_Lvds_FrameGenerator_DisplayBuffer_Cmd_t cmd, ref Byte data);

        /// <summary> Function writes a register via I²C from GAPI tool.  </summary>
        /// <returns>Returns no error code.</returns>
        [DllImport("g_api_lvds.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern UInt32 G_Lvds_Common_Data_Register_Write(UInt32 portHandle, ref G_Lvds_Common_Data_Register_Write_Cmd_t cmd);

        /// <summary>Function transmits data to a slave Device via I²C.</summary>
        /// <returns>Returns no error code and response data could be accessed via pointed struct.</returns>
        [DllImport("g_api_lvds.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern UInt32 G_Lvds_Common_Data_I2cTransferEx(UInt32 portHandle, ref G_Lvds_Common_Data_I2cTransferEx_Cmd_t cmd, ref G_Lvds_Common_Data_I2cTransferEx_Rsp_t rsp);

        #endregion LVDS DLL Interface

        #region C# wrapper methods of LVDS DLL Interface

        /// <summary>Function reads information about the specific file.</summary>
        public static UInt32 Call_G_Lvds_FrameGenerator_GetFileInfo(UInt32 portHandle, byte fileNumber, ref G_Lvds_FrameGenerator_GetFileInfo_Rsp_t rsp)
        {
            // The file number is a single byte, so only ids 0 to 255 can be addressed, matching
            // the 256-entry id list in GetMemoryInfo.
            return G_Lvds_FrameGenerator_GetFileInfo(portHandle, fileNumber, ref rsp);
        }

        /// <summary>Function to read the latest settings of the programmable display settings of the serializer chip.</summary>
        /// <returns>Returns no error code.</returns>
        public static UInt32 Call_G_Lvds_FrameGenerator_GetHardwareInfo2(UInt32 portHandle, ref G_Lvds_FrameGenerator_GetHardwareInfo2_Rsp_t rsp)
        {
            return G_Lvds_FrameGenerator_GetHardwareInfo2(portHandle, ref rsp);
        }

        /// <summary>Function returns information about memory space and files in storage maintained by the belonged interface.</summary>
        public static UInt32 Call_G_Lvds_FrameGenerator_GetMemoryInfo(UInt32 portHandle, ref G_Lvds_FrameGenerator_GetMemoryInfo_Rsp_t rsp)
        {
            return G_Lvds_FrameGenerator_GetMemoryInfo(portHandle, ref rsp);
        }

        /// <summary>Function sets the display properties for the serializer.</summary>
        /// <returns>Returns no error code.</returns>
        public static UInt32 Call_G_Lvds_FrameGenerator_SetDisplayProperties2(UInt32 portHandle, ref G_Lvds_FrameGenerator_SetDisplayProperties2_Cmd_t cmd)
        {
            return G_Lvds_FrameGenerator_SetDisplayProperties2(portHandle, ref cmd);
        }

        /// <summary>Sends a LVDS configuration file to the interface.</summary>
        /// <returns>GAPI_NO_ERROR or an error code from "g_api_error_def.h" otherwise.</returns>
        public static UInt32 Call_G_Lvds_Common_Config_Set(UInt32 portHandle, UInt32 cmdFlags, StringBuilder filename)
        {
            return G_Lvds_Common_Config_Set(portHandle, cmdFlags, filename);
        }

        /// <summary> Function writes registers via I²C. Both the I²C addresses and the register contents are given in the file.</summary>
        /// <returns>Returns the number of successfully written registers. If the returned value is smaller than the expected value; an I²C error has occurred.</returns>
        public static UInt32 Call_G_Lvds_I2C_Write_Register_From_File(UInt32 portHandle, G_Lvds_Common_Data_DataMode_t dataMode, StringBuilder path, ref UInt32 register_written)
        {
            // register_written is updated by the native call. A value lower than the number of
            // registers in the file signals an I²C error even when the return code is fine.
            return G_Lvds_I2C_Write_Register_From_File(portHandle, dataMode, path, ref register_written);
        }

        /// <summary>Sends a buffer to the interface to display a (part of the) given frame.</summary>
        /// <returns>Returns no error code.</returns>
        public static UInt32 Call_G_Lvds_FrameGenerator_DisplayBuffer(UInt32 portHandle, ref G_Lvds_FrameGenerator_DisplayBuffer_Cmd_t cmd, ref Byte data)
        {
            // data must be the first byte of a buffer at least cmd.Length bytes long, because the
            // native side reads from that address.
            return G_Lvds_FrameGenerator_DisplayBuffer(portHandle, ref cmd, ref data);
        }
        /// <summary> Function writes a register via I²C from GAPI tool.  </summary>
        /// <returns>Returns no error code.</returns>
        public static UInt32 Call_G_Lvds_Common_Data_Register_Write(UInt32 portHandle, ref G_Lvds_Common_Data_Register_Write_Cmd_t cmd)
        {
            return G_Lvds_Common_Data_Register_Write(portHandle, ref cmd);
        }

        /// <summary>Function transmits data to a slave Device via I²C.</summary>
        /// <returns>Returns no error code and response data could be accessed via pointed struct.</returns>
        public static UInt32 Call_G_Lvds_Common_Data_I2cTransferEx(UInt32 portHandle, ref G_Lvds_Common_Data_I2cTransferEx_Cmd_t cmd, ref G_Lvds_Common_Data_I2cTransferEx_Rsp_t rsp)
        {
            return G_Lvds_Common_Data_I2cTransferEx(portHandle, ref cmd, ref rsp);
        }

        #endregion  
    }

    /// <summary>Class that wraps the dll g_api.dll</summary>
    public class GAPI
    {
        /// <summary>
        /// This static field is never initialised here, so it holds the C# default of 0 until
        /// something assigns it. Every success check in this file compares against it.
        /// </summary>
        public static UInt32 G_NO_ERROR;

        /// <summary> Enum contains the types of interfaces.
        /// </summary>
        public enum G_InterfaceType_t : byte
        {
            UNKNOWN = 0,
            BOOT_LOADER = 1,
            SEQUENCE = 2,
            IO = 3,
            CAN = 4,
            LIN = 5,
            KLINE = 6,
            MOST = 7,
            LVDS = 8,
            FLEXRAY = 9,
            NET2RUN = 10,
            USER_CODE = 11,
            FS = 12,
            RESISTORS = 13,
            ETHERNET = 14,
            COMMON = 15,
            CAN_STM = 16
        }

        /// <summary>
        /// The interfaces can communicate via PXI, PCI, USB or Ethernet bus. Only the host determines the communication type. 
        /// </summary>
        public enum G_HostCommunicationType_t : byte
        {
            UNKNOWN = 0,				// Unknown host communication type.
            PXI = 1,					// PCIe with additional PXI functionality.
            PCI = 2,					// Peripheral Component Interconnect.
            USB = 3,					// Universal Serial Bus.
            ETHERNET = 4,				// Ethernet.
            USB_OVER_ETHERNET = 5,		// USB over Ethernet.
            SERIAL = 6,					// Serial.
            PCIE = 7					// PCIe without additional PXI functionality. 
        }

        /// <summary>
        /// Enum contains the types of host interfaces.
        /// </summary>
        public enum G_HostInterfaceType_t : UInt32
        {
            /// <summary>
            /// The enum is UInt32-backed so it fills the 4-byte HostInterfaceType field in
            /// G_InterfaceData_t. The values are positional, and inserting an entry would misread
            /// every later device type.
            /// </summary>
            PCI3051 = 0,
            PXI3051 = 1,
            PCI3052 = 2,
            PXI3052 = 3,
            PCI3060 = 4,
            PXI3060 = 5,
            PCI3072 = 6,
            PXI3072 = 7,
            PCI3080 = 8,
            PXI3080 = 9,
            USB_BASICCAN = 10,
            USB3052 = 11,
            USB3060 = 12,
            USB_BASICLIN = 13,
            USB3072 = 14,
            USB_BASICCAR = 15,
            USB3080 = 16,
            SMART_CAR_USB = 17,
            ETHERNET = 18,
            USB4120 = 19,
            PCI3090 = 20,
            PXI3090 = 21,
            PXI6153 = 22,
            USB6153 = 23,
            PXI6173 = 24,
            USB6173 = 25,
            PXI6191 = 26,
            USB6191 = 27,
            BASICCAR3085 = 28,
            PXI6181 = 29,
            USB6181 = 30,
            BASIC_CAN_61_PLUS = 31,
            MAGIC_CAR_3 = 32,
            USB4009 = 33,
            PXI6100 = 34,
            PXI3078 = 35,
            USB3132 = 36,
            USB3116 = 37,
            PXI6161 = 38,
            USB4115 = 39,
            USB6161 = 40,
            BASIC_MOST_6161 = 41,
            USB4112 = 42,
            USB4113 = 43,
            BASIC_CAN_6153 = 44,
            BASIC_LIN_6173 = 45,
            BASIC_CAR_6181 = 46,
            BASIC_FLEX_6191 = 47,
            PCI6153 = 48,
            PCI6173 = 49,
            PCI6181 = 50,
            PCI6191 = 51,
            HUB4X = 52,
            APIX2_ADK__TX = 53,
            APIX2_ADK__RX = 54,
            BASIC_CON_4121 = 55,
            PXI4112 = 56,
            PXI4113 = 57,
            ETH3030 = 58,
            ETH3116 = 59,
            ETH3118 = 60,
            ETH3132 = 61,
            ETH3164 = 62,
            ETH31128 = 63,
            PXI3116 = 64,
            PXI3118 = 65,
            PXI3132 = 66,
            PXI3164 = 67,
            PXI31128 = 68,
            USB3118 = 69,
            USB31128 = 70,
            USB3164 = 71,
            PXI6141 = 72,
            PXI4009 = 73,
            GCAR6282 = 74,
            ETH4045 = 75,
            ETH4009 = 76,
            ETH3100 = 77,
            GPCIE6222 = 78,
            GPCIE6281 = 79,
            UNKNOWN = 80,
        }

        #region G_API DLL Interface

        /// <summary>
        /// This function returns a pointer to the error description of the last error which occurred. 
        /// </summary>
        /// <returns> 
        /// Pointer to a nul-terminated string with the error description.
        /// </returns>
        [DllImport("g_api.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern IntPtr G_GetLastErrorDescription();

        /// <summary>
        /// This function returns the major, minor and revision of the API. 
        /// </summary>
        /// <returns> 
        /// If command completed normally it returns G_NO_ERROR otherwise an other error value.
        /// </returns>
        [DllImport("g_api.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern UInt32 G_GetApiVersion(ref UInt32 major, ref UInt32 minor, ref UInt32 revision);

        /// <summary>
        /// This function returns the number of interfaces connected 
        /// to the host system. It can be used with / without interface iteration. 
        /// </summary>
        /// <returns> 
        /// If command completed normally it returns G_NO_ERROR otherwise an other error value.
        /// </returns>
        [DllImport("g_api.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern UInt32 G_Interface_GetInterfaceList(UInt32 cmdFlags, ref UInt32 numberOfInterfaces, ref Byte interfaceData, UInt32 sizeOfInterfaceData);

        /// <summary>
        /// This function returns the name of an interface. 
        /// If the buffer length (parameter "length") is too small to store the name 
        /// it returns the length required to hold it.
        /// </summary>
        /// <returns> 
        /// If command completed normally it returns G_NO_ERROR otherwise an other error value.
        /// </returns>
        [DllImport("g_api.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern UInt32 G_Interface_Name_Get(ref G_InterfaceData_t interfaceData, ref UInt32 length, StringBuilder name);

        #endregion G_API DLL Interface

        #region C# wrapper methods of G_API DLL Interface

        /// <summary>
        /// This function returns the error description of the last error which occurred. 
        /// The char pointer is converted to a normal C# string.
        /// </summary>
        /// <returns> 
        /// The error description, or an empty string if there is none.
        /// </returns>
        public static string Call_G_GetLastErrorDescription()
        {
            // The returned pointer refers to memory owned by the native library. It is only read
            // here and never freed.
            IntPtr ptrErrorDescription = G_GetLastErrorDescription();

            return GAPI_Helpers.PtrToStringUtf8(ptrErrorDescription);
        }

        /// <summary>
        /// This function returns the major, minor and revision of the API. 
        /// </summary>
        /// <returns> 
        /// If command completed normally it returns G_NO_ERROR otherwise an other error value.
        /// </returns>
        public static UInt32 Call_G_GetApiVersion(ref UInt32 major, ref UInt32 minor, ref UInt32 revision)
        {
            return (G_GetApiVersion(ref major, ref minor, ref revision));
        }

        /// <summary>
        /// This function returns the number of interfaces connected to the host system.
        /// The byte array is converted to an array of structs.
        /// It can be used with / without interface iteration. 
        /// </summary>
        /// <returns> 
        /// If command completed normally it returns G_NO_ERROR otherwise an other error value.
        /// </returns>
        public static UInt32 Call_G_Interface_GetInterfaceList(UInt32 cmdFlags, ref UInt32 numberOfInterfaces, ref G_InterfaceData_t[] interfaceData, UInt32 sizeOfInterfaceData)
        {
            // The scratch buffer holds sizeOfInterfaceData bytes, and at least 3584. A
            // numberOfInterfaces larger than the buffer holds makes slicing throw ArgumentException.
            byte[] interfaceDataDummy = new Byte[Math.Max(3584, sizeOfInterfaceData)];
            UInt32 rslt;

            rslt = G_Interface_GetInterfaceList(cmdFlags, ref numberOfInterfaces, ref interfaceDataDummy[0], sizeOfInterfaceData);

            if (G_NO_ERROR == rslt)
            {
                // The stride equals Marshal.SizeOf of G_InterfaceData_t. Four single bytes, eight
                // 4-byte fields (the enum and the three IP structs count as 4 each), one UInt16
                // and two bytes add up to 40.
                UInt32 SizeOfStruct = (UInt32)Marshal.SizeOf(typeof(G_InterfaceData_t));
                interfaceData = GAPI_Helpers.ByteArrayToStructureArray<G_InterfaceData_t>(interfaceDataDummy, numberOfInterfaces, SizeOfStruct);
            }
            else
            {
                // Callers always receive a non-null array. It is empty whenever the native call
                // reports anything but G_NO_ERROR.
                interfaceData = new G_InterfaceData_t[0];
            }

            return (rslt);
        }

        /// <summary>
        /// This function returns the name of an interface. 
        /// If the buffer length (parameter "length") is too small to store the name 
        /// it returns the length required to hold it.
        /// </summary>
        /// <returns> 
        /// If command completed normally it returns G_NO_ERROR otherwise an other error value.
        /// </returns>
        public static UInt32 Call_G_Interface_Name_Get(ref G_InterfaceData_t interfaceData, ref UInt32 length, StringBuilder name)
        {
            return G_Interface_Name_Get(ref interfaceData, ref length, name);
        }

        #endregion C# wrapper methods
        #region Common API structures

        /// <summary>Structure for specifying an IP-address.</summary>
        [StructLayout(LayoutKind.Explicit)]
        private struct G_IpAddress_t
        {
            /// <summary>
            /// Explicit offsets overlay B1 to B4 on All, so the struct stays 4 bytes. On a
            /// little-endian host, B1 is the low byte of All.
            /// </summary>
            [FieldOffset(0)]
            public Byte B1;
            [FieldOffset(1)]
            public Byte B2;
            [FieldOffset(2)]
            public Byte B3;
            [FieldOffset(3)]
            public Byte B4;
            [FieldOffset(0)]
            public UInt32 All;
        }

        /// <summary>
        /// Structure to comprise interface specific information.
        /// </summary>
        public struct G_InterfaceData_t
        {
            /// <summary>
            /// The field order and sizes form the 40-byte record the native list call writes
            /// repeatedly. Any change alters the stride used to split the buffer.
            /// </summary>
            public G_InterfaceType_t InterfaceType;		// Contains the type of the interface like G_INTERFACE_CAN or G_INTERFACE_LIN.
            public Byte ControllerNumber;				// The number of the controller. If no controller is exiting then 0xFF will be returned.
            public Byte InterfaceNumber;				// The number if the interface. This parameters is an index. To access the first interface of a certain type enter 0.
            public G_HostCommunicationType_t HostCommunicationType; // Type of bus between host and controller.
            public G_HostInterfaceType_t HostInterfaceType;	// Value of interface type.
            public UInt32 Serial;						// Unique serial number of the interface.
            public UInt32 DeviceIndex;					// Number of the device for interface access.
            /// <summary>
            /// Private fields still occupy their place in the marshalled layout. Removing them
            /// would shift every field after them.
            /// </summary>
            private G_IpAddress_t IpAddress;			// Only Ethernet Interfaces: IP address of the interface.
            public UInt16 TcpPort;						// Only Ethernet Interfaces: IP Port of the interface.
            public Byte PortNumber;						// Only Ethernet Interfaces: Port number of the interface.
            public Byte GeographicAddress;				// Only in CN interface active: Device targeted for Wakeup Message.
            private G_IpAddress_t SubNetMask;			// Only Ethernet Interfaces: Subnet mask of the interface.
            public UInt32 HostSerial;					// Only Ethernet Interfaces: Serial number of the host. This is the same for ETH and USB interfaces that belong to the same host.
            private G_IpAddress_t DefaultGateway;		// Only Ethernet Interfaces: Default gateway of the interface.
            public UInt32 reserved2;					// Has no meaning anymore.

            /// <summary>
            /// Only type, controller number and communication type are printed. Enum values without
            /// a name appear as their number.
            /// </summary>
            public override string ToString()
            {
                return string.Format("InterfaceType: {0} \nControllerNumber: {1}\nHostComunicationType: {2}", InterfaceType, ControllerNumber, HostCommunicationType);
            }
        }

        #endregion Common API structures
    }
}
