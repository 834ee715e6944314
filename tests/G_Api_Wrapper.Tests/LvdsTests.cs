/*
 * Tests the LVDS side through the interactive generator program and through direct calls. Each
 * test gets its own temp folder: the constructor creates it, Dispose deletes it with its contents,
 * and Write puts text files into it. Open opens a named interface and asserts success. The program
 * test feeds config, register and image paths on standard input and checks the prompts and the
 * register values printed back. The other tests check display properties read back through
 * hardware info, the file list of the folder, and failures on a missing config, a bad register
 * line and a CAN port.
 */
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Linq;
using System.Text;
using Xunit;

namespace G_Api_Wrapper.Tests
{
    public class LvdsTests : IDisposable
    {
        private readonly string folder = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());

        public LvdsTests() { Directory.CreateDirectory(folder); }

        public void Dispose() { Directory.Delete(folder, true); }

        private string Write(string name, string text)
        {
            string path = Path.Combine(folder, name);
            File.WriteAllText(path, text);
            return path;
        }

        private static uint Open(string name)
        {
            uint port = 0;
            Assert.Equal(GAPI.G_NO_ERROR, GAPI_Common.Call_G_Common_OpenInterface(new StringBuilder(name), ref port));
            return port;
        }

        [Fact]
        public void ProgramConfiguresShowsTheImageAndReadsTheRegistersBack()
        {
            string config = Write("config.xml", "<config/>\n");
            // The header line and the blank line carry no register; the four values 11, 22, 33 and
            // 44 hex should be printed back in decimal as 17, 34, 51 and 68.
            string registers = Write("registers.txt", "# DEVICE REGISTER VALUE\nE2 0004 11\nE2 0005 22\n\nE2 0006 33\nE2 0007 44\n");
            string image = ProgramRun.WriteBmp(Path.Combine(folder, "frame.bmp"), 2432, 1080);

            string[] lines = ProgramRun.Run("G_Wrapper_Test_LVDS_Generate.exe", config + "\n" + registers + "\n" + image + "\n");

            // The first two output lines are skipped, and only the next thirteen are checked.
            Assert.Equal(new[] { "Insert Config path (*.XML):", "Config set", "Insert I2C path (*.TXT):", "I2C commands written",
                "Insert image path (*.BMP):", "Display image buffer", "Registers written", "Send Registers", "Read Registers",
                "17", "34", "51", "68" }, lines.Skip(2).Take(13));
            Assert.Equal("Done", lines.Last());

            string png = Path.Combine(folder, "frame.png");
            // A PNG of the same size takes the place of the BMP to check that the program accepts
            // it as well.
            using (var bitmap = new Bitmap(2432, 1080)) bitmap.Save(png, ImageFormat.Png);
            lines = ProgramRun.Run("G_Wrapper_Test_LVDS_Generate.exe", config + "\n" + registers + "\n" + png + "\n");
            // Index 7 is the same position as "Display image buffer" in the first run: two lines
            // skipped plus index 5.
            Assert.Equal("Display image buffer", lines[7]);
            Assert.Equal("Done", lines.Last());
        }

