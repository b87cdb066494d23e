namespace BriteTro.MainControlPanel
{
    partial class ScaledMainControlPanel
    {
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ScaledMainControlPanel));
            this.timerSystemTime = new System.Windows.Forms.Timer(this.components);
            this.ttBtnShow = new System.Windows.Forms.ToolTip(this.components);
            this.btnMinimize = new System.Windows.Forms.Button();
            this.btnSetupWizard = new System.Windows.Forms.Button();
            this.btnSystemConfig = new System.Windows.Forms.Button();
            this.btnPlayback30sec = new System.Windows.Forms.Button();
            this.btnShowInfo = new System.Windows.Forms.Button();
            this.btnPlayback = new System.Windows.Forms.Button();
            this.btnClose = new System.Windows.Forms.Button();
            this.btnDirect = new System.Windows.Forms.Button();
            this.btnSwitch = new System.Windows.Forms.Button();
            this.btn16Layout = new System.Windows.Forms.Button();
            this.btn9Layout = new System.Windows.Forms.Button();
            this.btn4Layout = new System.Windows.Forms.Button();
            this.btn1Layout = new System.Windows.Forms.Button();
            this.plBackGroud = new System.Windows.Forms.Panel();
            this.tlpMain = new System.Windows.Forms.TableLayoutPanel();
            this.plRight = new System.Windows.Forms.Panel();
            this.tlpRight = new System.Windows.Forms.TableLayoutPanel();
            this.plRightBottom = new System.Windows.Forms.Panel();
            this.tlpStatus = new System.Windows.Forms.TableLayoutPanel();
            this.plControlPanel = new System.Windows.Forms.Panel();
            this.plPTZControl = new System.Windows.Forms.Panel();
            this.btncenter = new System.Windows.Forms.Button();
            this.btnRight = new System.Windows.Forms.Button();
            this.btnShow = new System.Windows.Forms.Button();
            this.btnAutoPan = new System.Windows.Forms.Button();
            this.btnSmartZoomTen = new System.Windows.Forms.Button();
            this.btnAutoTracking = new System.Windows.Forms.Button();
            this.btnRightBottom = new System.Windows.Forms.Button();
            this.btnRightTop = new System.Windows.Forms.Button();
            this.btnLeft = new System.Windows.Forms.Button();
            this.btnSmartZoom = new System.Windows.Forms.Button();
            this.btnZoomOutMax = new System.Windows.Forms.Button();
            this.btnZoomOut = new System.Windows.Forms.Button();
            this.btnFocusOut = new System.Windows.Forms.Button();
            this.btnBottom = new System.Windows.Forms.Button();
            this.btnZoomInMax = new System.Windows.Forms.Button();
            this.btnZoomIn = new System.Windows.Forms.Button();
            this.btnLeftBottom = new System.Windows.Forms.Button();
            this.btnFocusIn = new System.Windows.Forms.Button();
            this.btnLeftTop = new System.Windows.Forms.Button();
            this.btnTop = new System.Windows.Forms.Button();
            this.plStatus = new System.Windows.Forms.Panel();
            this.pbMELBETRA = new System.Windows.Forms.PictureBox();
            this.plToolArea = new System.Windows.Forms.Panel();
            this.plUserTime = new System.Windows.Forms.Panel();
            this.lblSplit = new System.Windows.Forms.Label();
            this.lblCurrentSystemTime = new System.Windows.Forms.Label();
            this.lblHello = new System.Windows.Forms.Label();
            this.plControlContent = new System.Windows.Forms.Panel();
            this.plSelectContent = new System.Windows.Forms.Panel();
            this.plStatusBar = new System.Windows.Forms.Panel();
            this.lblTx = new System.Windows.Forms.Label();
            this.lblRx = new System.Windows.Forms.Label();
            this.pbTX = new System.Windows.Forms.PictureBox();
            this.pbRX = new System.Windows.Forms.PictureBox();
            this.lblRAMP = new System.Windows.Forms.Label();
            this.pbCPU = new System.Windows.Forms.PictureBox();
            this.pbRAM = new System.Windows.Forms.PictureBox();
            this.lblCPUUsage = new System.Windows.Forms.Label();
            this.pbLight = new System.Windows.Forms.PictureBox();
            this.plRightTop = new System.Windows.Forms.Panel();
            this.tlpLivePanel = new System.Windows.Forms.TableLayoutPanel();
            this.tRefresh = new System.Windows.Forms.Timer(this.components);
            this.tCheck = new System.Windows.Forms.Timer(this.components);
            this.plBackGroud.SuspendLayout();
            this.tlpMain.SuspendLayout();
            this.plRight.SuspendLayout();
            this.tlpRight.SuspendLayout();
            this.plRightBottom.SuspendLayout();
            this.tlpStatus.SuspendLayout();
            this.plControlPanel.SuspendLayout();
            this.plPTZControl.SuspendLayout();
            this.plStatus.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pbMELBETRA)).BeginInit();
            this.plToolArea.SuspendLayout();
            this.plUserTime.SuspendLayout();
            this.plControlContent.SuspendLayout();
            this.plSelectContent.SuspendLayout();
            this.plStatusBar.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pbTX)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.pbRX)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.pbCPU)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.pbRAM)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.pbLight)).BeginInit();
            this.plRightTop.SuspendLayout();
            this.SuspendLayout();
            // 
            // timerSystemTime
            // 
            this.timerSystemTime.Interval = 1000;
            this.timerSystemTime.Tick += new System.EventHandler(this.timerSystemTime_Tick);
            // 
            // btnMinimize
            // 
            this.btnMinimize.BackgroundImage = global::BriteTro.MainControlPanel.Properties.Resources.scaledminimize_normal;
            this.btnMinimize.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Zoom;
            this.btnMinimize.FlatAppearance.BorderSize = 0;
            this.btnMinimize.FlatAppearance.MouseDownBackColor = System.Drawing.Color.Transparent;
            this.btnMinimize.FlatAppearance.MouseOverBackColor = System.Drawing.Color.Transparent;
            this.btnMinimize.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.btnMinimize.ForeColor = System.Drawing.Color.Transparent;
            this.btnMinimize.Location = new System.Drawing.Point(323, 4);
            this.btnMinimize.Margin = new System.Windows.Forms.Padding(0);
            this.btnMinimize.Name = "btnMinimize";
            this.btnMinimize.Size = new System.Drawing.Size(53, 40);
            this.btnMinimize.TabIndex = 8;
            this.ttBtnShow.SetToolTip(this.btnMinimize, "Minimize");
            this.btnMinimize.UseVisualStyleBackColor = true;
            this.btnMinimize.Click += new System.EventHandler(this.btnMinimize_Click);
            this.btnMinimize.MouseEnter += new System.EventHandler(this.btnMinimize_MouseEnter);
            this.btnMinimize.MouseLeave += new System.EventHandler(this.btnMinimize_MouseLeave);
            // 
            // btnSetupWizard
            // 
            this.btnSetupWizard.BackgroundImage = global::BriteTro.MainControlPanel.Properties.Resources.scaledsettings_normal;
            this.btnSetupWizard.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Zoom;
            this.btnSetupWizard.FlatAppearance.BorderSize = 0;
            this.btnSetupWizard.FlatAppearance.MouseDownBackColor = System.Drawing.Color.Transparent;
            this.btnSetupWizard.FlatAppearance.MouseOverBackColor = System.Drawing.Color.Transparent;
            this.btnSetupWizard.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.btnSetupWizard.ForeColor = System.Drawing.Color.Black;
            this.btnSetupWizard.Location = new System.Drawing.Point(58, 4);
            this.btnSetupWizard.Margin = new System.Windows.Forms.Padding(0);
            this.btnSetupWizard.Name = "btnSetupWizard";
            this.btnSetupWizard.Size = new System.Drawing.Size(53, 40);
            this.btnSetupWizard.TabIndex = 7;
            this.ttBtnShow.SetToolTip(this.btnSetupWizard, "Setup Wizard");
            this.btnSetupWizard.UseVisualStyleBackColor = true;
            this.btnSetupWizard.Click += new System.EventHandler(this.btnSetupWizard_Click);
            this.btnSetupWizard.MouseEnter += new System.EventHandler(this.btnSetupWizard_MouseHover);
            this.btnSetupWizard.MouseLeave += new System.EventHandler(this.btnSetupWizard_MouseLeave);
            // 
            // btnSystemConfig
            // 
            this.btnSystemConfig.BackgroundImage = global::BriteTro.MainControlPanel.Properties.Resources.scaledsetup_normal;
            this.btnSystemConfig.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Zoom;
            this.btnSystemConfig.FlatAppearance.BorderSize = 0;
            this.btnSystemConfig.FlatAppearance.MouseDownBackColor = System.Drawing.Color.Transparent;
            this.btnSystemConfig.FlatAppearance.MouseOverBackColor = System.Drawing.Color.Transparent;
            this.btnSystemConfig.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.btnSystemConfig.ForeColor = System.Drawing.Color.Black;
            this.btnSystemConfig.Location = new System.Drawing.Point(5, 4);
            this.btnSystemConfig.Margin = new System.Windows.Forms.Padding(0);
            this.btnSystemConfig.Name = "btnSystemConfig";
            this.btnSystemConfig.Size = new System.Drawing.Size(53, 40);
            this.btnSystemConfig.TabIndex = 4;
            this.ttBtnShow.SetToolTip(this.btnSystemConfig, "System Config");
            this.btnSystemConfig.UseVisualStyleBackColor = true;
            this.btnSystemConfig.Click += new System.EventHandler(this.btnSystemConfig_Click);
            this.btnSystemConfig.MouseEnter += new System.EventHandler(this.btnSetupNVR_MouseHover);
            this.btnSystemConfig.MouseLeave += new System.EventHandler(this.btnSetupNVR_MouseLeave);
            // 
            // btnPlayback30sec
            // 
            this.btnPlayback30sec.BackgroundImage = global::BriteTro.MainControlPanel.Properties.Resources.scaledplay30_normal;
            this.btnPlayback30sec.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Zoom;
            this.btnPlayback30sec.FlatAppearance.BorderSize = 0;
            this.btnPlayback30sec.FlatAppearance.MouseDownBackColor = System.Drawing.Color.Transparent;
            this.btnPlayback30sec.FlatAppearance.MouseOverBackColor = System.Drawing.Color.Transparent;
            this.btnPlayback30sec.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.btnPlayback30sec.ForeColor = System.Drawing.Color.Black;
            this.btnPlayback30sec.Location = new System.Drawing.Point(164, 4);
            this.btnPlayback30sec.Margin = new System.Windows.Forms.Padding(0);
            this.btnPlayback30sec.Name = "btnPlayback30sec";
            this.btnPlayback30sec.Size = new System.Drawing.Size(53, 40);
            this.btnPlayback30sec.TabIndex = 5;
            this.ttBtnShow.SetToolTip(this.btnPlayback30sec, "Playback 30 Secs");
            this.btnPlayback30sec.UseVisualStyleBackColor = true;
            this.btnPlayback30sec.Click += new System.EventHandler(this.btnPlayback30_Click);
            this.btnPlayback30sec.MouseEnter += new System.EventHandler(this.btnPlayback30_MouseHover);
            this.btnPlayback30sec.MouseLeave += new System.EventHandler(this.btnPlayback30_MouseLeave);
            // 
            // btnShowInfo
            // 
            this.btnShowInfo.BackgroundImage = global::BriteTro.MainControlPanel.Properties.Resources.scaledinformation_normal;
            this.btnShowInfo.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Zoom;
            this.btnShowInfo.FlatAppearance.BorderSize = 0;
            this.btnShowInfo.FlatAppearance.MouseDownBackColor = System.Drawing.Color.Transparent;
            this.btnShowInfo.FlatAppearance.MouseOverBackColor = System.Drawing.Color.Transparent;
            this.btnShowInfo.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.btnShowInfo.ForeColor = System.Drawing.Color.Black;
            this.btnShowInfo.Location = new System.Drawing.Point(217, 4);
            this.btnShowInfo.Margin = new System.Windows.Forms.Padding(0);
            this.btnShowInfo.Name = "btnShowInfo";
            this.btnShowInfo.Size = new System.Drawing.Size(53, 40);
            this.btnShowInfo.TabIndex = 1;
            this.ttBtnShow.SetToolTip(this.btnShowInfo, "Show Infomation");
            this.btnShowInfo.UseVisualStyleBackColor = true;
            this.btnShowInfo.Click += new System.EventHandler(this.btnShowInfo_Click);
            this.btnShowInfo.MouseEnter += new System.EventHandler(this.btnShowInfo_MouseHover);
            this.btnShowInfo.MouseLeave += new System.EventHandler(this.btnShowInfo_MouseLeave);
            // 
            // btnPlayback
            // 
            this.btnPlayback.BackgroundImage = global::BriteTro.MainControlPanel.Properties.Resources.scaledplay_normal;
            this.btnPlayback.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Zoom;
            this.btnPlayback.FlatAppearance.BorderSize = 0;
            this.btnPlayback.FlatAppearance.MouseDownBackColor = System.Drawing.Color.Transparent;
            this.btnPlayback.FlatAppearance.MouseOverBackColor = System.Drawing.Color.Transparent;
            this.btnPlayback.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.btnPlayback.ForeColor = System.Drawing.Color.Black;
            this.btnPlayback.Location = new System.Drawing.Point(111, 4);
            this.btnPlayback.Margin = new System.Windows.Forms.Padding(0);
            this.btnPlayback.Name = "btnPlayback";
            this.btnPlayback.Size = new System.Drawing.Size(53, 40);
            this.btnPlayback.TabIndex = 2;
            this.ttBtnShow.SetToolTip(this.btnPlayback, "Playback");
            this.btnPlayback.UseVisualStyleBackColor = true;
            this.btnPlayback.Click += new System.EventHandler(this.btnPlayback_Click);
            this.btnPlayback.MouseEnter += new System.EventHandler(this.btnPlayback_MouseHover);
            this.btnPlayback.MouseLeave += new System.EventHandler(this.btnPlayback_MouseLeave);
            // 
            // btnClose
            // 
            this.btnClose.BackgroundImage = global::BriteTro.MainControlPanel.Properties.Resources.scaledpower_normal;
            this.btnClose.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Zoom;
            this.btnClose.FlatAppearance.BorderSize = 0;
            this.btnClose.FlatAppearance.MouseDownBackColor = System.Drawing.Color.Transparent;
            this.btnClose.FlatAppearance.MouseOverBackColor = System.Drawing.Color.Transparent;
            this.btnClose.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.btnClose.ForeColor = System.Drawing.Color.Transparent;
            this.btnClose.Location = new System.Drawing.Point(270, 4);
            this.btnClose.Margin = new System.Windows.Forms.Padding(0);
            this.btnClose.Name = "btnClose";
            this.btnClose.Size = new System.Drawing.Size(53, 40);
            this.btnClose.TabIndex = 3;
            this.ttBtnShow.SetToolTip(this.btnClose, "Shutdown");
            this.btnClose.UseVisualStyleBackColor = true;
            this.btnClose.Click += new System.EventHandler(this.btnClose_Click);
            this.btnClose.MouseEnter += new System.EventHandler(this.btnClose_MouseHover);
            this.btnClose.MouseLeave += new System.EventHandler(this.btnClose_MouseLeave);
            // 
            // btnDirect
            // 
            this.btnDirect.BackgroundImage = global::BriteTro.MainControlPanel.Properties.Resources.nvrtocam_normal;
            this.btnDirect.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Zoom;
            this.btnDirect.Enabled = false;
            this.btnDirect.FlatAppearance.BorderColor = System.Drawing.Color.Black;
            this.btnDirect.FlatAppearance.BorderSize = 0;
            this.btnDirect.FlatAppearance.MouseDownBackColor = System.Drawing.Color.Transparent;
            this.btnDirect.FlatAppearance.MouseOverBackColor = System.Drawing.Color.Transparent;
            this.btnDirect.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.btnDirect.ForeColor = System.Drawing.Color.Transparent;
            this.btnDirect.Location = new System.Drawing.Point(28, 10);
            this.btnDirect.Margin = new System.Windows.Forms.Padding(0);
            this.btnDirect.Name = "btnDirect";
            this.btnDirect.Size = new System.Drawing.Size(77, 29);
            this.btnDirect.TabIndex = 29;
            this.ttBtnShow.SetToolTip(this.btnDirect, "IP Camera Direct Mode");
            this.btnDirect.UseVisualStyleBackColor = true;
            this.btnDirect.Click += new System.EventHandler(this.btnDirect_Click);
            this.btnDirect.MouseEnter += new System.EventHandler(this.btnDirect_MouseEnter);
            this.btnDirect.MouseLeave += new System.EventHandler(this.btnDirect_MouseLeave);
            // 
            // btnSwitch
            // 
            this.btnSwitch.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("btnSwitch.BackgroundImage")));
            this.btnSwitch.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Zoom;
            this.btnSwitch.FlatAppearance.BorderSize = 0;
            this.btnSwitch.FlatAppearance.MouseDownBackColor = System.Drawing.Color.Transparent;
            this.btnSwitch.FlatAppearance.MouseOverBackColor = System.Drawing.Color.Transparent;
            this.btnSwitch.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.btnSwitch.Location = new System.Drawing.Point(376, 5);
            this.btnSwitch.Margin = new System.Windows.Forms.Padding(0);
            this.btnSwitch.Name = "btnSwitch";
            this.btnSwitch.Size = new System.Drawing.Size(71, 74);
            this.btnSwitch.TabIndex = 28;
            this.btnSwitch.Tag = "false";
            this.ttBtnShow.SetToolTip(this.btnSwitch, "Channel Switch");
            this.btnSwitch.UseVisualStyleBackColor = true;
            this.btnSwitch.Click += new System.EventHandler(this.btnSwitch_Click);
            this.btnSwitch.MouseEnter += new System.EventHandler(this.btnSwitch_MouseEnter);
            this.btnSwitch.MouseLeave += new System.EventHandler(this.btnSwitch_MouseLeave);
            // 
            // btn16Layout
            // 
            this.btn16Layout.BackgroundImage = global::BriteTro.MainControlPanel.Properties.Resources.scaled16channeloff;
            this.btn16Layout.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Zoom;
            this.btn16Layout.FlatAppearance.BorderSize = 0;
            this.btn16Layout.FlatAppearance.MouseDownBackColor = System.Drawing.Color.Transparent;
            this.btn16Layout.FlatAppearance.MouseOverBackColor = System.Drawing.Color.Transparent;
            this.btn16Layout.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.btn16Layout.ForeColor = System.Drawing.Color.Transparent;
            this.btn16Layout.Location = new System.Drawing.Point(324, 7);
            this.btn16Layout.Margin = new System.Windows.Forms.Padding(0);
            this.btn16Layout.Name = "btn16Layout";
            this.btn16Layout.Size = new System.Drawing.Size(41, 40);
            this.btn16Layout.TabIndex = 7;
            this.ttBtnShow.SetToolTip(this.btn16Layout, "16 Split");
            this.btn16Layout.UseVisualStyleBackColor = true;
            this.btn16Layout.Click += new System.EventHandler(this.btn16Layout_Click);
            this.btn16Layout.MouseEnter += new System.EventHandler(this.btn16Layout_MouseEnter);
            this.btn16Layout.MouseLeave += new System.EventHandler(this.btn16Layout_MouseLeave);
            // 
            // btn9Layout
            // 
            this.btn9Layout.BackgroundImage = global::BriteTro.MainControlPanel.Properties.Resources.scaled9channeloff;
            this.btn9Layout.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Zoom;
            this.btn9Layout.FlatAppearance.BorderSize = 0;
            this.btn9Layout.FlatAppearance.MouseDownBackColor = System.Drawing.Color.Transparent;
            this.btn9Layout.FlatAppearance.MouseOverBackColor = System.Drawing.Color.Transparent;
            this.btn9Layout.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.btn9Layout.ForeColor = System.Drawing.Color.Transparent;
            this.btn9Layout.Location = new System.Drawing.Point(283, 7);
            this.btn9Layout.Margin = new System.Windows.Forms.Padding(0);
            this.btn9Layout.Name = "btn9Layout";
            this.btn9Layout.Size = new System.Drawing.Size(41, 40);
            this.btn9Layout.TabIndex = 6;
            this.ttBtnShow.SetToolTip(this.btn9Layout, "9 Split");
            this.btn9Layout.UseVisualStyleBackColor = true;
            this.btn9Layout.Click += new System.EventHandler(this.btn9Layout_Click);
            this.btn9Layout.MouseEnter += new System.EventHandler(this.btn9Layout_MouseEnter);
            this.btn9Layout.MouseLeave += new System.EventHandler(this.btn9Layout_MouseLeave);
            // 
            // btn4Layout
            // 
            this.btn4Layout.BackgroundImage = global::BriteTro.MainControlPanel.Properties.Resources.scaled4channeloff;
            this.btn4Layout.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Zoom;
            this.btn4Layout.FlatAppearance.BorderSize = 0;
            this.btn4Layout.FlatAppearance.MouseDownBackColor = System.Drawing.Color.Transparent;
            this.btn4Layout.FlatAppearance.MouseOverBackColor = System.Drawing.Color.Transparent;
            this.btn4Layout.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.btn4Layout.ForeColor = System.Drawing.Color.Transparent;
            this.btn4Layout.Location = new System.Drawing.Point(242, 7);
            this.btn4Layout.Margin = new System.Windows.Forms.Padding(0);
            this.btn4Layout.Name = "btn4Layout";
            this.btn4Layout.Size = new System.Drawing.Size(41, 40);
            this.btn4Layout.TabIndex = 5;
            this.ttBtnShow.SetToolTip(this.btn4Layout, "4 Split");
            this.btn4Layout.UseVisualStyleBackColor = true;
            this.btn4Layout.Click += new System.EventHandler(this.btn4Layout_Click);
            this.btn4Layout.MouseEnter += new System.EventHandler(this.btn4Layout_MouseEnter);
            this.btn4Layout.MouseLeave += new System.EventHandler(this.btn4Layout_MouseLeave);
            // 
            // btn1Layout
            // 
            this.btn1Layout.BackgroundImage = global::BriteTro.MainControlPanel.Properties.Resources.scaled1channeloff;
            this.btn1Layout.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Zoom;
            this.btn1Layout.FlatAppearance.BorderSize = 0;
            this.btn1Layout.FlatAppearance.MouseDownBackColor = System.Drawing.Color.Transparent;
            this.btn1Layout.FlatAppearance.MouseOverBackColor = System.Drawing.Color.Transparent;
            this.btn1Layout.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.btn1Layout.ForeColor = System.Drawing.Color.Transparent;
            this.btn1Layout.Location = new System.Drawing.Point(201, 7);
            this.btn1Layout.Margin = new System.Windows.Forms.Padding(0);
            this.btn1Layout.Name = "btn1Layout";
            this.btn1Layout.Size = new System.Drawing.Size(41, 40);
            this.btn1Layout.TabIndex = 4;
            this.ttBtnShow.SetToolTip(this.btn1Layout, "1 Split");
            this.btn1Layout.UseVisualStyleBackColor = true;
            this.btn1Layout.Click += new System.EventHandler(this.btn1Layout_Click);
            this.btn1Layout.MouseEnter += new System.EventHandler(this.btn1Layout_MouseEnter);
            this.btn1Layout.MouseLeave += new System.EventHandler(this.btn1Layout_MouseLeave);
            // 
            // plBackGroud
            // 
            this.plBackGroud.BackColor = System.Drawing.Color.White;
            this.plBackGroud.Controls.Add(this.tlpMain);
            this.plBackGroud.Dock = System.Windows.Forms.DockStyle.Fill;
            this.plBackGroud.Location = new System.Drawing.Point(0, 0);
            this.plBackGroud.Margin = new System.Windows.Forms.Padding(0);
            this.plBackGroud.Name = "plBackGroud";
            this.plBackGroud.Size = new System.Drawing.Size(1366, 768);
            this.plBackGroud.TabIndex = 6;
            // 
            // tlpMain
            // 
            this.tlpMain.ColumnCount = 1;
            this.tlpMain.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.tlpMain.Controls.Add(this.plRight, 1, 0);
            this.tlpMain.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tlpMain.Location = new System.Drawing.Point(0, 0);
            this.tlpMain.Margin = new System.Windows.Forms.Padding(0);
            this.tlpMain.Name = "tlpMain";
            this.tlpMain.RowCount = 1;
            this.tlpMain.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.tlpMain.Size = new System.Drawing.Size(1366, 768);
            this.tlpMain.TabIndex = 0;
            // 
            // plRight
            // 
            this.plRight.BackColor = System.Drawing.Color.DarkGray;
            this.plRight.Controls.Add(this.tlpRight);
            this.plRight.Dock = System.Windows.Forms.DockStyle.Fill;
            this.plRight.Location = new System.Drawing.Point(0, 0);
            this.plRight.Margin = new System.Windows.Forms.Padding(0);
            this.plRight.Name = "plRight";
            this.plRight.Size = new System.Drawing.Size(1366, 768);
            this.plRight.TabIndex = 1;
            // 
            // tlpRight
            // 
            this.tlpRight.ColumnCount = 1;
            this.tlpRight.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.tlpRight.Controls.Add(this.plRightBottom, 0, 1);
            this.tlpRight.Controls.Add(this.plRightTop, 0, 0);
            this.tlpRight.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tlpRight.Location = new System.Drawing.Point(0, 0);
            this.tlpRight.Margin = new System.Windows.Forms.Padding(0);
            this.tlpRight.Name = "tlpRight";
            this.tlpRight.RowCount = 2;
            this.tlpRight.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 88F));
            this.tlpRight.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 12F));
            this.tlpRight.Size = new System.Drawing.Size(1366, 768);
            this.tlpRight.TabIndex = 0;
            this.tlpRight.DragEnter += new System.Windows.Forms.DragEventHandler(this.tlpRight_DragEnter);
            // 
            // plRightBottom
            // 
            this.plRightBottom.BackColor = System.Drawing.Color.DimGray;
            this.plRightBottom.Controls.Add(this.tlpStatus);
            this.plRightBottom.Dock = System.Windows.Forms.DockStyle.Fill;
            this.plRightBottom.ForeColor = System.Drawing.Color.Transparent;
            this.plRightBottom.Location = new System.Drawing.Point(0, 675);
            this.plRightBottom.Margin = new System.Windows.Forms.Padding(0);
            this.plRightBottom.Name = "plRightBottom";
            this.plRightBottom.Size = new System.Drawing.Size(1366, 93);
            this.plRightBottom.TabIndex = 5;
            // 
            // tlpStatus
            // 
            this.tlpStatus.BackColor = System.Drawing.Color.Black;
            this.tlpStatus.BackgroundImage = global::BriteTro.MainControlPanel.Properties.Resources.ScaledBackground;
            this.tlpStatus.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Zoom;
            this.tlpStatus.ColumnCount = 3;
            this.tlpStatus.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 33.33333F));
            this.tlpStatus.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 33.33333F));
            this.tlpStatus.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 33.33333F));
            this.tlpStatus.Controls.Add(this.plControlPanel, 1, 0);
            this.tlpStatus.Controls.Add(this.plStatus, 0, 0);
            this.tlpStatus.Controls.Add(this.plControlContent, 2, 0);
            this.tlpStatus.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tlpStatus.Location = new System.Drawing.Point(0, 0);
            this.tlpStatus.Margin = new System.Windows.Forms.Padding(0);
            this.tlpStatus.Name = "tlpStatus";
            this.tlpStatus.RowCount = 1;
            this.tlpStatus.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.tlpStatus.Size = new System.Drawing.Size(1366, 93);
            this.tlpStatus.TabIndex = 1;
            // 
            // plControlPanel
            // 
            this.plControlPanel.BackColor = System.Drawing.Color.Transparent;
            this.plControlPanel.Controls.Add(this.plPTZControl);
            this.plControlPanel.Dock = System.Windows.Forms.DockStyle.Fill;
            this.plControlPanel.ForeColor = System.Drawing.Color.Transparent;
            this.plControlPanel.Location = new System.Drawing.Point(455, 0);
            this.plControlPanel.Margin = new System.Windows.Forms.Padding(0);
            this.plControlPanel.Name = "plControlPanel";
            this.plControlPanel.Size = new System.Drawing.Size(455, 93);
            this.plControlPanel.TabIndex = 1;
            // 
            // plPTZControl
            // 
            this.plPTZControl.Controls.Add(this.btncenter);
            this.plPTZControl.Controls.Add(this.btnRight);
            this.plPTZControl.Controls.Add(this.btnShow);
            this.plPTZControl.Controls.Add(this.btnAutoPan);
            this.plPTZControl.Controls.Add(this.btnSmartZoomTen);
            this.plPTZControl.Controls.Add(this.btnAutoTracking);
            this.plPTZControl.Controls.Add(this.btnRightBottom);
            this.plPTZControl.Controls.Add(this.btnRightTop);
            this.plPTZControl.Controls.Add(this.btnLeft);
            this.plPTZControl.Controls.Add(this.btnSmartZoom);
            this.plPTZControl.Controls.Add(this.btnZoomOutMax);
            this.plPTZControl.Controls.Add(this.btnZoomOut);
            this.plPTZControl.Controls.Add(this.btnFocusOut);
            this.plPTZControl.Controls.Add(this.btnBottom);
            this.plPTZControl.Controls.Add(this.btnZoomInMax);
            this.plPTZControl.Controls.Add(this.btnZoomIn);
            this.plPTZControl.Controls.Add(this.btnLeftBottom);
            this.plPTZControl.Controls.Add(this.btnFocusIn);
            this.plPTZControl.Controls.Add(this.btnLeftTop);
            this.plPTZControl.Controls.Add(this.btnTop);
            this.plPTZControl.Dock = System.Windows.Forms.DockStyle.Fill;
            this.plPTZControl.ForeColor = System.Drawing.Color.Black;
            this.plPTZControl.Location = new System.Drawing.Point(0, 0);
            this.plPTZControl.Margin = new System.Windows.Forms.Padding(0);
            this.plPTZControl.Name = "plPTZControl";
            this.plPTZControl.Size = new System.Drawing.Size(455, 93);
            this.plPTZControl.TabIndex = 27;
            // 
            // btncenter
            // 
            this.btncenter.BackgroundImage = global::BriteTro.MainControlPanel.Properties.Resources.scaledptzcenter;
            this.btncenter.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Zoom;
            this.btncenter.FlatAppearance.BorderSize = 0;
            this.btncenter.FlatAppearance.MouseDownBackColor = System.Drawing.Color.Transparent;
            this.btncenter.FlatAppearance.MouseOverBackColor = System.Drawing.Color.Transparent;
            this.btncenter.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.btncenter.Location = new System.Drawing.Point(33, 36);
            this.btncenter.Margin = new System.Windows.Forms.Padding(0);
            this.btncenter.Name = "btncenter";
            this.btncenter.Size = new System.Drawing.Size(20, 18);
            this.btncenter.TabIndex = 27;
            this.btncenter.UseVisualStyleBackColor = true;
            // 
            // btnRight
            // 
            this.btnRight.BackgroundImage = global::BriteTro.MainControlPanel.Properties.Resources.scaledptzright;
            this.btnRight.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Zoom;
            this.btnRight.FlatAppearance.BorderSize = 0;
            this.btnRight.FlatAppearance.MouseDownBackColor = System.Drawing.Color.Transparent;
            this.btnRight.FlatAppearance.MouseOverBackColor = System.Drawing.Color.Transparent;
            this.btnRight.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.btnRight.Location = new System.Drawing.Point(53, 36);
            this.btnRight.Margin = new System.Windows.Forms.Padding(0);
            this.btnRight.Name = "btnRight";
            this.btnRight.Size = new System.Drawing.Size(29, 18);
            this.btnRight.TabIndex = 21;
            this.btnRight.UseVisualStyleBackColor = true;
            this.btnRight.EnabledChanged += new System.EventHandler(this.btnRight_EnabledChanged);
            this.btnRight.Click += new System.EventHandler(this.btnRight_Click);
            this.btnRight.MouseEnter += new System.EventHandler(this.btnRight_MouseEnter);
            this.btnRight.MouseLeave += new System.EventHandler(this.btnRight_MouseLeave);
            // 
            // btnShow
            // 
            this.btnShow.BackColor = System.Drawing.Color.Transparent;
            this.btnShow.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Zoom;
            this.btnShow.FlatAppearance.BorderSize = 0;
            this.btnShow.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.btnShow.Font = new System.Drawing.Font("PMingLiU", 7.25F);
            this.btnShow.ForeColor = System.Drawing.Color.LightGray;
            this.btnShow.Location = new System.Drawing.Point(85, 19);
            this.btnShow.Name = "btnShow";
            this.btnShow.Size = new System.Drawing.Size(75, 47);
            this.btnShow.TabIndex = 26;
            this.btnShow.UseVisualStyleBackColor = false;
            this.btnShow.Visible = false;
            // 
            // btnAutoPan
            // 
            this.btnAutoPan.BackgroundImage = global::BriteTro.MainControlPanel.Properties.Resources.scaledautopan_normal;
            this.btnAutoPan.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Zoom;
            this.btnAutoPan.FlatAppearance.BorderSize = 0;
            this.btnAutoPan.FlatAppearance.MouseDownBackColor = System.Drawing.Color.Transparent;
            this.btnAutoPan.FlatAppearance.MouseOverBackColor = System.Drawing.Color.Transparent;
            this.btnAutoPan.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.btnAutoPan.ForeColor = System.Drawing.Color.Transparent;
            this.btnAutoPan.Location = new System.Drawing.Point(325, 4);
            this.btnAutoPan.Margin = new System.Windows.Forms.Padding(0);
            this.btnAutoPan.Name = "btnAutoPan";
            this.btnAutoPan.Size = new System.Drawing.Size(54, 40);
            this.btnAutoPan.TabIndex = 4;
            this.btnAutoPan.UseVisualStyleBackColor = true;
            this.btnAutoPan.EnabledChanged += new System.EventHandler(this.btnAutoPan_EnabledChanged);
            this.btnAutoPan.Click += new System.EventHandler(this.btnAutoPan_Click);
            this.btnAutoPan.MouseEnter += new System.EventHandler(this.btnAutoPan_MouseEnter);
            this.btnAutoPan.MouseLeave += new System.EventHandler(this.btnAutoPan_MouseLeave);
            // 
            // btnSmartZoomTen
            // 
            this.btnSmartZoomTen.BackgroundImage = global::BriteTro.MainControlPanel.Properties.Resources.scaledsmartzoom10_normal;
            this.btnSmartZoomTen.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Zoom;
            this.btnSmartZoomTen.FlatAppearance.BorderSize = 0;
            this.btnSmartZoomTen.FlatAppearance.MouseDownBackColor = System.Drawing.Color.Transparent;
            this.btnSmartZoomTen.FlatAppearance.MouseOverBackColor = System.Drawing.Color.Transparent;
            this.btnSmartZoomTen.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.btnSmartZoomTen.Location = new System.Drawing.Point(379, 46);
            this.btnSmartZoomTen.Margin = new System.Windows.Forms.Padding(0);
            this.btnSmartZoomTen.Name = "btnSmartZoomTen";
            this.btnSmartZoomTen.Size = new System.Drawing.Size(54, 40);
            this.btnSmartZoomTen.TabIndex = 9;
            this.btnSmartZoomTen.UseVisualStyleBackColor = true;
            this.btnSmartZoomTen.EnabledChanged += new System.EventHandler(this.btnSmartZoomTen_EnabledChanged);
            this.btnSmartZoomTen.Click += new System.EventHandler(this.btnSmartZoomTen_Click);
            this.btnSmartZoomTen.MouseEnter += new System.EventHandler(this.btnSmartZoomTen_MouseEnter);
            this.btnSmartZoomTen.MouseLeave += new System.EventHandler(this.btnSmartZoomTen_MouseLeave);
            // 
            // btnAutoTracking
            // 
            this.btnAutoTracking.BackgroundImage = global::BriteTro.MainControlPanel.Properties.Resources.scaledautotracking_normal;
            this.btnAutoTracking.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Zoom;
            this.btnAutoTracking.FlatAppearance.BorderSize = 0;
            this.btnAutoTracking.FlatAppearance.MouseDownBackColor = System.Drawing.Color.Transparent;
            this.btnAutoTracking.FlatAppearance.MouseOverBackColor = System.Drawing.Color.Transparent;
            this.btnAutoTracking.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.btnAutoTracking.Location = new System.Drawing.Point(325, 46);
            this.btnAutoTracking.Margin = new System.Windows.Forms.Padding(0);
            this.btnAutoTracking.Name = "btnAutoTracking";
            this.btnAutoTracking.Size = new System.Drawing.Size(54, 40);
            this.btnAutoTracking.TabIndex = 5;
            this.btnAutoTracking.UseVisualStyleBackColor = true;
            this.btnAutoTracking.EnabledChanged += new System.EventHandler(this.btnAutoTracking_EnabledChanged);
            this.btnAutoTracking.Click += new System.EventHandler(this.btnAutoTracking_Click);
            this.btnAutoTracking.MouseEnter += new System.EventHandler(this.btnAutoTracking_MouseEnter);
            this.btnAutoTracking.MouseLeave += new System.EventHandler(this.btnAutoTracking_MouseLeave);
            // 
            // btnRightBottom
            // 
            this.btnRightBottom.BackgroundImage = global::BriteTro.MainControlPanel.Properties.Resources.scaledptzdownright;
            this.btnRightBottom.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Zoom;
            this.btnRightBottom.FlatAppearance.BorderSize = 0;
            this.btnRightBottom.FlatAppearance.MouseDownBackColor = System.Drawing.Color.Transparent;
            this.btnRightBottom.FlatAppearance.MouseOverBackColor = System.Drawing.Color.Transparent;
            this.btnRightBottom.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.btnRightBottom.ForeColor = System.Drawing.Color.Black;
            this.btnRightBottom.Location = new System.Drawing.Point(53, 54);
            this.btnRightBottom.Margin = new System.Windows.Forms.Padding(0);
            this.btnRightBottom.Name = "btnRightBottom";
            this.btnRightBottom.Size = new System.Drawing.Size(29, 30);
            this.btnRightBottom.TabIndex = 25;
            this.btnRightBottom.UseVisualStyleBackColor = true;
            this.btnRightBottom.EnabledChanged += new System.EventHandler(this.btnRightBottom_EnabledChanged);
            this.btnRightBottom.Click += new System.EventHandler(this.btnRightBottom_Click);
            this.btnRightBottom.MouseEnter += new System.EventHandler(this.btnRightBottom_MouseEnter);
            this.btnRightBottom.MouseLeave += new System.EventHandler(this.btnRightBottom_MouseLeave);
            // 
            // btnRightTop
            // 
            this.btnRightTop.BackgroundImage = global::BriteTro.MainControlPanel.Properties.Resources.scaledptzupright;
            this.btnRightTop.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Zoom;
            this.btnRightTop.FlatAppearance.BorderSize = 0;
            this.btnRightTop.FlatAppearance.MouseDownBackColor = System.Drawing.Color.Transparent;
            this.btnRightTop.FlatAppearance.MouseOverBackColor = System.Drawing.Color.Transparent;
            this.btnRightTop.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.btnRightTop.Location = new System.Drawing.Point(53, 5);
            this.btnRightTop.Margin = new System.Windows.Forms.Padding(0);
            this.btnRightTop.Name = "btnRightTop";
            this.btnRightTop.Size = new System.Drawing.Size(29, 31);
            this.btnRightTop.TabIndex = 20;
            this.btnRightTop.UseVisualStyleBackColor = true;
            this.btnRightTop.EnabledChanged += new System.EventHandler(this.btnRightTop_EnabledChanged);
            this.btnRightTop.Click += new System.EventHandler(this.btnRightTop_Click);
            this.btnRightTop.MouseEnter += new System.EventHandler(this.btnRightTop_MouseEnter);
            this.btnRightTop.MouseLeave += new System.EventHandler(this.btnRightTop_MouseLeave);
            // 
            // btnLeft
            // 
            this.btnLeft.BackgroundImage = global::BriteTro.MainControlPanel.Properties.Resources.scaledptzleft;
            this.btnLeft.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Zoom;
            this.btnLeft.FlatAppearance.BorderSize = 0;
            this.btnLeft.FlatAppearance.MouseDownBackColor = System.Drawing.Color.Transparent;
            this.btnLeft.FlatAppearance.MouseOverBackColor = System.Drawing.Color.Transparent;
            this.btnLeft.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.btnLeft.Location = new System.Drawing.Point(4, 36);
            this.btnLeft.Margin = new System.Windows.Forms.Padding(0);
            this.btnLeft.Name = "btnLeft";
            this.btnLeft.Size = new System.Drawing.Size(29, 18);
            this.btnLeft.TabIndex = 22;
            this.btnLeft.UseVisualStyleBackColor = true;
            this.btnLeft.EnabledChanged += new System.EventHandler(this.btnLeft_EnabledChanged);
            this.btnLeft.Click += new System.EventHandler(this.btnLeft_Click);
            this.btnLeft.MouseEnter += new System.EventHandler(this.btnLeft_MouseEnter);
            this.btnLeft.MouseLeave += new System.EventHandler(this.btnLeft_MouseLeave);
            // 
            // btnSmartZoom
            // 
            this.btnSmartZoom.BackgroundImage = global::BriteTro.MainControlPanel.Properties.Resources.scaledsmartzoom_normal;
            this.btnSmartZoom.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Zoom;
            this.btnSmartZoom.FlatAppearance.BorderSize = 0;
            this.btnSmartZoom.FlatAppearance.MouseDownBackColor = System.Drawing.Color.Transparent;
            this.btnSmartZoom.FlatAppearance.MouseOverBackColor = System.Drawing.Color.Transparent;
            this.btnSmartZoom.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.btnSmartZoom.Location = new System.Drawing.Point(379, 4);
            this.btnSmartZoom.Margin = new System.Windows.Forms.Padding(0);
            this.btnSmartZoom.Name = "btnSmartZoom";
            this.btnSmartZoom.Size = new System.Drawing.Size(54, 40);
            this.btnSmartZoom.TabIndex = 8;
            this.btnSmartZoom.UseVisualStyleBackColor = true;
            this.btnSmartZoom.EnabledChanged += new System.EventHandler(this.btnSmartZoom_EnabledChanged);
            this.btnSmartZoom.Click += new System.EventHandler(this.btnSmartZoom_Click);
            this.btnSmartZoom.MouseEnter += new System.EventHandler(this.btnSmartZoom_MouseEnter);
            this.btnSmartZoom.MouseLeave += new System.EventHandler(this.btnSmartZoom_MouseLeave);
            // 
            // btnZoomOutMax
            // 
            this.btnZoomOutMax.BackgroundImage = global::BriteTro.MainControlPanel.Properties.Resources.scaledzoomoutmax_normal;
            this.btnZoomOutMax.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Zoom;
            this.btnZoomOutMax.FlatAppearance.BorderSize = 0;
            this.btnZoomOutMax.FlatAppearance.MouseDownBackColor = System.Drawing.Color.Transparent;
            this.btnZoomOutMax.FlatAppearance.MouseOverBackColor = System.Drawing.Color.Transparent;
            this.btnZoomOutMax.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.btnZoomOutMax.ForeColor = System.Drawing.Color.Transparent;
            this.btnZoomOutMax.Location = new System.Drawing.Point(217, 46);
            this.btnZoomOutMax.Margin = new System.Windows.Forms.Padding(0);
            this.btnZoomOutMax.Name = "btnZoomOutMax";
            this.btnZoomOutMax.Size = new System.Drawing.Size(54, 40);
            this.btnZoomOutMax.TabIndex = 3;
            this.btnZoomOutMax.UseVisualStyleBackColor = true;
            this.btnZoomOutMax.EnabledChanged += new System.EventHandler(this.btnZoomOutMax_EnabledChanged);
            this.btnZoomOutMax.Click += new System.EventHandler(this.btnMaxZoomOut_Click);
            this.btnZoomOutMax.MouseEnter += new System.EventHandler(this.btnZoomOutMax_MouseEnter);
            this.btnZoomOutMax.MouseLeave += new System.EventHandler(this.btnZoomOutMax_MouseLeave);
            // 
            // btnZoomOut
            // 
            this.btnZoomOut.BackgroundImage = global::BriteTro.MainControlPanel.Properties.Resources.scaledzoomout_normal;
            this.btnZoomOut.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Zoom;
            this.btnZoomOut.FlatAppearance.BorderSize = 0;
            this.btnZoomOut.FlatAppearance.MouseDownBackColor = System.Drawing.Color.Transparent;
            this.btnZoomOut.FlatAppearance.MouseOverBackColor = System.Drawing.Color.Transparent;
            this.btnZoomOut.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.btnZoomOut.Location = new System.Drawing.Point(163, 46);
            this.btnZoomOut.Margin = new System.Windows.Forms.Padding(0);
            this.btnZoomOut.Name = "btnZoomOut";
            this.btnZoomOut.Size = new System.Drawing.Size(54, 40);
            this.btnZoomOut.TabIndex = 1;
            this.btnZoomOut.UseVisualStyleBackColor = true;
            this.btnZoomOut.EnabledChanged += new System.EventHandler(this.btnZoomOut_EnabledChanged);
            this.btnZoomOut.Click += new System.EventHandler(this.btnZoomOut_Click);
            this.btnZoomOut.MouseEnter += new System.EventHandler(this.btnZoomOut_MouseEnter);
            this.btnZoomOut.MouseLeave += new System.EventHandler(this.btnZoomOut_MouseLeave);
            // 
            // btnFocusOut
            // 
            this.btnFocusOut.BackgroundImage = global::BriteTro.MainControlPanel.Properties.Resources.scaledfocusout_normal;
            this.btnFocusOut.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Zoom;
            this.btnFocusOut.FlatAppearance.BorderSize = 0;
            this.btnFocusOut.FlatAppearance.MouseDownBackColor = System.Drawing.Color.Transparent;
            this.btnFocusOut.FlatAppearance.MouseOverBackColor = System.Drawing.Color.Transparent;
            this.btnFocusOut.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.btnFocusOut.ForeColor = System.Drawing.Color.Transparent;
            this.btnFocusOut.Location = new System.Drawing.Point(271, 46);
            this.btnFocusOut.Margin = new System.Windows.Forms.Padding(0);
            this.btnFocusOut.Name = "btnFocusOut";
            this.btnFocusOut.Size = new System.Drawing.Size(54, 40);
            this.btnFocusOut.TabIndex = 6;
            this.btnFocusOut.UseVisualStyleBackColor = true;
            this.btnFocusOut.EnabledChanged += new System.EventHandler(this.btnFocusOut_EnabledChanged);
            this.btnFocusOut.Click += new System.EventHandler(this.btnFocusOut_Click);
            this.btnFocusOut.MouseEnter += new System.EventHandler(this.btnFocusOut_MouseEnter);
            this.btnFocusOut.MouseLeave += new System.EventHandler(this.btnFocusOut_MouseLeave);
            // 
            // btnBottom
            // 
            this.btnBottom.BackgroundImage = global::BriteTro.MainControlPanel.Properties.Resources.scaledptzdown;
            this.btnBottom.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Zoom;
            this.btnBottom.FlatAppearance.BorderSize = 0;
            this.btnBottom.FlatAppearance.MouseDownBackColor = System.Drawing.Color.Transparent;
            this.btnBottom.FlatAppearance.MouseOverBackColor = System.Drawing.Color.Transparent;
            this.btnBottom.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.btnBottom.ImageKey = "(none)";
            this.btnBottom.Location = new System.Drawing.Point(33, 54);
            this.btnBottom.Margin = new System.Windows.Forms.Padding(0);
            this.btnBottom.Name = "btnBottom";
            this.btnBottom.Size = new System.Drawing.Size(20, 30);
            this.btnBottom.TabIndex = 24;
            this.btnBottom.UseVisualStyleBackColor = true;
            this.btnBottom.EnabledChanged += new System.EventHandler(this.btnBottom_EnabledChanged);
            this.btnBottom.Click += new System.EventHandler(this.btnBottom_Click);
            this.btnBottom.MouseEnter += new System.EventHandler(this.btnBottom_MouseEnter);
            this.btnBottom.MouseLeave += new System.EventHandler(this.btnBottom_MouseLeave);
            // 
            // btnZoomInMax
            // 
            this.btnZoomInMax.BackgroundImage = global::BriteTro.MainControlPanel.Properties.Resources.scaledzoominmax_normal;
            this.btnZoomInMax.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Zoom;
            this.btnZoomInMax.FlatAppearance.BorderSize = 0;
            this.btnZoomInMax.FlatAppearance.MouseDownBackColor = System.Drawing.Color.Transparent;
            this.btnZoomInMax.FlatAppearance.MouseOverBackColor = System.Drawing.Color.Transparent;
            this.btnZoomInMax.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.btnZoomInMax.ForeColor = System.Drawing.Color.Transparent;
            this.btnZoomInMax.Location = new System.Drawing.Point(217, 4);
            this.btnZoomInMax.Margin = new System.Windows.Forms.Padding(0);
            this.btnZoomInMax.Name = "btnZoomInMax";
            this.btnZoomInMax.Size = new System.Drawing.Size(54, 40);
            this.btnZoomInMax.TabIndex = 2;
            this.btnZoomInMax.UseVisualStyleBackColor = true;
            this.btnZoomInMax.EnabledChanged += new System.EventHandler(this.btnZoomInMax_EnabledChanged);
            this.btnZoomInMax.Click += new System.EventHandler(this.btnMaxZoomIn_Click);
            this.btnZoomInMax.MouseEnter += new System.EventHandler(this.btnZoomInMax_MouseEnter);
            this.btnZoomInMax.MouseLeave += new System.EventHandler(this.btnZoomInMax_MouseLeave);
            // 
            // btnZoomIn
            // 
            this.btnZoomIn.BackColor = System.Drawing.Color.Transparent;
            this.btnZoomIn.BackgroundImage = global::BriteTro.MainControlPanel.Properties.Resources.scaledzoomin_normal;
            this.btnZoomIn.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Zoom;
            this.btnZoomIn.FlatAppearance.BorderSize = 0;
            this.btnZoomIn.FlatAppearance.MouseDownBackColor = System.Drawing.Color.Transparent;
            this.btnZoomIn.FlatAppearance.MouseOverBackColor = System.Drawing.Color.Transparent;
            this.btnZoomIn.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.btnZoomIn.ForeColor = System.Drawing.Color.Transparent;
            this.btnZoomIn.Location = new System.Drawing.Point(163, 4);
            this.btnZoomIn.Margin = new System.Windows.Forms.Padding(0);
            this.btnZoomIn.Name = "btnZoomIn";
            this.btnZoomIn.Size = new System.Drawing.Size(54, 40);
            this.btnZoomIn.TabIndex = 0;
            this.btnZoomIn.UseVisualStyleBackColor = false;
            this.btnZoomIn.EnabledChanged += new System.EventHandler(this.btnZoomIn_EnabledChanged);
            this.btnZoomIn.Click += new System.EventHandler(this.btnZoomIn_Click);
            this.btnZoomIn.MouseEnter += new System.EventHandler(this.btnZoomIn_MouseEnter);
            this.btnZoomIn.MouseLeave += new System.EventHandler(this.btnZoomIn_MouseLeave);
            // 
            // btnLeftBottom
            // 
            this.btnLeftBottom.BackgroundImage = global::BriteTro.MainControlPanel.Properties.Resources.scaledptzdownleft;
            this.btnLeftBottom.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Zoom;
            this.btnLeftBottom.FlatAppearance.BorderSize = 0;
            this.btnLeftBottom.FlatAppearance.MouseDownBackColor = System.Drawing.Color.Transparent;
            this.btnLeftBottom.FlatAppearance.MouseOverBackColor = System.Drawing.Color.Transparent;
            this.btnLeftBottom.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.btnLeftBottom.Location = new System.Drawing.Point(4, 54);
            this.btnLeftBottom.Margin = new System.Windows.Forms.Padding(0);
            this.btnLeftBottom.Name = "btnLeftBottom";
            this.btnLeftBottom.Size = new System.Drawing.Size(29, 30);
            this.btnLeftBottom.TabIndex = 23;
            this.btnLeftBottom.UseVisualStyleBackColor = true;
            this.btnLeftBottom.EnabledChanged += new System.EventHandler(this.btnLeftBottom_EnabledChanged);
            this.btnLeftBottom.Click += new System.EventHandler(this.btnLeftBottom_Click);
            this.btnLeftBottom.MouseEnter += new System.EventHandler(this.btnLeftBottom_MouseEnter);
            this.btnLeftBottom.MouseLeave += new System.EventHandler(this.btnLeftBottom_MouseLeave);
            // 
            // btnFocusIn
            // 
            this.btnFocusIn.BackgroundImage = global::BriteTro.MainControlPanel.Properties.Resources.scaledfocusin_normal;
            this.btnFocusIn.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Zoom;
            this.btnFocusIn.FlatAppearance.BorderSize = 0;
            this.btnFocusIn.FlatAppearance.MouseDownBackColor = System.Drawing.Color.Transparent;
            this.btnFocusIn.FlatAppearance.MouseOverBackColor = System.Drawing.Color.Transparent;
            this.btnFocusIn.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.btnFocusIn.ForeColor = System.Drawing.Color.Transparent;
            this.btnFocusIn.Location = new System.Drawing.Point(271, 4);
            this.btnFocusIn.Margin = new System.Windows.Forms.Padding(0);
            this.btnFocusIn.Name = "btnFocusIn";
            this.btnFocusIn.Size = new System.Drawing.Size(54, 40);
            this.btnFocusIn.TabIndex = 7;
            this.btnFocusIn.UseVisualStyleBackColor = true;
            this.btnFocusIn.EnabledChanged += new System.EventHandler(this.btnFocusIn_EnabledChanged);
            this.btnFocusIn.Click += new System.EventHandler(this.btnFocusIn_Click);
            this.btnFocusIn.MouseEnter += new System.EventHandler(this.btnFocusIn_MouseEnter);
            this.btnFocusIn.MouseLeave += new System.EventHandler(this.btnFocusIn_MouseLeave);
            // 
            // btnLeftTop
            // 
            this.btnLeftTop.BackgroundImage = global::BriteTro.MainControlPanel.Properties.Resources.scaledptzupleft;
            this.btnLeftTop.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Zoom;
            this.btnLeftTop.FlatAppearance.BorderSize = 0;
            this.btnLeftTop.FlatAppearance.MouseDownBackColor = System.Drawing.Color.Transparent;
            this.btnLeftTop.FlatAppearance.MouseOverBackColor = System.Drawing.Color.Transparent;
            this.btnLeftTop.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.btnLeftTop.Location = new System.Drawing.Point(4, 5);
            this.btnLeftTop.Margin = new System.Windows.Forms.Padding(0);
            this.btnLeftTop.Name = "btnLeftTop";
            this.btnLeftTop.Size = new System.Drawing.Size(29, 31);
            this.btnLeftTop.TabIndex = 18;
            this.btnLeftTop.UseVisualStyleBackColor = true;
            this.btnLeftTop.EnabledChanged += new System.EventHandler(this.btnLeftTop_EnabledChanged);
            this.btnLeftTop.Click += new System.EventHandler(this.btnLeftTop_Click);
            this.btnLeftTop.MouseEnter += new System.EventHandler(this.btnLeftTop_MouseEnter);
            this.btnLeftTop.MouseLeave += new System.EventHandler(this.btnLeftTop_MouseLeave);
            // 
            // btnTop
            // 
            this.btnTop.BackgroundImage = global::BriteTro.MainControlPanel.Properties.Resources.scaledptzup;
            this.btnTop.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Zoom;
            this.btnTop.FlatAppearance.BorderSize = 0;
            this.btnTop.FlatAppearance.MouseDownBackColor = System.Drawing.Color.Transparent;
            this.btnTop.FlatAppearance.MouseOverBackColor = System.Drawing.Color.Transparent;
            this.btnTop.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.btnTop.Location = new System.Drawing.Point(33, 5);
            this.btnTop.Margin = new System.Windows.Forms.Padding(0);
            this.btnTop.Name = "btnTop";
            this.btnTop.Size = new System.Drawing.Size(20, 31);
            this.btnTop.TabIndex = 19;
            this.btnTop.UseVisualStyleBackColor = true;
            this.btnTop.EnabledChanged += new System.EventHandler(this.btnTop_EnabledChanged);
            this.btnTop.Click += new System.EventHandler(this.btnTop_Click);
            this.btnTop.MouseEnter += new System.EventHandler(this.btnTop_MouseEnter);
            this.btnTop.MouseLeave += new System.EventHandler(this.btnTop_MouseLeave);
            // 
            // plStatus
            // 
            this.plStatus.BackColor = System.Drawing.Color.Transparent;
            this.plStatus.Controls.Add(this.pbMELBETRA);
            this.plStatus.Controls.Add(this.plToolArea);
            this.plStatus.Controls.Add(this.plUserTime);
            this.plStatus.Dock = System.Windows.Forms.DockStyle.Fill;
            this.plStatus.ForeColor = System.Drawing.Color.LightCoral;
            this.plStatus.Location = new System.Drawing.Point(0, 0);
            this.plStatus.Margin = new System.Windows.Forms.Padding(0);
            this.plStatus.Name = "plStatus";
            this.plStatus.Size = new System.Drawing.Size(455, 93);
            this.plStatus.TabIndex = 2;
            // 
            // pbMELBETRA
            // 
            this.pbMELBETRA.BackgroundImage = global::BriteTro.MainControlPanel.Properties.Resources.logo;
            this.pbMELBETRA.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Zoom;
            this.pbMELBETRA.ErrorImage = null;
            this.pbMELBETRA.Location = new System.Drawing.Point(16, 4);
            this.pbMELBETRA.Name = "pbMELBETRA";
            this.pbMELBETRA.Size = new System.Drawing.Size(100, 25);
            this.pbMELBETRA.TabIndex = 29;
            this.pbMELBETRA.TabStop = false;
            // 
            // plToolArea
            // 
            this.plToolArea.Controls.Add(this.btnMinimize);
            this.plToolArea.Controls.Add(this.btnSetupWizard);
            this.plToolArea.Controls.Add(this.btnSystemConfig);
            this.plToolArea.Controls.Add(this.btnPlayback30sec);
            this.plToolArea.Controls.Add(this.btnShowInfo);
            this.plToolArea.Controls.Add(this.btnPlayback);
            this.plToolArea.Controls.Add(this.btnClose);
            this.plToolArea.Location = new System.Drawing.Point(11, 31);
            this.plToolArea.Name = "plToolArea";
            this.plToolArea.Size = new System.Drawing.Size(444, 53);
            this.plToolArea.TabIndex = 28;
            // 
            // plUserTime
            // 
            this.plUserTime.BackColor = System.Drawing.Color.Transparent;
            this.plUserTime.Controls.Add(this.lblSplit);
            this.plUserTime.Controls.Add(this.lblCurrentSystemTime);
            this.plUserTime.Controls.Add(this.lblHello);
            this.plUserTime.ForeColor = System.Drawing.Color.WhiteSmoke;
            this.plUserTime.Location = new System.Drawing.Point(149, 0);
            this.plUserTime.Margin = new System.Windows.Forms.Padding(0);
            this.plUserTime.Name = "plUserTime";
            this.plUserTime.Size = new System.Drawing.Size(306, 30);
            this.plUserTime.TabIndex = 9;
            // 
            // lblSplit
            // 
            this.lblSplit.AutoSize = true;
            this.lblSplit.ForeColor = System.Drawing.Color.SkyBlue;
            this.lblSplit.Location = new System.Drawing.Point(125, 10);
            this.lblSplit.Name = "lblSplit";
            this.lblSplit.Size = new System.Drawing.Size(7, 12);
            this.lblSplit.TabIndex = 5;
            this.lblSplit.Text = "|";
            // 
            // lblCurrentSystemTime
            // 
            this.lblCurrentSystemTime.AutoSize = true;
            this.lblCurrentSystemTime.Font = new System.Drawing.Font("PMingLiU", 9F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(136)));
            this.lblCurrentSystemTime.ForeColor = System.Drawing.Color.SkyBlue;
            this.lblCurrentSystemTime.Location = new System.Drawing.Point(165, 10);
            this.lblCurrentSystemTime.Name = "lblCurrentSystemTime";
            this.lblCurrentSystemTime.Size = new System.Drawing.Size(123, 12);
            this.lblCurrentSystemTime.TabIndex = 4;
            this.lblCurrentSystemTime.Text = "2012/01/01 00:00:00";
            // 
            // lblHello
            // 
            this.lblHello.AutoSize = true;
            this.lblHello.Font = new System.Drawing.Font("PMingLiU", 9F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(136)));
            this.lblHello.ForeColor = System.Drawing.Color.SkyBlue;
            this.lblHello.Location = new System.Drawing.Point(5, 10);
            this.lblHello.Name = "lblHello";
            this.lblHello.RightToLeft = System.Windows.Forms.RightToLeft.Yes;
            this.lblHello.Size = new System.Drawing.Size(35, 12);
            this.lblHello.TabIndex = 3;
            this.lblHello.Text = "Hello";
            this.lblHello.TextAlign = System.Drawing.ContentAlignment.TopRight;
            // 
            // plControlContent
            // 
            this.plControlContent.BackColor = System.Drawing.Color.Transparent;
            this.plControlContent.Controls.Add(this.plSelectContent);
            this.plControlContent.Dock = System.Windows.Forms.DockStyle.Fill;
            this.plControlContent.Location = new System.Drawing.Point(910, 0);
            this.plControlContent.Margin = new System.Windows.Forms.Padding(0);
            this.plControlContent.Name = "plControlContent";
            this.plControlContent.Size = new System.Drawing.Size(456, 93);
            this.plControlContent.TabIndex = 3;
            // 
            // plSelectContent
            // 
            this.plSelectContent.Controls.Add(this.plStatusBar);
            this.plSelectContent.Controls.Add(this.pbLight);
            this.plSelectContent.Controls.Add(this.btnDirect);
            this.plSelectContent.Controls.Add(this.btnSwitch);
            this.plSelectContent.Controls.Add(this.btn16Layout);
            this.plSelectContent.Controls.Add(this.btn9Layout);
            this.plSelectContent.Controls.Add(this.btn4Layout);
            this.plSelectContent.Controls.Add(this.btn1Layout);
            this.plSelectContent.Dock = System.Windows.Forms.DockStyle.Fill;
            this.plSelectContent.Location = new System.Drawing.Point(0, 0);
            this.plSelectContent.Name = "plSelectContent";
            this.plSelectContent.Size = new System.Drawing.Size(456, 93);
            this.plSelectContent.TabIndex = 10;
            // 
            // plStatusBar
            // 
            this.plStatusBar.Controls.Add(this.lblTx);
            this.plStatusBar.Controls.Add(this.lblRx);
            this.plStatusBar.Controls.Add(this.pbTX);
            this.plStatusBar.Controls.Add(this.pbRX);
            this.plStatusBar.Controls.Add(this.lblRAMP);
            this.plStatusBar.Controls.Add(this.pbCPU);
            this.plStatusBar.Controls.Add(this.pbRAM);
            this.plStatusBar.Controls.Add(this.lblCPUUsage);
            this.plStatusBar.Location = new System.Drawing.Point(5, 48);
            this.plStatusBar.Margin = new System.Windows.Forms.Padding(0);
            this.plStatusBar.Name = "plStatusBar";
            this.plStatusBar.Size = new System.Drawing.Size(371, 32);
            this.plStatusBar.TabIndex = 31;
            this.plStatusBar.Visible = false;
            // 
            // lblTx
            // 
            this.lblTx.AutoSize = true;
            this.lblTx.Font = new System.Drawing.Font("PMingLiU", 6.25F);
            this.lblTx.Location = new System.Drawing.Point(331, 13);
            this.lblTx.Name = "lblTx";
            this.lblTx.Size = new System.Drawing.Size(28, 9);
            this.lblTx.TabIndex = 21;
            this.lblTx.Text = "0.0 B/s";
            // 
            // lblRx
            // 
            this.lblRx.AutoSize = true;
            this.lblRx.Font = new System.Drawing.Font("PMingLiU", 6.25F);
            this.lblRx.Location = new System.Drawing.Point(250, 13);
            this.lblRx.Name = "lblRx";
            this.lblRx.Size = new System.Drawing.Size(28, 9);
            this.lblRx.TabIndex = 20;
            this.lblRx.Text = "0.0 B/s";
            // 
            // pbTX
            // 
            this.pbTX.Image = global::BriteTro.MainControlPanel.Properties.Resources.transmit_green;
            this.pbTX.Location = new System.Drawing.Point(300, 5);
            this.pbTX.Margin = new System.Windows.Forms.Padding(0);
            this.pbTX.Name = "pbTX";
            this.pbTX.Size = new System.Drawing.Size(28, 22);
            this.pbTX.TabIndex = 19;
            this.pbTX.TabStop = false;
            // 
            // pbRX
            // 
            this.pbRX.Image = global::BriteTro.MainControlPanel.Properties.Resources.received_green;
            this.pbRX.Location = new System.Drawing.Point(219, 5);
            this.pbRX.Margin = new System.Windows.Forms.Padding(0);
            this.pbRX.Name = "pbRX";
            this.pbRX.Size = new System.Drawing.Size(28, 22);
            this.pbRX.TabIndex = 18;
            this.pbRX.TabStop = false;
            // 
            // lblRAMP
            // 
            this.lblRAMP.AutoSize = true;
            this.lblRAMP.Font = new System.Drawing.Font("PMingLiU", 6.25F);
            this.lblRAMP.Location = new System.Drawing.Point(104, 13);
            this.lblRAMP.Name = "lblRAMP";
            this.lblRAMP.Size = new System.Drawing.Size(16, 9);
            this.lblRAMP.TabIndex = 3;
            this.lblRAMP.Text = "0%";
            // 
            // pbCPU
            // 
            this.pbCPU.Image = global::BriteTro.MainControlPanel.Properties.Resources.cpu_green;
            this.pbCPU.Location = new System.Drawing.Point(0, 5);
            this.pbCPU.Margin = new System.Windows.Forms.Padding(0);
            this.pbCPU.Name = "pbCPU";
            this.pbCPU.Size = new System.Drawing.Size(28, 22);
            this.pbCPU.TabIndex = 14;
            this.pbCPU.TabStop = false;
            this.pbCPU.Tag = "green";
            // 
            // pbRAM
            // 
            this.pbRAM.Image = global::BriteTro.MainControlPanel.Properties.Resources.ram_green;
            this.pbRAM.Location = new System.Drawing.Point(72, 5);
            this.pbRAM.Margin = new System.Windows.Forms.Padding(0);
            this.pbRAM.Name = "pbRAM";
            this.pbRAM.Size = new System.Drawing.Size(28, 22);
            this.pbRAM.TabIndex = 15;
            this.pbRAM.TabStop = false;
            this.pbRAM.Tag = "green";
            // 
            // lblCPUUsage
            // 
            this.lblCPUUsage.AutoSize = true;
            this.lblCPUUsage.Font = new System.Drawing.Font("PMingLiU", 6.25F);
            this.lblCPUUsage.Location = new System.Drawing.Point(31, 11);
            this.lblCPUUsage.Name = "lblCPUUsage";
            this.lblCPUUsage.Size = new System.Drawing.Size(16, 9);
            this.lblCPUUsage.TabIndex = 2;
            this.lblCPUUsage.Text = "0%";
            // 
            // pbLight
            // 
            this.pbLight.BackgroundImage = global::BriteTro.MainControlPanel.Properties.Resources.redlight;
            this.pbLight.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Zoom;
            this.pbLight.Location = new System.Drawing.Point(0, 10);
            this.pbLight.Margin = new System.Windows.Forms.Padding(0);
            this.pbLight.Name = "pbLight";
            this.pbLight.Size = new System.Drawing.Size(28, 29);
            this.pbLight.SizeMode = System.Windows.Forms.PictureBoxSizeMode.Zoom;
            this.pbLight.TabIndex = 30;
            this.pbLight.TabStop = false;
            this.pbLight.Tag = "red";
            // 
            // plRightTop
            // 
            this.plRightTop.BackColor = System.Drawing.Color.Transparent;
            this.plRightTop.Controls.Add(this.tlpLivePanel);
            this.plRightTop.Dock = System.Windows.Forms.DockStyle.Fill;
            this.plRightTop.Location = new System.Drawing.Point(0, 0);
            this.plRightTop.Margin = new System.Windows.Forms.Padding(0);
            this.plRightTop.Name = "plRightTop";
            this.plRightTop.Size = new System.Drawing.Size(1366, 675);
            this.plRightTop.TabIndex = 0;
            this.plRightTop.DragEnter += new System.Windows.Forms.DragEventHandler(this.plRightTop_DragEnter);
            // 
            // tlpLivePanel
            // 
            this.tlpLivePanel.AutoSize = true;
            this.tlpLivePanel.BackColor = System.Drawing.Color.Black;
            this.tlpLivePanel.ColumnCount = 3;
            this.tlpLivePanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 33.33444F));
            this.tlpLivePanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 33.33444F));
            this.tlpLivePanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 33.33112F));
            this.tlpLivePanel.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tlpLivePanel.ForeColor = System.Drawing.Color.Black;
            this.tlpLivePanel.Location = new System.Drawing.Point(0, 0);
            this.tlpLivePanel.Margin = new System.Windows.Forms.Padding(0);
            this.tlpLivePanel.Name = "tlpLivePanel";
            this.tlpLivePanel.RowCount = 2;
            this.tlpLivePanel.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 50F));
            this.tlpLivePanel.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 50F));
            this.tlpLivePanel.Size = new System.Drawing.Size(1366, 675);
            this.tlpLivePanel.TabIndex = 2;
            this.tlpLivePanel.DragEnter += new System.Windows.Forms.DragEventHandler(this.tlpLivePanel_DragEnter);
            // 
            // tCheck
            // 
            this.tCheck.Interval = 10000;
            this.tCheck.Tick += new System.EventHandler(this.tCheck_Tick);
            // 
            // ScaledMainControlPanel
            // 
            this.AllowDrop = true;
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
            this.AutoValidate = System.Windows.Forms.AutoValidate.EnableAllowFocusChange;
            this.BackColor = System.Drawing.Color.Black;
            this.ClientSize = new System.Drawing.Size(1366, 768);
            this.Controls.Add(this.plBackGroud);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
            this.Name = "ScaledMainControlPanel";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "MELBETRA HyDRA Manager Monitor System";
            this.FormClosed += new System.Windows.Forms.FormClosedEventHandler(this.MainControlPanel_FormClosed);
            this.Load += new System.EventHandler(this.MainControlPanel_Load);
            this.DragEnter += new System.Windows.Forms.DragEventHandler(this.ListMainControlPanel_DragEnter);
            this.plBackGroud.ResumeLayout(false);
            this.tlpMain.ResumeLayout(false);
            this.plRight.ResumeLayout(false);
            this.tlpRight.ResumeLayout(false);
            this.plRightBottom.ResumeLayout(false);
            this.tlpStatus.ResumeLayout(false);
            this.plControlPanel.ResumeLayout(false);
            this.plPTZControl.ResumeLayout(false);
            this.plStatus.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.pbMELBETRA)).EndInit();
            this.plToolArea.ResumeLayout(false);
            this.plUserTime.ResumeLayout(false);
            this.plUserTime.PerformLayout();
            this.plControlContent.ResumeLayout(false);
            this.plSelectContent.ResumeLayout(false);
            this.plStatusBar.ResumeLayout(false);
            this.plStatusBar.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pbTX)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.pbRX)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.pbCPU)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.pbRAM)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.pbLight)).EndInit();
            this.plRightTop.ResumeLayout(false);
            this.plRightTop.PerformLayout();
            this.ResumeLayout(false);
        }
    }
}
