/*
 * Drives the recording side of the main form: starting and stopping the timer, manual and event
 * recorders, closing the application, and the startup disk checks. Each start shows a progress
 * dialog, reports cameras that lack a stream, stops and replaces any earlier recorder object, and
 * goes on only if at least one camera in lvIpCameras is online. The start or stop call then runs
 * on a ThreadPool worker while the UI thread polls a captured flag through ContinueProgress.
 * Afterwards the menu items, the status rows in lvRecorderStatus (row 0 timer, 1 manual, 2 event)
 * and the user log are updated. Each user stop also restarts camera monitoring, chosen by
 * strRecCheckMech_. Helpers start and stop Windows services with a per-day log, set up the stream
 * listeners, and kill outside helper processes.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Diagnostics;
using System.IO;
using System.ServiceModel;
using System.Threading;
using System.Windows.Forms;
using AxMelbetraMediaControlLib;
using MELBETRA.NVRSystem.DataAccessLibrary;
using BriteTro.Recorder.Lib;
using BriteTro.Utility;
using System.Net.NetworkInformation;
using System.Management;
using System.ServiceProcess;

namespace BriteTro.MainGUI
{
    public partial class LivePlayerMenu : Form
    {
        /// <summary>
        /// Closing runs in two stages. ShutDownApp first stops whatever recorders report themselves
        /// active, passing false so the recorder processes are left alone. The three DoShutdown
        /// calls then ask every recorder object that exists to stop again with true.
        /// </summary>
        private void LivePlayerMenu_FormClosing(object sender, FormClosingEventArgs e)
        {
            this.ShutDownApp();
            // Each of these returns at once when its recorder field is still null, so closing
            // before any recorder was started does not block here.
            this.DoShutdownManualRecAddInProc(true);
            this.DoShutdownTimerRecAddInProc(true);
            this.DoShutdownEventRecAddInProc(true);
        }

        /// <summary>
        /// Starts the timer recorder, then refreshes the status views with isManualRecFirst false.
        /// The manual start handler refreshes both before and after.
        /// </summary>
        private void startTimerToolStripMenuItem_Click(object sender, EventArgs e)
        {
            DoTimerRecord();
            this.RefreshRecStatus(false);
        }

        /// <summary>
        /// Timer recorder start. The recorder is built before the online check, so even when no
        /// camera is online the old instance has already been stopped and replaced. The user log
        /// entry and StopProgress are reached on every path, including the no-camera and disk-full
        /// paths.
        /// </summary>
        private void DoTimerRecord()
        {
            this.StartProgress("Starting Timer Recorder, please wait..");
            // Shows a dialog for enabled cameras with neither a unicast port nor a streaming URL;
            // the returned count plays no further part in this method.
            int iCount = CheckCameraStream();

            // A previous TimerRecorder is stopped before it is replaced. Its exceptions are only
            // written to debug output, so a failed stop does not block the new start.
            if (fmTimerRec != null)
            {
                try
                {
                    fmTimerRec.StopTimerRecorder(true, true);
                }
                catch (Exception eError)
                {
                    Debug.WriteLine(eError.Message);
                    Debug.WriteLine(eError.StackTrace);
                    Debug.WriteLine(eError.Source);
                }
            }

            // The new recorder is bound to the current bMediaServer_ value, so it must be set
            // before a timer start.
            fmTimerRec = new TimerRecorder(bMediaServer_);

            List<string> lstDisconnectCamera = new List<string>();
            // Counts cameras whose list row reads exactly "Online". The disconnected names filled
            // into the list are not used further in this method.
            int iOnlineCount = GetCurrentOnlineCamera(out lstDisconnectCamera);

            if (iOnlineCount > 0)
            {
                bool bStatus;
                // Called on the UI thread before the worker is queued, so the recorder already
                // knows the enabled cameras when StartTimerRecorder runs.
                fmTimerRec.GetCurrentEnableCamera();

                // Marks status row 0 (the timer row) as recording before the start finishes. On
                // the disk-full path it is set back to "Stopped".
                ControlNormalStatus(lvRecorderStatus, 0, "Recording", true);

                // The anonymous method captures this local, and setting it to true is the only way
                // the polling loop below ends.
                bStatus = false;
                ThreadPool.QueueUserWorkItem(new WaitCallback(delegate(Object o)
                {
                    ((TimerRecorder)o).StartTimerRecorder();
                    bStatus = true;
                }), fmTimerRec);

                // Blocks the UI thread until the worker finishes. Each pass advances the progress
                // bar by one, repaints the dialog and sleeps 500 ms, so a 3-second start takes
                // about 6 passes.
                do
                {
                    ContinueProgress();
                } while (!bStatus);

                // The user status is written only after the worker reports the start as finished.
                ControlUserCurrentStatus("record_info", "timer");
                bIsTimerRecord_ = true;

                // bIsFull is read after the start completes. Only a recorder that is not full
                // keeps running and locks out the manual menu items.
                if (!fmTimerRec.bIsFull)
                {
                    timerRecorderToolStripMenuItem.Enabled = true;
                    timerRecorderToolStripMenuItem.Checked = true;
                    manualRecorderToolStripMenuItem.Enabled = false;
                    manualRecorderToolStripMenuItem.Checked = false;

                    startTimerToolStripMenuItem.Checked = true;
                    startTimerToolStripMenuItem.Enabled = false;
                    stopTimerToolStripMenuItem.Checked = false;
                    stopTimerToolStripMenuItem.Enabled = true;

                    startManualToolStripMenuItem.Checked = false;
                    startManualToolStripMenuItem.Enabled = false;
                    stopManualToolStripMenuItem.Checked = false;
                    stopManualToolStripMenuItem.Enabled = false;
                }
                else
                {
                    // Disk full: the recorder just started is stopped again, and the flag, user
                    // status and status row are reset to their stopped values before the alert is
                    // shown.
                    fmTimerRec.StopTimerRecorder(true, true);
                    bIsTimerRecord_ = false;
                    ControlUserCurrentStatus("record_info", "");
                    ControlNormalStatus(lvRecorderStatus, 0, "Stopped", false);
                    MessgaeHandler("Disk space is not enough to record, please check.", "Alert!");
                }

            }
            else
            {
                // The alert dialog is not modal, so execution goes straight on to the log entry
                // and StopProgress.
                MessgaeHandler("Please check camera status, it seems no one online.", "Warning!");
            }

            WriteUserLog(eUserLog.Start_Timer_Recorder);

            StopProgress();
        }
        /// <summary>
        /// Stops the event recorder on a ThreadPool worker and keeps the UI thread in the
        /// ContinueProgress loop until the stop returns. It does nothing when fmEventRec is null.
        /// The argument is passed straight to StopEventRecorder: false from a user stop, true from
        /// form closing.
        /// </summary>
        private void DoShutdownEventRecAddInProc(bool bNeedShutdownProc)
        {
            if (fmEventRec != null)
            {
                bool bStatus;

                bStatus = false;
                ThreadPool.QueueUserWorkItem(new WaitCallback(delegate(Object o)
                {
                    ((EventRecorder_DB)o).StopEventRecorder(bNeedShutdownProc);
                    bStatus = true;
                }), fmEventRec);

                do
                {
                    ContinueProgress();
                } while (!bStatus);
            }
        }
        /// <summary>
        /// User stop of the event recorder. It updates row 2 and the user status first, then runs
        /// the blocking worker stop, resets the event menu items, logs the action and closes the
        /// progress dialog before camera monitoring resumes.
        /// </summary>
        private void DoStopEventRecord()
        {
            this.StartProgress("Stopping Event Record, please wait a seconds.");
            ControlNormalStatus(lvRecorderStatus, 2, "Stopped", false);

            this.DoShutdownEventRecAddInProc(false);

            // The event recorder stores "0"/"1" under record_event, while timer and manual
            // recording share record_info with "", "timer" or "manual".
            ControlUserCurrentStatus("record_event", "0");

            bIsEventRecord_ = false;

            eventRecorderToolStripMenuItem.Enabled = true;
            eventRecorderToolStripMenuItem.Checked = false;

            startEventToolStripMenuItem.Checked = false;
            // Start and Stop event items are both left enabled after a stop.
            startEventToolStripMenuItem.Enabled = true;
            stopEventToolStripMenuItem.Checked = false;
            stopEventToolStripMenuItem.Enabled = true;

            WriteUserLog(eUserLog.Stop_Event_Recorder);

            this.StopProgress();
            // Resumes camera monitoring after the progress dialog is closed. The first entry of
            // arrRecCheckMech selects the hash-table check and the second selects the
            // recording-status check. Any other value starts no monitoring.
            if (this.strRecCheckMech_ == arrRecCheckMech[0])
            {
                this.MonitorCameraStatusInHashTable(false);
            }
            else if (this.strRecCheckMech_ == arrRecCheckMech[1])
            {
                this.MonitorCameraStatusInRecordingStatus();
            }
        }
        /// <summary>
        /// Timer recorder counterpart of the event shutdown helper. StopTimerRecorder always gets
        /// true as its first argument, and the caller's flag is passed as the second. It waits in
        /// the same ContinueProgress loop and does nothing when fmTimerRec is null.
        /// </summary>
        private void DoShutdownTimerRecAddInProc(bool bNeedShutdownProc)
        {
            if (fmTimerRec != null)
            {
                bool bStatus;

                bStatus = false;
                ThreadPool.QueueUserWorkItem(new WaitCallback(delegate(Object o)
                {
                    ((TimerRecorder)o).StopTimerRecorder(true, bNeedShutdownProc);
                    bStatus = true;
                }), fmTimerRec);

                do
                {
                    ContinueProgress();
                } while (!bStatus);
            }
        }
        /// <summary>
        /// User stop of the timer recorder. Row 0 and record_info are cleared before the blocking
        /// stop, and bIsTimerRecord_ is cleared after it. The menus are then reset so that both
        /// recorder modes can be started again.
        /// </summary>
        private void DoStopTimerRecord()
        {
            this.StartProgress("Stopping Timer record, please wait a seconds.");
            ControlNormalStatus(lvRecorderStatus, 0, "Stopped", false);
            ControlUserCurrentStatus("record_info", "");

            // false is passed so the stop call is not asked to shut the recorder process down.
            // Form closing passes true.
            this.DoShutdownTimerRecAddInProc(false);

            bIsTimerRecord_ = false;

            timerRecorderToolStripMenuItem.Enabled = true;
            timerRecorderToolStripMenuItem.Checked = false;
            manualRecorderToolStripMenuItem.Enabled = true;
            manualRecorderToolStripMenuItem.Checked = false;

            startTimerToolStripMenuItem.Checked = false;
            startTimerToolStripMenuItem.Enabled = true;
            // Stop Timer is left checked and disabled to show the stopped state, while both Start
            // items are re-enabled.
            stopTimerToolStripMenuItem.Checked = true;
            stopTimerToolStripMenuItem.Enabled = false;

            startManualToolStripMenuItem.Checked = false;
            startManualToolStripMenuItem.Enabled = true;
            stopManualToolStripMenuItem.Checked = false;
            stopManualToolStripMenuItem.Enabled = true;

            WriteUserLog(eUserLog.Stop_Timer_Recorder);

            this.StopProgress();
            if (this.strRecCheckMech_ == arrRecCheckMech[0])
            {
                this.MonitorCameraStatusInHashTable(false);
            }
            else if (this.strRecCheckMech_ == arrRecCheckMech[1])
            {
                this.MonitorCameraStatusInRecordingStatus();
            }
        }

        /// <summary>
        /// Manual recorder counterpart of the other shutdown helpers. StopManualRecorder always
        /// gets true as its first argument and the caller's flag as the second, and the UI thread
        /// waits in ContinueProgress until the worker returns.
        /// </summary>
        private void DoShutdownManualRecAddInProc(bool bNeedShutdownProc)
        {
            if (fmRec != null)
            {
                bool bStatus;

                bStatus = false;
                ThreadPool.QueueUserWorkItem(new WaitCallback(delegate(Object o)
                {
                    ((BriteTro.Recorder.Lib.Recorder)o).StopManualRecorder(true, bNeedShutdownProc);
                    bStatus = true;
                }), fmRec);

                do
                {
                    ContinueProgress();
                } while (!bStatus);
            }
        }
        /// <summary>
        /// User stop of the manual recorder. Unlike the timer stop, bIsManualRecord_ is cleared
        /// before the blocking stop call rather than after it.
        /// </summary>
        private void DoStopManualRecord()
        {
            this.StartProgress("Stopping Manual record, please wait a seconds.");
            ControlUserCurrentStatus("record_info", "");

            ControlNormalStatus(lvRecorderStatus, 1, "Stopped", false);

            bIsManualRecord_ = false;

            DoShutdownManualRecAddInProc(false);

            timerRecorderToolStripMenuItem.Enabled = true;
            timerRecorderToolStripMenuItem.Checked = false;
            manualRecorderToolStripMenuItem.Enabled = true;
            manualRecorderToolStripMenuItem.Checked = false;

            startTimerToolStripMenuItem.Checked = false;
            startTimerToolStripMenuItem.Enabled = true;
            stopTimerToolStripMenuItem.Checked = false;
            stopTimerToolStripMenuItem.Enabled = true;

            startManualToolStripMenuItem.Checked = false;
            startManualToolStripMenuItem.Enabled = true;
            // Stop Manual is left checked and disabled, mirroring how the timer stop marks its own
            // stop item.
            stopManualToolStripMenuItem.Checked = true;
            stopManualToolStripMenuItem.Enabled = false;

            WriteUserLog(eUserLog.Stop_Manual_Recorder);

            this.StopProgress();
            if (this.strRecCheckMech_ == arrRecCheckMech[0])
            {
                this.MonitorCameraStatusInHashTable(false);
            }
            else if (this.strRecCheckMech_ == arrRecCheckMech[1])
            {
                this.MonitorCameraStatusInRecordingStatus();
            }
        }

        /// <summary>
        /// Reports enabled cameras that have no usable stream source and returns the number of
        /// enabled rows from the same join.
        /// </summary>
        private int CheckCameraStream()
        {
            bool bHaveWrong = false;
            string strMessage = "The following cameras cannot be correctly connected now, system will retry later. \n\r";
            // The LEFT JOINs keep every avmediaserver row that passes the FlagEnabled filter, even
            // when it has no privilege, additional or recording-info row.
            string sqlwhere = string.Format("SELECT * FROM avmediaserver AS A LEFT JOIN privilege_device AS B ON A.DeviceId = B.device_id LEFT JOIN privilege_device_additional AS C ON B.device_id = C.device_id LEFT JOIN av_recording_info AS D ON C.recording_id = D.recording_id WHERE FlagEnabled = '1'");


            DataTable dt = da.GetInfoData(sqlwhere).Tables[0];
            for (int i = 0; i < dt.Rows.Count; i++)
            {
                DataRow dr = dt.Rows[i];
                // A camera is flagged only when both sources are missing: UnicastPort is the text
                // "-1" and StreamingURL is NULL. A camera with a streaming URL is not flagged,
                // even when its port is -1.
                if (dr["UnicastPort"].ToString() == "-1" && dr.IsNull("StreamingURL"))
                {
                    bHaveWrong = true;
                    // Each entry ends in ", ". For example, two flagged cameras give "...later.
                    // \n\rCam1(mac1), Cam2(mac2), ".
                    strMessage += string.Format("{0}({1}), ", dr["device_name"].ToString(), dr["device_mac"].ToString());
                }
            }

            if (bHaveWrong)
            {
                SMessageDialog sm = new SMessageDialog();
                // Removing the last two characters drops the trailing ", ". The removal only runs
                // when at least one camera was appended, so the string is always long enough.
                sm.lblMessage.Text = strMessage.Remove(strMessage.Length - 2, 2);
                sm.lblMessage.Visible = true;
                sm.bIsAutoClose = false;
                sm.btnOK.Visible = true;
                sm.Refresh();
                // Show is not modal, so the recorder start continues while this list stays on
                // screen until the user presses OK.
                sm.Show();
            }

            // The count query repeats the same joins and filter, so it counts the same row set
            // that was scanned above.
            sqlwhere = string.Format("SELECT COUNT(*) FROM avmediaserver AS A LEFT JOIN privilege_device AS B ON A.DeviceId = B.device_id LEFT JOIN privilege_device_additional AS C ON B.device_id = C.device_id LEFT JOIN av_recording_info AS D ON C.recording_id = D.recording_id WHERE FlagEnabled = '1'");
            return Convert.ToInt32(da.GetInfoData(sqlwhere).Tables[0].Rows[0][0]);
        }

        /// <summary>
        /// Status views are refreshed with false before the manual start and with true after it.
        /// The flag is passed on to PopulateRecorderStatus.
        /// </summary>
        private void startManualToolStripMenuItem_Click(object sender, EventArgs e)
        {
            RefreshRecStatus(false);
            DoManualRecord();
            RefreshRecStatus(true);
        }

        /// <summary>
        /// Manual recorder start. It follows the timer start step for step: stop and replace the
        /// old recorder, require an online camera, run StartManualRecorder on a worker while the UI
        /// polls, then either lock the menus into manual mode or undo the start when bIsFull is
        /// set.
        /// </summary>
        private void DoManualRecord()
        {
            this.StartProgress("Starting Manual Recorder, please wait..");
            int iCount = CheckCameraStream();
            if (fmRec != null)
            {
                try
                {
                    fmRec.StopManualRecorder(true, true);
                }
                catch (Exception eError)
                {
                    Debug.WriteLine(eError.Message);
                    Debug.WriteLine(eError.StackTrace);
                    Debug.WriteLine(eError.Source);
                }
            }

            // Like the timer recorder, the manual recorder is bound to the current bMediaServer_
            // value at construction.
            fmRec = new BriteTro.Recorder.Lib.Recorder(bMediaServer_);

            List<string> lstDisconnectCamera = new List<string>();
            int iOnlineCount = GetCurrentOnlineCamera(out lstDisconnectCamera);

            if (iOnlineCount > 0)
            {
                bool bStatus;
                fmRec.GetCurrentEnableCamera();

                ControlNormalStatus(lvRecorderStatus, 1, "Recording", true);

                bStatus = false;
                ThreadPool.QueueUserWorkItem(new WaitCallback(delegate(Object o)
                {
                    ((BriteTro.Recorder.Lib.Recorder)o).StartManualRecorder();
                    bStatus = true;
                }), fmRec);

                do
                {
                    ContinueProgress();
                } while (!bStatus);

                ControlUserCurrentStatus("record_info", "manual");
                bIsManualRecord_ = true;

                // A running manual recorder disables every timer menu item, so only one of the two
                // modes can be active from the menus.
                if (!fmRec.bIsFull)
                {
                    timerRecorderToolStripMenuItem.Enabled = false;
                    timerRecorderToolStripMenuItem.Checked = false;
                    manualRecorderToolStripMenuItem.Enabled = true;
                    manualRecorderToolStripMenuItem.Checked = true;

                    startTimerToolStripMenuItem.Checked = false;
                    startTimerToolStripMenuItem.Enabled = false;
                    stopTimerToolStripMenuItem.Checked = false;
                    stopTimerToolStripMenuItem.Enabled = false;

                    startManualToolStripMenuItem.Checked = true;
                    startManualToolStripMenuItem.Enabled = false;
                    stopManualToolStripMenuItem.Checked = false;
                    stopManualToolStripMenuItem.Enabled = true;
                }
                else
                {
                    // Disk full: the new manual recorder is stopped right away, and its flag,
                    // record_info and row 1 are reset before the alert is shown.
                    fmRec.StopManualRecorder(true, true);
                    bIsManualRecord_ = false;
                    ControlUserCurrentStatus("record_info", "");
                    ControlNormalStatus(lvRecorderStatus, 1, "Stopped", false);
                    MessgaeHandler("Disk space is not enough to record, please check.", "Alert!");
                }
            }
            else
            {
                MessgaeHandler("Please check camera status, it seems no one online.", "Warning!");
            }

            // Written on every path, including when no camera is online or the disk was full.
            WriteUserLog(eUserLog.Start_Manual_Recorder);
            StopProgress();
        }
        /// <summary>
        /// Replaces mdCurrent with a new non-modal dialog each call. ContinueProgress and
        /// StopProgress act on whichever dialog was created last, so every StartProgress needs a
        /// matching StopProgress.
        /// </summary>
        private void StartProgress(string strMessage)
        {
            mdCurrent = new SMessageDialog();
            mdCurrent.lblMessage.Text = strMessage;
            mdCurrent.bIsAutoClose = false;
            mdCurrent.pbProgress.Style = ProgressBarStyle.Continuous;
            mdCurrent.pbProgress.Visible = true;
            // The bar starts at 2 and each ContinueProgress pass adds 1 until it reaches Maximum.
            mdCurrent.pbProgress.Value = 2;
            mdCurrent.Show();

            // timerProgress runs for as long as the dialog is open. StopProgress stops and
            // disables it again.
            timerProgress.Enabled = true;
            timerProgress.Start();
        }
        /// <summary>
        /// One polling pass for the wait loops. These loops block the UI thread, so the dialog is
        /// repainted here explicitly. The 500 ms sleep sets the polling rate.
        /// </summary>
        private void ContinueProgress()
        {
            // The increment is capped at Maximum, so long waits leave the bar full instead of
            // going past its range.
            if (mdCurrent.pbProgress.Value < mdCurrent.pbProgress.Maximum)
                mdCurrent.pbProgress.Value += 1;
            mdCurrent.Refresh();
            Thread.Sleep(500);
        }
        /// <summary>
        /// Fills the bar to 100 and repaints it before closing, so the dialog shows completion for
        /// that final paint.
        /// </summary>
        private void StopProgress()
        {
            mdCurrent.pbProgress.Value = 100;
            mdCurrent.pbProgress.Refresh();
            mdCurrent.Close();

            timerProgress.Stop();
            timerProgress.Enabled = false;
        }
        /// <summary>
        /// Shows a non-modal dialog with an OK button and the given title as the form caption, then
        /// returns at once without waiting for the user.
        /// </summary>
        private void MessgaeHandler(string strMsg, string strTitle)
        {
            SMessageDialog sm = new SMessageDialog();
            sm.lblMessage.Text = strMsg;
            sm.Text = strTitle;
            sm.btnOK.Visible = true;
            sm.bIsAutoClose = false;
            sm.Show();
            sm.lblMessage.Refresh();
        }

        /// <summary>
        /// Launches the CMS wizard process unless live view or the Event player is active. In
        /// multi-task mode those checks are skipped, so the launch is allowed. Start_CMS is logged
        /// on every path, including the refusal.
        /// </summary>
        private void DoStartCMS()
        {
            bool bIsEvent = false;
            bool bIsLive = false;
            // When bIsMultiTask_ is false, both flags stay false, so the single-operation rule
            // applies only in single-task mode.
            if (!bIsMultiTask_)
            {
                bIsEvent = this.CheckProcess("EventMainGUI", 1);
                bIsLive = this.bIsLive_;
            }

            if (bIsLive == false && bIsEvent == false)
            {
                bool bIsCMS = false;

                // A running CMSWizardPlugin is looked for only in Single format. In any other
                // format a new process is started each time.
                if (this.eSetupWizardFormat == eShowFormat.Single)
                    bIsCMS = this.CheckProcess("CMSWizardPlugin", 1);

                if (!bIsCMS)
                {
                    psCMS = new Process();
                    psCMS.StartInfo.FileName = Path.Combine(Environment.CurrentDirectory, "CMSWizardPlugin.exe");
                    // The first argument is strHttpRoot_ followed by "mdcms/". The title is quoted
                    // so that its spaces stay in one argument.
                    psCMS.StartInfo.Arguments = strHttpRoot_ + "mdcms/ \"MELBETRA MDCMS System\"";
                    psCMS.Start();

                    // psCMS keeps the launched process, so DoCloseOutsideProcess can close it on
                    // shutdown.
                    ControlUserCurrentStatus("cms_info", "1");
                    ControlNormalStatus(lvOtherStatus, 0, "Starting", true);
                }
            }
            else
            {
                MessageBox.Show("Please close Live / Event Player first, this version only support single operation.");
            }

            WriteUserLog(eUserLog.Start_CMS);
        }

        /// <summary>
        /// Returns the first running process whose name matches exactly, or null when none does.
        /// The name is compared without the ".exe" extension, as Process.ProcessName reports it.
        /// </summary>
        private Process GetProcess(string strProcessName)
        {
            Process[] psAllProcess = Process.GetProcesses();
            Process psCurrent = null;

            for (int i = 0; i < psAllProcess.Length; i++)
            {
                if (psAllProcess[i].ProcessName == strProcessName)
                {
                    psCurrent = psAllProcess[i];
                    break;
                }
            }
            return psCurrent;
        }
        /// <summary>
        /// Returns true once it has seen iProcessCount processes with exactly this name. With 1 it
        /// means at least one is running. With 2 and three matching processes it returns true at
        /// the second match. A count of 0 or less never matches, because iCount is already 1 before
        /// the first comparison.
        /// </summary>
        private bool CheckProcess(string strProcessName, int iProcessCount)
        {
            bool bIsProcessExist = false;
            Process[] psAllProcess = Process.GetProcesses();
            int iCount = 0;

            for (int i = 0; i < psAllProcess.Length; i++)
            {
                // Mono reads a process's name when asked: a process that ended since the list was taken has none.
                string strName;
                try { strName = psAllProcess[i].ProcessName; } catch (InvalidOperationException) { continue; }
                if (strName == strProcessName)
                {
                    iCount++;
                    if (iCount == iProcessCount)
                    {
                        bIsProcessExist = true;
                        break;
                    }
                }
            }

            return bIsProcessExist;
        }

        /// <summary>
        /// Starts the event recorder and then refreshes the status views with isManualRecFirst
        /// false.
        /// </summary>
        private void startEventToolStripMenuItem_Click(object sender, EventArgs e)
        {
            DoEventRecord();
            this.RefreshRecStatus(false);
        }
        /// <summary>
        /// Re-checks the database and repopulates both status views. timerCheckMenu is stopped
        /// during the repopulation so its ticks cannot run alongside it, and started again
        /// afterwards.
        /// </summary>
        private void RefreshRecStatus(bool isManualRecFirst)
        {
            CheckDatabase();
            timerCheckMenu.Stop();
            UIThreadWork(this, delegate()
            {
                PopulateRecorderStatus(isManualRecFirst);
                PopulateRecStatus();
            });
            timerCheckMenu.Start();
        }
        /// <returns>Current online count.</returns>
        private int GetCurrentOnlineCamera(out List<string> lstDisconnectCamera)
        {
            // Column 2 of lvIpCameras holds the connection text. Any value other than exactly
            // "Online", including different casing, counts as disconnected.
            int iCount = 0;
            lstDisconnectCamera = new List<string>();
            for (int i = 0; i < lvIpCameras.Items.Count; i++)
            {
                if (lvIpCameras.Items[i].SubItems[2].Text == "Online")
                {
                    iCount++;
                }
                else
                {
                    // Disconnected cameras are listed by the text in their first column. An empty
                    // camera list gives 0 and an empty list.
                    lstDisconnectCamera.Add(lvIpCameras.Items[i].SubItems[0].Text);
                }
            }
            return iCount;
        }
        /// <summary>
        /// Event recorder start. Unlike the timer and manual starts, it builds EventRecorder_DB
        /// without bMediaServer_, sets bIsEventRecord_ before the worker runs, and does not check
        /// bIsFull. Its menu changes touch only the event items.
        /// </summary>
        private void DoEventRecord()
        {
            this.StartProgress("Starting Event Recorder, please wait..");
            int iCount = CheckCameraStream();

            if (fmEventRec != null)
            {
                try
                {
                    fmEventRec.StopEventRecorder(true);
                }
                catch (Exception eError)
                {
                    Debug.WriteLine(eError.Message);
                    Debug.WriteLine(eError.Source);
                    Debug.WriteLine(eError.StackTrace);
                }
            }

            // Replaces the instance whose stop was attempted above, even when no camera turns out
            // to be online.
            fmEventRec = new EventRecorder_DB();

            List<string> lstDisconnectCamera = new List<string>();
            int iOnlineCount = GetCurrentOnlineCamera(out lstDisconnectCamera);

            if (iOnlineCount > 0)
            {
                bool bStatus;
                ControlNormalStatus(lvRecorderStatus, 2, "Recording", true);

                bIsEventRecord_ = true;
                bStatus = false;
                ThreadPool.QueueUserWorkItem(new WaitCallback(delegate(Object o)
                {
                    ((EventRecorder_DB)o).StartEvneRecorder();
                    bStatus = true;
                }), fmEventRec);

                do
                {
                    ContinueProgress();
                } while (!bStatus);

                // Written only after the start worker has finished.
                ControlUserCurrentStatus("record_event", "1");

                eventRecorderToolStripMenuItem.Enabled = true;
                eventRecorderToolStripMenuItem.Checked = true;

                startEventToolStripMenuItem.Checked = true;
                startEventToolStripMenuItem.Enabled = false;
                stopEventToolStripMenuItem.Checked = false;
                stopEventToolStripMenuItem.Enabled = true;
            }
            else
            {
                MessgaeHandler("Please check camera status, it seems no one online.", "Warning");
            }

            WriteUserLog(eUserLog.Start_Event_Recorder);

            StopProgress();

        }

        /// <summary>
        /// Application teardown. Each subsystem is stopped inside its own try block, so a failure
        /// in one does not stop the steps after it. The steps run in order: stream listeners, CPU
        /// and disk monitoring, manual and timer recorders, live view, event recorder, AVM control
        /// and outside processes, then menu reset and system log.
        /// </summary>
        private void ShutDownApp()
        {
            // The Live555 listeners are shut down first. The helper does nothing when they were
            // never started.
            DoShutdownLive555();
            
            //Stop Monitor CPU & Hdd Status.
            try
            {
                this.DoStopEventMonitor();
            }
            catch (Exception stopMonitor)
            {
                Debug.WriteLine(stopMonitor.Message);
            }

            //Shutdown recording process
            try
            {
                // Manual and timer checks share one try block, so an exception in the manual check
                // or stop skips the timer check.
                if (this.fmRec.bIsManualRecorder_)
                    this.DoStopManualRecord();

                if (this.fmTimerRec.bIsTimerRecorder_)
                    this.DoStopTimerRecord();
            }
            catch (Exception exRec)
            {
                Debug.WriteLine(exRec.Message);
            }

            //Check for Live Stream Mod
            try
            {
                // Live view is closed only when bIsLive_ reports it open.
                if (bIsLive_)
                    DoLiveClose();
            }
            catch (Exception exLive)
            {
                Debug.WriteLine(exLive.Message);
            }
            //Check for Event File Mod
            try
            {
                // The event recorder is stopped through the user stop path. That path also resets
                // its menus and restarts camera monitoring.
                if (fmEventRec.bIsEventRecorder_)
                    DoStopEventRecord();
            }
            catch (Exception exEvent)
            {
                Debug.WriteLine(exEvent.Message);
            }

            try
            {
                if (bAVM600Support_)
                {
                    // bNeedRealClose is set before Close so the control's close handling sees it.
                    // The field is then disposed and set to null.
                    avmControl_.bNeedRealClose = true;
                    avmControl_.Close();
                    avmControl_.Dispose();
                    avmControl_ = null;
                }
            }
            catch (Exception exAvm)
            {
                Debug.WriteLine(exAvm.Message);
            }

            // Outside helper processes are closed after every in-process subsystem has stopped.
            DoCloseOutsideProcess();

            // Resets the timer start item and marks live view as stopped, so the menus read
            // correctly while the form closes.
            startTimerToolStripMenuItem.Checked = false;
            startTimerToolStripMenuItem.Enabled = true;
            stopLiveToolStripMenuItem.Checked = true;
            stopLiveToolStripMenuItem.Enabled = false;

            this.WriteSystemLog(eSystemLog.System_Application_Close, EventLogEntryType.Information);
        }

        /// <summary>
        /// Ends every helper process the form may have started. Each step asks the main window to
        /// close and then kills the process without waiting. A field that is null or holds an
        /// exited process throws, which is caught per step so the remaining processes are still
        /// handled. The other-status view is refreshed at the end.
        /// </summary>
        private void DoCloseOutsideProcess()
        {
            //Shtudown Wizard EXE
            try
            {
                psSearchWizard.CloseMainWindow();
                psSearchWizard.Kill();
                psSearchWizard = null;
            }
            catch (Exception exSearchWizard)
            {
                Debug.WriteLine(exSearchWizard.Message);
            }

            //Shutdown Setup Wizard EXE
            try
            {
                psSetupWizard.CloseMainWindow();
                psSetupWizard.Kill();
                psSetupWizard = null;
            }
            catch (Exception exSetupWizard)
            {
                Debug.WriteLine(exSetupWizard.Message);
            }

            //Shutdown CMS EXE
            try
            {
                psCMS.CloseMainWindow();
                psCMS.Kill();
                psCMS = null;
            }
            catch (Exception exCms)
            {
                Debug.WriteLine(exCms.Message);
            }

            //Shutdown IP Scan EXE
            try
            {
                psIpScan.CloseMainWindow();
                psIpScan.Kill();
                psIpScan = null;
            }
            catch (Exception exIpScan)
            {
                Debug.WriteLine(exIpScan.Message);
            }

            //Shutdown Active Protection System
            try
            {
                // The AVM600 process is not kept in a field, so it is found by its exact name, and
                // only the first match is closed.
                Process psAvmServer = GetProcess("AVM600");
                if (psAvmServer != null)
                {
                    psAvmServer.CloseMainWindow();
                    psAvmServer.Kill();
                    psAvmServer = null;
                }
            }
            catch (Exception exAps)
            {
                Debug.WriteLine(exAps.Message);
            }

            //ODMS
            try
            {
                this.psAttSystem.CloseMainWindow();
                this.psAttSystem.Kill();
                this.psAttSystem = null;
            }
            catch (Exception exAtt)
            {
                Debug.WriteLine(exAtt.Message);
            }

            //Multi-tab IE close
            for (int i = 0; i < this.lstIETap.Count; i++)
            {
                // Entries are set to null but stay in lstIETap, so the list keeps its length. On a
                // later pass the null entries throw and are caught here.
                try
                {
                    this.lstIETap[i].CloseMainWindow();
                    this.lstIETap[i].Kill();
                    this.lstIETap[i] = null;
                }
                catch (Exception exTm)
                {
                    Debug.WriteLine(exTm.Message);
                }
            }

            // Refreshes the other-status view after all kills have been tried, so it reflects
            // processes that are now gone.
            this.MonitorOtherStatus();
        }
        /// <summary>
        /// Kills the first running process whose name begins with the given text and returns true,
        /// or returns false when none does. The match is a prefix, so "abc" also matches a process
        /// named "abcd". Only one process is killed per call.
        /// </summary>
        public bool FindAndKillProcess(string name)
        {
            Process[] processes = Process.GetProcesses();
            foreach (Process process in processes)
            {
                if (process.ProcessName.StartsWith(name))
                {
                    process.Kill();
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Shortcut with no second process and a 45-second wait.
        /// </summary>
        private void DoStopService(string strServiceName, string strProcessName)
        {
            DoStopService(strServiceName, strProcessName, "", 45);
        }
        /// <summary>
        /// Stops a Windows service and appends each step to logs\ServiceInfo_&lt;yyyy-MM-dd&gt;.log
        /// under the current directory, one file per day. Only a Running service is stopped and
        /// waited for. A service still starting or continuing has its processes killed by name
        /// prefix instead. Any other status is only logged. Exceptions, including a wait that times
        /// out, are logged and not rethrown.
        /// </summary>
        private void DoStopService(string strServiceName, string strProcessName, string strSecondProcess, int iSecs)
        {
            using (StreamWriter eLog = new StreamWriter(Environment.CurrentDirectory + string.Format("\\logs\\ServiceInfo_{0}.log", DateTime.Now.ToString("yyyy-MM-dd")), true))
            {
                eLog.WriteLine(string.Format("{0} ================================================", DateTime.Now.ToString("HH:mm:ss")));

                try
                {
                    ServiceController scCurrentServcie = new ServiceController(strServiceName);
                    eLog.WriteLine(string.Format("Service Stop -> {0}", strServiceName));
                    eLog.WriteLine(string.Format("Service Current Status -> {0}", scCurrentServcie.Status.ToString()));

                    // Seconds are turned into milliseconds, so the default 45 gives a 45,000 ms
                    // wait.
                    TimeSpan tsTimeOut = TimeSpan.FromMilliseconds(1000 * iSecs);

                    eLog.WriteLine(string.Format("Time Span Secs -> {0}", tsTimeOut.TotalSeconds.ToString()));

                    if (scCurrentServcie.Status == ServiceControllerStatus.Running)
                    {
                        eLog.WriteLine(string.Format("Stop Begin -> {0}", DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss")));
                        scCurrentServcie.Stop();
                        // Blocks the UI thread for at most the timeout. If the service is not
                        // Stopped in time, WaitForStatus throws and the catch below logs it.
                        scCurrentServcie.WaitForStatus(ServiceControllerStatus.Stopped, tsTimeOut);

                        eLog.WriteLine(string.Format("Service Now Status -> {0}", scCurrentServcie.Status.ToString()));
                        eLog.WriteLine(string.Format("Stop End -> {0}", DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss")));
                    }
                    else if (scCurrentServcie.Status == ServiceControllerStatus.StartPending || scCurrentServcie.Status == ServiceControllerStatus.ContinuePending)
                    {
                        // A service that is still pending cannot take a stop request, so its
                        // process, and the second process when one is named, is killed by name
                        // prefix.
                        FindAndKillProcess(strProcessName);
                        if (strSecondProcess != "")
                            FindAndKillProcess(strSecondProcess);
                    }

                }
                catch (Exception exSetupStream)
                {
                    eLog.WriteLine(exSetupStream.Message);
                    eLog.WriteLine(exSetupStream.Source);
                    eLog.WriteLine(exSetupStream.StackTrace);
                }
                finally
                {
                    eLog.WriteLine(string.Format("========================================================"));
                    eLog.Flush();
                    eLog.Close();
                }
            }
        }

        /// <summary>
        /// Shortcut with a 45-second wait.
        /// </summary>
        private void DoStartService(string strServiceName)
        {
            DoStartService(strServiceName, 45);
        }
        /// <summary>
        /// Starts a Windows service and waits up to iSecs for Running, logging to the same per-day
        /// file as DoStopService. The current status is not checked first, so starting a service
        /// that is already running throws inside Start. That exception, like a timeout, is logged
        /// and not rethrown.
        /// </summary>
        private void DoStartService(string strServiceName, int iSecs)
        {
            using (StreamWriter eLog = new StreamWriter(Environment.CurrentDirectory + string.Format("\\logs\\ServiceInfo_{0}.log", DateTime.Now.ToString("yyyy-MM-dd")), true))
            {
                eLog.WriteLine(string.Format("{0} ================================================", DateTime.Now.ToString("HH:mm:ss")));

                try
                {
                    ServiceController scCurrentServcie = new ServiceController(strServiceName);
                    eLog.WriteLine(string.Format("Service Start -> {0}", strServiceName));
                    eLog.WriteLine(string.Format("Service Current Status -> {0}", scCurrentServcie.Status.ToString()));

                    TimeSpan tsTimeOut = TimeSpan.FromMilliseconds(1000 * iSecs);

                    eLog.WriteLine(string.Format("Time Span Secs -> {0}", tsTimeOut.TotalSeconds.ToString()));

                    eLog.WriteLine(string.Format("Start Begin -> {0}", DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss")));
                    scCurrentServcie.Start();
                    scCurrentServcie.WaitForStatus(ServiceControllerStatus.Running, tsTimeOut);
                    eLog.WriteLine(string.Format("Service Now Status -> {0}", scCurrentServcie.Status.ToString()));
                    eLog.WriteLine(string.Format("Start End -> {0}", DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss")));
                }
                catch (Exception exSetupStream)
                {
                    eLog.WriteLine(exSetupStream.Message);
                    eLog.WriteLine(exSetupStream.Source);
                    eLog.WriteLine(exSetupStream.StackTrace);
                }
                finally
                {
                    eLog.WriteLine(string.Format("========================================================"));
                    eLog.Flush();
                    eLog.Close();
                }
            }
        }

        /// <summary>
        /// Creates a new OV receiver, prepares its listener, and then adds one camera per OV
        /// channel row, joined to its media server row.
        /// </summary>
        private void DoStartnOVReceiver()
        {
            ovReceiver = new OVLib();
            ovReceiver.PrepareOVServiceListener();
            string strSqlWhere = "SELECT * FROM privilege_device_ov_channel AS A LEFT JOIN avmediaserver AS B ON A.device_id=B.DeviceId";

            DataTable dt = da.GetInfoData(strSqlWhere).Tables[0];
            for (int i = 0; i < dt.Rows.Count; i++)
            {
                DataRow dr = dt.Rows[i];
                // Each row has its own try, so one camera that fails to add does not stop the rest
                // from being added.
                try
                {
                    ovReceiver.AddCameraToOVReceiver(dr);
                }
                catch (Exception exola)
                {
                    Debug.WriteLine(exola.Message);
                    Debug.WriteLine(exola.Source);
                }
            }
        }

        /// <summary>
        /// Creates the Live555 middle layer sized from the number of enabled cameras, then
        /// registers each camera with it. A camera that fails is written to debug output and
        /// skipped.
        /// </summary>
        private void DoStartnLive555()
        {
            nMLive555 = new nMiddleLive555();

            // The RIGHT JOIN keeps every avmediaserver row that passes the FlagEnabled filter,
            // even when it has no privilege_device row.
            string strSqlWhere = "SELECT * FROM privilege_device AS A RIGHT JOIN avmediaserver AS B ON A.device_id=B.DeviceId WHERE FlagEnabled='1'";

            DataTable dt = da.GetInfoData(strSqlWhere).Tables[0];
            int iCount = dt.Rows.Count;
            // One add-in per started block of 32 cameras, plus one when the count is an exact
            // multiple: 0 or 31 cameras give 1, 32 or 40 give 2, 64 gives 3. It is set before
            // PreparenLive555 is called.
            nMLive555.iAddInsCount = (iCount / 32) + 1;
            nMLive555.PreparenLive555();

            for (int i = 0; i < dt.Rows.Count; i++)
            {
                DataRow dr = dt.Rows[i];
                try
                {
                    nMLive555.AddCameraToListen(dr);
                }
                catch (Exception exola)
                {
                    Debug.WriteLine(exola.Message);
                    Debug.WriteLine(exola.Source);
                }
            }
        }

        /// <summary>
        /// Shuts down the Live555 layer if it was created. Errors go to debug output only, so
        /// teardown continues.
        /// </summary>
        private void DoShutdownLive555()
        {
            if (nMLive555 != null)
            {
                try
                {
                    nMLive555.ShutdownnLive555();
                }
                catch (Exception exLive555)
                {
                    Debug.WriteLine(exLive555.Message);
                    Debug.WriteLine(exLive555.Source);
                }
            }
        }

        /// <summary>
        /// Form load. It checks the init key, clears trigger data, checks the hard disk for one
        /// HyDRA type, creates the AVM control when supported, and when no disk is found keeps the
        /// form disabled until system configuration succeeds.
        /// </summary>
        private void LivePlayerMenu_Load(object sender, EventArgs e)
        {
            // The form stays disabled unless DoGetInitKey returns true.
            this.Enabled = false;
            this.Enabled = this.DoGetInitKey();

            // trigger_data is emptied on every load, before any recorder can run.
            this.ResetTriggerData();
            bool bIsHaveHdd = true;
            // Only the first arrHyDRAType entry triggers the disk check. Every other type is
            // treated as having a disk.
            if (strHyDRAType_ == arrHyDRAType[0])
                bIsHaveHdd = CheckSystemHddStatus();

            if (bAVM600Support_)
            {
                avmControl_ = new AVX960Control();
                this.InitialAVM600Control();
            }

            if (!bIsHaveHdd)
            {
                // This loop exits only once DoStartSystemConfig returns true. Each failure offers
                // a shutdown, and answering No runs the configuration again.
                do
                {
                    this.Enabled = false;
                    this.Enabled = this.DoStartSystemConfig(0);
                    if (!this.Enabled)
                    {
                        SMessageDialog sm = new SMessageDialog();
                        sm.bIsAutoClose = false;
                        sm.lblMessage.Text = "Do you want to shutdown to install new hard drive?";
                        sm.lblMessage.Visible = true;
                        sm.btnOK.Visible = true;
                        sm.btnOK.Text = "Yes";
                        sm.btnCancel.Visible = true;
                        sm.btnCancel.Text = "No.";
                        // Only OK (the "Yes" button) shuts the machine down. Any other result
                        // loops back to the configuration.
                        if (sm.ShowDialog() == DialogResult.OK)
                            DoMachineShutdown(true);
                    }
                }
                while (this.Enabled == false);

                if (this.Enabled == true)
                {
                    // When the camera record paths are not found, a modal dialog offers a
                    // shutdown. DiskSpaceMonitor still runs whatever the answer.
                    if (!GetRecordCameraPaths(true))
                    {
                        SMessageDialog sm = new SMessageDialog();
                        sm.bIsAutoClose = false;
                        sm.lblMessage.Text = "Disk Array is missing. Please shutdown to re-connect it.";
                        sm.lblMessage.Visible = true;
                        sm.btnOK.Text = "Shutdown";
                        sm.btnOK.Visible = true;
                        sm.btnCancel.Visible=false;
                        if (sm.ShowDialog() == DialogResult.OK)
                        {
                            ShutDown(true);
                        }
                    }

                    // Disk space monitoring is started here only on the path where the first disk
                    // check failed and configuration then succeeded.
                    DiskSpaceMonitor();
                }
            }
        }

        /// <summary>
        /// Empties trigger_data through the data access layer. TRUNCATE removes every row.
        /// </summary>
        private void ResetTriggerData()
        {
            string strSqlWhere = "TRUNCATE TABLE trigger_data";
            da.UpdateInfoData(strSqlWhere);
        }
    }
}
