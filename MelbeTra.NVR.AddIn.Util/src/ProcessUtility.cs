/*
 * Ends a process tree depth first. KillTree asks GetChildren for the direct children of a pid and
 * recurses into each before killing that pid. Where /proc exists, GetChildren reads the parent
 * field of each process's stat file; otherwise it queries WMI's Win32_Process by ParentProcessId.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Management;

namespace MelbeTra.NVR.AddIn.Util
{
    public static class ProcessUtility
    {
        /// <summary>
        /// Kills every process started by pid, and their children; pid itself too unless childrenOnly.
        /// </summary>
        public static void KillTree(int pid, bool childrenOnly)
        {
            // Children are handled first, while their parent is still alive and they still report
            // its pid as their parent.
            foreach (int child in GetChildren(pid))
                KillTree(child, false);
            if (childrenOnly) return;
            // A process that has already exited or no longer exists throws one of these two
            // exceptions, and both are ignored.
            try { Process.GetProcessById(pid).Kill(); }
            catch (ArgumentException) { }
            catch (InvalidOperationException) { }
        }

        static IEnumerable<int> GetChildren(int pid)
        {
            var children = new List<int>();
            if (Directory.Exists("/proc"))
            {
                foreach (string dir in Directory.GetDirectories("/proc"))
                {
                    int id;
                    if (!int.TryParse(Path.GetFileName(dir), out id)) continue;
                    try
                    {
                        // /proc/<id>/stat: "id (name) state ppid ..."; the name may hold spaces.
                        string stat = File.ReadAllText(Path.Combine(dir, "stat"));
                        // Cutting after the last ')' skips a name that holds spaces or brackets.
                        // For example, "42 (my app) S 7 ..." gives the fields "S" and "7", so
                        // fields[1] is the parent pid 7.
                        string[] fields = stat.Substring(stat.LastIndexOf(')') + 2).Split(' ');
                        if (int.Parse(fields[1]) == pid) children.Add(id);
                    }
                    catch (IOException) { }
                }
                return children;
            }
            return GetChildrenByWmi(pid);
        }

        static IEnumerable<int> GetChildrenByWmi(int pid)
        {
            var children = new List<int>();
            using (var searcher = new ManagementObjectSearcher("SELECT ProcessId FROM Win32_Process WHERE ParentProcessId=" + pid))
                foreach (ManagementObject mo in searcher.Get())
                    children.Add(Convert.ToInt32(mo["ProcessId"]));
            return children;
        }
    }
}
