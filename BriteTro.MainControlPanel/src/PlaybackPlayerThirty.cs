/*
 * Plays the last 30 seconds of one NVR channel in a tool window. The creator sets the four bounds
 * fields before showing the form, because Load applies them. Load finds the device's avmediaserver
 * row, activates a camera add-in in its own process, hosts its control and opens a download
 * playback of the window from now minus 30 seconds to now. FormClosed closes that playback and
 * shuts the add-in process down, but only when Load got as far as activating the add-in.
 */
using System;
using System.AddIn.Hosting;
using System.Data;
using System.Diagnostics;
using System.IO;
using System.Drawing;
using System.Windows.Forms;
using DORSAZA.HostAddInViews;
using MELBETRA.NVRSystem.DataAccessLibrary;

namespace BriteTro.MainControlPanel
{
    /// <summary>
    /// Plays back the last 30 seconds of an NVR channel through a camera add-in of its own (CGI download
    /// playback), at the bounds the panel gives.
    /// </summary>
    public class PlaybackPlayerThirty : Form
    {
        /// <summary>
        /// Screen position and size, applied as Bounds in Load; they must be set before the form is
        /// shown.
        /// </summary>
        public int iLocX_;
        public int iLocY_;
        public int iWidth_;
        public int iHeight_;
        private string strDeviceId_;
        private IAMCCtrlAddIn addIn;
        private AddInProcess addInProc;

        public PlaybackPlayerThirty(string strDeviceId)
        {
            strDeviceId_ = strDeviceId;
            Text = "Playback 30 sec";
            FormBorderStyle = FormBorderStyle.FixedToolWindow;
            // Manual placement, so the Bounds set in Load are kept and not replaced by a default
            // position.
            StartPosition = FormStartPosition.Manual;
            Load += PlaybackPlayerThirty_Load;
            FormClosed += delegate { if (addIn != null) { addIn.CGIDownloadPBClose(0); addInProc.Shutdown(); } };
        }

        private void PlaybackPlayerThirty_Load(object sender, EventArgs e)
        {
            Bounds = new Rectangle(iLocX_, iLocY_, iWidth_, iHeight_);
            DataTable dt = new MySQL_DataAccess().GetInfoData("SELECT * FROM avmediaserver").Tables[0];
            // Single quotes are doubled so that an id containing one still gives a valid filter
            // expression.
            DataRow[] arrRows = dt.Select(string.Format("DeviceId='{0}'", strDeviceId_.Replace("'", "''")));
            // With no row for the device, no add-in is started and addIn stays null, so FormClosed
            // has nothing to close.
            if (arrRows.Length == 0)
                return;
            addIn = PanelCommon.ActivateCameraAddIn(out addInProc);
            try
            {
                Control ctl = addIn.GetControl();
                ctl.Dock = DockStyle.Fill;
                Controls.Add(ctl);
            }
            catch (FileNotFoundException ex) { Debug.WriteLine(ex.Message); }   // no WPF (Mono): the add-in plays unseen
            DataRow dr = arrRows[0];
            DateTime dtEnd = DateTime.Now;
            // ScaledSourceCh has "/ch" removed before conversion, so a value such as "/ch3"
            // becomes channel 3.
            addIn.CGIDownloadPBOpen(0, dr["SourceUserId"].ToString(), dr["SourceUserPw"].ToString(), dr["SourceIp"].ToString(), Convert.ToInt32(dr["SourcePort"]),
                Convert.ToInt32(dr["ScaledSourceCh"].ToString().Replace("/ch", "")), 0, dtEnd.AddSeconds(-30).ToString("yyyy/MM/dd HH:mm:ss"), dtEnd.ToString("yyyy/MM/dd HH:mm:ss"), 1);
        }
    }
}
