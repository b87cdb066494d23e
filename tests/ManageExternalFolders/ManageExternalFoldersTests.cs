/*
 * Runs the folder tool in-process through its entry point and checks both of its operations on
 * temp directories. Copy mirrors the named subfolders from a source into a destination,
 * overwriting files that are already there, and delete clears them again. A second test checks
 * that a missing source folder halts the copy and sets a failing exit code.
 */
using System;
using System.IO;
using System.Reflection;
using Xunit;

namespace Tests.ManageExternalFolders
{
    public class ManageExternalFoldersTests
    {
        /// <summary>
        /// Passes the whole command as a single pipe-separated argument to the assembly's entry
        /// point, so no process is started and Environment.ExitCode is shared with the test host.
        /// </summary>
        static void Main(string arg)
        {
            Assembly.Load("ManageExternalFolders").EntryPoint.Invoke(null, new object[] { new[] { arg } });
        }

        [Fact]
        public void CopyThenDeleteExternalFolders()
        {
            string root = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N"));
            string src = Path.Combine(root, "src"), dst = Path.Combine(root, "dst");
            try
            {
                Directory.CreateDirectory(Path.Combine(src, "apachewebserver", "conf"));
                Directory.CreateDirectory(Path.Combine(src, "strings", "en"));
                Directory.CreateDirectory(Path.Combine(src, "videoplugins"));
                File.WriteAllText(Path.Combine(src, "apachewebserver", "conf", "httpd.conf"), "new");
                File.WriteAllText(Path.Combine(src, "strings", "en", "s.txt"), "en");
                Directory.CreateDirectory(Path.Combine(dst, "apachewebserver", "conf"));
                File.WriteAllText(Path.Combine(dst, "apachewebserver", "conf", "httpd.conf"), "old");

                // The destination comes before the source; the existing httpd.conf holding "old"
                // must be overwritten, and the empty videoplugins folder must still be created.
                Main("copy|" + dst + "|" + src);
                Assert.Equal("new", File.ReadAllText(Path.Combine(dst, "apachewebserver", "conf", "httpd.conf")));
                Assert.Equal("en", File.ReadAllText(Path.Combine(dst, "strings", "en", "s.txt")));
                Assert.True(Directory.Exists(Path.Combine(dst, "videoplugins")));

                Main("delete|" + dst);
                Assert.Empty(Directory.GetDirectories(dst));
            }
            finally { Directory.Delete(root, true); }
        }

        [Fact]
        public void CopyStopsAtFirstMissingSourceFolder()
        {
            string root = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N"));
            try
            {
                Directory.CreateDirectory(Path.Combine(root, "src", "apachewebserver"));
                Directory.CreateDirectory(Path.Combine(root, "src", "videoplugins"));
                // Only strings is missing, yet videoplugins, which does exist, is not copied
                // either, so the copy stops at the gap instead of skipping it.
                Main("copy|" + Path.Combine(root, "dst") + "|" + Path.Combine(root, "src"));
                Assert.Equal(new[] { "apachewebserver" },
                    Array.ConvertAll(Directory.GetDirectories(Path.Combine(root, "dst")), Path.GetFileName));
                Assert.Equal(1, Environment.ExitCode); // the installer sees the custom action fail
            }
            finally { Environment.ExitCode = 0; Directory.Delete(root, true); }
        }
    }
}
