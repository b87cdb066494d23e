// Playback window of 005 and 016: lists the recorded files of av_recording_log (of one device when opened with its
// id, newest first) and plays the chosen one through the VLC player add-in (host view IAddInControl), activated from
// the Pipeline folder of the run folder.
using System;
using System.AddIn.Hosting;
using System.Collections.ObjectModel;
using System.Data;
using System.Drawing;
using System.Diagnostics;
using System.IO;
using System.Windows.Forms;
using DORSAZA.HostAddInViews;
using MELBETRA.NVRSystem.DataAccessLibrary;

namespace BriteTro.Utility
{
    public class PlaybackPlayer : Form
    {
        /// <summary>
        /// Read once in Load to place the window, so they must be set before the form is first
        /// shown.
        /// </summary>
        public int iLocX_;
        public int iLocY_;
        /// <summary>
        /// True from Load until the window closes, so callers can tell whether this window is still
        /// open.
        /// </summary>
        public bool bIsRun;
        public ListBox lbRecords = new ListBox { Dock = DockStyle.Left, Width = 260 };
        private IAddInControl player;
        /// <summary>
        /// null lists the recordings of every device; otherwise only rows whose device_id text
        /// equals this value are listed.
        /// </summary>
        private string strDeviceId_;
        private MySQL_DataAccess da = new MySQL_DataAccess();

        public PlaybackPlayer() : this(null) { }

        public PlaybackPlayer(string strDeviceId)
        {
            strDeviceId_ = strDeviceId;
            Text = strDeviceId == null ? "Playback" : "Playback - " + strDeviceId;
            StartPosition = FormStartPosition.Manual;
            Size = new Size(960, 540);
            Controls.Add(lbRecords);
            // Double-clicking plays the selected path. With nothing selected, or with no player
            // add-in activated, nothing happens.
            lbRecords.DoubleClick += delegate { if (lbRecords.SelectedItem != null) Play(lbRecords.SelectedItem.ToString()); };
            Load += PlaybackPlayer_Load;
            FormClosed += delegate { DoStopPlayback(); bIsRun = false; };
        }

        /// <summary>
        /// Only retitles the window; iPlayerId is not kept.
        /// </summary>
        public void SetPlaybackPlayer(int iPlayerId)
        {
            Text = string.Format("Playback {0}", iPlayerId);
        }

        public void DoMax()
        {
            WindowState = FormWindowState.Maximized;
            Activate();
        }

        public void DoStopPlayback()
        {
            // player stays null when no add-in is found, so stopping and playing then do nothing.
            if (player != null)
                player.Stop();
        }

        public void Play(string strFile)
        {
            if (player != null)
                player.Play(new string[] { strFile }, new string[0]);
        }

        private void PlaybackPlayer_Load(object sender, EventArgs e)
        {
            bIsRun = true;
            Location = new Point(iLocX_, iLocY_);
            // The whole table is read and filtered here, newest start_time first, so the device id
            // never enters the SQL. Each row adds its own item, repeated paths included.
            foreach (DataRow dr in da.GetInfoData("SELECT device_id, recording_path FROM av_recording_log ORDER BY start_time DESC").Tables[0].Rows)
                if (strDeviceId_ == null || dr["device_id"].ToString() == strDeviceId_)
                    lbRecords.Items.Add(dr["recording_path"].ToString());
            // Only the Pipeline store under the current folder at load time is searched, and the
            // first token returned is used when there are several.
            Collection<AddInToken> tokens = AddInStore.FindAddIns(typeof(IAddInControl), Path.Combine(Environment.CurrentDirectory, "Pipeline"));
            if (tokens.Count > 0)
            {
                player = tokens[0].Activate<IAddInControl>(AddInSecurityLevel.FullTrust);
                try
                {
                    Control ctl = player.GetControl();
                    ctl.Dock = DockStyle.Fill;
                    // BringToFront puts the control last in docking order, so Fill takes the space
                    // right of the left-docked list instead of covering it.
                    Controls.Add(ctl);
                    ctl.BringToFront();
                }
                catch (FileNotFoundException ex) { Debug.WriteLine(ex.Message); }   // no WPF (Mono): the add-in plays unseen
            }
        }
    }
}
