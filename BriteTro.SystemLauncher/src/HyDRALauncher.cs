/*
 * Runs a Windows Forms launcher that starts the main process named in the config, watches it, and
 * applies patches when it disappears. On load, HyDRALauncher_Load can list patch folders found on
 * a removable drive. It then hides the form or adds the version to its title, starts the main
 * process and arms a three-second timer. Pressing Upgrade writes the chosen patch path into
 * submit.hydra beside the patch. A later tick that finds the main process gone reads that marker,
 * stops the database service, copies the patch trees into place, restarts the service and
 * relaunches the process. bIsUpdating is the only guard between ticks.
 */
using System;
using System.Windows.Forms;
using System.IO;
using System.Diagnostics;
using System.Reflection;

using ICSharpCode.SharpZipLib;
using BELVARIA.Core;

using System.Configuration;
using System.ServiceProcess;
using System.Threading;
using System.Timers;

namespace BriteTro.SystemLauncher
{
    public class HyDRALauncher : Form
    {
        private System.ComponentModel.IContainer components = null;

        private ListView lvUpdates;


        private bool bNeedShow_ = false;
        private bool bNeedCheckUpdate_ = false;
        /// <summary>
        /// Copied from the constructor arguments; besides the first launch in Load, this flag also
        /// decides whether a monitor tick relaunches the main process after its update check.
        /// </summary>
        private bool bNeedCreateHyDRA_ = true;

        /// <summary>
        /// Raised for the whole of DoTimerChekcUpdate; a tick that sees it set skips both the
        /// update and the relaunch, so two ticks do not copy files at once. Timer ticks run on pool
        /// threads, and this flag is the only coordination between them.
        /// </summary>
        private bool bIsUpdating = false;

        /// <summary>
        /// Process name without extension: it is compared exactly with Process.ProcessName and also
        /// joined with strRootPath and ".exe" to build the path that is launched.
        /// </summary>
        private string strStartProcess_ = "";

        private bool bCreateOnce_ = false;

        /// <summary>
        /// The NeedMonitor setting overwrites this default in the constructor; Load creates
        /// tMonitor only when it is true.
        /// </summary>
        public bool bNeedMonitorProcess_ = true;

        private ColumnHeader colDate;
        private ColumnHeader colName;

        private Button btnUpgrade;
        private Button btnCancel;

        /// <summary>
        /// Status text left by CheckUpdateFiles and DoCheckUpdates: empty when a patch folder was
        /// found, otherwise the reason nothing usable was found.
        /// </summary>
        public string strUpdateDongleMsg = "";

        /// <summary>
        /// Subfolders looked for inside a chosen patch; DoUpdate handles them in this order, and
        /// its switch must have a case for each entry.
        /// </summary>
        private string[] arrSource = { "Application", "Data" };

        /// <summary>
        /// Directory of the entry executable; the config, logs, ver.hydra, HyDRATemp, the argument
        /// file and the main executable are all resolved from here.
        /// </summary>
        private string strRootPath = Path.GetDirectoryName(Assembly.GetEntryAssembly().Location);

        /// <summary>
        /// Created in Load only when monitoring is on, so it stays null otherwise.
        /// </summary>
        public System.Timers.Timer tMonitor = null;

        public Configuration config = null;

        public HyDRALauncher(bool bNeedShow, bool bNeedCheckUpdate, bool bNeedCreateHyDRA)
        {
            InitializeComponent();

            // Reads three appSettings entries from the config of the executable in strRootPath. A
            // missing key throws on .Value, and a value other than true or false (in any case)
            // makes Convert.ToBoolean throw. Either exception leaves the constructor and reaches
            // the catch in Main before the form runs.
            config = ConfigurationManager.OpenExeConfiguration(strRootPath + "\\BriteTro.exe");
            strStartProcess_ = config.AppSettings.Settings["StartProcess"].Value;
            bCreateOnce_ = Convert.ToBoolean(config.AppSettings.Settings["CreateOnce"].Value);
            bNeedMonitorProcess_ = Convert.ToBoolean(config.AppSettings.Settings["NeedMonitor"].Value);

            bNeedShow_ = bNeedShow;
            bNeedCheckUpdate_ = bNeedCheckUpdate;
            bNeedCreateHyDRA_ = bNeedCreateHyDRA;

        }

