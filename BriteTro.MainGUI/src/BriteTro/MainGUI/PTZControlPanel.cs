/*
 * Shows a hover hint for a pan, tilt and zoom button panel. Each button's MouseEnter and
 * MouseLeave handler passes a label, the sender button and, for direction buttons, a highlight or
 * normal image to SetTipsBackImage, which swaps the image and writes the label onto the central
 * btnShow button. The Up button also restyles that label while it is pressed, through
 * SetTipsColorChange and SetTipsColorBack. All hint state lives in btnShow's text, visibility,
 * colour and font, shared by every handler.
 */
using System;
using System.Drawing;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using BriteTro.MainGUI;
using BriteTro.MainGUI.OCXCmdWebMethod;
using BriteTro.Utility;
using BriteTro.Recorder.Lib;

namespace BriteTro.MainGUI
{
    public partial class PTZControlPanel : Form
    {
        #region Field

        /// <summary>
        /// Field initializers run before the constructor body, so this client exists before
        /// InitializeComponent builds the controls.
        /// </summary>
        private MelbetraOcxCmdGwSoapClient ocxCmd = new MelbetraOcxCmdGwSoapClient();

        #endregion

        #region Constructor

        public PTZControlPanel()
        {
            // Builds both docked panels and subscribes every mouse handler below; without this
            // call no hint or image swap ever happens.
            InitializeComponent();
        }

        #endregion

        #region Public Method

        public void SetOCXCammnd(string x, string strDeviceId)
        {
         

        }

        public void SetupGUI(string strDeviceId)
        {
             
        }

        #endregion

        #region private method

        /// <summary>
        /// A null image leaves the button's background untouched, which is how toolbar buttons keep
        /// their designer image while still showing a label. Example: entering btnLeft sets
        /// left_ov_s and shows "Left"; leaving passes "" with left_s, restoring the image and
        /// hiding btnShow.
        /// </summary>
        private void SetTipsBackImage(string strTips, Button btnTarget, Image iTargetImage)
        {
            // Batches the image, text and visibility changes; ResumeLayout(true) then runs any
            // pending layout at once rather than waiting.
            this.SuspendLayout();
            if (iTargetImage != null)
                btnTarget.BackgroundImage = iTargetImage;
            btnShow.Text = strTips;
            // Only the exact empty string hides the hint, so every MouseLeave handler passes "" to
            // clear it.
            if (strTips == "")
                btnShow.Visible = false;
            else
                btnShow.Visible = true;
            this.ResumeLayout(true);
        }

        /// <summary>
        /// Brightens the hint to white, bold 9.75 pt while a button is held; SetTipsColorBack
        /// undoes this.
        /// </summary>
        public void SetTipsColorChange()
        {
            this.SuspendLayout();
            btnShow.ForeColor = System.Drawing.Color.White;
            btnShow.Font = new System.Drawing.Font("PMingLiU", 9.75F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, 136);
            this.ResumeLayout(true);
        }

        /// <summary>
        /// Restores the look InitializeComponent gives btnShow (LightGray, 9 pt regular), so the
        /// press styling does not stick after release.
        /// </summary>
        public void SetTipsColorBack()
        {
            this.SuspendLayout();
            btnShow.ForeColor = System.Drawing.Color.LightGray;
            btnShow.Font = new System.Drawing.Font("PMingLiU", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, 136);
            this.ResumeLayout(true); 
        }

        /// <summary>
        /// Direction buttons use paired images: Enter passes the _ov_s variant and Leave passes the
        /// same _s image the designer assigns, so a button returns exactly to its starting look.
        /// </summary>
        private void btnLeftTop_MouseEnter(object sender, EventArgs e)
        {
            SetTipsBackImage("Left Top", (Button)sender, BriteTro.MainGUI.Properties.Resources.leftTop_ov_s);
        }

        private void btnLeftTop_MouseLeave(object sender, EventArgs e)
        {
            SetTipsBackImage("", (Button)sender, BriteTro.MainGUI.Properties.Resources.leftTop_s);
        }

        private void btnLeft_MouseLeave(object sender, EventArgs e)
        {
            SetTipsBackImage("", (Button)sender, BriteTro.MainGUI.Properties.Resources.left_s);
        }

        private void btnLeft_MouseEnter(object sender, EventArgs e)
        {
            SetTipsBackImage("Left", (Button)sender, BriteTro.MainGUI.Properties.Resources.left_ov_s);
        }

        private void btnLeftBottom_MouseEnter(object sender, EventArgs e)
        {
            SetTipsBackImage("Left Bottom", (Button)sender, BriteTro.MainGUI.Properties.Resources.leftBottom_ov_s);
        }

        private void btnLeftBottom_MouseLeave(object sender, EventArgs e)
        {
            SetTipsBackImage("", (Button)sender, BriteTro.MainGUI.Properties.Resources.leftBottom_s);
        }

        private void btnBottom_MouseEnter(object sender, EventArgs e)
        {
            SetTipsBackImage("Bottom", (Button)sender, BriteTro.MainGUI.Properties.Resources.bottom_ov_s);
        }

        private void btnBottom_MouseLeave(object sender, EventArgs e)
        {
            SetTipsBackImage("", (Button)sender, BriteTro.MainGUI.Properties.Resources.bottom_s);
        }

        private void btnRightBottom_MouseLeave(object sender, EventArgs e)
        {
            SetTipsBackImage("", (Button)sender, BriteTro.MainGUI.Properties.Resources.rightBottom_s);
        }

        private void btnRightBottom_MouseEnter(object sender, EventArgs e)
        {
            SetTipsBackImage("Right Bottom", (Button)sender, BriteTro.MainGUI.Properties.Resources.rightBottom_ov_s);
        }

