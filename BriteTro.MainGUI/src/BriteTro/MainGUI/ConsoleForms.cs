// The forms that the console opens, with the members it calls on them (live and event players, live setup, screen
// preview, activation, card-reader panel, system setup) and the OV channel receiver it feeds.
using System;
using System.AddIn.Hosting;
using System.Collections.Generic;
using System.Data;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Runtime.CompilerServices;
using System.Windows.Forms;
using System.Windows.Forms.Integration;
using DORSAZA.HostAddInViews;
using MELBETRA.NVRSystem.DataAccessLibrary;

namespace BriteTro.MainGUI
{
    /// <summary>
    /// A live player: the cameras that nvr_camera_mapping gives its live setting (nvr_setting 1-4) open live in the camera
    /// add-in (host view IAMCCtrlAddIn), activated from the Pipeline folder as 016's panels do. Closing closes them.
    /// </summary>
    public class EventLivePlayer : Form
    {
        public bool bMediaServer_;
        private IAMCCtrlAddIn addIn;
        private AddInProcess addInProc;
        private Control ctlLive;
        private int iChannels;
        private MySQL_DataAccess da = new MySQL_DataAccess();

        public EventLivePlayer(bool bMediaServer)
        {
            bMediaServer_ = bMediaServer;
            Size = new Size(800, 600);
            FormClosed += delegate
            {
                if (addIn == null) return;
                for (int i = 0; i < iChannels; i++) addIn.LiveClose(i);
                addInProc.Shutdown();
            };
        }

        public void SetupGUI(int iPlayerId) { Text = "Live Player " + iPlayerId; }

        public void SetLivePlayer(int iPlayerId)
        {
            string strPipeline = Path.Combine(Environment.CurrentDirectory, "Pipeline");
            AddInStore.Update(strPipeline);
            addInProc = new AddInProcess();
            addInProc.Start();
            addIn = AddInStore.FindAddIns(typeof(IAMCCtrlAddIn), strPipeline)[0].Activate<IAMCCtrlAddIn>(addInProc, AddInSecurityLevel.FullTrust);
            try
            {
                ctlLive = addIn.GetControl();
                ctlLive.Dock = DockStyle.Fill;
                Controls.Add(ctlLive);
            }
            catch (FileNotFoundException ex) { Debug.WriteLine(ex.Message); }   // no WPF (Mono): the add-in plays unseen
            DataTable dt = da.GetInfoData("SELECT B.* FROM nvr_camera_mapping AS A JOIN avmediaserver AS B ON A.device_id = B.DeviceId WHERE A.nvr_id = @p0 ORDER BY A.rowid", iPlayerId).Tables[0];
            for (iChannels = 0; iChannels < dt.Rows.Count; iChannels++)
            {
                DataRow dr = dt.Rows[iChannels];
                addIn.LiveOpen(iChannels, dr["SourceIp"].ToString(), Convert.ToInt32(dr["SourcePort"]), dr["SourceUserId"].ToString(), dr["SourceUserPw"].ToString());
            }
        }

        public void MakeDisplay(bool bDisplay)
        {
            if (ctlLive != null) ctlLive.Visible = bDisplay;
        }
    }

    /// <summary>
    /// Asks whether to play the live setting (all of them with the all-sheets status): Play gives DialogResult.OK.
    /// </summary>
    public class MovableLivePlayerSetup : Form
    {
        private Label lblSheet = new Label { Location = new Point(10, 15), AutoSize = true };

        public MovableLivePlayerSetup()
        {
            ClientSize = new Size(260, 80);
            FormBorderStyle = FormBorderStyle.FixedDialog;
            StartPosition = FormStartPosition.CenterParent;
            Button btnPlay = new Button { Text = "Play", Location = new Point(90, 45), DialogResult = DialogResult.OK };
            Button btnCancel = new Button { Text = "Cancel", Location = new Point(175, 45), DialogResult = DialogResult.Cancel };
            Controls.AddRange(new Control[] { lblSheet, btnPlay, btnCancel });
            AcceptButton = btnPlay;
            CancelButton = btnCancel;
        }

        public void SetupGUI(int iPlayerId) { Text = "Live Player Setup " + iPlayerId; lblSheet.Text = "Live " + iPlayerId; }

        public void SetSheetStatus(bool bAllSheets) { if (bAllSheets) lblSheet.Text = "All Channels"; }
    }

    /// <summary>
    /// Shows the screen number strMonitor_ in the middle of screen iScreen_ for two seconds.
    /// </summary>
    public class ShowMonitor : Form
    {
        public int iScreen_;
        public string strMonitor_;

