using System;
using System.Diagnostics;
using Xunit;

namespace Tests.ServiceControl
{
    public class ServiceControlTests
    {
        // Runs ServiceControl.exe under mono as the installer does, with one argument.
        static Process Run(string arg)
        {
            var exe = System.IO.Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "ServiceControl.exe");
            var p = Process.Start(new ProcessStartInfo("mono", "\"" + exe + "\" " + arg)
            { UseShellExecute = false, RedirectStandardOutput = true, RedirectStandardError = true });
            p.WaitForExit(60000);
            return p;
        }

        [Fact]
        public void BadArgumentsAreRejectedAndServiceArgumentReachesServiceManager()
        {
            var p = Run("");
            Assert.Equal("Incorrect arguments", p.StandardOutput.ReadToEnd().Trim());
            Assert.Equal(0, p.ExitCode);
            p = Run("MyService");
            Assert.Equal("Insufficient arguments", p.StandardOutput.ReadToEnd().Trim());
            // "name|start" passes parsing and looks the service up; Mono has no service manager.
            p = Run("\"MyService|start\"");
            Assert.Contains("ServiceController.GetServices", p.StandardError.ReadToEnd());
            Assert.NotEqual(0, p.ExitCode);
        }
    }
}
