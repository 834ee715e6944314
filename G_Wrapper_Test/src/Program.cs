/*
 * Opens a CAN channel through the GAPI wrapper, defines a cyclic message with a linear ramp
 * signal, and records traffic in monitor buffer mode for one second. It then prints the captured
 * items, stops monitoring and closes the channel. Each API call is compared against G_NO_ERROR,
 * and on failure the last error description is printed. Execution still carries on after a
 * failure, so later calls run with whatever state the earlier ones left. The order is open, init,
 * define message, define ramp, start monitor, wait, read, stop, close, with the interface index as
 * the handle shared by all of them.
 */
using System;
using System.Linq;
using System.Text;
using G_Api_Wrapper;
using System.Threading;

namespace G_Wrapper_Test
{
    class Program
    {
        static void Main(string[] args)
        {
            string errorMessage = "";
            // Filled by OpenInterface and passed to every later call; if opening fails, the
            // remaining calls still run with the value left here, initially 0.
            uint i_InterfaceIndex = 0;
            StringBuilder CANChannel = new StringBuilder("CAN2");    //must always start with "CAN"

            uint i_CycMsgs_Ramp_CanID_1 = 0x3C0;                        //CAN ID used to identify messages in monitor mode
            ushort s_CycMsgs_Ramp_MsgCycleTime_1 = 100;                 //CycleTime of 100ms
            byte ui8_CycMsgs_Ramp_ActiveMode_1 = 1;                   //Intended send mode active
            byte ui8_CycMsgs_Ramp_AutostartMode_1 = 0;                //Autosart mode inactive
            byte ui8_CycMsgs_Ramp_Res_1 = 0;                         //Reserve Byte

            // Only the first MsgLength bytes (4) form the message; the array is passed to
            // DefineMsg as a ref to element 0, so the data is read from the start of the array.
            byte[] ui8_CycMsgs_Ramp_FrameData_1 = new byte[64];       //Intended CAN Message is of size 4 (Value will be increased with every send process);
            byte ui8_CycMsgs_Ramp_MsgLength_1 = 4;                      //FrameData of length 4

            // 7 is binary 111, a mask with bits 0, 1 and 2 set, one bit for each of the three
            // interfaces monitored.
            byte CAN_MonitorMode_InterfaceMap = 7;                      //Monitor the GCDIO 1,2,3

            uint MonitorBufferSize = 0x1FE8;                            //BufferSize from GApi FAQ

            uint readCount = 0;
            GAPI_CAN.G_Can_CyclicMsgs_Ramp_Define_Parameters_t ramp_Define_Parameters = new GAPI_CAN.G_Can_CyclicMsgs_Ramp_Define_Parameters_t();

            // Sized to MonitorBufferSize (0x1FE8 = 8168 items), the same count GetItems is allowed
            // to return, so every returned item has a slot.
            GAPI_CAN.G_Can_Monitor_BufferItem_t[] MonitorBufferElements = new GAPI_CAN.G_Can_Monitor_BufferItem_t[MonitorBufferSize];

            uint APIVersion_Major = 0;
            uint APIVersion_Minor = 0;
            uint APIVersion_Revision = 0;

            if (!(G_Api_Wrapper.GAPI.G_NO_ERROR == G_Api_Wrapper.GAPI.Call_G_GetApiVersion(ref APIVersion_Major, ref APIVersion_Minor, ref APIVersion_Revision)))
            {
                errorMessage = G_Api_Wrapper.GAPI.Call_G_GetLastErrorDescription();
                Console.WriteLine(errorMessage);
            }
            Console.Write("This is GApi version: ");
            Console.Write(APIVersion_Major);
            Console.Write('.');
            Console.Write(APIVersion_Minor);
            Console.Write('.');
            Console.WriteLine(APIVersion_Revision);

            if (!(G_Api_Wrapper.GAPI.G_NO_ERROR == G_Api_Wrapper.GAPI_Common.Call_G_Common_OpenInterface(CANChannel, ref i_InterfaceIndex)))
            {
                errorMessage = G_Api_Wrapper.GAPI.Call_G_GetLastErrorDescription();
                Console.WriteLine(errorMessage);
            }


            if (!(G_Api_Wrapper.GAPI.G_NO_ERROR == G_Api_Wrapper.GAPI_Common.Call_G_Common_InitInterface(i_InterfaceIndex)))
            {
                errorMessage = G_Api_Wrapper.GAPI.Call_G_GetLastErrorDescription();
                Console.WriteLine(errorMessage);
            }

            // With a message length of 4, only bytes 0 to 3 are part of the frame; bytes 4 to 7
            // are set but lie beyond it.
            ui8_CycMsgs_Ramp_FrameData_1[0] = 0x00;                     //Byte 0  0x00
            ui8_CycMsgs_Ramp_FrameData_1[1] = 0x00;                     //Byte 1  0x00
            ui8_CycMsgs_Ramp_FrameData_1[2] = 0x02;                     //Byte 2  0x02
            ui8_CycMsgs_Ramp_FrameData_1[3] = 0x00;                     //Byte 3  0x00
            ui8_CycMsgs_Ramp_FrameData_1[4] = 0x00;                     //Byte 4  0x00
            ui8_CycMsgs_Ramp_FrameData_1[5] = 0x00;                     //Byte 5  0x00
            ui8_CycMsgs_Ramp_FrameData_1[6] = 0x00;                     //Byte 6  0x00
            ui8_CycMsgs_Ramp_FrameData_1[7] = 0x00;                     //Byte 7  0x00

            if (!(G_Api_Wrapper.GAPI.G_NO_ERROR == G_Api_Wrapper.GAPI_CAN.Call_G_Can_CyclicMsgs_DefineMsg(i_InterfaceIndex, i_CycMsgs_Ramp_CanID_1, s_CycMsgs_Ramp_MsgCycleTime_1, ui8_CycMsgs_Ramp_ActiveMode_1, ui8_CycMsgs_Ramp_AutostartMode_1, ui8_CycMsgs_Ramp_Res_1, ref ui8_CycMsgs_Ramp_FrameData_1[0], ui8_CycMsgs_Ramp_MsgLength_1)))
            {
                errorMessage = G_Api_Wrapper.GAPI.Call_G_GetLastErrorDescription();
                Console.WriteLine(errorMessage);
            }


            // The ramp is tied to the message by its CAN ID, so DefineMsg must have run before
            // Ramp_Define.
            ramp_Define_Parameters.Id = i_CycMsgs_Ramp_CanID_1;
            // Offset 8 and size 4 in Intel order place the signal in bits 8 to 11, the low half of
            // byte 1 of the frame.
            ramp_Define_Parameters.Signal.Size = 4;               //size 4 bits
            ramp_Define_Parameters.Signal.ByteOrder = 0;          //Intel
            ramp_Define_Parameters.Signal.Offset = 8;             //offset 8 bits
            ramp_Define_Parameters.Mode = 1;                      //Linear
            ramp_Define_Parameters.Direction = 1;                 //1 Step increases value
            // The range 0 to 15 with an increment of 1 uses exactly the 16 values a 4-bit signal
            // can hold.
            ramp_Define_Parameters.MinValue = 0;                  //0 starting value
            ramp_Define_Parameters.MaxValue = 15;                 //15 maximum value
            ramp_Define_Parameters.UpdateRate = 1;                //Cyclic time set to 1 cycle
            ramp_Define_Parameters.Increment = 1;                 //1 bit increment
            ramp_Define_Parameters.RampSum = 0;
            ramp_Define_Parameters.NumberOfFlanks = 0;            //Linear messages don't have flanks

            if (!(G_Api_Wrapper.GAPI.G_NO_ERROR == G_Api_Wrapper.GAPI_CAN.Call_G_Can_CyclicMsgs_Ramp_Define(i_InterfaceIndex, ref ramp_Define_Parameters)))
            {
                errorMessage = G_Api_Wrapper.GAPI.Call_G_GetLastErrorDescription();
                Console.WriteLine(errorMessage);
            }

            // Monitoring starts only after the message and ramp are defined, so the cyclic frames
            // can appear among the captured items.
            if (!(G_Api_Wrapper.GAPI.G_NO_ERROR == G_Api_Wrapper.GAPI_CAN.Call_G_Can_Monitor_BufferMode_Start(i_InterfaceIndex, CAN_MonitorMode_InterfaceMap, MonitorBufferSize)))
            {
                errorMessage = G_Api_Wrapper.GAPI.Call_G_GetLastErrorDescription();
                Console.WriteLine(errorMessage);
            }



            // At a 100 ms cycle time, this 1000 ms wait leaves room for about ten cycles to be
            // captured before the buffer is read.
            Thread.Sleep(1000);


            // readCount returns how many of the buffer slots were filled, and the loop below
            // prints only those.
            if (!(G_Api_Wrapper.GAPI.G_NO_ERROR == G_Api_Wrapper.GAPI_CAN.Call_G_Can_Monitor_BufferMode_GetItems(i_InterfaceIndex, MonitorBufferSize, ref readCount, ref MonitorBufferElements)))
            {
                errorMessage = G_Api_Wrapper.GAPI.Call_G_GetLastErrorDescription();
                Console.WriteLine(errorMessage);
            }
            else
            {
                for(uint i = 0; i < readCount; i++)
                {
                    Console.WriteLine(MonitorBufferElements[i]);
                }

            }

            // Monitoring is stopped before the interface is closed, the reverse of the order in
            // which they were set up.
            if (!(G_Api_Wrapper.GAPI.G_NO_ERROR == G_Api_Wrapper.GAPI_CAN.Call_G_Can_Monitor_BufferMode_Stop(i_InterfaceIndex)))
            {
                errorMessage = G_Api_Wrapper.GAPI.Call_G_GetLastErrorDescription();
                Console.WriteLine(errorMessage);
            }

            if (!(G_Api_Wrapper.GAPI.G_NO_ERROR == G_Api_Wrapper.GAPI_Common.Call_G_Common_CloseInterface(i_InterfaceIndex)))
            {
                errorMessage = G_Api_Wrapper.GAPI.Call_G_GetLastErrorDescription();
                Console.WriteLine(errorMessage);
            }


            // Prints the index after closing; it is the same value used by all the calls above.
            Console.WriteLine(i_InterfaceIndex);
            Console.WriteLine("Fertig");
            // Keeps the console window open until a key is pressed.
            Console.ReadKey();

        }
    }
}