        /// <summary>
        /// Installs a fixed-name service when the service list lacks it, by running the same-named
        /// executable from strRootPath with the install argument, then starts the service in the
        /// background. Only ArgumentException is caught here.
        /// </summary>
        private void PrepareBroadcastService()
        {
            try
            {
                bool bFound = false;
                ServiceController[] arrSC;
                arrSC = ServiceController.GetServices();

                for (int i = 0; i < arrSC.Length; ++i)
                {
                    if (arrSC[i].ServiceName == "WinIPBroadcast")
                    {
                        bFound = true;
                        break;
                    }
                }

                if (!bFound)
                {
                    Process cmd = new Process();
                    cmd.StartInfo.FileName = String.Format("{0}\\WinIPBroadcast.exe", strRootPath);
                    cmd.StartInfo.CreateNoWindow = true;
                    cmd.StartInfo.WindowStyle = System.Diagnostics.ProcessWindowStyle.Hidden;
                    cmd.StartInfo.Arguments = String.Format(@" install");
                    cmd.Start();

                    // Waiting lets the installer finish registering the service before
                    // StartBroadcastService opens it by name.
                    cmd.WaitForExit();
                }

                StartBroadcastService();

            }
            catch (System.ArgumentException ex)
            {
                Debug.WriteLine(ex.Message);
                Debug.WriteLine(ex.Source);
            }

        }

        private void StartBroadcastService()
        {
            // Runs on a thread-pool thread, so the caller is not held for the start wait of up to
            // 30 seconds.
            ThreadPool.QueueUserWorkItem((state) =>
            {
                try
                {
                    ServiceController sc = new ServiceController("WinIPBroadcast");
                    // Start is called only when the service is not already running; 30000 ms is
                    // the longest WaitForStatus blocks.
                    if (sc.Status != ServiceControllerStatus.Running)
                    {
                        TimeSpan ts = TimeSpan.FromMilliseconds(30000);
                        sc.Start();
                        sc.WaitForStatus(ServiceControllerStatus.Running, ts);
                    }

                }
                catch (System.ArgumentException ex)
                {
                    Debug.WriteLine(ex.Message);
                    Debug.WriteLine(ex.Source);
                }

            });
            
        }

