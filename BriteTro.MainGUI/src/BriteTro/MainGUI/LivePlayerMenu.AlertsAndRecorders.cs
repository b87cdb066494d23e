/*
 * Plays alert sounds and starts or stops the timer, manual and event recorders, each on a
 * thread-pool thread so the caller returns at once. StartService polls the monitor service for
 * activation and then signals mreActivateCheck. MonitorSystemStatus blocks on that signal and only
 * then starts its checks. Each check pass marshals onto the UI thread for the disk, camera and
 * RFID work, then reads the timer recorder's state off the UI thread. On any exit path it stops
 * tmStopCheck and signals mreStopCheck.
 */
using System;
using System.Windows.Forms;
using System.Diagnostics;
using System.Threading;
using System.Net.NetworkInformation;
using System.IO;
using System.ServiceModel;
using System.Security.Permissions;

using System.Runtime.ConstrainedExecution;
using Microsoft.Win32.SafeHandles;
using System.Security;
using System.Security.Cryptography;
using System.Management.Instrumentation;

using BriteTro.Recorder.Lib;
using BriteTro.Utility;
using GlacialComponents.Controls;
using System.ServiceProcess;
using Microsoft.Win32;
using System.Management;
using System.ServiceModel.Configuration;


namespace BriteTro.MainGUI
{
    public partial class LivePlayerMenu : Form
    {
        /// <summary>
        /// Groups one on/off flag for each recording mode: manual, timer and event.
        /// </summary>
        public struct RecordFormat
        {
            public bool bManual;
            public bool bTimer;
            public bool bEvent;
        }

        #region Private Member

        public static readonly string myKey = "<key-placeholder>";

        /// <summary>
        /// Maps a numeric streaming state index to display text. Indexes 0, 4, 6, 7 and 8 all read
        /// "Offline", 3 is "Online" and 9 is "Error". Any index above 9 is out of range.
        /// </summary>
        private static string[] StreamingStateMsg = new string[] { "Offline", "Opening", "Buffering", "Online", "Offline", "Stopped", "Offline", "Offline", "Offline", "Error" };

        public enum eSystemLog
        {
            System_Data_Backup,
            System_Data_Recovered,
            System_Start_Up,
            System_Authorized_Fail,
            System_Application_Close,
            System_Shutdown,
            System_Error
        }
        public enum eUserLog
        {
            Start_Live_Player,
            Close_Live_Player,
            Start_Event_Player,
            Close_Event_Player,
            Start_Playback_Player,
            Close_Playback_Player,
            Start_Manual_Recorder,
            Stop_Manual_Recorder,
            Start_Timer_Recorder,
            Stop_Timer_Recorder,
            Start_Event_Recorder,
            Stop_Event_Recorder,
            Start_Wizard,
            Close_Wizard,
            Start_Quick_Search,
            Close_Quick_Search,
            Start_CMS,
            Close_CMS,
            Start_Scan_Device,
            Close_Scan_Device,
            Start_Ninja_Mode,
            Close_Ninja_Mode,
            Start_Auto_Setup,
            Close_Auto_Setup,
            Start_Reset_to_Default,
            Close_Reset_to_Default,
            Start_Config_Setup,
            Close_Config_Setup,
            Start_About,
            Close_About,
            Start_SystemConfiguration,
            Close_SystemConfiguration
        }
        /// <summary>
        /// DoPlaySound looks sounds up by each member's ToString() name. Renaming a member changes
        /// its key in htSoundMapp.
        /// </summary>
        public enum eAlertType
        {
            AlarmDetection,
            MotionDetection,
            CameraOfflineDetection,
            DiskFullAlert,
            SystemShutdownDetection,
            SystemStartupDetection,
            Entering,
            Exiting,
            Loitering,
            LeftBehind,
            TakeAway,
            CameraTampered,
            PersonnelRequired,
            UnauthorizedLeave,
            HardDriveMissing,
        }
        public enum eCameraLog
        {
            Online,
            Offline,
            Opening,
            Error
        }
        public enum eShowFormat
        {
            Multi,
            Single,
            None
        }
        #endregion

