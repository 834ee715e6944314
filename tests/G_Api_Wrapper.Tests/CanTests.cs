/*
 * Runs the G_Wrapper_Test program and checks its printed frames, then checks a monitor call on a
 * directly opened CAN1 port. The first test reads the low hex digit of the second data byte of
 * each 3C0 frame and expects it to count up by one, wrapping modulo 16. The second expects
 * GetItems to fail with a "not running" error while the monitor is idle.
 */
using System;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using Xunit;

namespace G_Api_Wrapper.Tests
{
    public class CanTests
    {
        [Fact]
        public void ProgramMonitorsTheRampedCyclicMessage()
        {
            string[] lines = ProgramRun.Run("G_Wrapper_Test.exe", "");

            // The group captures only the low hex digit, so a line like "100 3C0 [ 00 0A 02 00 00
            // 00 00 00]" yields 10; lines that don't match are dropped.
            var ramp = lines.Select(line => Regex.Match(line, @"^\d+ 3C0 \[ 00 0([0-9A-F]) 02 00 00 00 00 00\]$"))
                .Where(match => match.Success).Select(match => Convert.ToInt32(match.Groups[1].Value, 16)).ToList();
            Assert.InRange(ramp.Count, 8, 20);
            // Each value must be its predecessor plus one modulo 16, so F (15) must be followed by
            // 0.
            for (int i = 1; i < ramp.Count; i++)
                Assert.Equal((ramp[i - 1] + 1) % 16, ramp[i]);
            // The version, the frames, the port handle and "Fertig": no error text.
            Assert.Equal(ramp.Count + 3, lines.Length);
            Assert.Equal("Fertig", lines.Last());
        }

        [Fact]
        public void MonitorItemsFailWhileTheMonitorIsNotRunning()
        {
            uint port = 0, count = 0;
            Assert.Equal(GAPI.G_NO_ERROR, GAPI_Common.Call_G_Common_OpenInterface(new StringBuilder("CAN1"), ref port));
            var items = new GAPI_CAN.G_Can_Monitor_BufferItem_t[4];

            // The items array is passed by ref and is replaced by the call, which is why the
            // four-slot array checked below ends up empty.
            Assert.NotEqual(GAPI.G_NO_ERROR, GAPI_CAN.Call_G_Can_Monitor_BufferMode_GetItems(port, 2400, ref count, ref items));
            Assert.Contains("not running", GAPI.Call_G_GetLastErrorDescription());
            Assert.Empty(items);
            GAPI_Common.Call_G_Common_CloseInterface(port);
        }
    }
}