        [Fact]
        public void FrameGeneratorPropertiesMemoryAndFiles()
        {
            uint port = Open("LVDS1");
            var properties = new GAPI_LVDS.G_Lvds_FrameGenerator_SetDisplayProperties2_Cmd_t { PixelClock = 148500000, H_Total = 2600, V_FrontPorch = 7800 };
            var hardware = new GAPI_LVDS.G_Lvds_FrameGenerator_GetHardwareInfo2_Rsp_t();
            Assert.Equal(GAPI.G_NO_ERROR, GAPI_LVDS.Call_G_Lvds_FrameGenerator_SetDisplayProperties2(port, ref properties));
            Assert.Equal(GAPI.G_NO_ERROR, GAPI_LVDS.Call_G_Lvds_FrameGenerator_GetHardwareInfo2(port, ref hardware));
            Assert.NotEqual(0u, hardware.HWInfoFlags);
            Assert.Equal(148500000u, hardware.PixelClockFrequency);
            Assert.Equal(2600u, hardware.H_Total);
            Assert.Equal(7800u, hardware.V_FrontPorch);

            // The variable is set for the whole test process and points at this test's folder, so
            // memory info lists the files written there.
            Environment.SetEnvironmentVariable("G_API_STUB_FILE_STORE", folder);
            // A 4 by 2 BMP pads each 12-byte row to 12 bytes, so the file is 54 + 2 * 12 = 78
            // bytes.
            ProgramRun.WriteBmp(Path.Combine(folder, "a.bmp"), 4, 2);
            Write("b.txt", "text");
            var memory = new GAPI_LVDS.G_Lvds_FrameGenerator_GetMemoryInfo_Rsp_t { FileNumbers = new byte[256] };
            Assert.Equal(GAPI.G_NO_ERROR, GAPI_LVDS.Call_G_Lvds_FrameGenerator_GetMemoryInfo(port, ref memory));
            Assert.Equal(2u, memory.NumberOfFiles);
            Assert.Equal(new byte[] { 0, 1 }, memory.FileNumbers.Take(2));
            // Free memory is the total minus the 78-byte BMP and the 4 bytes of "text".
            Assert.Equal(memory.MemorySize - 78 - 4, memory.FreeMemory);

            var file = new GAPI_LVDS.G_Lvds_FrameGenerator_GetFileInfo_Rsp_t();
            Assert.Equal(GAPI.G_NO_ERROR, GAPI_LVDS.Call_G_Lvds_FrameGenerator_GetFileInfo(port, 0, ref file));
            Assert.Equal(GAPI_LVDS.G_Lvds_FrameGenerator_FileType_t.BMP, file.FileType);
            Assert.Equal(new uint[] { 24, 78, 4, 2 }, new uint[] { file.BitDepth, file.FileSize, file.Width, file.Height });
            Assert.Equal(GAPI.G_NO_ERROR, GAPI_LVDS.Call_G_Lvds_FrameGenerator_GetFileInfo(port, 1, ref file));
            // The text file is listed but has no known image type.
            Assert.Equal(GAPI_LVDS.G_Lvds_FrameGenerator_FileType_t.UNKNOWN, file.FileType);
            // Only file numbers 0 and 1 exist, so 2 is out of range.
            Assert.NotEqual(GAPI.G_NO_ERROR, GAPI_LVDS.Call_G_Lvds_FrameGenerator_GetFileInfo(port, 2, ref file));
            GAPI_Common.Call_G_Common_CloseInterface(port);
        }

        [Fact]
        public void MissingConfigurationBadRegisterLineAndCanPort()
        {
            uint port = Open("LVDS2"), written = 0;
            string missing = Path.Combine(folder, "missing.xml");
            Assert.NotEqual(GAPI.G_NO_ERROR, GAPI_LVDS.Call_G_Lvds_Common_Config_Set(port, 0, new StringBuilder(missing)));
            Assert.Contains(missing, GAPI.Call_G_GetLastErrorDescription());

            // The middle line has "zz" where a hex register is expected; it is skipped, so only
            // two registers count as written.
            string registers = Write("registers.txt", "E2 0004 11\nE2 zz 22\nE2 0006 33\n");
            Assert.Equal(GAPI.G_NO_ERROR, GAPI_LVDS.Call_G_Lvds_I2C_Write_Register_From_File(port,
                GAPI_LVDS.G_Lvds_Common_Data_DataMode_t.G_LVDS_DATAMODE_16BITS, new StringBuilder(registers), ref written));
            Assert.Equal(2u, written);
            GAPI_Common.Call_G_Common_CloseInterface(port);

            uint canPort = Open("CAN3");
            // Config_Set fails on a CAN port even though the path given exists.
            Assert.NotEqual(GAPI.G_NO_ERROR, GAPI_LVDS.Call_G_Lvds_Common_Config_Set(canPort, 0, new StringBuilder(registers)));
            GAPI_Common.Call_G_Common_CloseInterface(canPort);
        }
    }
}