        #region DoAlert
        /// <summary>
        /// Returns at once. The radio-button choice, the sound lookup and any process wait all
        /// happen on a pool thread, and the alert type travels to it as the work item's state.
        /// </summary>
        public void DoPlaySound(eAlertType e)
        {
            // Takes the debug writer when the call is made, so the pool thread logs to whichever
            // writer was current at that moment.
            System.IO.StreamWriter sw = swDebug_lp_;
            System.Threading.ThreadPool.QueueUserWorkItem(delegate(object state)
            {
                eAlertType alertType = (eAlertType)state;
                try
                {
                    if (rbBeep.Checked)
                    {
                        Process pcs = new Process();
                        pcs.StartInfo.CreateNoWindow = true;
                        pcs.StartInfo.UseShellExecute = false;
                        pcs.StartInfo.FileName = string.Format("{0}\\beep.exe", Environment.CurrentDirectory);
                        // Types without their own branch keep the defaults, one tone at 200. For
                        // example, CameraOfflineDetection gives three tones at 500 and
                        // DiskFullAlert gives three at 2000.
                        int freq = 200;
                        int count = 1;
                        if (alertType == eAlertType.AlarmDetection)
                            freq = 200;
                        else if (alertType == eAlertType.CameraOfflineDetection)
                        {
                            freq = 500; count = 3;
                        }
                        else if (alertType == eAlertType.MotionDetection)
                            freq = 200;
                        else if (alertType == eAlertType.DiskFullAlert)
                        {
                            count = 3;
                            freq = 2000;
                        }
                        for (int i = 0; i < count; i++) //為了特定聲響數量，全部用for count 為1.
                        {
                            // Each pass waits for beep.exe to exit before starting it again. The
                            // tones therefore play one after another, and the pool thread stays
                            // blocked until the last one ends.
                            pcs.StartInfo.Arguments = string.Format(" {0}", freq);
                            pcs.Start();
                            pcs.WaitForExit();
                        }
                    }
                    else if (rbSound.Checked)
                    {
                        string strSoundFile = "";
                        // If the table has no entry for this name, the lookup yields null and
                        // ToString throws, which ends in the catch below. An entry holding an
                        // empty string falls back to the AlarmDetection file.
                        strSoundFile = htSoundMapp[alertType.ToString()].ToString();
                        if (strSoundFile == "") strSoundFile = "AlarmDetection.wav";
                         // Example: with strSoundFolder_ set to "Default", MotionDetection
                         // resolves to <current directory>\Sound\Default\<mapped file>.
                         string str = string.Format("{0}\\Sound\\{1}\\{2}", Environment.CurrentDirectory,strSoundFolder_, strSoundFile);
                        System.Media.SoundPlayer p = new System.Media.SoundPlayer(str);
                        // SoundPlayer.Play plays without blocking, so the pool thread finishes
                        // while the sound continues.
                        p.Play();
                    }
                }
                catch (Exception excep)
                {
                    // Any failure in either branch, such as a missing executable, a missing wav
                    // file or a failed lookup, is only written to the debug stream. No alert is
                    // shown to the user.
                    sw.WriteLine(excep.Message);
                    sw.WriteLine(excep.Source);
                    sw.WriteLine(excep.StackTrace);
                }


            }, e);

        }
        #endregion

