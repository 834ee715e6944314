/*
 * Starts a test program under mono, feeds it standard input and returns its output lines, and
 * writes blank BMP files of a given size. The assembly attribute makes all tests in this project
 * run one at a time, which matters where a test sets a process-wide environment variable.
 */
using System;
using System.Diagnostics;
using System.IO;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace G_Api_Wrapper.Tests
{
    /// <summary>Starts a program of G_Wrapper_Test as the README does, and makes the files it reads.</summary>
    internal static class ProgramRun
    {
        internal static string[] Run(string exe, string input)
        {
            // The full path from the test output folder is quoted so that spaces in it survive as
            // one argument.
            var start = new ProcessStartInfo("mono", "\"" + Path.Combine(AppDomain.CurrentDomain.BaseDirectory, exe) + "\"")
            {
                UseShellExecute = false,
                RedirectStandardInput = true,
                RedirectStandardOutput = true,
            };
            using (var process = Process.Start(start))
            {
                process.StandardInput.Write(input);
                // Closing standard input lets the program see the end of its input after the last
                // answer.
                process.StandardInput.Close();
                // Output is read to the end before waiting, so the program is never blocked on a
                // full output pipe.
                string output = process.StandardOutput.ReadToEnd();
                // The run may take at most 60 seconds and must exit with code 0.
                Assert.True(process.WaitForExit(60000));
                Assert.Equal(0, process.ExitCode);
                // Empty entries are dropped, so blank output lines are not counted by the callers.
                return output.Split(new[] { '\n' }, StringSplitOptions.RemoveEmptyEntries);
            }
        }

        /// <summary>A 24-bit BMP of the size given, every pixel black.</summary>
        internal static string WriteBmp(string path, int width, int height)
        {
            // Rows are padded to a multiple of 4 bytes: width 5 gives 15, which becomes 16, while
            // width 2432 gives 7296, which already fits.
            int row = (width * 3 + 3) & ~3, size = 54 + row * height;
            var bytes = new byte[size];
            bytes[0] = (byte)'B';
            bytes[1] = (byte)'M';
            BitConverter.GetBytes(size).CopyTo(bytes, 2);
            BitConverter.GetBytes(54).CopyTo(bytes, 10);
            BitConverter.GetBytes(40).CopyTo(bytes, 14);
            BitConverter.GetBytes(width).CopyTo(bytes, 18);
            BitConverter.GetBytes(height).CopyTo(bytes, 22);
            BitConverter.GetBytes((short)1).CopyTo(bytes, 26);
            BitConverter.GetBytes((short)24).CopyTo(bytes, 28);
            BitConverter.GetBytes(row * height).CopyTo(bytes, 34);
            File.WriteAllBytes(path, bytes);
            return path;
        }
    }
}
