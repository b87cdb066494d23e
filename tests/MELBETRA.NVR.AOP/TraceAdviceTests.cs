/*
 * Starts TraceAdviceWeaving.exe under mono from the test's own folder and gives it a minute to
 * finish. It then reads the trace log that process wrote, deletes the file, and checks for the
 * entry, success and exception lines the advice writes.
 */
using System;
using System.Diagnostics;
using System.IO;
using Xunit;

namespace Tests.AOP
{
    public class TraceAdviceTests
    {
        // Runs the example that does the weaver's part for PostSharpMethodTraceAdviceAttribute, from its folder.
        [Fact]
        public void AdviceWritesEntrySuccessAndExceptionToTheTraceLog()
        {
            string bin = AppDomain.CurrentDomain.BaseDirectory;
            var p = Process.Start(new ProcessStartInfo("mono", "\"" + Path.Combine(bin, "TraceAdviceWeaving.exe") + "\"") { UseShellExecute = false });
            Assert.True(p.WaitForExit(60000));
            // The log name includes the process id, so this picks out this run's file; indexing
            // [0] throws if there is none.
            string file = Directory.GetFiles(Path.Combine(bin, "logs"), "trace_*_" + p.Id + "_*.log")[0];
            string log = File.ReadAllText(file);
            File.Delete(file);

            Assert.Contains("AOP Trace Program.Divide: OnEntry", log);
            Assert.Contains("AOP Trace Program.Divide: OnSuccess, ReturnValue=5", log);
            Assert.Contains("AOP Trace Program.Divide(1, 0): Exception DivideByZeroException", log);
        }
    }
}