        public ShowMonitor()
        {
            FormBorderStyle = FormBorderStyle.None;
            Size = new Size(200, 200);
            Label lblNumber = new Label { Dock = DockStyle.Fill, Font = new Font(FontFamily.GenericSansSerif, 96), TextAlign = ContentAlignment.MiddleCenter };
            Controls.Add(lblNumber);
            Timer tClose = new Timer { Interval = 2000 };
            tClose.Tick += delegate { tClose.Stop(); Close(); };
            Load += delegate
            {
                Rectangle rc = Screen.AllScreens[iScreen_].Bounds;
                Location = new Point(rc.X + (rc.Width - Width) / 2, rc.Y + (rc.Height - Height) / 2);
                lblNumber.Text = strMonitor_;
                tClose.Start();
            };
        }
    }

    /// <summary>
    /// Tells that the system is not activated. No activation code exists here, so there is nothing to enter.
    /// </summary>
    public class ActivationCodeDialog : Form
    {
        public ActivationCodeDialog()
        {
            Text = "Activation";
            ClientSize = new Size(320, 90);
            FormBorderStyle = FormBorderStyle.FixedDialog;
            StartPosition = FormStartPosition.CenterScreen;
            Controls.Add(new Label { Text = "This system is not activated. Please contact your dealer.", Location = new Point(10, 15), Size = new Size(300, 30) });
            Controls.Add(new Button { Text = "OK", Location = new Point(235, 55), DialogResult = DialogResult.OK });
        }
    }

    /// <summary>
    /// The card-reader panel: 001's WPF control (AVM600UserControl.Main) in an ElementHost. Closing only hides the
    /// panel, unless bNeedRealClose asks for a real close.
    /// </summary>
    public class AVX960Control : Form
    {
        public bool bNeedRealClose;
        public bool bIsShown;
        private ElementHost ehMain = new ElementHost { Dock = DockStyle.Fill };

        public AVX960Control()
        {
            Text = "AVX960";
            Size = new Size(1024, 768);
            Controls.Add(ehMain);
            try { HostMain(); }
            catch (Exception ex) { Debug.WriteLine(ex.Message); }   // no WPF (Mono): the panel stays empty
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void HostMain() { ehMain.Child = new AVM600UserControl.Main(); }

        protected override void OnFormClosing(FormClosingEventArgs e)
        {
            if (!bNeedRealClose) { e.Cancel = true; bIsShown = false; Hide(); }
            base.OnFormClosing(e);
        }
    }

    public class OVLib
    {
        private readonly List<DataRow> lstCameras = new List<DataRow>();

        public void PrepareOVServiceListener() { lstCameras.Clear(); }

        public void AddCameraToOVReceiver(DataRow dr) { lstCameras.Add(dr); }
    }
}

namespace EasySetup
{
    /// <summary>
    /// System setup, opened on tab iTabIndex: the drives that hold recordings (system_hdddrive, written on OK) and
    /// the clearing of the event snapshot count.
    /// </summary>
    public class SystemSetup : Form
    {
        public int iTabIndex;
        private CheckedListBox clbDrives = new CheckedListBox { Dock = DockStyle.Fill, CheckOnClick = true };
        private TabControl tcSetup = new TabControl { Dock = DockStyle.Fill };
        private MySQL_DataAccess da = new MySQL_DataAccess();

        public SystemSetup()
        {
            Text = "System Setup";
            ClientSize = new Size(400, 300);
            StartPosition = FormStartPosition.CenterScreen;
            Button btnClear = new Button { Text = "Clear Snapshot Count", Location = new Point(10, 10), AutoSize = true };
            btnClear.Click += delegate { da.UpdateInfoData("UPDATE nvr_event_setting SET total_count = 0"); };
            tcSetup.TabPages.Add("Record Drives");
            tcSetup.TabPages.Add("Snapshots");
            tcSetup.TabPages[0].Controls.Add(clbDrives);
            tcSetup.TabPages[1].Controls.Add(btnClear);
            Button btnOK = new Button { Text = "OK", Dock = DockStyle.Bottom };
            btnOK.Click += btnOK_Click;
            Controls.AddRange(new Control[] { tcSetup, btnOK });
            Load += delegate
            {
                tcSetup.SelectedIndex = iTabIndex;
                List<string> lstVolumes = new List<string>();
                foreach (DataRow dr in da.GetInfoData("SELECT drive_rec_volume FROM system_hdddrive").Tables[0].Rows)
                    lstVolumes.Add(dr[0].ToString());
                foreach (System.IO.DriveInfo di in System.IO.DriveInfo.GetDrives())
                    if (di.DriveType == System.IO.DriveType.Fixed)
                        clbDrives.Items.Add(di.Name, lstVolumes.Contains(di.Name));
            };
        }

        private void btnOK_Click(object sender, EventArgs e)
        {
            da.UpdateInfoData("DELETE FROM system_hdddrive");
            foreach (object oDrive in clbDrives.CheckedItems)
                da.UpdateInfoData("INSERT INTO system_hdddrive (drive_rec_volume) VALUES (@p0)", oDrive.ToString());
            DialogResult = DialogResult.OK;
        }
    }
}