        #region StartRecorders
        public void StartTimerRec()
        {
                // The timer recorder in the timer field is passed as the work item's state. Only
                // ArgumentException is caught, and it goes to debug output, so the caller gets no
                // sign of success or failure.
                bool bStatus = ThreadPool.QueueUserWorkItem(delegate(Object state)
                {
                    try
                    {
                        ((TimerRecorder)state).StartTimerRecorder();
                        bStatus = true;
                    }
                    catch (ArgumentException e)
                    {
                        Debug.WriteLine(e.Message);
                        Debug.WriteLine(e.Source);
                    }
                }, timer);
        }
        public void StopTimerRec(bool bNeedShutdownProc)
        {
                bool bStatus = ThreadPool.QueueUserWorkItem(delegate(Object state)
                {
                    try
                    {
                        ((TimerRecorder)state).StopTimerRecorder(true, bNeedShutdownProc);
                        bStatus = true;
                    }
                    catch (ArgumentException e)
                    {
                        Debug.WriteLine(e.Message);
                        Debug.WriteLine(e.Source);
                    }
                }, timer);
        }
        public void StartManRec()
        {     
                // Follows the same pattern as the timer recorder, using the recorder held in
                // manualrec.
                bool bStatus = ThreadPool.QueueUserWorkItem(delegate(Object state)
                {
                    try
                    {
                        ((BriteTro.Recorder.Lib.Recorder)state).StartManualRecorder();
                        bStatus = true;
                    }
                    catch (ArgumentException e)
                    {
                        Debug.WriteLine(e.Message);
                        Debug.WriteLine(e.Source);
                    }
                }, manualrec);
        }
        public void StopManRec(bool bNeedShutdownProc)
        {
                bool bStatus = ThreadPool.QueueUserWorkItem(delegate(Object state)
                {
                    try
                    {
                        ((BriteTro.Recorder.Lib.Recorder)state).StopManualRecorder(true, bNeedShutdownProc);
                        bStatus = true;
                    }
                    catch (ArgumentException e)
                    {
                        Debug.WriteLine(e.Message);
                        Debug.WriteLine(e.Source);
                    }
                }, manualrec);
        }
        public void StartEventRec()
        {
                // Starts the event recorder held in eventrec, queued to the pool the same way as
                // the other recorders.
                bool bStatus = ThreadPool.QueueUserWorkItem(delegate(Object state)
                {
                    try
                    {
                        ((EventRecorder_DB)state).StartEvneRecorder();
                        bStatus = true;
                    }
                    catch (ArgumentException e)
                    {
                        Debug.WriteLine(e.Message);
                        Debug.WriteLine(e.Source);
                    }
                }, eventrec);
        }
        public void StopEventRec(bool bNeedShutdownProc)
        {
                bool bStatus = ThreadPool.QueueUserWorkItem(delegate(Object state)
                {
                    try
                    {
                        ((EventRecorder_DB)state).StopEventRecorder(bNeedShutdownProc);
                        bStatus = true;
                    }
                    catch (ArgumentException e)
                    {
                        Debug.WriteLine(e.Message);
                        Debug.WriteLine(e.Source);
                    }
                }, eventrec);
        }
        /// <summary>
        /// Blocks the calling thread, so it must run off the UI thread, or the Invoke below would
        /// deadlock. It waits until StartService signals mreActivateCheck. Each later pass runs
        /// only while the event is still signaled within one second, so resetting the event ends
        /// monitoring.
        /// </summary>
        public void MonitorSystemStatus(bool isManualRecFirst)
        {
                while (mreActivateCheck.WaitOne())
                {
                    if (mreActivateCheck.WaitOne(1000, false))
                    {
                        // Invoke runs the checks on the UI thread and waits for them to finish
                        // before the timer check below.
                        this.Invoke(new Action(delegate
                        {
                            {
                                try
                                {
                                    SuspendLayout();

                                    // If the recording paths cannot be found, a modal dialog
                                    // offers only a Shutdown button. Closing the dialog any other
                                    // way lets the checks go on.
                                    if (!GetRecordCameraPaths(false)) //check hard-disk array
                                    {
                                        DialogResult dlgresult = (new SMessageDialog()
                                        {
                                            bIsAutoClose = false,
                                            lblMessage = { Text = "Disk Array is missing. Please shutdown to re-connect it.", Visible = true },
                                            btnOK = { Text = "Shutdown", Visible = true },
                                            btnCancel = { Visible = false }
                                        }).ShowDialog();
                                        if (dlgresult == DialogResult.OK) { ShutDown(true); }
                                    }
                                    DiskSpaceMonitor();

                                    // strRecCheckMech_ selects the camera check. A value matching
                                    // neither entry of arrRecCheckMech skips camera checking for
                                    // that pass.
                                    if (strRecCheckMech_ == arrRecCheckMech[0]) //Hash Table Mechanism
                                        MonitorCameraStatusInHashTable(isManualRecFirst);
                                    else if (strRecCheckMech_ == arrRecCheckMech[1]) //Direct Mechanism
                                        MonitorCameraStatusInRecordingStatus();

                                    if (bAVM600Support_) MonitorRFIDStatus();
                                        
                                    ResumeLayout(false);
                                }
                                catch (Exception ex)
                                {
                                    ShowEventMessageBox("LivePlayer_Monitor 221 " + ex.Message, strLivePlayerErrorFromSystemLog);
                                }
                            }

                        }));


                        try
                        {
                            // Monitoring stops only when the timer recorder is not both recording
                            // and active and its Exception flag is set. If reading these
                            // properties throws, monitoring also stops.
                            if (!(timer.Recording && timer.Active) && timer.Exception)
                            {
                                tmStopCheck.Stop();
                                mreStopCheck.Set();
                                return;
                            }
                        }
                        catch
                        {
                            Debug.WriteLine("Monitor stop checking happened error");
                            tmStopCheck.Stop();
                            mreStopCheck.Set();
                            return;
                        }

                    }
                    else
                    {
                        // Reached when the event was not signaled within one second. The same
                        // three steps end every exit path, so anything waiting on mreStopCheck is
                        // released.
                        tmStopCheck.Stop();
                        mreStopCheck.Set();
                        return;
                    }
                }
        }
        public void StartService()
        {
                bool bInitStatus = false;
                    // Queues the activation poll to the thread pool and returns at once.
                    ThreadPool.QueueUserWorkItem(delegate(Object state)
                    {
                        // Makes at most 30 attempts, one second apart, so an inactive or
                        // unreachable service delays the signal by roughly 30 seconds plus the
                        // time of each call. A thrown call counts as a failed attempt.
                        int iCheckTime = 0;
                        do
                        {
                            try
                            {
                                iCheckTime++;
                                MELBETRA.NVR.Service.Client.MonitorServerClient svClient =
                                    new MELBETRA.NVR.Service.Client.MonitorServerClient();
                                if (svClient.IsActivation())
                                {
                                    if (bPreventSoundOverLay_)
                                    {
                                        // CancelAsync only asks the worker to stop. If it is still
                                        // busy at the next check, the startup sound is skipped
                                        // rather than played over the running one.
                                        if (bwBeep.IsBusy)
                                            bwBeep.CancelAsync();
                                        if (!bwBeep.IsBusy)
                                        {
                                            // The alert type is stored in ePlayType before the
                                            // worker starts, since RunWorkerAsync is called with
                                            // no argument.
                                            ePlayType = eAlertType.SystemStartupDetection;
                                            bwBeep.RunWorkerAsync();
                                        }
                                    }
                                    else
                                        DoPlaySound(eAlertType.SystemStartupDetection);
                                    bInitStatus = true;
                                    // Leaving through break skips the one-second sleep, so a
                                    // successful activation signals right away.
                                    break;
                                }
                            }
                            catch (Exception e)
                            {
                                System.Diagnostics.Debug.WriteLine(e.Source);
                                System.Diagnostics.Debug.WriteLine(e.Message);
                            }
                            System.Threading.Thread.Sleep(1000);
                        } while (iCheckTime < 30);

                        // Set after either success or 30 failures, so MonitorSystemStatus begins
                        // its checks whether or not activation succeeded.
                        mreActivateCheck.Set();

                    });
        }

        #endregion
    }
}
