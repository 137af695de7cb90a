/*
 * Runs ConsoleApplication8.exe twice with the arguments a and b. As a mono child process it must
 * write nothing to either stream and exit with the low byte of 3010. Inside a new AppDomain,
 * ExecuteAssembly must return the full 3010.
 */
using System;
using System.Diagnostics;
using System.IO;
using Xunit;

namespace Solrolin.Tests
{
    public class ConsoleApplication8Tests
    {
        [Fact]
        public void RunsUnderMonoIgnoresItsArgumentsAndExitsWith3010()
        {
            var exe = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "ConsoleApplication8.exe");
            var start = new ProcessStartInfo("mono", "\"" + exe + "\" a b") { UseShellExecute = false, RedirectStandardOutput = true, RedirectStandardError = true };
            using (var process = Process.Start(start))
            {
                // Both redirected streams are read to the end before WaitForExit, and together
                // they must be empty.
                var output = process.StandardOutput.ReadToEnd() + process.StandardError.ReadToEnd();
                process.WaitForExit();
                // The operating system keeps the low eight bits of the exit code: 3010 reaches the shell as 194.
                Assert.Equal(3010 & 0xFF, process.ExitCode);
                Assert.Equal("", output);
            }

            var domain = AppDomain.CreateDomain("ConsoleApplication8");
            try
            {
                Assert.Equal(3010, domain.ExecuteAssembly(exe, new[] { "a", "b" }));
            }
            finally
            {
                // Unloading in finally frees the domain even when the assertion fails.
                AppDomain.Unload(domain);
            }
        }
    }
}