        /// <summary>
        /// Runs every three seconds on a pool thread and does nothing while the main process is
        /// running or an update is in progress. Otherwise it logs each step, applies any pending
        /// patch and, if bNeedCreateHyDRA_ is set, relaunches the main process with the extra
        /// arguments. The update comes before the relaunch, so the new files are in place when the
        /// process starts.
        /// </summary>
        private void tMonitor_Elapsed(object seder, ElapsedEventArgs e)
        {


            if (!DoCheckMainProcess())
            {

                if (!bIsUpdating)
                {
                    // Appends to a log named by the current day; the logs folder must already
                    // exist, which Main ensures.
                    StreamWriter sw = new StreamWriter(strRootPath + String.Format("\\logs\\SystemLauncherMonitor_{0}.log", DateTime.Now.ToString("yyyy-MM-dd")), true);

                    sw.WriteLine(String.Format("{0} -> Main Process is missing.", DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss")));

                    // check updates
                    sw.WriteLine(String.Format("{0} -> Main Process may need upgrading -> check update stage.", DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss")));
                    DoTimerChekcUpdate();
                    sw.WriteLine(String.Format("{0} -> Main Process may need upgrading -> check update stage completely.", DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss")));

                    if (bNeedCreateHyDRA_)
                    {
                        sw.WriteLine(String.Format("{0} -> Main Process need restart -> start.", DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss")));
                        DoReCreateHyDRA();
                        sw.WriteLine(String.Format("{0} -> Main Process need restart -> end.", DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss")));
                    }

                    sw.Flush();
                    sw.Close();

                }



            }
        }

        /// <summary>
        /// Same scan as the overload below, but it also reports whether a second fixed process name
        /// is running. That flag is no longer checked once found, while the main-name test runs for
        /// every process.
        /// </summary>
        private bool DoCheckMainProcess(out bool bAVM600Exist)
        {
            bool bFound = false;
            bAVM600Exist = false;

            Process[] prs = Process.GetProcesses();
            for (int i = 0; i < prs.Length; ++i)
            {
                if (prs[i].ProcessName == strStartProcess_)
                    bFound = true;

                if (!bAVM600Exist)
                {
                    if (prs[i].ProcessName == "AVM600")
                        bAVM600Exist = true;
                }
            }

            return bFound;
        }

        /// <summary>
        /// True if any running process's ProcessName equals strStartProcess_ exactly. ProcessName
        /// has no ".exe" suffix, so the StartProcess setting must not have one either.
        /// </summary>
        private bool DoCheckMainProcess()
        {
            bool bFound = false;

            Process[] prs = Process.GetProcesses();
            for (int i = 0; i < prs.Length; ++i)
            {
                if (prs[i].ProcessName == strStartProcess_)
                    bFound = true;
            }

            return bFound;
        }

        /// <summary>
        /// Order matters: the patch list is filled before the form is shown, the main process is
        /// started next, and the monitor is armed last. Its first tick therefore comes only after
        /// the launch attempt.
        /// </summary>
        private void HyDRALauncher_Load(object sender, EventArgs e)
        {
            Zip zip = new Zip();

            if (bNeedCheckUpdate_)
                DoCheckUpdates();

            if (!bNeedShow_)
            {
                // A hidden launcher is minimized and kept off the taskbar, so it runs only as the
                // process monitor.
                this.WindowState = FormWindowState.Minimized;
                this.ShowIcon = false;
                this.ShowInTaskbar = false;
                this.Visible = false;
            }
            else
            {
                // The whole content of ver.hydra, including any trailing newline, is appended to
                // the window title.
                StreamReader sr = File.OpenText(String.Format("{0}\\ver.hydra", strRootPath));
                string strVersion = sr.ReadToEnd();
                sr.Close();

                this.Text += String.Format("(Current Version : {0})", strVersion);
            }

            if (bNeedCreateHyDRA_)
                DoCreateHyDRA();

            if (bNeedMonitorProcess_)
            {
                // With a 3000 ms interval and AutoReset left at its default of true, ticks repeat
                // until the process exits.
                tMonitor = new System.Timers.Timer(3000);
                tMonitor.Elapsed += new ElapsedEventHandler(tMonitor_Elapsed);
                tMonitor.Enabled = true;
            }
        }


        /// <summary>
        /// Rebuilds the patch list from the subfolders of the update folder on the removable drive.
        /// Each name is split on '_': the first part fills the date column, the second fills the
        /// name column, and Tag keeps the full path for DoSubmitUpdate. For example 'v2_Fix' and
        /// 'v2_Fix_b' both list 'v2' and 'Fix', while 'v2' is rejected. Returns true only if the
        /// folder exists and no name was rejected; valid names are still listed after a rejection,
        /// and an empty folder returns true with an empty list.
        /// </summary>
        public bool DoCheckUpdates()
        {
            bool bResult = false;
            lvUpdates.Items.Clear();

            string strUpdatePath = CheckUpdateFiles();

            if (strUpdatePath != "")
            {
                bResult = true;

                string[] arrDirs = Directory.GetDirectories(strUpdatePath);
                for (int i = 0; i < arrDirs.Length; ++i)
                {
                    DirectoryInfo di = new DirectoryInfo(arrDirs[i]);

                    string[] arrTemp = di.Name.Split('_');
                    if (arrTemp.Length > 1)
                    {
                        ListViewItem lvi = new ListViewItem();
                        lvi.Text = arrTemp[0];
                        lvi.Tag = di.FullName;

                        ListViewItem.ListViewSubItem lvsi_patchname = new ListViewItem.ListViewSubItem();
                        lvsi_patchname.Text = arrTemp[1];

                        lvi.SubItems.Add(lvsi_patchname);

                        lvUpdates.Items.Add(lvi);
                    }
                    else
                    {
                        bResult = false;
                        strUpdateDongleMsg = "The Patch file's format is not correct, please check.";
                    }

                }
            }
            else
            {
                bResult = false;
            }

            return bResult;
        }

        /// <summary>
        /// Launches the main executable in strRootPath with no arguments; Start uses the second
        /// FileName assignment.
        /// </summary>
        public void DoCreateHyDRA()
        {
            Process p = new Process();
            p.StartInfo.FileName = String.Format("{0}.exe", strStartProcess_);
            p.StartInfo.FileName = Path.Combine(strRootPath, strStartProcess_ + ".exe");
            p.Start();
        }

        /// <summary>
        /// Relaunches the main executable with the first line of HyDRA_AdditionalArgs.hrd as its
        /// command line; monitor restarts use this, while the first launch from Load passes no
        /// arguments.
        /// </summary>
        public void DoReCreateHyDRA()
        {
            StreamReader sr = new StreamReader(String.Format("{0}\\HyDRA_AdditionalArgs.hrd", strRootPath));
            string strArg1 = sr.ReadLine();
            sr.Close();

            Process p = new Process();
            p.StartInfo.FileName = String.Format("{0}.exe", strStartProcess_);
            p.StartInfo.Arguments = strArg1;
            p.StartInfo.FileName = Path.Combine(strRootPath, strStartProcess_ + ".exe");
            p.Start();
        }

        /// <summary>
        /// Looks for a patch on a removable drive first and, only if none is found there, in
        /// HyDRATemp under strRootPath. A patch is applied only when submit.hydra exists in that
        /// folder, which is where DoSubmitUpdate records a choice. After DoUpdate succeeds the
        /// marker is deleted, so the next tick does not apply the patch again, and a HyDRATemp
        /// source is removed entirely. An exception skips these deletions and goes only to debug
        /// output.
        /// </summary>
        private void DoTimerChekcUpdate()
        {
            // Raised before any drive or file access, so a tick that arrives meanwhile skips its
            // work.
            bIsUpdating = true;

            bool bIncludeDrv = false;
            Debug.WriteLine("TestUpdate -> Start");
            // check file
            string strIncSourceDiskPath = CheckUpdateFiles();
            Debug.WriteLine(String.Format("TestUpdate Flash Disk Path -> {0}", strIncSourceDiskPath));

            if (strIncSourceDiskPath == "")
            {
                strIncSourceDiskPath = CheckTargetUpdateFiles();
                Debug.WriteLine(String.Format("TestUpdate System Disk Path -> {0}", strIncSourceDiskPath));

                if (strIncSourceDiskPath != "")
                    bIncludeDrv = true;
            }

            Debug.WriteLine("TestUpdate -> End");

            if (strIncSourceDiskPath != "")
            {
                Debug.WriteLine(String.Format("TestUpdate -> {0}", strIncSourceDiskPath));
                string strIncPath = String.Format("{0}\\submit.hydra", strIncSourceDiskPath);

                Debug.WriteLine(String.Format("TestUpdate Patch Path -> {0}", strIncPath));
                Debug.WriteLine(String.Format("TestUpdate -> {0}", strIncPath));
                if (File.Exists(strIncPath))
                {
                    try
                    {
                        Debug.WriteLine(String.Format("TestUpdate -> DoUpdate Start"));
                        DoUpdate(strIncPath);
                        Debug.WriteLine(String.Format("TestUpdate -> DoUpdate End"));

                        File.Delete(strIncPath);

                        if (bIncludeDrv)
                            Directory.Delete(strIncSourceDiskPath, true);
                    }
                    catch (System.Exception ex)
                    {
                        Debug.WriteLine(ex.Message);
                        Debug.WriteLine(ex.Source);
                        Debug.WriteLine(ex.StackTrace);
                    }
                }
            }

            bIsUpdating = false;
        }

        /// <summary>
        /// Returns the HyDRATemp path under strRootPath when that directory exists, otherwise an
        /// empty string, which callers treat as no patch.
        /// </summary>
        private string CheckTargetUpdateFiles()
        {
            bool bFound = false;
            string strPath = strRootPath + @"\HyDRATemp";

            if (Directory.Exists(strPath))
            {
                bFound = true;
            }

            if (!bFound)
                strPath = "";

            return strPath;
        }

        /// <summary>
        /// Examines only the first removable drive that is ready and reports free space above zero,
        /// and stops there whether or not that drive holds the update folder. For example, with D:
        /// removable but not ready and E: ready without the folder, the result is empty and the
        /// message stays the not-ready text. With E: holding the folder, the folder path is
        /// returned and the message is cleared.
        /// </summary>
        private string CheckUpdateFiles()
        {
            bool bFind = false;
            string strPath = "";

            DriveInfo[] arrDis = DriveInfo.GetDrives();

            strUpdateDongleMsg = "No Patch found in Flash Disks.";
            foreach (DriveInfo di in arrDis)
            {
                if (di.DriveType == DriveType.Removable)
                {
                    if (di.IsReady)
                    {
                        if (di.TotalFreeSpace > 0)
                        {
                            strPath = di.Name.ToString();

                            // Makes sure there is a separator between the drive name and the
                            // update folder name.
                            if (!strPath.EndsWith("\\"))
                                strPath += "\\";

                            strPath += "BriteTro_Updates";

                            if (Directory.Exists(strPath))
                            {
                                bFind = true;
                                strUpdateDongleMsg = "";
                            }

                            break;
                        }
                    }
                    else
                    {
                        strUpdateDongleMsg = "No Flash Disk found in AVH-100.";
                    }

                }
            }

            if (!bFind)
                strPath = "";

            return strPath;
        }

        /// <summary>
        /// Reads the Location value of the MySQL server registry key, trying the native path first
        /// and then the 32-bit view under Wow6432Node. Returns the first non-empty value, or an
        /// empty string if neither key has one.
        /// </summary>
        public static string QueryMySQLInstallPath()
        {
            Microsoft.Win32.RegistryKey rk = null;
            string strInstallPath = "";

            string[] arrTemp = { @"SOFTWARE\MySQL AB\MySQL Server 5.0", @"SOFTWARE\Wow6432Node\MySQL AB\MySQL Server 5.0" };
            for (int i = 0; i < arrTemp.Length; ++i)
            {
                rk = Microsoft.Win32.Registry.LocalMachine.OpenSubKey(arrTemp[i]);

                if (rk == null)
                    continue;

                strInstallPath = (string)rk.GetValue("Location", "");

                if (!String.IsNullOrEmpty(strInstallPath))
                    break;
            }

            return strInstallPath;
        }

        /// <summary>
        /// Needs at least one selected item, which btnUpgrade_Click checks before calling; only the
        /// first selected item's Tag, the full patch folder path, is used.
        /// </summary>
        public void DoSubmitUpdate()
        {
            string strPatchPath = (string)lvUpdates.SelectedItems[0].Tag;
            DoSubmitUpdate(strPatchPath);

        }

        /// <summary>
        /// Records the choice by writing the full patch path, with no newline, into submit.hydra in
        /// the patch folder's parent, the folder the timer later scans. Any older marker is deleted
        /// first because the writer appends and would otherwise join two paths. DoUpdate reads the
        /// file whole, so its exact contents become the patch path.
        /// </summary>
        public void DoSubmitUpdate(string strPatchPath)
        {
            DirectoryInfo di = new
            DirectoryInfo(strPatchPath);

            string strIncPath = String.Format("{0}\\submit.hydra", di.Parent.FullName);

            if (File.Exists(strIncPath))
                File.Delete(strIncPath);



            StreamWriter sw = new StreamWriter(strIncPath, true);
            sw.Write(String.Format("{0}", strPatchPath));
            sw.Flush();
            sw.Close();

        }

        /// <summary>
        /// Stops the MySQL service, then reads the patch path from the marker. It copies the
        /// patch's Application subfolder over the parent of strRootPath and its Data subfolder into
        /// a fixed folder under the database install path, then starts the service again.
        /// Subfolders missing from the patch are skipped. The service is stopped around the copy
        /// because the Data tree targets the database's own data folder.
        /// </summary>
        private void DoUpdate(string strTargetPatchIncFile)
        {

            Debug.WriteLine(String.Format("TestUpdate -> DoStopService Start"));
            //// stop service
            DoStopService("MySQL", "mysqld-nt");
            Debug.WriteLine(String.Format("TestUpdate -> DoStopService End"));

            StreamReader srInc = new StreamReader(strTargetPatchIncFile);
            string strPatchIncPath = srInc.ReadToEnd();

            for (int i = 0; i < arrSource.Length; ++i)
            {
                string strSourceDir = String.Format("{0}\\{1}", strPatchIncPath, arrSource[i]);

                string strTargetDir = "";
                DirectoryInfo di = null;

                switch (arrSource[i])
                {
                    case "Application":
                        strTargetDir = strRootPath;
                        DirectoryInfo diTemp = new DirectoryInfo(strTargetDir);
                        // Targets the folder above the launcher directory: with strRootPath
                        // C:\App\Bin, a patch file Application\Bin\x.dll lands at
                        // C:\App\Bin\x.dll.
                        di = diTemp.Parent;
                        break;
                    case "Data":
                        // No separator is added after the install path, so the registry Location
                        // must end in a backslash; for example 'C:\Db\' gives 'C:\Db\data\'
                        // followed by the fixed subfolder.
                        strTargetDir = String.Format(@"{0}{1}\{2}", QueryMySQLInstallPath(), @"data", @"avm600system");
                        di = new DirectoryInfo(strTargetDir);
                        break;
                }


                DirectoryInfo sourceDirectory = new DirectoryInfo(strSourceDir);

                if (sourceDirectory.Exists)
                    CopyDirectory(sourceDirectory, di);

            }

            srInc.Close();

            //// start service
            Debug.WriteLine(String.Format("TestUpdate -> DoStartService Start"));

            DoStartService("MySQL");
            Debug.WriteLine(String.Format("TestUpdate -> DoStartService End"));
        }

        /// <summary>
        /// Recursively copies source into destination, creating missing folders. A file named like
        /// the launcher's host executable is skipped, and two other named executables are copied
        /// only when absent. Any other file that already exists is deleted and copied again; if
        /// that fails, a message box names the destination folder and copying goes on. Any other
        /// per-file exception is only written to debug output, so one failed file does not stop the
        /// rest of the tree.
        /// </summary>
        private static void CopyDirectory(DirectoryInfo source, DirectoryInfo destination)
        {
            if (!destination.Exists)
            {
                destination.Create();
            }

            // Copy all files.
            FileInfo[] files = source.GetFiles();
            foreach (FileInfo file in files)
            {
                if (file.Name == "BriteTro.exe")
                    continue;

                try
                {
                    // These two files are placed only when missing and are left alone if already
                    // present.
                    if (file.Name == "WinIPBroadcast.exe" || file.Name == "cms.exe")
                    {
                        if (File.Exists(Path.Combine(destination.FullName,
                                                     file.Name)))
                            continue;
                    }
                    else if (File.Exists(Path.Combine(destination.FullName,
                                                 file.Name)))
                    {
                        bool bFileCopied = true;

                        try
                        {
                            File.Delete(Path.Combine(destination.FullName,
                                                         file.Name));

                            file.CopyTo(Path.Combine(destination.FullName,
                                                     file.Name), true);
                        }
                        catch (UnauthorizedAccessException ex)
                        {
                            bFileCopied = false;
                            Debug.WriteLine(ex.Message);
                            Debug.WriteLine(ex.Source);
                            Debug.WriteLine(ex.StackTrace);
                        }
                        catch (IOException ex)
                        {
                            bFileCopied = false;
                            Debug.WriteLine(ex.Message);
                            Debug.WriteLine(ex.Source);
                            Debug.WriteLine(ex.StackTrace);
                        }
                        catch (System.Exception ex)
                        {
                            bFileCopied = false;
                            Debug.WriteLine(ex.Message);
                            Debug.WriteLine(ex.Source);
                            Debug.WriteLine(ex.StackTrace);
                        }

                        // MessageBox.Show blocks the calling timer thread until it is dismissed,
                        // which pauses the update at this file.
                        if (!bFileCopied)
                            MessageBox.Show(String.Format("File '{0}' cannot be upgrade, please reboot the AVH-100 to try again.", destination.FullName));

                    }
                    else
                        file.CopyTo(Path.Combine(destination.FullName,
                                                 file.Name), true);
                }
                catch (System.Exception ex)
                {
                    Debug.WriteLine(ex.Message);
                    Debug.WriteLine(ex.Source);
                    Debug.WriteLine(ex.StackTrace);
                }
            }

            // Copy all subdirectories.
            DirectoryInfo[] subdirs = source.GetDirectories();
            foreach (DirectoryInfo subdir in subdirs)
            {
                string strPath = Path.Combine(destination.FullName, subdir.Name);
                CopyDirectory(subdir, new DirectoryInfo(strPath));
            }
        }

        /// <summary>
        /// Kills only the first process whose name begins with name, a case-sensitive prefix match,
        /// and returns true; returns false when nothing matches.
        /// </summary>
        public bool FindAndKillProcess(string name)
        {
            //here we're going to get a list of all running processes on
            //the computer

            foreach (Process clsProcess in Process.GetProcesses())
            {
                if (clsProcess.ProcessName.StartsWith(name))
                {
                    //if the process is found to be running then we
                    //return a true
                    clsProcess.Kill();
                    return true;
                }
            }
            //otherwise we return a false
            return false;
        }

        /// <summary>
        /// Appends to the daily service log. A running service is stopped, with a wait of up to 30
        /// seconds; a service in StartPending or ContinuePending has its process, found by name
        /// prefix, killed instead; any other state is left as is. Exceptions, including a timed-out
        /// wait, are logged and not rethrown, so DoUpdate copies files either way.
        /// </summary>
        private void DoStopService(string strServiceName, string strProcessName)
        {
            StreamWriter sw = new StreamWriter(strRootPath + String.Format("\\logs\\ServiceInfo_{0}.log", DateTime.Now.ToString("yyyy-MM-dd")), true);

            sw.WriteLine(String.Format("{0} ================================================", DateTime.Now.ToString("HH:mm:ss")));
            try
            {
                ServiceController sc = new ServiceController(strServiceName);
                sw.WriteLine(String.Format("Service Stop -> {0}", strServiceName));
                sw.WriteLine(String.Format("Service Current Status -> {0}", (sc.Status).ToString()));

                TimeSpan ts = TimeSpan.FromMilliseconds(30000);
                sw.WriteLine(String.Format("Time Span Secs -> {0}", ts.TotalSeconds.ToString()));

                if (sc.Status == ServiceControllerStatus.Running)
                {
                    sw.WriteLine(String.Format("Stop Begin -> {0}", DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss")));
                    sc.Stop();
                    sc.WaitForStatus(ServiceControllerStatus.Stopped, ts);
                    sw.WriteLine(String.Format("Service Now Status -> {0}", (sc.Status).ToString()));
                    sw.WriteLine(String.Format("Stop End -> {0}", DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss")));
                }
                else if ((sc.Status == ServiceControllerStatus.StartPending) ||
                         (sc.Status == ServiceControllerStatus.ContinuePending))
                {
                    FindAndKillProcess(strProcessName);
                }


            }
            catch (System.Exception ex)
            {
                sw.WriteLine(ex.Message);
                sw.WriteLine(ex.Source);
                sw.WriteLine(ex.StackTrace);
            }

            sw.WriteLine(String.Format(@"========================================================"));

            sw.Flush();
            sw.Close();
        }

        /// <summary>
        /// Calls Start whatever the current status is and waits up to 30 seconds for Running. Any
        /// exception from Start or the wait goes to the daily service log instead of the caller.
        /// </summary>
        private void DoStartService(string strServiceName)
        {
            StreamWriter sw = new StreamWriter(strRootPath + String.Format("\\logs\\ServiceInfo_{0}.log", DateTime.Now.ToString("yyyy-MM-dd")), true);

            sw.WriteLine(String.Format("{0} ================================================", DateTime.Now.ToString("HH:mm:ss")));
            try
            {

                ServiceController sc = new ServiceController(strServiceName);
                sw.WriteLine(String.Format("Service Start -> {0}", strServiceName));
                sw.WriteLine(String.Format("Service Current Status -> {0}", (sc.Status).ToString()));

                TimeSpan ts = TimeSpan.FromMilliseconds(30000);
                sw.WriteLine(String.Format("Time Span Secs -> {0}", ts.TotalSeconds.ToString()));

                sw.WriteLine(String.Format("Start Begin -> {0}", DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss")));
                sc.Start();

                sc.WaitForStatus(ServiceControllerStatus.Running, ts);
                sw.WriteLine(String.Format("Service Now Status -> {0}", (sc.Status).ToString()));
                sw.WriteLine(String.Format("Start End -> {0}", DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss")));

            }
            catch (System.Exception ex)
            {
                sw.WriteLine(ex.Message);
                sw.WriteLine(ex.Source);
                sw.WriteLine(ex.StackTrace);
            }

            sw.WriteLine(String.Format(@"========================================================"));

            sw.Flush();
            sw.Close();
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }

            base.Dispose(disposing);
        }

        /// <summary>
        /// Builds the two-column patch list and the Upgrade and Cancel buttons, and hooks Load so
        /// that HyDRALauncher_Load runs when Application.Run first shows the form.
        /// </summary>
        private void InitializeComponent()
        {
            this.lvUpdates = new System.Windows.Forms.ListView();
            this.colDate = ((System.Windows.Forms.ColumnHeader)(new System.Windows.Forms.ColumnHeader()));
            this.colName = ((System.Windows.Forms.ColumnHeader)(new System.Windows.Forms.ColumnHeader()));
            this.btnUpgrade = new System.Windows.Forms.Button();
            this.btnCancel = new System.Windows.Forms.Button();
            this.SuspendLayout();

            // lvUpdates
            this.lvUpdates.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] { this.colDate, this.colName });
            this.lvUpdates.FullRowSelect = true;
            this.lvUpdates.GridLines = true;
            this.lvUpdates.Location = new System.Drawing.Point(12, 12);
            this.lvUpdates.Name = "lvUpdates";
            this.lvUpdates.Size = new System.Drawing.Size(
                333,
                174);
            this.lvUpdates.TabIndex = 4;
            this.lvUpdates.UseCompatibleStateImageBehavior = false;
            this.lvUpdates.View = System.Windows.Forms.View.Details;

            // colDate
            this.colDate.Text = "Patch Date";
            this.colDate.Width = 115;

            // colName
            this.colName.Text = "Path Name";
            this.colName.Width = 185;

            // btnUpgrade
            this.btnUpgrade.Location = new System.Drawing.Point(
            270,
            192);

            this.btnUpgrade.Name = "btnUpgrade";
            this.btnUpgrade.Size = new System.Drawing.Size(75, 23);
            this.btnUpgrade.TabIndex = 5;
            this.btnUpgrade.Text = "Upgrade";
            this.btnUpgrade.UseVisualStyleBackColor = true;
            this.btnUpgrade.Click += new System.EventHandler(this.btnUpgrade_Click);

            // btnCancel
            this.btnCancel.Location = new System.Drawing.Point(
            189,
            192);

            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Size = new System.Drawing.Size(75, 23);
            this.btnCancel.TabIndex = 6;
            this.btnCancel.Text = "Cancel";
            this.btnCancel.UseVisualStyleBackColor = true;
            this.btnCancel.Click += new System.EventHandler(this.btnCancel_Click);

            // HyDRALauncher
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.AutoSize = true;
            this.ClientSize = new System.Drawing.Size(357, 223);
            this.ControlBox = false;
            this.Controls.Add(this.btnCancel);
            this.Controls.Add(this.btnUpgrade);
            this.Controls.Add(this.lvUpdates);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedToolWindow;
            this.Name = "HyDRALauncher";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "System Upgrade Options";
            this.Load += new System.EventHandler(this.HyDRALauncher_Load);
            this.ResumeLayout(false);

        }

        /// <summary>
        /// With no selection nothing is written and the user is prompted. Otherwise the submit
        /// marker is written and the form closes with OK, which returns from Application.Run in
        /// Main.
        /// </summary>
        private void btnUpgrade_Click(object sender, EventArgs e)
        {
            if (lvUpdates.SelectedItems.Count > 0)
            {
                DoSubmitUpdate();
                this.DialogResult = DialogResult.OK;

                this.Close();
            }
            else
            {
                MessageBox.Show("Please select the desired patch.");
            }

        }

        /// <summary>
        /// Closes without writing a marker, so no patch choice is recorded.
        /// </summary>
        private void btnCancel_Click(object sender, EventArgs e)
        {
            this.DialogResult = DialogResult.Cancel;
            this.Close();

        }
    }
}