        private void btnRight_MouseEnter(object sender, EventArgs e)
        {
            SetTipsBackImage("Right", (Button)sender, BriteTro.MainGUI.Properties.Resources.right_ov_s);
        }

        private void btnRight_MouseLeave(object sender, EventArgs e)
        {
            SetTipsBackImage("", (Button)sender, BriteTro.MainGUI.Properties.Resources.right_s);
        }

        private void btnRightTop_MouseLeave(object sender, EventArgs e)
        {
            SetTipsBackImage("", (Button)sender, BriteTro.MainGUI.Properties.Resources.rightTop_s);
        }

        private void btnRightTop_MouseEnter(object sender, EventArgs e)
        {
            SetTipsBackImage("Right Top", (Button)sender, BriteTro.MainGUI.Properties.Resources.rightTop_ov_s);
        }

        private void btnTop_MouseEnter(object sender, EventArgs e)
        {
            // The label reads "Up" although the button and its images are named top.
            SetTipsBackImage("Up", (Button)sender, BriteTro.MainGUI.Properties.Resources.top_ov_s);
        }

        private void btnTop_MouseLeave(object sender, EventArgs e)
        {
            SetTipsBackImage("", (Button)sender, BriteTro.MainGUI.Properties.Resources.top_s);
        }

        /// <summary>
        /// btnTop is the only button wired for MouseDown and MouseUp, so only it changes the hint
        /// style while pressed.
        /// </summary>
        private void btnTop_MouseDown(object sender, MouseEventArgs e)
        {
            SetTipsColorChange(); 
        }

        /// <summary>
        /// Pairs with btnTop_MouseDown; if this did not run, the bold white style would remain for
        /// later hints.
        /// </summary>
        private void btnTop_MouseUp(object sender, MouseEventArgs e)
        {
            SetTipsColorBack(); 
        }

        /// <summary>
        /// Toolbar handlers pass null as the image, so only the hint text changes and the designer
        /// background stays in place.
        /// </summary>
        private void btnZoomIn_MouseEnter(object sender, EventArgs e)
        {
            SetTipsBackImage("Zoom In", (Button)sender, null);
        }

        /// <summary>
        /// Passing "" hides btnShow again; the toolbar button's image was never changed, so nothing
        /// needs restoring.
        /// </summary>
        private void btnZoomIn_MouseLeave(object sender, EventArgs e)
        {
            SetTipsBackImage("", (Button)sender, null);
        }

        private void btnZoomOut_MouseLeave(object sender, EventArgs e)
        {
            SetTipsBackImage("", (Button)sender, null);
        }

        private void btnZoomOut_MouseEnter(object sender, EventArgs e)
        {
            SetTipsBackImage("Zoom Out", (Button)sender, null);
        }

        private void btnZoomInMax_MouseEnter(object sender, EventArgs e)
        {
            SetTipsBackImage("Max Zoom In", (Button)sender, null);
        }

        private void btnZoomInMax_MouseLeave(object sender, EventArgs e)
        {
            SetTipsBackImage("", (Button)sender, null);
        }

        private void btnZoomOutMax_MouseLeave(object sender, EventArgs e)
        {
            SetTipsBackImage("", (Button)sender, null);
        }

        private void btnZoomOutMax_MouseEnter(object sender, EventArgs e)
        {
            SetTipsBackImage("Max Zoom Out", (Button)sender, null);
        }

        private void btnFocusIn_MouseEnter(object sender, EventArgs e)
        {
            SetTipsBackImage("Focus In", (Button)sender, null);
        }

        private void btnFocusIn_MouseLeave(object sender, EventArgs e)
        {
            SetTipsBackImage("", (Button)sender, null);
        }

        private void btnFocusOut_MouseLeave(object sender, EventArgs e)
        {
            SetTipsBackImage("", (Button)sender, null);
        }

        private void btnFocusOut_MouseEnter(object sender, EventArgs e)
        {
            SetTipsBackImage("Focus Out", (Button)sender, null);
        }

        /// <summary>
        /// Same pattern as the zoom and focus buttons: label on Enter, hide on Leave, image
        /// untouched.
        /// </summary>
        private void btnAutoPan_MouseEnter(object sender, EventArgs e)
        {
            SetTipsBackImage("Auto Pan", (Button)sender, null);
        }

        private void btnAutoPan_MouseLeave(object sender, EventArgs e)
        {
            SetTipsBackImage("", (Button)sender, null);
        }

        private void btnAutoTracking_MouseLeave(object sender, EventArgs e)
        {
            SetTipsBackImage("", (Button)sender, null);
        }

        private void btnAutoTracking_MouseEnter(object sender, EventArgs e)
        {
            SetTipsBackImage("Auto Tracking", (Button)sender, null);
        }

        private void btnSmartZoom_MouseEnter(object sender, EventArgs e)
        {
            SetTipsBackImage("Smart Zoom", (Button)sender, null);
        }

        private void btnSmartZoom_MouseLeave(object sender, EventArgs e)
        {
            SetTipsBackImage("", (Button)sender, null);
        }

        private void btnSmartZoomTen_MouseEnter(object sender, EventArgs e)
        {
            SetTipsBackImage("Smart Zoom Ten", (Button)sender, null);
        }

        /// <summary>
        /// Clears the hint when the pointer leaves the last toolbar button, matching every other
        /// Leave handler.
        /// </summary>
        private void btnSmartZoomTen_MouseLeave(object sender, EventArgs e)
        {
            SetTipsBackImage("", (Button)sender, null);
        }
        #endregion

    }
}
