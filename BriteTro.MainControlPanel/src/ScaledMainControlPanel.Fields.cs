// The designer half's missing declarations: the controls InitializeComponent creates, components, and Dispose.
namespace BriteTro.MainControlPanel
{
    partial class ScaledMainControlPanel
    {
        /// <summary>
        /// Disposed in Dispose only when it is not null.
        /// </summary>
        private System.ComponentModel.IContainer components = null;
        /// <summary>
        /// Started by the constructor.
        /// </summary>
        private System.Windows.Forms.Timer timerSystemTime;
        private System.Windows.Forms.ToolTip ttBtnShow;
        private System.Windows.Forms.Button btnMinimize;
        private System.Windows.Forms.Button btnSetupWizard;
        private System.Windows.Forms.Button btnSystemConfig;
        /// <summary>
        /// Its click handler sets up the 30-second playback and clears every focus.
        /// </summary>
        private System.Windows.Forms.Button btnPlayback30sec;
        /// <summary>
        /// Its Tag holds the overlay flag; Convert.ToBoolean reads an unset Tag as false, so the
        /// first click turns the overlay on for every add-in.
        /// </summary>
        private System.Windows.Forms.Button btnShowInfo;
        private System.Windows.Forms.Button btnPlayback;
        private System.Windows.Forms.Button btnClose;
        private System.Windows.Forms.Button btnDirect;
        /// <summary>
        /// Its Tag is read as a bool when the add-ins are created: true gives them the layout-view
        /// mouse handlers, false gives them the live-view ones.
        /// </summary>
        private System.Windows.Forms.Button btnSwitch;
        private System.Windows.Forms.Button btn16Layout;
        private System.Windows.Forms.Button btn9Layout;
        private System.Windows.Forms.Button btn4Layout;
        private System.Windows.Forms.Button btn1Layout;
        private System.Windows.Forms.Panel plBackGroud;
        private System.Windows.Forms.TableLayoutPanel tlpMain;
        private System.Windows.Forms.Panel plRight;
        private System.Windows.Forms.TableLayoutPanel tlpRight;
        private System.Windows.Forms.Panel plRightBottom;
        private System.Windows.Forms.TableLayoutPanel tlpStatus;
        private System.Windows.Forms.Panel plControlPanel;
        private System.Windows.Forms.Panel plPTZControl;
        /// <summary>
        /// btncenter and btnShow are outside PreparePTZPanel's list; the other eighteen buttons
        /// declared from here down to btnTop are enabled or disabled together from the focused
        /// device's is_PTZ column.
        /// </summary>
        private System.Windows.Forms.Button btncenter;
        private System.Windows.Forms.Button btnRight;
        private System.Windows.Forms.Button btnShow;
        private System.Windows.Forms.Button btnAutoPan;
        private System.Windows.Forms.Button btnSmartZoomTen;
        private System.Windows.Forms.Button btnAutoTracking;
        private System.Windows.Forms.Button btnRightBottom;
        private System.Windows.Forms.Button btnRightTop;
        private System.Windows.Forms.Button btnLeft;
        private System.Windows.Forms.Button btnSmartZoom;
        private System.Windows.Forms.Button btnZoomOutMax;
        private System.Windows.Forms.Button btnZoomOut;
        private System.Windows.Forms.Button btnFocusOut;
        private System.Windows.Forms.Button btnBottom;
        private System.Windows.Forms.Button btnZoomInMax;
        private System.Windows.Forms.Button btnZoomIn;
        private System.Windows.Forms.Button btnLeftBottom;
        private System.Windows.Forms.Button btnFocusIn;
        private System.Windows.Forms.Button btnLeftTop;
        private System.Windows.Forms.Button btnTop;
        private System.Windows.Forms.Panel plStatus;
        private System.Windows.Forms.PictureBox pbMELBETRA;
        private System.Windows.Forms.Panel plToolArea;
        private System.Windows.Forms.Panel plUserTime;
        private System.Windows.Forms.Label lblSplit;
        private System.Windows.Forms.Label lblCurrentSystemTime;
        private System.Windows.Forms.Label lblHello;
        private System.Windows.Forms.Panel plControlContent;
        private System.Windows.Forms.Panel plSelectContent;
        private System.Windows.Forms.Panel plStatusBar;
        private System.Windows.Forms.Label lblTx;
        private System.Windows.Forms.Label lblRx;
        private System.Windows.Forms.PictureBox pbTX;
        private System.Windows.Forms.PictureBox pbRX;
        private System.Windows.Forms.Label lblRAMP;
        private System.Windows.Forms.PictureBox pbCPU;
        private System.Windows.Forms.PictureBox pbRAM;
        private System.Windows.Forms.Label lblCPUUsage;
        /// <summary>
        /// Its background image is set to red or gray by ControlCameraDirectLight.
        /// </summary>
        private System.Windows.Forms.PictureBox pbLight;
        private System.Windows.Forms.Panel plRightTop;
        /// <summary>
        /// Gets one equal-width column per add-in from SetupGUI, and each column hosts one add-in
        /// control. Its screen origin and half its size also place the playback windows.
        /// </summary>
        private System.Windows.Forms.TableLayoutPanel tlpLivePanel;
        private System.Windows.Forms.Timer tRefresh;
        /// <summary>
        /// Started by the constructor; each tick checks that the parent process still exists and
        /// closes the panel if it does not.
        /// </summary>
        private System.Windows.Forms.Timer tCheck;

        /// <summary>
        /// The owned components are disposed before the base form releases its own resources.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
                components.Dispose();
            base.Dispose(disposing);
        }
    }
}
