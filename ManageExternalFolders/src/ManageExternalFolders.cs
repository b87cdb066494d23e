/*
 * Runs as an installer custom action that takes one pipe-delimited argument and either copies or
 * deletes a fixed set of folders. Main registers an event log source and parses the action. For
 * "copy" it mirrors each named folder from a source root into a target root through the recursive
 * CopyDirectory, and for "delete" it removes each folder from the target root. Every message goes
 * through LogMsg to both the console and the event log, which relies on the shared mEventLog that
 * Main sets up first. Each early failure return calls Cleanup to remove the event source, while a
 * successful run leaves it registered.
 */
using System;
using System.IO;
using System.Diagnostics;

namespace AldeVex.AnalyticsService.Installer.CustomActions
{
    class ManageExternalFolders
    {
        /// <summary>
        /// Folder names relative to both roots: copy requires each one to exist under the source
        /// root, while delete skips any that are absent from the target.
        /// </summary>
        static readonly string[] ExternalFolders =
        {
            "apachewebserver",
            "strings",
            "videoplugins"
        };

        static readonly string EventLogSource = "ManageExternalFoldersCustomAction";

        /// <summary>
        /// Shared writer for LogMsg, assigned in Main; until then any write throws inside LogMsg's
        /// catch, and the message reaches only the console.
        /// </summary>
        static EventLog mEventLog;

        static void Main(string[] args)
        {
            string errorMsg = String.Empty;

            // create event source if it deosn't already exists
            if (!(EventLog.SourceExists(EventLogSource)))
            {
                // Nothing catches an exception here, so a failure ends the run before anything is
                // logged.
                EventLog.CreateEventSource(EventLogSource, "Application");
            }

            mEventLog = new EventLog();
            mEventLog.Source = EventLogSource;
            // The whole instruction must arrive as a single argument, e.g.
            // "copy|C:\target\|C:\source", which splits into three parts.
            if (args.Length != 1)
            {
                errorMsg = "Incorrect arguments";
                LogMsg(errorMsg, EventLogEntryType.Error);
                Cleanup();
                return;
            }

            // Action|target folder|source folder
            string[] parms = args[0].Split('|');
            if (parms.Length < 1)
            {
                LogMsg("Insufficient parameters", EventLogEntryType.Error);
                Cleanup();
                return;
            }

            string sourceExternalFolder = string.Empty;
            string targetHttpsFolder = string.Empty;

            // The action is matched after ToLower, so "Copy" and "COPY" behave like "copy".
            switch (parms[0].ToLower())
            {
                case "copy":
                    if (parms.Length < 3)
                    {
                        LogMsg("Insufficient parameters", EventLogEntryType.Error);
                        Cleanup();
                        return;
                    }
                    // Trailing backslashes are trimmed before combining, e.g. "C:\target\" becomes
                    // "C:\target", and Path.Combine then yields "C:\target\strings".
                    targetHttpsFolder = parms[1].TrimEnd('\\');
                    sourceExternalFolder = parms[2].TrimEnd('\\');
                    foreach (string folder in ExternalFolders)
                    {
                        LogMsg("Copying " + folder, EventLogEntryType.Information);
                        try
                        {
                            // source folder
                            string sourceFolder = Path.Combine(sourceExternalFolder, folder);
                            // target folder
                            string targetFolder = Path.Combine(targetHttpsFolder, folder);
                            if (Directory.Exists(sourceFolder))
                            {
                                CopyDirectory(sourceFolder, targetFolder);
                            }
                            else
                            {
                                LogMsg("Required folder " + sourceFolder + " does not exist in installer package", EventLogEntryType.Error);
                                // Exit code 1 reports failure to the caller, and the remaining
                                // folders are not processed.
                                Environment.ExitCode = 1;
                                Cleanup();
                                return;
                            }
                        }
                        catch (Exception ex)
                        {
                            LogMsg("Error processing folder " + folder + ex.Message, EventLogEntryType.Error);
                            Environment.ExitCode = 1;
                            Cleanup();
                            return;
                        }
                    }
                    break;
                case "delete":
                    if (parms.Length < 2)
                    {
                        LogMsg("Insufficient parameters", EventLogEntryType.Error);
                        Cleanup();
                        return;
                    }
                    targetHttpsFolder = parms[1].TrimEnd('\\');
                    foreach (string folder in ExternalFolders)
                    {
                        LogMsg("Deleting " + folder, EventLogEntryType.Information);
                        try
                        {
                            // target folder
                            string targetFolder = Path.Combine(targetHttpsFolder, folder);
                            if (Directory.Exists(targetFolder))
                                Directory.Delete(targetFolder, true);
                        }
                        catch (Exception ex)
                        {
                            // The loop stops at the first failing folder, and this path leaves
                            // Environment.ExitCode unchanged.
                            LogMsg("Error processing folder " + folder + ex.Message, EventLogEntryType.Error);
                            Cleanup();
                            return;
                        }
                    }
                    break;
                default:
                    LogMsg("Unsupported action " + parms[0].ToLower(), EventLogEntryType.Error);
                    Cleanup();
                    return;
            }
            // Reached only when every folder was handled, and the event source stays registered on
            // this path.
            LogMsg("Done", EventLogEntryType.Information);
        }

        /// <summary>
        ///     Delete the event source if it was created for this install
        /// </summary>
        private static void Cleanup()
        {
            // Only existence is checked, so the source is removed whether or not this run created
            // it.
            if (EventLog.SourceExists(EventLogSource))
            {
                EventLog.DeleteEventSource(EventLogSource);
            }
        }

        /// <summary>
        ///     Helper function for writing log entries to EventViewer and Console
        /// </summary>
        /// <param name="message">Message text</param>
        /// <param name="type">Entry type</param>
        private static void LogMsg(string message, EventLogEntryType type)
        {
            // The console write comes first, so the message still appears when the event log write
            // throws and is swallowed.
            Console.WriteLine(message);
            try
            {
                mEventLog.WriteEntry(message, type);
            }
            catch { }

        }


        /// <summary>
        /// Copy directory recursively
        /// </summary>
        /// <param name="sourceWSFolder">Source path</param>
        /// <param name="destWSFolder">Destination path</param>
        private static void CopyDirectory(string sourceWSFolder, string destWSFolder)
        {
            // CreateDirectory does not fail when the destination already exists, so a rerun merges
            // into the existing target.
            Directory.CreateDirectory(destWSFolder);
            string[] WSDirIterator = Directory.GetDirectories(sourceWSFolder);
            if (WSDirIterator.Length > 0)
            {
                foreach (String directory in WSDirIterator)
                {
                    if (!directory.Equals(".") && !directory.Equals(".."))
                    {
                        // The last path segment is the subfolder name, e.g. "C:\src\strings\en"
                        // gives "en", which is copied to destWSFolder\en. Subfolders are copied
                        // before the files at this level.
                        string[] fileParts = directory.Split(Path.DirectorySeparatorChar);
                        string fileNm = fileParts[fileParts.Length - 1];
                        string target = Path.Combine(destWSFolder, fileNm);
                        CopyDirectory(directory, target);
                    }
                }
            }
            string[] fileIterator = Directory.GetFiles(sourceWSFolder);
            foreach (String file in fileIterator)
            {
                // Overwrite is true, so files already in the target are replaced, and files that
                // exist only in the target are left in place.
                File.Copy(file, Path.Combine(destWSFolder, Path.GetFileName(file)), true);
            }
        }
    }
}
