/*
 * Handles the live player form's tool actions: opening the system log, saving the alert sound
 * choice, running an upgrade, toggling the AVM600 control window and opening system configuration.
 * Configuration requests from both the setup menu and the clear-snap button go through
 * DoStartInitSystemConfig with a tab index, which asks to stop live and record, then checks
 * privilege, then shows the setup dialog on that tab. Database reads and writes share the form's
 * da field.
 */
using System;
using System.Windows.Forms;
using BriteTro.Utility;

namespace BriteTro.MainGUI
{
    public partial class LivePlayerMenu : Form
    {
        #region ** click event
        private void tsmiSystemLog_Click(object sender, EventArgs e)
        {
            DoShowSystemLog();
        }

        private void rbSonud_CheckedChanged(object sender, EventArgs e)
        {
            RadioButton rb = (RadioButton)sender;
            // CheckedChanged fires for the button losing the check as well as the one gaining it,
            // so only the newly checked button writes, giving one update per switch.
            if (rb.Checked)
            {
                // Beep maps to 0, Sound to 1 and Off to 2; -1 stays only if the sender is none of
                // the three.
                int type = -1;
                if (rb == this.rbBeep) { type = 0; }
                else if (rb == this.rbSound) { type = 1; }
                else if (rb == this.rbOff) { type = 2; }

                // Doubles backslashes and single quotes so the user id fits inside the quoted SQL
                // literal, and a null id becomes an empty string.
                string strSafeUserId = (strUserId_ ?? "").Replace("\\", "\\\\").Replace("'", "''");
                string strSQL = String.Format("UPDATE system_config SET alert_type='{0}' WHERE user_id='{1}'"
                     , type.ToString(), strSafeUserId);
                da.UpdateInfoData(strSQL);
            }
        }

        private void btnUpgrade_Click(object sender, EventArgs e)
        {
            SystemLauncher.HyDRALauncher formCheckUpdate = new SystemLauncher.HyDRALauncher(true, false, false);
            formCheckUpdate.bNeedMonitorProcess_ = false;
            // Only when an update is found is the dialog shown; otherwise the launcher's message
            // is displayed instead.
            if (formCheckUpdate.DoCheckUpdates())
            {
                if (formCheckUpdate.ShowDialog() == DialogResult.OK)
                {
                    formCheckUpdate.DoSubmitUpdate();

                    // The second type entry is set before shutdown asks for confirmation and
                    // restarts the device.
                    strHyDRAType_ = arrHyDRAType[1];
                    DoShutDownMainWindow("Upgrade patch will restart the AVH-100, are you sure？");
                }
            }
            else
                MessageBox.Show(formCheckUpdate.strUpdateDongleMsg);
        }

        // speed first live to refresh
        public static void SetDoubleBuffered(Control control)
        {
            // DoubleBuffered is protected on Control, so it is set through reflection with
            // NonPublic to reach it on any control.
            typeof(Control).InvokeMember("DoubleBuffered",
                System.Reflection.BindingFlags.SetProperty
                 | System.Reflection.BindingFlags.Instance
                  | System.Reflection.BindingFlags.NonPublic,
                   null, control, new object[] { true });
        }
        
        private void ACtoolStripMenuItem_Click(object sender, EventArgs e)
        {
            DoShowAVM600Control();
        }

        void DoShowAVM600Control()
        {
            // bIsShown tracks visibility, so each call flips the window between shown and topmost
            // and hidden and not topmost.
            if (!avmControl_.bIsShown)
            {
                avmControl_.bIsShown = true;
                avmControl_.TopMost = true;
                avmControl_.Show();
            }
            else
            {
                avmControl_.bIsShown = false;
                avmControl_.TopMost = false;
                avmControl_.Hide();
            }
        }

        void InitialAVM600Control()
        {
            TopMost = true;
            // Showing and hiding at once makes the window get created up front, with this form
            // held topmost meanwhile.
            avmControl_.Show();
            avmControl_.Hide();
            TopMost = false;
        }

        private void tsmiSystemSetup_Click(object sender, EventArgs e)
        {
            DoStartInitSystemConfig(0);
        }

        void DoStartInitSystemConfig(int iTabIndex)
        {
            WriteUserLog(eUserLog.Start_SystemConfiguration);
            bool bask = DoCheckifNeedStopRecLive("Starting System Configuration need to stop live and record, continue?");
            if (bask)
            {
                Utility.CheckPrivilege checkPrivilegeToConfig = new BriteTro.Utility.CheckPrivilege();
                checkPrivilegeToConfig.StartPosition = FormStartPosition.CenterScreen;
                System.Windows.Forms.DialogResult dr = checkPrivilegeToConfig.ShowDialog();

                if (dr == System.Windows.Forms.DialogResult.Yes)
                {
                    DoStartSystemConfig(iTabIndex);
                }
            }
            // The close entry is logged even when the user declines or fails the privilege check.
            WriteUserLog(eUserLog.Close_SystemConfiguration);
        }

        bool DoStartSystemConfig(int iTabIndex)
        {
            bool bNeedReflashLive = false;
            EasySetup.SystemSetup systemSetup = new EasySetup.SystemSetup();
            systemSetup.iTabIndex = iTabIndex;

            if (systemSetup.ShowDialog() == DialogResult.OK)
            {
                // Counts drives with a non-empty recording volume; any such drive after OK marks
                // live for refresh.
                if(GetCurrentRecordDiskCount() > 0)
                    bNeedReflashLive = true;
            }
            return bNeedReflashLive;
        }

        int GetCurrentRecordDiskCount()
        {
            int iRet = 0;
            string strSQL = string.Format("SELECT COUNT(*) FROM system_hdddrive WHERE drive_rec_volume != ''");
            iRet = Convert.ToInt32(da.GetInfoData(strSQL).Tables[0].Rows[0][0]);

            return iRet;
        }

        private void btnVideoBackup_Click(object sender, EventArgs e)
        {
        }

        private void btnClearSnap_Click(object sender, EventArgs e)
        {
            // Opens configuration on tab index 1 instead of the default tab 0.
            DoStartInitSystemConfig(1);
        }
        #endregion

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }
    }
}
