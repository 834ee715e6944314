/*
 * Tests the wrapper's common calls: API version and last-error text, the interface list and
 * interface names, and opening, initializing, querying and closing a port. The last test covers
 * the helper that splits a byte buffer into fixed-size structures. A port handle comes from
 * OpenInterface, and once it has been closed, both InitInterface and CloseInterface reject it.
 * Error details come from GetLastErrorDescription, read right after the failing call.
 */
using System;
using System.Linq;
using System.Text;
using Xunit;

namespace G_Api_Wrapper.Tests
{
    public class CommonTests
    {
        [Fact]
        public void ApiVersionAndLastErrorText()
        {
            uint major = 0, minor = 0, revision = 0, port = 0;
            Assert.Equal(GAPI.G_NO_ERROR, GAPI.Call_G_GetApiVersion(ref major, ref minor, ref revision));
            Assert.NotEqual(0u, major + minor + revision);

            Assert.NotEqual(GAPI.G_NO_ERROR, GAPI_Common.Call_G_Common_OpenInterface(new StringBuilder("XYZ"), ref port));
            Assert.Equal("interface XYZ not found", GAPI.Call_G_GetLastErrorDescription());
        }

        [Fact]
        public void InterfaceListAndNames()
        {
            uint count = 0;
            GAPI.G_InterfaceData_t[] interfaces = null;
            // The last argument is a buffer size in bytes; a buffer that fits two 40-byte entries
            // returns exactly two interfaces, and the larger buffer below returns the full list
            // with a length equal to count.
            Assert.Equal(GAPI.G_NO_ERROR, GAPI.Call_G_Interface_GetInterfaceList(0, ref count, ref interfaces, 2 * 40));
            Assert.Equal(2, interfaces.Length);
            Assert.Equal(GAPI.G_NO_ERROR, GAPI.Call_G_Interface_GetInterfaceList(0, ref count, ref interfaces, 3584));
            Assert.Equal(count, (uint)interfaces.Length);

            var names = interfaces.Select(item =>
            {
                // Length goes in as the buffer capacity; the too-small case below shows it also
                // comes back out.
                uint length = 32;
                var name = new StringBuilder(32);
                Assert.Equal(GAPI.G_NO_ERROR, GAPI.Call_G_Interface_Name_Get(ref item, ref length, name));
                return name.ToString();
            }).ToList();
            Assert.Contains("CAN2", names);
            Assert.Contains("LVDS9", names);

            uint tooSmall = 3;
            var shortName = new StringBuilder(3);
            Assert.NotEqual(GAPI.G_NO_ERROR, GAPI.Call_G_Interface_Name_Get(ref interfaces[0], ref tooSmall, shortName));
            // On a short buffer the call fails and writes back the length it needs, the name plus
            // one for the terminator: a four-character name such as "CAN2" would report 5.
            Assert.Equal((uint)names[0].Length + 1, tooSmall);
        }

        [Fact]
        public void OpenInitControllerInfoClose()
        {
            uint port = 0;
            Assert.Equal(GAPI.G_NO_ERROR, GAPI_Common.Call_G_Common_OpenInterface(new StringBuilder("CAN2"), ref port));
            Assert.Equal(GAPI.G_NO_ERROR, GAPI_Common.Call_G_Common_InitInterface(port));

            // The Interfaces array is allocated up front, and only its first NumberOfInterfaces
            // entries are valid, hence the Take.
            var info = new GAPI_Common.G_Common_GetControllerInfo_Rsp_t { Interfaces = new GAPI_Common.Interface_t[512] };
            Assert.Equal(GAPI.G_NO_ERROR, GAPI_Common.Call_G_Common_GetControllerInfo(port, ref info));
            Assert.Contains(info.Interfaces.Take((int)info.NumberOfInterfaces),
                item => item.InterfaceType == (byte)GAPI.G_InterfaceType_t.LVDS && item.InterfaceNumber == 8);

            Assert.Equal(GAPI.G_NO_ERROR, GAPI_Common.Call_G_Common_CloseInterface(port));
            // After a close, the same handle is rejected both by init and by a second close.
            Assert.NotEqual(GAPI.G_NO_ERROR, GAPI_Common.Call_G_Common_InitInterface(port));
            Assert.NotEqual(GAPI.G_NO_ERROR, GAPI_Common.Call_G_Common_CloseInterface(port));
        }

        [Fact]
        public void StructureArrayStepsByTheStrideAndSlicesStayInside()
        {
            // Two items at a 24-byte stride fill exactly 48 bytes; within an item, Id is
            // little-endian at offset 8 (C0 03 gives 0x3C0) and Data starts at offset 16.
            var bytes = new byte[48];
            bytes[24 + 8] = 0xC0;   // second item's Id
            bytes[24 + 9] = 0x03;
            bytes[24 + 16] = 7;     // its first data byte
            var items = GAPI_Helpers.ByteArrayToStructureArray<GAPI_CAN.G_Can_Monitor_BufferItem_t>(bytes, 2, 24);
            Assert.Equal(0u, items[0].Id);
            Assert.Equal(0x3C0u, items[1].Id);
            Assert.Equal(7, items[1].Data[0]);

            // Three items at 24 bytes need 72 bytes, more than the 48 given, so the helper throws
            // instead of reading past the end.
            Assert.Throws<ArgumentException>(() => GAPI_Helpers.ByteArrayToStructureArray<GAPI_CAN.G_Can_Monitor_BufferItem_t>(bytes, 3, 24));
        }
    }
}
