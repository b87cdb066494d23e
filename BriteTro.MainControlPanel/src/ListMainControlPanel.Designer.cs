using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Drawing;
using System.Diagnostics;
using DataAccessLibrary;
using System.Threading;
using System.IO;
using BriteTro.ChanelSetting;
using System.Management;
using System.Net.NetworkInformation;
using BriteTro.JoyStick;
using BriteTro.BasicControl;
using Melbetra_NVRManager;
using EventManager;
using System.AddIn;
using System.AddIn.Contract;
using System.AddIn.Hosting;
using System.ServiceModel;
using BriteTro.AddInConfig;
using MELBETRA_ActiveX_API_CS;
using BriteTro.Utility;
using QuickViewLIB;
using QuickViewLIB.Setup;
using PlayBackLIB;
using WaitWindowLIB;
using QuickPlayLIB;

namespace BriteTro.MainControlPanel
{
    partial class ListMainControlPanel
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ListMainControlPanel));
            this.timerSystemTime = new System.Windows.Forms.Timer(this.components);
            this.ttBtnShow = new System.Windows.Forms.ToolTip(this.components);
            this.btnMinimize = new System.Windows.Forms.Button();
            this.btnSwitch = new System.Windows.Forms.Button();
            this.btnAddDevice = new System.Windows.Forms.Button();
            this.btnRemoveDevice = new System.Windows.Forms.Button();
            this.btnSetupWizard = new System.Windows.Forms.Button();
            this.btnSystemConfig = new System.Windows.Forms.Button();
            this.btnPlayback30sec = new System.Windows.Forms.Button();
            this.btnShowInfo = new System.Windows.Forms.Button();
            this.btnPlayback = new System.Windows.Forms.Button();
            this.btnClose = new System.Windows.Forms.Button();
            this.btnApply = new System.Windows.Forms.Button();
            this.btnGetInfo = new System.Windows.Forms.Button();
            this.btnSearchDevice = new System.Windows.Forms.Button();
            this.btn16Layout = new System.Windows.Forms.Button();
            this.btn9Layout = new System.Windows.Forms.Button();
            this.btn4Layout = new System.Windows.Forms.Button();
            this.btn1Layout = new System.Windows.Forms.Button();
            this.btnDirect = new System.Windows.Forms.Button();
            this.btnScale = new System.Windows.Forms.Button();
            this.plBackGroud = new System.Windows.Forms.Panel();
            this.tlpMain = new System.Windows.Forms.TableLayoutPanel();
            this.plEventList = new System.Windows.Forms.Panel();
            this.tvDeviceList = new System.Windows.Forms.TreeView();
            this.ilDevice = new System.Windows.Forms.ImageList(this.components);
            this.plDeviceConArea = new System.Windows.Forms.Panel();
            this.plTitle = new System.Windows.Forms.Panel();
            this.cbAllDevice = new System.Windows.Forms.CheckBox();
            this.lblDeviceIpTitle = new System.Windows.Forms.Label();
            this.lblDeviceNameTitle = new System.Windows.Forms.Label();
            this.plRight = new System.Windows.Forms.Panel();
            this.tlpRight = new System.Windows.Forms.TableLayoutPanel();
            this.pRightBottom = new System.Windows.Forms.Panel();
            this.tlpStatus = new System.Windows.Forms.TableLayoutPanel();
            this.plControlPanel = new System.Windows.Forms.Panel();
            this.plToolArea = new System.Windows.Forms.Panel();
            this.plPTZControl = new System.Windows.Forms.Panel();
            this.btnZoomIn = new System.Windows.Forms.Button();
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
            this.btnLeftBottom = new System.Windows.Forms.Button();
            this.btnFocusIn = new System.Windows.Forms.Button();
            this.btnLeftTop = new System.Windows.Forms.Button();
            this.btnTop = new System.Windows.Forms.Button();
            this.plStatus = new System.Windows.Forms.Panel();
            this.plCameraInfo = new System.Windows.Forms.Panel();
            this.gbVideoInfo = new System.Windows.Forms.GroupBox();
            this.dgvCameraSetup = new System.Windows.Forms.DataGridView();
            this.colResolution = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.colQuality = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.colFramerate = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.colMaxBR = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.lblCurrentCamera = new System.Windows.Forms.Label();
            this.plDeviceBar = new System.Windows.Forms.Panel();
            this.lblCameraName = new System.Windows.Forms.Label();
            this.txtDeviceName = new System.Windows.Forms.TextBox();
            this.tcNVRInfo = new System.Windows.Forms.TabControl();
            this.tpMain = new System.Windows.Forms.TabPage();
            this.txtMainMBr = new System.Windows.Forms.TextBox();
            this.txtMainFR = new System.Windows.Forms.TextBox();
            this.cbMainRes = new System.Windows.Forms.ComboBox();
            this.lblMainMBr = new System.Windows.Forms.Label();
            this.lblMainFR = new System.Windows.Forms.Label();
            this.lblMainRes = new System.Windows.Forms.Label();
            this.tpSub = new System.Windows.Forms.TabPage();
            this.dudQuality = new System.Windows.Forms.DomainUpDown();
            this.lblSubQuality = new System.Windows.Forms.Label();
            this.txtSubMBr = new System.Windows.Forms.TextBox();
            this.txtSubFR = new System.Windows.Forms.TextBox();
            this.cbSubRes = new System.Windows.Forms.ComboBox();
            this.lblSubMBr = new System.Windows.Forms.Label();
            this.lblSubFR = new System.Windows.Forms.Label();
            this.lblSubRes = new System.Windows.Forms.Label();
            this.plControlContent = new System.Windows.Forms.Panel();
            this.plStatusBar = new System.Windows.Forms.Panel();
            this.lblTx = new System.Windows.Forms.Label();
            this.lblRx = new System.Windows.Forms.Label();
            this.pbTX = new System.Windows.Forms.PictureBox();
            this.pbRX = new System.Windows.Forms.PictureBox();
            this.lblRAMP = new System.Windows.Forms.Label();
            this.pbCPU = new System.Windows.Forms.PictureBox();
            this.pbRAM = new System.Windows.Forms.PictureBox();
            this.lblCPUUsage = new System.Windows.Forms.Label();
            this.plDeviceSearch = new System.Windows.Forms.Panel();
            this.lblDeviceSearchName = new System.Windows.Forms.Label();
            this.txtSearchDevice = new System.Windows.Forms.TextBox();
            this.plCCBlank = new System.Windows.Forms.Panel();
            this.plSelectContent = new System.Windows.Forms.Panel();
            this.plUserTime = new System.Windows.Forms.Panel();
            this.pbLight = new System.Windows.Forms.PictureBox();
            this.lblSplit = new System.Windows.Forms.Label();
            this.lblCurrentSystemTime = new System.Windows.Forms.Label();
            this.lblHello = new System.Windows.Forms.Label();
            this.plRightTop = new System.Windows.Forms.Panel();
            this.tlpLivePanel = new System.Windows.Forms.TableLayoutPanel();
            this.tCheck = new System.Windows.Forms.Timer(this.components);
            this.plBackGroud.SuspendLayout();
            this.tlpMain.SuspendLayout();
            this.plEventList.SuspendLayout();
            this.plDeviceConArea.SuspendLayout();
            this.plTitle.SuspendLayout();
            this.plRight.SuspendLayout();
            this.tlpRight.SuspendLayout();
            this.pRightBottom.SuspendLayout();
            this.tlpStatus.SuspendLayout();
            this.plControlPanel.SuspendLayout();
            this.plToolArea.SuspendLayout();
            this.plPTZControl.SuspendLayout();
            this.plStatus.SuspendLayout();
            this.plCameraInfo.SuspendLayout();
            this.gbVideoInfo.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.dgvCameraSetup)).BeginInit();
            this.plDeviceBar.SuspendLayout();
            this.tcNVRInfo.SuspendLayout();
            this.tpMain.SuspendLayout();
            this.tpSub.SuspendLayout();
            this.plControlContent.SuspendLayout();
            this.plStatusBar.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pbTX)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.pbRX)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.pbCPU)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.pbRAM)).BeginInit();
            this.plDeviceSearch.SuspendLayout();
            this.plSelectContent.SuspendLayout();
            this.plUserTime.SuspendLayout();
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
            this.btnMinimize.BackgroundImage = global::BriteTro.MainControlPanel.Properties.Resources.minimize_normal;
            this.btnMinimize.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Zoom;
            this.btnMinimize.FlatAppearance.BorderColor = System.Drawing.Color.Black;
            this.btnMinimize.FlatAppearance.BorderSize = 0;
            this.btnMinimize.FlatAppearance.MouseDownBackColor = System.Drawing.Color.Transparent;
            this.btnMinimize.FlatAppearance.MouseOverBackColor = System.Drawing.Color.Transparent;
            this.btnMinimize.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.btnMinimize.Location = new System.Drawing.Point(9, 3);
            this.btnMinimize.Margin = new System.Windows.Forms.Padding(0);
            this.btnMinimize.Name = "btnMinimize";
            this.btnMinimize.Size = new System.Drawing.Size(71, 74);
            this.btnMinimize.TabIndex = 6;
            this.ttBtnShow.SetToolTip(this.btnMinimize, "Minimize");
            this.btnMinimize.UseVisualStyleBackColor = true;
            this.btnMinimize.Click += new System.EventHandler(this.btnMinimize_Click);
            this.btnMinimize.MouseEnter += new System.EventHandler(this.btnMinimize_MouseEnter);
            this.btnMinimize.MouseLeave += new System.EventHandler(this.btnMinimize_MouseLeave);
            // 
            // btnSwitch
            // 
            this.btnSwitch.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("btnSwitch.BackgroundImage")));
            this.btnSwitch.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Zoom;
            this.btnSwitch.FlatAppearance.BorderColor = System.Drawing.Color.Black;
            this.btnSwitch.FlatAppearance.BorderSize = 0;
            this.btnSwitch.FlatAppearance.MouseDownBackColor = System.Drawing.Color.Transparent;
            this.btnSwitch.FlatAppearance.MouseOverBackColor = System.Drawing.Color.Transparent;
            this.btnSwitch.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.btnSwitch.Location = new System.Drawing.Point(249, 3);
            this.btnSwitch.Margin = new System.Windows.Forms.Padding(0);
            this.btnSwitch.Name = "btnSwitch";
            this.btnSwitch.Size = new System.Drawing.Size(71, 74);
            this.btnSwitch.TabIndex = 5;
            this.btnSwitch.Tag = "false";
            this.ttBtnShow.SetToolTip(this.btnSwitch, "Channel Switch");
            this.btnSwitch.UseVisualStyleBackColor = true;
            this.btnSwitch.Click += new System.EventHandler(this.btnSwitch_Click);
            this.btnSwitch.MouseEnter += new System.EventHandler(this.btnSwitch_MouseEnter);
            this.btnSwitch.MouseLeave += new System.EventHandler(this.btnSwitch_MouseLeave);
            // 
            // btnAddDevice
            // 
            this.btnAddDevice.BackgroundImage = global::BriteTro.MainControlPanel.Properties.Resources.import_normal;
            this.btnAddDevice.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Zoom;
            this.btnAddDevice.FlatAppearance.BorderColor = System.Drawing.Color.Black;
            this.btnAddDevice.FlatAppearance.BorderSize = 0;
            this.btnAddDevice.FlatAppearance.MouseDownBackColor = System.Drawing.Color.Transparent;
            this.btnAddDevice.FlatAppearance.MouseOverBackColor = System.Drawing.Color.Transparent;
            this.btnAddDevice.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.btnAddDevice.Location = new System.Drawing.Point(107, 3);
            this.btnAddDevice.Margin = new System.Windows.Forms.Padding(0);
            this.btnAddDevice.Name = "btnAddDevice";
            this.btnAddDevice.Size = new System.Drawing.Size(71, 74);
            this.btnAddDevice.TabIndex = 4;
            this.ttBtnShow.SetToolTip(this.btnAddDevice, "Add Device");
            this.btnAddDevice.UseVisualStyleBackColor = true;
            this.btnAddDevice.Click += new System.EventHandler(this.btnAddDevice_Click);
            this.btnAddDevice.MouseEnter += new System.EventHandler(this.btnAddDevice_MouseEnter);
            this.btnAddDevice.MouseLeave += new System.EventHandler(this.btnAddDevice_MouseLeave);
            // 
            // btnRemoveDevice
            // 
            this.btnRemoveDevice.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("btnRemoveDevice.BackgroundImage")));
            this.btnRemoveDevice.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Zoom;
            this.btnRemoveDevice.FlatAppearance.BorderColor = System.Drawing.Color.Black;
            this.btnRemoveDevice.FlatAppearance.BorderSize = 0;
            this.btnRemoveDevice.FlatAppearance.MouseDownBackColor = System.Drawing.Color.Transparent;
            this.btnRemoveDevice.FlatAppearance.MouseOverBackColor = System.Drawing.Color.Transparent;
            this.btnRemoveDevice.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.btnRemoveDevice.Location = new System.Drawing.Point(178, 3);
            this.btnRemoveDevice.Margin = new System.Windows.Forms.Padding(0);
            this.btnRemoveDevice.Name = "btnRemoveDevice";
            this.btnRemoveDevice.Size = new System.Drawing.Size(71, 74);
            this.btnRemoveDevice.TabIndex = 3;
            this.ttBtnShow.SetToolTip(this.btnRemoveDevice, "Remove Device");
            this.btnRemoveDevice.UseVisualStyleBackColor = true;
            this.btnRemoveDevice.Click += new System.EventHandler(this.btnRemoveDevice_Click);
            this.btnRemoveDevice.MouseEnter += new System.EventHandler(this.btnRemoveDevice_MouseEnter);
            this.btnRemoveDevice.MouseLeave += new System.EventHandler(this.btnRemoveDevice_MouseLeave);
            // 
            // btnSetupWizard
            // 
            this.btnSetupWizard.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("btnSetupWizard.BackgroundImage")));
            this.btnSetupWizard.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Zoom;
            this.btnSetupWizard.FlatAppearance.BorderColor = System.Drawing.Color.Black;
            this.btnSetupWizard.FlatAppearance.BorderSize = 0;
            this.btnSetupWizard.FlatAppearance.MouseDownBackColor = System.Drawing.Color.Transparent;
            this.btnSetupWizard.FlatAppearance.MouseOverBackColor = System.Drawing.Color.Transparent;
            this.btnSetupWizard.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.btnSetupWizard.ForeColor = System.Drawing.Color.Black;
            this.btnSetupWizard.Location = new System.Drawing.Point(80, 5);
            this.btnSetupWizard.Margin = new System.Windows.Forms.Padding(0);
            this.btnSetupWizard.Name = "btnSetupWizard";
            this.btnSetupWizard.Size = new System.Drawing.Size(75, 57);
            this.btnSetupWizard.TabIndex = 7;
            this.ttBtnShow.SetToolTip(this.btnSetupWizard, "Setup Wizard");
            this.btnSetupWizard.UseVisualStyleBackColor = true;
            this.btnSetupWizard.Click += new System.EventHandler(this.btnSetupWizard_Click);
            this.btnSetupWizard.MouseEnter += new System.EventHandler(this.btnSetupWizard_MouseHover);
            this.btnSetupWizard.MouseLeave += new System.EventHandler(this.btnSetupWizard_MouseLeave);
            // 
            // btnSystemConfig
            // 
            this.btnSystemConfig.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("btnSystemConfig.BackgroundImage")));
            this.btnSystemConfig.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Zoom;
            this.btnSystemConfig.FlatAppearance.BorderColor = System.Drawing.Color.Black;
            this.btnSystemConfig.FlatAppearance.BorderSize = 0;
            this.btnSystemConfig.FlatAppearance.MouseDownBackColor = System.Drawing.Color.Transparent;
            this.btnSystemConfig.FlatAppearance.MouseOverBackColor = System.Drawing.Color.Transparent;
            this.btnSystemConfig.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.btnSystemConfig.ForeColor = System.Drawing.Color.Black;
            this.btnSystemConfig.Location = new System.Drawing.Point(5, 5);
            this.btnSystemConfig.Margin = new System.Windows.Forms.Padding(0);
            this.btnSystemConfig.Name = "btnSystemConfig";
            this.btnSystemConfig.Size = new System.Drawing.Size(75, 57);
            this.btnSystemConfig.TabIndex = 4;
            this.ttBtnShow.SetToolTip(this.btnSystemConfig, "System Config");
            this.btnSystemConfig.UseVisualStyleBackColor = true;
            this.btnSystemConfig.Click += new System.EventHandler(this.btnSystemConfig_Click);
            this.btnSystemConfig.MouseEnter += new System.EventHandler(this.btnSetupNVR_MouseHover);
            this.btnSystemConfig.MouseLeave += new System.EventHandler(this.btnSetupNVR_MouseLeave);
            // 
            // btnPlayback30sec
            // 
            this.btnPlayback30sec.BackgroundImage = global::BriteTro.MainControlPanel.Properties.Resources.play30_normal;
            this.btnPlayback30sec.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Zoom;
            this.btnPlayback30sec.FlatAppearance.BorderColor = System.Drawing.Color.Black;
            this.btnPlayback30sec.FlatAppearance.BorderSize = 0;
            this.btnPlayback30sec.FlatAppearance.MouseDownBackColor = System.Drawing.Color.Transparent;
            this.btnPlayback30sec.FlatAppearance.MouseOverBackColor = System.Drawing.Color.Transparent;
            this.btnPlayback30sec.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.btnPlayback30sec.ForeColor = System.Drawing.Color.Black;
            this.btnPlayback30sec.Location = new System.Drawing.Point(230, 5);
            this.btnPlayback30sec.Margin = new System.Windows.Forms.Padding(0);
            this.btnPlayback30sec.Name = "btnPlayback30sec";
            this.btnPlayback30sec.Size = new System.Drawing.Size(75, 57);
            this.btnPlayback30sec.TabIndex = 5;
            this.ttBtnShow.SetToolTip(this.btnPlayback30sec, "Playback 30 Secs");
            this.btnPlayback30sec.UseVisualStyleBackColor = true;
            this.btnPlayback30sec.Click += new System.EventHandler(this.btnPlayback30sec_Click);
            this.btnPlayback30sec.MouseEnter += new System.EventHandler(this.btnPlayback30sec_MouseHover);
            this.btnPlayback30sec.MouseLeave += new System.EventHandler(this.btnPlayback30sec_MouseLeave);
            // 
            // btnShowInfo
            // 
            this.btnShowInfo.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("btnShowInfo.BackgroundImage")));
            this.btnShowInfo.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Zoom;
            this.btnShowInfo.FlatAppearance.BorderColor = System.Drawing.Color.Black;
            this.btnShowInfo.FlatAppearance.BorderSize = 0;
            this.btnShowInfo.FlatAppearance.MouseDownBackColor = System.Drawing.Color.Transparent;
            this.btnShowInfo.FlatAppearance.MouseOverBackColor = System.Drawing.Color.Transparent;
            this.btnShowInfo.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.btnShowInfo.ForeColor = System.Drawing.Color.Black;
            this.btnShowInfo.Location = new System.Drawing.Point(305, 5);
            this.btnShowInfo.Margin = new System.Windows.Forms.Padding(0);
            this.btnShowInfo.Name = "btnShowInfo";
            this.btnShowInfo.Size = new System.Drawing.Size(75, 57);
            this.btnShowInfo.TabIndex = 1;
            this.ttBtnShow.SetToolTip(this.btnShowInfo, "Show Infomation");
            this.btnShowInfo.UseVisualStyleBackColor = true;
            this.btnShowInfo.Click += new System.EventHandler(this.btnShowInfo_Click);
            this.btnShowInfo.MouseEnter += new System.EventHandler(this.btnShowInfo_MouseHover);
            this.btnShowInfo.MouseLeave += new System.EventHandler(this.btnShowInfo_MouseLeave);
            // 
            // btnPlayback
            // 
            this.btnPlayback.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("btnPlayback.BackgroundImage")));
            this.btnPlayback.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Zoom;
            this.btnPlayback.FlatAppearance.BorderColor = System.Drawing.Color.Black;
            this.btnPlayback.FlatAppearance.BorderSize = 0;
            this.btnPlayback.FlatAppearance.MouseDownBackColor = System.Drawing.Color.Transparent;
            this.btnPlayback.FlatAppearance.MouseOverBackColor = System.Drawing.Color.Transparent;
            this.btnPlayback.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.btnPlayback.ForeColor = System.Drawing.Color.Black;
            this.btnPlayback.Location = new System.Drawing.Point(155, 5);
            this.btnPlayback.Margin = new System.Windows.Forms.Padding(0);
            this.btnPlayback.Name = "btnPlayback";
            this.btnPlayback.Size = new System.Drawing.Size(75, 57);
            this.btnPlayback.TabIndex = 2;
            this.ttBtnShow.SetToolTip(this.btnPlayback, "Playback");
            this.btnPlayback.UseVisualStyleBackColor = true;
            this.btnPlayback.Click += new System.EventHandler(this.btnPlayback_Click);
            this.btnPlayback.MouseEnter += new System.EventHandler(this.btnPlayback_MouseHover);
            this.btnPlayback.MouseLeave += new System.EventHandler(this.btnPlayback_MouseLeave);
            // 
            // btnClose
            // 
            this.btnClose.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("btnClose.BackgroundImage")));
            this.btnClose.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Zoom;
            this.btnClose.FlatAppearance.BorderColor = System.Drawing.Color.Black;
            this.btnClose.FlatAppearance.BorderSize = 0;
            this.btnClose.FlatAppearance.MouseDownBackColor = System.Drawing.Color.Transparent;
            this.btnClose.FlatAppearance.MouseOverBackColor = System.Drawing.Color.Transparent;
            this.btnClose.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.btnClose.ForeColor = System.Drawing.Color.Transparent;
            this.btnClose.Location = new System.Drawing.Point(380, 5);
            this.btnClose.Margin = new System.Windows.Forms.Padding(0);
            this.btnClose.Name = "btnClose";
            this.btnClose.Size = new System.Drawing.Size(75, 57);
            this.btnClose.TabIndex = 3;
            this.ttBtnShow.SetToolTip(this.btnClose, "Shutdown");
            this.btnClose.UseVisualStyleBackColor = true;
            this.btnClose.Click += new System.EventHandler(this.btnClose_Click);
            this.btnClose.MouseEnter += new System.EventHandler(this.btnClose_MouseHover);
            this.btnClose.MouseLeave += new System.EventHandler(this.btnClose_MouseLeave);
            // 
            // btnApply
            // 
            this.btnApply.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.btnApply.BackgroundImage = global::BriteTro.MainControlPanel.Properties.Resources.apply;
            this.btnApply.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Zoom;
            this.btnApply.FlatAppearance.BorderSize = 0;
            this.btnApply.FlatStyle = System.Windows.Forms.FlatStyle.Popup;
            this.btnApply.ForeColor = System.Drawing.Color.Maroon;
            this.btnApply.Location = new System.Drawing.Point(374, 22);
            this.btnApply.Margin = new System.Windows.Forms.Padding(0);
            this.btnApply.Name = "btnApply";
            this.btnApply.Size = new System.Drawing.Size(79, 28);
            this.btnApply.TabIndex = 8;
            this.ttBtnShow.SetToolTip(this.btnApply, "Apply Changes");
            this.btnApply.UseVisualStyleBackColor = true;
            this.btnApply.Click += new System.EventHandler(this.btnApply_Click);
            // 
            // btnGetInfo
            // 
            this.btnGetInfo.BackgroundImage = global::BriteTro.MainControlPanel.Properties.Resources.getinfo;
            this.btnGetInfo.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Zoom;
            this.btnGetInfo.FlatAppearance.BorderSize = 0;
            this.btnGetInfo.FlatStyle = System.Windows.Forms.FlatStyle.Popup;
            this.btnGetInfo.Location = new System.Drawing.Point(293, 22);
            this.btnGetInfo.Margin = new System.Windows.Forms.Padding(0);
            this.btnGetInfo.Name = "btnGetInfo";
            this.btnGetInfo.Size = new System.Drawing.Size(79, 28);
            this.btnGetInfo.TabIndex = 12;
            this.ttBtnShow.SetToolTip(this.btnGetInfo, "Get Camera/Channel Info");
            this.btnGetInfo.UseVisualStyleBackColor = true;
            this.btnGetInfo.Click += new System.EventHandler(this.btnGetInfo_Click);
            // 
            // btnSearchDevice
            // 
            this.btnSearchDevice.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("btnSearchDevice.BackgroundImage")));
            this.btnSearchDevice.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Zoom;
            this.btnSearchDevice.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.btnSearchDevice.Location = new System.Drawing.Point(350, 2);
            this.btnSearchDevice.Name = "btnSearchDevice";
            this.btnSearchDevice.Size = new System.Drawing.Size(27, 27);
            this.btnSearchDevice.TabIndex = 12;
            this.ttBtnShow.SetToolTip(this.btnSearchDevice, "Search");
            this.btnSearchDevice.UseVisualStyleBackColor = true;
            this.btnSearchDevice.Click += new System.EventHandler(this.btnSearchDevice_Click);
            // 
            // btn16Layout
            // 
            this.btn16Layout.BackgroundImage = global::BriteTro.MainControlPanel.Properties.Resources._16channeloff;
            this.btn16Layout.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Zoom;
            this.btn16Layout.FlatAppearance.BorderSize = 0;
            this.btn16Layout.FlatAppearance.MouseDownBackColor = System.Drawing.Color.Transparent;
            this.btn16Layout.FlatAppearance.MouseOverBackColor = System.Drawing.Color.Transparent;
            this.btn16Layout.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.btn16Layout.ForeColor = System.Drawing.Color.Transparent;
            this.btn16Layout.Location = new System.Drawing.Point(309, 6);
            this.btn16Layout.Margin = new System.Windows.Forms.Padding(0);
            this.btn16Layout.Name = "btn16Layout";
            this.btn16Layout.Size = new System.Drawing.Size(96, 96);
            this.btn16Layout.TabIndex = 7;
            this.ttBtnShow.SetToolTip(this.btn16Layout, "16 Split");
            this.btn16Layout.UseVisualStyleBackColor = true;
            this.btn16Layout.Click += new System.EventHandler(this.btn16Layout_Click);
            this.btn16Layout.MouseEnter += new System.EventHandler(this.btn16Layout_MouseEnter);
            this.btn16Layout.MouseLeave += new System.EventHandler(this.btn16Layout_MouseLeave);
            // 
            // btn9Layout
            // 
            this.btn9Layout.BackgroundImage = global::BriteTro.MainControlPanel.Properties.Resources._9channeloff;
            this.btn9Layout.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Zoom;
            this.btn9Layout.FlatAppearance.BorderSize = 0;
            this.btn9Layout.FlatAppearance.MouseDownBackColor = System.Drawing.Color.Transparent;
            this.btn9Layout.FlatAppearance.MouseOverBackColor = System.Drawing.Color.Transparent;
            this.btn9Layout.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.btn9Layout.ForeColor = System.Drawing.Color.Transparent;
            this.btn9Layout.Location = new System.Drawing.Point(207, 6);
            this.btn9Layout.Margin = new System.Windows.Forms.Padding(0);
            this.btn9Layout.Name = "btn9Layout";
            this.btn9Layout.Size = new System.Drawing.Size(96, 96);
            this.btn9Layout.TabIndex = 6;
            this.ttBtnShow.SetToolTip(this.btn9Layout, "9 Split");
            this.btn9Layout.UseVisualStyleBackColor = true;
            this.btn9Layout.Click += new System.EventHandler(this.btn9Layout_Click);
            this.btn9Layout.MouseEnter += new System.EventHandler(this.btn9Layout_MouseEnter);
            this.btn9Layout.MouseLeave += new System.EventHandler(this.btn9Layout_MouseLeave);
            // 
            // btn4Layout
            // 
            this.btn4Layout.BackgroundImage = global::BriteTro.MainControlPanel.Properties.Resources._4channeloff;
            this.btn4Layout.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Zoom;
            this.btn4Layout.FlatAppearance.BorderSize = 0;
            this.btn4Layout.FlatAppearance.MouseDownBackColor = System.Drawing.Color.Transparent;
            this.btn4Layout.FlatAppearance.MouseOverBackColor = System.Drawing.Color.Transparent;
            this.btn4Layout.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.btn4Layout.ForeColor = System.Drawing.Color.Transparent;
            this.btn4Layout.Location = new System.Drawing.Point(105, 6);
            this.btn4Layout.Margin = new System.Windows.Forms.Padding(0);
            this.btn4Layout.Name = "btn4Layout";
            this.btn4Layout.Size = new System.Drawing.Size(96, 96);
            this.btn4Layout.TabIndex = 5;
            this.ttBtnShow.SetToolTip(this.btn4Layout, "4 Split");
            this.btn4Layout.UseVisualStyleBackColor = true;
            this.btn4Layout.Click += new System.EventHandler(this.btn4Layout_Click);
            this.btn4Layout.MouseEnter += new System.EventHandler(this.btn4Layout_MouseEnter);
            this.btn4Layout.MouseLeave += new System.EventHandler(this.btn4Layout_MouseLeave);
            // 
            // btn1Layout
            // 
            this.btn1Layout.BackgroundImage = global::BriteTro.MainControlPanel.Properties.Resources._1channeloff;
            this.btn1Layout.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Zoom;
            this.btn1Layout.FlatAppearance.BorderSize = 0;
            this.btn1Layout.FlatAppearance.MouseDownBackColor = System.Drawing.Color.Transparent;
            this.btn1Layout.FlatAppearance.MouseOverBackColor = System.Drawing.Color.Transparent;
            this.btn1Layout.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.btn1Layout.ForeColor = System.Drawing.Color.Transparent;
            this.btn1Layout.Location = new System.Drawing.Point(3, 6);
            this.btn1Layout.Margin = new System.Windows.Forms.Padding(0);
            this.btn1Layout.Name = "btn1Layout";
            this.btn1Layout.Size = new System.Drawing.Size(96, 96);
            this.btn1Layout.TabIndex = 4;
            this.ttBtnShow.SetToolTip(this.btn1Layout, "Single");
            this.btn1Layout.UseVisualStyleBackColor = true;
            this.btn1Layout.Click += new System.EventHandler(this.btn1Layout_Click);
            this.btn1Layout.MouseEnter += new System.EventHandler(this.btn1Layout_MouseEnter);
            this.btn1Layout.MouseLeave += new System.EventHandler(this.btn1Layout_MouseLeave);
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
            this.btnDirect.Location = new System.Drawing.Point(37, 6);
            this.btnDirect.Margin = new System.Windows.Forms.Padding(0);
            this.btnDirect.Name = "btnDirect";
            this.btnDirect.Size = new System.Drawing.Size(77, 29);
            this.btnDirect.TabIndex = 13;
            this.ttBtnShow.SetToolTip(this.btnDirect, "IP Camera Direct Mode");
            this.btnDirect.UseVisualStyleBackColor = true;
            this.btnDirect.Click += new System.EventHandler(this.btnDirect_Click);
            this.btnDirect.MouseEnter += new System.EventHandler(this.btnDirect_MouseEnter);
            this.btnDirect.MouseLeave += new System.EventHandler(this.btnDirect_MouseLeave);
            // 
            // btnScale
            // 
            this.btnScale.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.btnScale.BackColor = System.Drawing.Color.Transparent;
            this.btnScale.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("btnScale.BackgroundImage")));
            this.btnScale.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Zoom;
            this.btnScale.FlatAppearance.BorderSize = 0;
            this.btnScale.FlatAppearance.MouseDownBackColor = System.Drawing.Color.Transparent;
            this.btnScale.FlatAppearance.MouseOverBackColor = System.Drawing.Color.Transparent;
            this.btnScale.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.btnScale.ForeColor = System.Drawing.Color.Black;
            this.btnScale.Location = new System.Drawing.Point(437, 89);
            this.btnScale.Margin = new System.Windows.Forms.Padding(0);
            this.btnScale.Name = "btnScale";
            this.btnScale.Size = new System.Drawing.Size(94, 117);
            this.btnScale.TabIndex = 5;
            this.ttBtnShow.SetToolTip(this.btnScale, "Live View");
            this.btnScale.UseVisualStyleBackColor = false;
            this.btnScale.Click += new System.EventHandler(this.btnScale_Click);
            this.btnScale.MouseEnter += new System.EventHandler(this.btnScale_MouseHover);
            this.btnScale.MouseLeave += new System.EventHandler(this.btnScale_MouseLeave);
            // 
            // plBackGroud
            // 
            this.plBackGroud.BackColor = System.Drawing.Color.White;
            this.plBackGroud.Controls.Add(this.tlpMain);
            this.plBackGroud.Dock = System.Windows.Forms.DockStyle.Fill;
            this.plBackGroud.Location = new System.Drawing.Point(0, 0);
            this.plBackGroud.Margin = new System.Windows.Forms.Padding(0);
            this.plBackGroud.Name = "plBackGroud";
            this.plBackGroud.Size = new System.Drawing.Size(1920, 1080);
            this.plBackGroud.TabIndex = 6;
            // 
            // tlpMain
            // 
            this.tlpMain.ColumnCount = 2;
            this.tlpMain.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 320F));
            this.tlpMain.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 1600F));
            this.tlpMain.Controls.Add(this.plEventList, 0, 0);
            this.tlpMain.Controls.Add(this.plRight, 1, 0);
            this.tlpMain.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tlpMain.Location = new System.Drawing.Point(0, 0);
            this.tlpMain.Margin = new System.Windows.Forms.Padding(0);
            this.tlpMain.Name = "tlpMain";
            this.tlpMain.RowCount = 1;
            this.tlpMain.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.tlpMain.Size = new System.Drawing.Size(1920, 1080);
            this.tlpMain.TabIndex = 0;
            // 
            // plEventList
            // 
            this.plEventList.BackColor = System.Drawing.Color.Black;
            this.plEventList.Controls.Add(this.tvDeviceList);
            this.plEventList.Controls.Add(this.plDeviceConArea);
            this.plEventList.Controls.Add(this.plTitle);
            this.plEventList.Dock = System.Windows.Forms.DockStyle.Fill;
            this.plEventList.Location = new System.Drawing.Point(0, 0);
            this.plEventList.Margin = new System.Windows.Forms.Padding(0);
            this.plEventList.Name = "plEventList";
            this.plEventList.Size = new System.Drawing.Size(320, 1080);
            this.plEventList.TabIndex = 4;
            // 
            // tvDeviceList
            // 
            this.tvDeviceList.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(28)))), ((int)(((byte)(28)))), ((int)(((byte)(28)))));
            this.tvDeviceList.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this.tvDeviceList.CheckBoxes = true;
            this.tvDeviceList.Font = new System.Drawing.Font("PMingLiU", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(136)));
            this.tvDeviceList.ImageIndex = 0;
            this.tvDeviceList.ImageList = this.ilDevice;
            this.tvDeviceList.Location = new System.Drawing.Point(0, 41);
            this.tvDeviceList.Name = "tvDeviceList";
            this.tvDeviceList.SelectedImageIndex = 0;
            this.tvDeviceList.ShowNodeToolTips = true;
            this.tvDeviceList.Size = new System.Drawing.Size(320, 953);
            this.tvDeviceList.TabIndex = 5;
            this.tvDeviceList.AfterCollapse += new System.Windows.Forms.TreeViewEventHandler(this.tvDeviceList_AfterCollapse);
            this.tvDeviceList.AfterExpand += new System.Windows.Forms.TreeViewEventHandler(this.tvDeviceList_AfterExpand);
            this.tvDeviceList.NodeMouseClick += new System.Windows.Forms.TreeNodeMouseClickEventHandler(this.tvDeviceList_NodeMouseClick);
            // 
            // ilDevice
            // 
            this.ilDevice.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("ilDevice.ImageStream")));
            this.ilDevice.TransparentColor = System.Drawing.Color.Transparent;
            this.ilDevice.Images.SetKeyName(0, "camerasmall.png");
            this.ilDevice.Images.SetKeyName(1, "nvrsmall.png");
            // 
            // plDeviceConArea
            // 
            this.plDeviceConArea.BackColor = System.Drawing.Color.Transparent;
            this.plDeviceConArea.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("plDeviceConArea.BackgroundImage")));
            this.plDeviceConArea.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Zoom;
            this.plDeviceConArea.Controls.Add(this.btnMinimize);
            this.plDeviceConArea.Controls.Add(this.btnSwitch);
            this.plDeviceConArea.Controls.Add(this.btnAddDevice);
            this.plDeviceConArea.Controls.Add(this.btnRemoveDevice);
            this.plDeviceConArea.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.plDeviceConArea.Location = new System.Drawing.Point(0, 994);
            this.plDeviceConArea.Margin = new System.Windows.Forms.Padding(0);
            this.plDeviceConArea.Name = "plDeviceConArea";
            this.plDeviceConArea.Size = new System.Drawing.Size(320, 86);
            this.plDeviceConArea.TabIndex = 4;
            // 
            // plTitle
            // 
            this.plTitle.BackgroundImage = global::BriteTro.MainControlPanel.Properties.Resources.deviceColumnsBg1;
            this.plTitle.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Zoom;
            this.plTitle.Controls.Add(this.cbAllDevice);
            this.plTitle.Controls.Add(this.lblDeviceIpTitle);
            this.plTitle.Controls.Add(this.lblDeviceNameTitle);
            this.plTitle.Dock = System.Windows.Forms.DockStyle.Top;
            this.plTitle.Location = new System.Drawing.Point(0, 0);
            this.plTitle.Margin = new System.Windows.Forms.Padding(0);
            this.plTitle.Name = "plTitle";
            this.plTitle.Size = new System.Drawing.Size(320, 38);
            this.plTitle.TabIndex = 3;
            // 
            // cbAllDevice
            // 
            this.cbAllDevice.AutoSize = true;
            this.cbAllDevice.BackColor = System.Drawing.Color.Transparent;
            this.cbAllDevice.Font = new System.Drawing.Font("PMingLiU", 9F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.cbAllDevice.ForeColor = System.Drawing.Color.Cyan;
            this.cbAllDevice.Location = new System.Drawing.Point(21, 12);
            this.cbAllDevice.Name = "cbAllDevice";
            this.cbAllDevice.Size = new System.Drawing.Size(47, 16);
            this.cbAllDevice.TabIndex = 3;
            this.cbAllDevice.Text = "    #";
            this.cbAllDevice.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            this.cbAllDevice.UseVisualStyleBackColor = false;
            this.cbAllDevice.CheckedChanged += new System.EventHandler(this.cbAllDevice_CheckedChanged);
            // 
            // lblDeviceIpTitle
            // 
            this.lblDeviceIpTitle.AutoSize = true;
            this.lblDeviceIpTitle.Font = new System.Drawing.Font("PMingLiU", 9F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(136)));
            this.lblDeviceIpTitle.ForeColor = System.Drawing.Color.Cyan;
            this.lblDeviceIpTitle.Location = new System.Drawing.Point(158, 13);
            this.lblDeviceIpTitle.Name = "lblDeviceIpTitle";
            this.lblDeviceIpTitle.Size = new System.Drawing.Size(65, 12);
            this.lblDeviceIpTitle.TabIndex = 2;
            this.lblDeviceIpTitle.Text = "IP Address";
            // 
            // lblDeviceNameTitle
            // 
            this.lblDeviceNameTitle.AutoSize = true;
            this.lblDeviceNameTitle.Font = new System.Drawing.Font("PMingLiU", 9F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(136)));
            this.lblDeviceNameTitle.ForeColor = System.Drawing.Color.Cyan;
            this.lblDeviceNameTitle.Location = new System.Drawing.Point(74, 13);
            this.lblDeviceNameTitle.Name = "lblDeviceNameTitle";
            this.lblDeviceNameTitle.Size = new System.Drawing.Size(78, 12);
            this.lblDeviceNameTitle.TabIndex = 1;
            this.lblDeviceNameTitle.Text = "Device Name";
            // 
            // plRight
            // 
            this.plRight.BackColor = System.Drawing.Color.DarkGray;
            this.plRight.Controls.Add(this.tlpRight);
            this.plRight.Dock = System.Windows.Forms.DockStyle.Fill;
            this.plRight.Location = new System.Drawing.Point(320, 0);
            this.plRight.Margin = new System.Windows.Forms.Padding(0);
            this.plRight.Name = "plRight";
            this.plRight.Size = new System.Drawing.Size(1600, 1080);
            this.plRight.TabIndex = 1;
            // 
            // tlpRight
            // 
            this.tlpRight.ColumnCount = 1;
            this.tlpRight.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.tlpRight.Controls.Add(this.pRightBottom, 0, 1);
            this.tlpRight.Controls.Add(this.plRightTop, 0, 0);
            this.tlpRight.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tlpRight.Location = new System.Drawing.Point(0, 0);
            this.tlpRight.Margin = new System.Windows.Forms.Padding(0);
            this.tlpRight.Name = "tlpRight";
            this.tlpRight.RowCount = 2;
            this.tlpRight.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 800F));
            this.tlpRight.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 280F));
            this.tlpRight.Size = new System.Drawing.Size(1600, 1080);
            this.tlpRight.TabIndex = 0;
            this.tlpRight.DragEnter += new System.Windows.Forms.DragEventHandler(this.tlpRight_DragEnter);
            // 
            // pRightBottom
            // 
            this.pRightBottom.BackColor = System.Drawing.Color.DimGray;
            this.pRightBottom.Controls.Add(this.tlpStatus);
            this.pRightBottom.Dock = System.Windows.Forms.DockStyle.Fill;
            this.pRightBottom.ForeColor = System.Drawing.Color.Transparent;
            this.pRightBottom.Location = new System.Drawing.Point(0, 800);
            this.pRightBottom.Margin = new System.Windows.Forms.Padding(0);
            this.pRightBottom.Name = "pRightBottom";
            this.pRightBottom.Size = new System.Drawing.Size(1600, 280);
            this.pRightBottom.TabIndex = 5;
            // 
            // tlpStatus
            // 
            this.tlpStatus.BackColor = System.Drawing.Color.Black;
            this.tlpStatus.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("tlpStatus.BackgroundImage")));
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
            this.tlpStatus.Size = new System.Drawing.Size(1600, 280);
            this.tlpStatus.TabIndex = 1;
            // 
            // plControlPanel
            // 
            this.plControlPanel.BackColor = System.Drawing.Color.Transparent;
            this.plControlPanel.Controls.Add(this.plToolArea);
            this.plControlPanel.Controls.Add(this.plPTZControl);
            this.plControlPanel.Dock = System.Windows.Forms.DockStyle.Fill;
            this.plControlPanel.ForeColor = System.Drawing.Color.Transparent;
            this.plControlPanel.Location = new System.Drawing.Point(533, 0);
            this.plControlPanel.Margin = new System.Windows.Forms.Padding(0);
            this.plControlPanel.Name = "plControlPanel";
            this.plControlPanel.Size = new System.Drawing.Size(533, 280);
            this.plControlPanel.TabIndex = 1;
            // 
            // plToolArea
            // 
            this.plToolArea.Controls.Add(this.btnSetupWizard);
            this.plToolArea.Controls.Add(this.btnSystemConfig);
            this.plToolArea.Controls.Add(this.btnPlayback30sec);
            this.plToolArea.Controls.Add(this.btnShowInfo);
            this.plToolArea.Controls.Add(this.btnPlayback);
            this.plToolArea.Controls.Add(this.btnClose);
            this.plToolArea.Location = new System.Drawing.Point(38, 170);
            this.plToolArea.Name = "plToolArea";
            this.plToolArea.Size = new System.Drawing.Size(460, 70);
            this.plToolArea.TabIndex = 28;
            // 
            // plPTZControl
            // 
            this.plPTZControl.Controls.Add(this.btnZoomIn);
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
            this.plPTZControl.Controls.Add(this.btnLeftBottom);
            this.plPTZControl.Controls.Add(this.btnFocusIn);
            this.plPTZControl.Controls.Add(this.btnLeftTop);
            this.plPTZControl.Controls.Add(this.btnTop);
            this.plPTZControl.ForeColor = System.Drawing.Color.Black;
            this.plPTZControl.Location = new System.Drawing.Point(15, 30);
            this.plPTZControl.Margin = new System.Windows.Forms.Padding(0);
            this.plPTZControl.Name = "plPTZControl";
            this.plPTZControl.Size = new System.Drawing.Size(507, 120);
            this.plPTZControl.TabIndex = 27;
            // 
            // btnZoomIn
            // 
            this.btnZoomIn.BackgroundImage = global::BriteTro.MainControlPanel.Properties.Resources.zoomin_normal;
            this.btnZoomIn.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Zoom;
            this.btnZoomIn.FlatAppearance.BorderColor = System.Drawing.Color.Black;
            this.btnZoomIn.FlatAppearance.BorderSize = 0;
            this.btnZoomIn.FlatAppearance.MouseDownBackColor = System.Drawing.Color.Transparent;
            this.btnZoomIn.FlatAppearance.MouseOverBackColor = System.Drawing.Color.Transparent;
            this.btnZoomIn.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.btnZoomIn.Location = new System.Drawing.Point(197, 2);
            this.btnZoomIn.Margin = new System.Windows.Forms.Padding(0);
            this.btnZoomIn.Name = "btnZoomIn";
            this.btnZoomIn.Size = new System.Drawing.Size(54, 56);
            this.btnZoomIn.TabIndex = 27;
            this.btnZoomIn.UseVisualStyleBackColor = true;
            this.btnZoomIn.EnabledChanged += new System.EventHandler(this.btnZoomIn_EnabledChanged);
            this.btnZoomIn.Click += new System.EventHandler(this.btnZoomIn_Click);
            this.btnZoomIn.MouseEnter += new System.EventHandler(this.btnZoomIn_MouseEnter);
            this.btnZoomIn.MouseLeave += new System.EventHandler(this.btnZoomIn_MouseLeave);
            // 
            // btnRight
            // 
            this.btnRight.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("btnRight.BackgroundImage")));
            this.btnRight.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Zoom;
            this.btnRight.FlatAppearance.BorderColor = System.Drawing.Color.Black;
            this.btnRight.FlatAppearance.BorderSize = 0;
            this.btnRight.FlatAppearance.MouseDownBackColor = System.Drawing.Color.Transparent;
            this.btnRight.FlatAppearance.MouseOverBackColor = System.Drawing.Color.Transparent;
            this.btnRight.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.btnRight.Location = new System.Drawing.Point(70, 48);
            this.btnRight.Margin = new System.Windows.Forms.Padding(0);
            this.btnRight.Name = "btnRight";
            this.btnRight.Size = new System.Drawing.Size(39, 24);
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
            this.btnShow.Location = new System.Drawing.Point(115, 31);
            this.btnShow.Name = "btnShow";
            this.btnShow.Size = new System.Drawing.Size(75, 60);
            this.btnShow.TabIndex = 26;
            this.btnShow.UseVisualStyleBackColor = false;
            this.btnShow.Visible = false;
            // 
            // btnAutoPan
            // 
            this.btnAutoPan.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("btnAutoPan.BackgroundImage")));
            this.btnAutoPan.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Zoom;
            this.btnAutoPan.FlatAppearance.BorderColor = System.Drawing.Color.Black;
            this.btnAutoPan.FlatAppearance.BorderSize = 0;
            this.btnAutoPan.FlatAppearance.MouseDownBackColor = System.Drawing.Color.Transparent;
            this.btnAutoPan.FlatAppearance.MouseOverBackColor = System.Drawing.Color.Transparent;
            this.btnAutoPan.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.btnAutoPan.ForeColor = System.Drawing.Color.Transparent;
            this.btnAutoPan.Location = new System.Drawing.Point(377, 2);
            this.btnAutoPan.Margin = new System.Windows.Forms.Padding(0);
            this.btnAutoPan.Name = "btnAutoPan";
            this.btnAutoPan.Size = new System.Drawing.Size(54, 56);
            this.btnAutoPan.TabIndex = 4;
            this.btnAutoPan.UseVisualStyleBackColor = true;
            this.btnAutoPan.EnabledChanged += new System.EventHandler(this.btnAutoPan_EnabledChanged);
            this.btnAutoPan.Click += new System.EventHandler(this.btnAutoPan_Click);
            this.btnAutoPan.MouseEnter += new System.EventHandler(this.btnAutoPan_MouseEnter);
            this.btnAutoPan.MouseLeave += new System.EventHandler(this.btnAutoPan_MouseLeave);
            // 
            // btnSmartZoomTen
            // 
            this.btnSmartZoomTen.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("btnSmartZoomTen.BackgroundImage")));
            this.btnSmartZoomTen.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Zoom;
            this.btnSmartZoomTen.FlatAppearance.BorderColor = System.Drawing.Color.Black;
            this.btnSmartZoomTen.FlatAppearance.BorderSize = 0;
            this.btnSmartZoomTen.FlatAppearance.MouseDownBackColor = System.Drawing.Color.Transparent;
            this.btnSmartZoomTen.FlatAppearance.MouseOverBackColor = System.Drawing.Color.Transparent;
            this.btnSmartZoomTen.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.btnSmartZoomTen.Location = new System.Drawing.Point(437, 62);
            this.btnSmartZoomTen.Margin = new System.Windows.Forms.Padding(0);
            this.btnSmartZoomTen.Name = "btnSmartZoomTen";
            this.btnSmartZoomTen.Size = new System.Drawing.Size(54, 56);
            this.btnSmartZoomTen.TabIndex = 9;
            this.btnSmartZoomTen.UseVisualStyleBackColor = true;
            this.btnSmartZoomTen.EnabledChanged += new System.EventHandler(this.btnSmartZoomTen_EnabledChanged);
            this.btnSmartZoomTen.Click += new System.EventHandler(this.btnSmartZoomTen_Click);
            this.btnSmartZoomTen.MouseEnter += new System.EventHandler(this.btnSmartZoomTen_MouseEnter);
            this.btnSmartZoomTen.MouseLeave += new System.EventHandler(this.btnSmartZoomTen_MouseLeave);
            // 
            // btnAutoTracking
            // 
            this.btnAutoTracking.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("btnAutoTracking.BackgroundImage")));
            this.btnAutoTracking.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Zoom;
            this.btnAutoTracking.FlatAppearance.BorderColor = System.Drawing.Color.Black;
            this.btnAutoTracking.FlatAppearance.BorderSize = 0;
            this.btnAutoTracking.FlatAppearance.MouseDownBackColor = System.Drawing.Color.Transparent;
            this.btnAutoTracking.FlatAppearance.MouseOverBackColor = System.Drawing.Color.Transparent;
            this.btnAutoTracking.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.btnAutoTracking.Location = new System.Drawing.Point(377, 62);
            this.btnAutoTracking.Margin = new System.Windows.Forms.Padding(0);
            this.btnAutoTracking.Name = "btnAutoTracking";
            this.btnAutoTracking.Size = new System.Drawing.Size(54, 56);
            this.btnAutoTracking.TabIndex = 5;
            this.btnAutoTracking.UseVisualStyleBackColor = true;
            this.btnAutoTracking.EnabledChanged += new System.EventHandler(this.btnAutoTracking_EnabledChanged);
            this.btnAutoTracking.Click += new System.EventHandler(this.btnAutoTracking_Click);
            this.btnAutoTracking.MouseEnter += new System.EventHandler(this.btnAutoTracking_MouseEnter);
            this.btnAutoTracking.MouseLeave += new System.EventHandler(this.btnAutoTracking_MouseLeave);
            // 
            // btnRightBottom
            // 
            this.btnRightBottom.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("btnRightBottom.BackgroundImage")));
            this.btnRightBottom.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Zoom;
            this.btnRightBottom.FlatAppearance.BorderColor = System.Drawing.Color.Black;
            this.btnRightBottom.FlatAppearance.BorderSize = 0;
            this.btnRightBottom.FlatAppearance.MouseDownBackColor = System.Drawing.Color.Transparent;
            this.btnRightBottom.FlatAppearance.MouseOverBackColor = System.Drawing.Color.Transparent;
            this.btnRightBottom.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.btnRightBottom.ForeColor = System.Drawing.Color.Black;
            this.btnRightBottom.Location = new System.Drawing.Point(70, 72);
            this.btnRightBottom.Margin = new System.Windows.Forms.Padding(0);
            this.btnRightBottom.Name = "btnRightBottom";
            this.btnRightBottom.Size = new System.Drawing.Size(38, 38);
            this.btnRightBottom.TabIndex = 25;
            this.btnRightBottom.UseVisualStyleBackColor = true;
            this.btnRightBottom.EnabledChanged += new System.EventHandler(this.btnRightBottom_EnabledChanged);
            this.btnRightBottom.Click += new System.EventHandler(this.btnRightBottom_Click);
            this.btnRightBottom.MouseEnter += new System.EventHandler(this.btnRightBottom_MouseEnter);
            this.btnRightBottom.MouseLeave += new System.EventHandler(this.btnRightBottom_MouseLeave);
            // 
            // btnRightTop
            // 
            this.btnRightTop.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("btnRightTop.BackgroundImage")));
            this.btnRightTop.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Zoom;
            this.btnRightTop.FlatAppearance.BorderColor = System.Drawing.Color.Black;
            this.btnRightTop.FlatAppearance.BorderSize = 0;
            this.btnRightTop.FlatAppearance.MouseDownBackColor = System.Drawing.Color.Transparent;
            this.btnRightTop.FlatAppearance.MouseOverBackColor = System.Drawing.Color.Transparent;
            this.btnRightTop.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.btnRightTop.Location = new System.Drawing.Point(70, 9);
            this.btnRightTop.Margin = new System.Windows.Forms.Padding(0);
            this.btnRightTop.Name = "btnRightTop";
            this.btnRightTop.Size = new System.Drawing.Size(38, 39);
            this.btnRightTop.TabIndex = 20;
            this.btnRightTop.UseVisualStyleBackColor = true;
            this.btnRightTop.EnabledChanged += new System.EventHandler(this.btnRightTop_EnabledChanged);
            this.btnRightTop.Click += new System.EventHandler(this.btnRightTop_Click);
            this.btnRightTop.MouseEnter += new System.EventHandler(this.btnRightTop_MouseEnter);
            this.btnRightTop.MouseLeave += new System.EventHandler(this.btnRightTop_MouseLeave);
            // 
            // btnLeft
            // 
            this.btnLeft.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("btnLeft.BackgroundImage")));
            this.btnLeft.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Zoom;
            this.btnLeft.FlatAppearance.BorderColor = System.Drawing.Color.Black;
            this.btnLeft.FlatAppearance.BorderSize = 0;
            this.btnLeft.FlatAppearance.MouseDownBackColor = System.Drawing.Color.Transparent;
            this.btnLeft.FlatAppearance.MouseOverBackColor = System.Drawing.Color.Transparent;
            this.btnLeft.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.btnLeft.Location = new System.Drawing.Point(6, 48);
            this.btnLeft.Margin = new System.Windows.Forms.Padding(0);
            this.btnLeft.Name = "btnLeft";
            this.btnLeft.Size = new System.Drawing.Size(39, 24);
            this.btnLeft.TabIndex = 22;
            this.btnLeft.UseVisualStyleBackColor = true;
            this.btnLeft.EnabledChanged += new System.EventHandler(this.btnLeft_EnabledChanged);
            this.btnLeft.Click += new System.EventHandler(this.btnLeft_Click);
            this.btnLeft.MouseEnter += new System.EventHandler(this.btnLeft_MouseEnter);
            this.btnLeft.MouseLeave += new System.EventHandler(this.btnLeft_MouseLeave);
            // 
            // btnSmartZoom
            // 
            this.btnSmartZoom.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("btnSmartZoom.BackgroundImage")));
            this.btnSmartZoom.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Zoom;
            this.btnSmartZoom.FlatAppearance.BorderColor = System.Drawing.Color.Black;
            this.btnSmartZoom.FlatAppearance.BorderSize = 0;
            this.btnSmartZoom.FlatAppearance.MouseDownBackColor = System.Drawing.Color.Transparent;
            this.btnSmartZoom.FlatAppearance.MouseOverBackColor = System.Drawing.Color.Transparent;
            this.btnSmartZoom.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.btnSmartZoom.Location = new System.Drawing.Point(437, 2);
            this.btnSmartZoom.Margin = new System.Windows.Forms.Padding(0);
            this.btnSmartZoom.Name = "btnSmartZoom";
            this.btnSmartZoom.Size = new System.Drawing.Size(54, 56);
            this.btnSmartZoom.TabIndex = 8;
            this.btnSmartZoom.UseVisualStyleBackColor = true;
            this.btnSmartZoom.EnabledChanged += new System.EventHandler(this.btnSmartZoom_EnabledChanged);
            this.btnSmartZoom.Click += new System.EventHandler(this.btnSmartZoom_Click);
            this.btnSmartZoom.MouseEnter += new System.EventHandler(this.btnSmartZoom_MouseEnter);
            this.btnSmartZoom.MouseLeave += new System.EventHandler(this.btnSmartZoom_MouseLeave);
            // 
            // btnZoomOutMax
            // 
            this.btnZoomOutMax.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("btnZoomOutMax.BackgroundImage")));
            this.btnZoomOutMax.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Zoom;
            this.btnZoomOutMax.FlatAppearance.BorderColor = System.Drawing.Color.Black;
            this.btnZoomOutMax.FlatAppearance.BorderSize = 0;
            this.btnZoomOutMax.FlatAppearance.MouseDownBackColor = System.Drawing.Color.Transparent;
            this.btnZoomOutMax.FlatAppearance.MouseOverBackColor = System.Drawing.Color.Transparent;
            this.btnZoomOutMax.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.btnZoomOutMax.ForeColor = System.Drawing.Color.Transparent;
            this.btnZoomOutMax.Location = new System.Drawing.Point(257, 62);
            this.btnZoomOutMax.Margin = new System.Windows.Forms.Padding(0);
            this.btnZoomOutMax.Name = "btnZoomOutMax";
            this.btnZoomOutMax.Size = new System.Drawing.Size(54, 56);
            this.btnZoomOutMax.TabIndex = 3;
            this.btnZoomOutMax.UseVisualStyleBackColor = true;
            this.btnZoomOutMax.EnabledChanged += new System.EventHandler(this.btnZoomOutMax_EnabledChanged);
            this.btnZoomOutMax.Click += new System.EventHandler(this.btnMaxZoomOut_Click);
            this.btnZoomOutMax.MouseEnter += new System.EventHandler(this.btnZoomOutMax_MouseEnter);
            this.btnZoomOutMax.MouseLeave += new System.EventHandler(this.btnZoomOutMax_MouseLeave);
            // 
            // btnZoomOut
            // 
            this.btnZoomOut.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("btnZoomOut.BackgroundImage")));
            this.btnZoomOut.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Zoom;
            this.btnZoomOut.FlatAppearance.BorderColor = System.Drawing.Color.Black;
            this.btnZoomOut.FlatAppearance.BorderSize = 0;
            this.btnZoomOut.FlatAppearance.MouseDownBackColor = System.Drawing.Color.Transparent;
            this.btnZoomOut.FlatAppearance.MouseOverBackColor = System.Drawing.Color.Transparent;
            this.btnZoomOut.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.btnZoomOut.Location = new System.Drawing.Point(197, 62);
            this.btnZoomOut.Margin = new System.Windows.Forms.Padding(0);
            this.btnZoomOut.Name = "btnZoomOut";
            this.btnZoomOut.Size = new System.Drawing.Size(54, 56);
            this.btnZoomOut.TabIndex = 1;
            this.btnZoomOut.UseVisualStyleBackColor = true;
            this.btnZoomOut.EnabledChanged += new System.EventHandler(this.btnZoomOut_EnabledChanged);
            this.btnZoomOut.Click += new System.EventHandler(this.btnZoomOut_Click);
            this.btnZoomOut.MouseEnter += new System.EventHandler(this.btnZoomOut_MouseEnter);
            this.btnZoomOut.MouseLeave += new System.EventHandler(this.btnZoomOut_MouseLeave);
            // 
            // btnFocusOut
            // 
            this.btnFocusOut.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("btnFocusOut.BackgroundImage")));
            this.btnFocusOut.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Zoom;
            this.btnFocusOut.FlatAppearance.BorderColor = System.Drawing.Color.Black;
            this.btnFocusOut.FlatAppearance.BorderSize = 0;
            this.btnFocusOut.FlatAppearance.MouseDownBackColor = System.Drawing.Color.Transparent;
            this.btnFocusOut.FlatAppearance.MouseOverBackColor = System.Drawing.Color.Transparent;
            this.btnFocusOut.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.btnFocusOut.ForeColor = System.Drawing.Color.Transparent;
            this.btnFocusOut.Location = new System.Drawing.Point(317, 62);
            this.btnFocusOut.Margin = new System.Windows.Forms.Padding(0);
            this.btnFocusOut.Name = "btnFocusOut";
            this.btnFocusOut.Size = new System.Drawing.Size(54, 56);
            this.btnFocusOut.TabIndex = 6;
            this.btnFocusOut.UseVisualStyleBackColor = true;
            this.btnFocusOut.EnabledChanged += new System.EventHandler(this.btnFocusOut_EnabledChanged);
            this.btnFocusOut.Click += new System.EventHandler(this.btnFocusOut_Click);
            this.btnFocusOut.MouseEnter += new System.EventHandler(this.btnFocusOut_MouseEnter);
            this.btnFocusOut.MouseLeave += new System.EventHandler(this.btnFocusOut_MouseLeave);
            // 
            // btnBottom
            // 
            this.btnBottom.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("btnBottom.BackgroundImage")));
            this.btnBottom.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Zoom;
            this.btnBottom.FlatAppearance.BorderColor = System.Drawing.Color.Black;
            this.btnBottom.FlatAppearance.BorderSize = 0;
            this.btnBottom.FlatAppearance.MouseDownBackColor = System.Drawing.Color.Transparent;
            this.btnBottom.FlatAppearance.MouseOverBackColor = System.Drawing.Color.Transparent;
            this.btnBottom.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.btnBottom.ImageKey = "(none)";
            this.btnBottom.Location = new System.Drawing.Point(45, 72);
            this.btnBottom.Margin = new System.Windows.Forms.Padding(0);
            this.btnBottom.Name = "btnBottom";
            this.btnBottom.Size = new System.Drawing.Size(25, 39);
            this.btnBottom.TabIndex = 24;
            this.btnBottom.UseVisualStyleBackColor = true;
            this.btnBottom.EnabledChanged += new System.EventHandler(this.btnBottom_EnabledChanged);
            this.btnBottom.Click += new System.EventHandler(this.btnBottom_Click);
            this.btnBottom.MouseEnter += new System.EventHandler(this.btnBottom_MouseEnter);
            this.btnBottom.MouseLeave += new System.EventHandler(this.btnBottom_MouseLeave);
            // 
            // btnZoomInMax
            // 
            this.btnZoomInMax.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("btnZoomInMax.BackgroundImage")));
            this.btnZoomInMax.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Zoom;
            this.btnZoomInMax.FlatAppearance.BorderColor = System.Drawing.Color.Black;
            this.btnZoomInMax.FlatAppearance.BorderSize = 0;
            this.btnZoomInMax.FlatAppearance.MouseDownBackColor = System.Drawing.Color.Transparent;
            this.btnZoomInMax.FlatAppearance.MouseOverBackColor = System.Drawing.Color.Transparent;
            this.btnZoomInMax.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.btnZoomInMax.ForeColor = System.Drawing.Color.Transparent;
            this.btnZoomInMax.Location = new System.Drawing.Point(257, 2);
            this.btnZoomInMax.Margin = new System.Windows.Forms.Padding(0);
            this.btnZoomInMax.Name = "btnZoomInMax";
            this.btnZoomInMax.Size = new System.Drawing.Size(54, 56);
            this.btnZoomInMax.TabIndex = 2;
            this.btnZoomInMax.UseVisualStyleBackColor = true;
            this.btnZoomInMax.EnabledChanged += new System.EventHandler(this.btnZoomInMax_EnabledChanged);
            this.btnZoomInMax.Click += new System.EventHandler(this.btnMaxZoomIn_Click);
            this.btnZoomInMax.MouseEnter += new System.EventHandler(this.btnZoomInMax_MouseEnter);
            this.btnZoomInMax.MouseLeave += new System.EventHandler(this.btnZoomInMax_MouseLeave);
            // 
            // btnLeftBottom
            // 
            this.btnLeftBottom.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("btnLeftBottom.BackgroundImage")));
            this.btnLeftBottom.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Zoom;
            this.btnLeftBottom.FlatAppearance.BorderColor = System.Drawing.Color.Black;
            this.btnLeftBottom.FlatAppearance.BorderSize = 0;
            this.btnLeftBottom.FlatAppearance.MouseDownBackColor = System.Drawing.Color.Transparent;
            this.btnLeftBottom.FlatAppearance.MouseOverBackColor = System.Drawing.Color.Transparent;
            this.btnLeftBottom.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.btnLeftBottom.Location = new System.Drawing.Point(7, 72);
            this.btnLeftBottom.Margin = new System.Windows.Forms.Padding(0);
            this.btnLeftBottom.Name = "btnLeftBottom";
            this.btnLeftBottom.Size = new System.Drawing.Size(38, 38);
            this.btnLeftBottom.TabIndex = 23;
            this.btnLeftBottom.UseVisualStyleBackColor = true;
            this.btnLeftBottom.EnabledChanged += new System.EventHandler(this.btnLeftBottom_EnabledChanged);
            this.btnLeftBottom.Click += new System.EventHandler(this.btnLeftBottom_Click);
            this.btnLeftBottom.MouseEnter += new System.EventHandler(this.btnLeftBottom_MouseEnter);
            this.btnLeftBottom.MouseLeave += new System.EventHandler(this.btnLeftBottom_MouseLeave);
            // 
            // btnFocusIn
            // 
            this.btnFocusIn.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("btnFocusIn.BackgroundImage")));
            this.btnFocusIn.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Zoom;
            this.btnFocusIn.FlatAppearance.BorderColor = System.Drawing.Color.Black;
            this.btnFocusIn.FlatAppearance.BorderSize = 0;
            this.btnFocusIn.FlatAppearance.MouseDownBackColor = System.Drawing.Color.Transparent;
            this.btnFocusIn.FlatAppearance.MouseOverBackColor = System.Drawing.Color.Transparent;
            this.btnFocusIn.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.btnFocusIn.ForeColor = System.Drawing.Color.Transparent;
            this.btnFocusIn.Location = new System.Drawing.Point(317, 2);
            this.btnFocusIn.Margin = new System.Windows.Forms.Padding(0);
            this.btnFocusIn.Name = "btnFocusIn";
            this.btnFocusIn.Size = new System.Drawing.Size(54, 56);
            this.btnFocusIn.TabIndex = 7;
            this.btnFocusIn.UseVisualStyleBackColor = true;
            this.btnFocusIn.EnabledChanged += new System.EventHandler(this.btnFocusIn_EnabledChanged);
            this.btnFocusIn.Click += new System.EventHandler(this.btnFocusIn_Click);
            this.btnFocusIn.MouseEnter += new System.EventHandler(this.btnFocusIn_MouseEnter);
            this.btnFocusIn.MouseLeave += new System.EventHandler(this.btnFocusIn_MouseLeave);
            // 
            // btnLeftTop
            // 
            this.btnLeftTop.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("btnLeftTop.BackgroundImage")));
            this.btnLeftTop.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Zoom;
            this.btnLeftTop.FlatAppearance.BorderColor = System.Drawing.Color.Black;
            this.btnLeftTop.FlatAppearance.BorderSize = 0;
            this.btnLeftTop.FlatAppearance.MouseDownBackColor = System.Drawing.Color.Transparent;
            this.btnLeftTop.FlatAppearance.MouseOverBackColor = System.Drawing.Color.Transparent;
            this.btnLeftTop.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.btnLeftTop.Location = new System.Drawing.Point(7, 9);
            this.btnLeftTop.Margin = new System.Windows.Forms.Padding(0);
            this.btnLeftTop.Name = "btnLeftTop";
            this.btnLeftTop.Size = new System.Drawing.Size(38, 39);
            this.btnLeftTop.TabIndex = 18;
            this.btnLeftTop.UseVisualStyleBackColor = true;
            this.btnLeftTop.EnabledChanged += new System.EventHandler(this.btnLeftTop_EnabledChanged);
            this.btnLeftTop.Click += new System.EventHandler(this.btnLeftTop_Click);
            this.btnLeftTop.MouseEnter += new System.EventHandler(this.btnLeftTop_MouseEnter);
            this.btnLeftTop.MouseLeave += new System.EventHandler(this.btnLeftTop_MouseLeave);
            // 
            // btnTop
            // 
            this.btnTop.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("btnTop.BackgroundImage")));
            this.btnTop.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Zoom;
            this.btnTop.FlatAppearance.BorderColor = System.Drawing.Color.Black;
            this.btnTop.FlatAppearance.BorderSize = 0;
            this.btnTop.FlatAppearance.MouseDownBackColor = System.Drawing.Color.Transparent;
            this.btnTop.FlatAppearance.MouseOverBackColor = System.Drawing.Color.Transparent;
            this.btnTop.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.btnTop.Location = new System.Drawing.Point(44, 8);
            this.btnTop.Margin = new System.Windows.Forms.Padding(0);
            this.btnTop.Name = "btnTop";
            this.btnTop.Size = new System.Drawing.Size(28, 41);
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
            this.plStatus.Controls.Add(this.plCameraInfo);
            this.plStatus.Dock = System.Windows.Forms.DockStyle.Fill;
            this.plStatus.ForeColor = System.Drawing.Color.LightCoral;
            this.plStatus.Location = new System.Drawing.Point(0, 0);
            this.plStatus.Margin = new System.Windows.Forms.Padding(0);
            this.plStatus.Name = "plStatus";
            this.plStatus.Size = new System.Drawing.Size(533, 280);
            this.plStatus.TabIndex = 2;
            // 
            // plCameraInfo
            // 
            this.plCameraInfo.Controls.Add(this.gbVideoInfo);
            this.plCameraInfo.Controls.Add(this.lblCurrentCamera);
            this.plCameraInfo.Controls.Add(this.plDeviceBar);
            this.plCameraInfo.Controls.Add(this.btnApply);
            this.plCameraInfo.Controls.Add(this.btnGetInfo);
            this.plCameraInfo.Controls.Add(this.tcNVRInfo);
            this.plCameraInfo.Location = new System.Drawing.Point(40, 43);
            this.plCameraInfo.Name = "plCameraInfo";
            this.plCameraInfo.Size = new System.Drawing.Size(460, 200);
            this.plCameraInfo.TabIndex = 17;
            this.plCameraInfo.Tag = "0";
            // 
            // gbVideoInfo
            // 
            this.gbVideoInfo.Controls.Add(this.dgvCameraSetup);
            this.gbVideoInfo.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.gbVideoInfo.ForeColor = System.Drawing.Color.SteelBlue;
            this.gbVideoInfo.Location = new System.Drawing.Point(3, 49);
            this.gbVideoInfo.Name = "gbVideoInfo";
            this.gbVideoInfo.Size = new System.Drawing.Size(450, 146);
            this.gbVideoInfo.TabIndex = 7;
            this.gbVideoInfo.TabStop = false;
            // 
            // dgvCameraSetup
            // 
            this.dgvCameraSetup.BackgroundColor = System.Drawing.Color.FromArgb(((int)(((byte)(24)))), ((int)(((byte)(24)))), ((int)(((byte)(24)))));
            this.dgvCameraSetup.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this.dgvCameraSetup.CellBorderStyle = System.Windows.Forms.DataGridViewCellBorderStyle.Raised;
            this.dgvCameraSetup.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.dgvCameraSetup.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
            this.colResolution,
            this.colQuality,
            this.colFramerate,
            this.colMaxBR});
            this.dgvCameraSetup.Dock = System.Windows.Forms.DockStyle.Fill;
            this.dgvCameraSetup.GridColor = System.Drawing.Color.Gainsboro;
            this.dgvCameraSetup.Location = new System.Drawing.Point(3, 18);
            this.dgvCameraSetup.MultiSelect = false;
            this.dgvCameraSetup.Name = "dgvCameraSetup";
            this.dgvCameraSetup.RowHeadersWidth = 30;
            this.dgvCameraSetup.RowTemplate.Height = 24;
            this.dgvCameraSetup.Size = new System.Drawing.Size(444, 125);
            this.dgvCameraSetup.TabIndex = 4;
            // 
            // colResolution
            // 
            this.colResolution.FillWeight = 70F;
            this.colResolution.HeaderText = "Resolution";
            this.colResolution.Name = "colResolution";
            this.colResolution.ReadOnly = true;
            this.colResolution.Width = 120;
            // 
            // colQuality
            // 
            this.colQuality.FillWeight = 55F;
            this.colQuality.HeaderText = "Quality";
            this.colQuality.Name = "colQuality";
            this.colQuality.Width = 85;
            // 
            // colFramerate
            // 
            this.colFramerate.FillWeight = 55F;
            this.colFramerate.HeaderText = "Framerate";
            this.colFramerate.Name = "colFramerate";
            this.colFramerate.Width = 80;
            // 
            // colMaxBR
            // 
            this.colMaxBR.FillWeight = 90F;
            this.colMaxBR.HeaderText = "MaxBitrate";
            this.colMaxBR.Name = "colMaxBR";
            // 
            // lblCurrentCamera
            // 
            this.lblCurrentCamera.AutoSize = true;
            this.lblCurrentCamera.Font = new System.Drawing.Font("PMingLiU", 9F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(136)));
            this.lblCurrentCamera.ForeColor = System.Drawing.Color.Black;
            this.lblCurrentCamera.Location = new System.Drawing.Point(3, 6);
            this.lblCurrentCamera.Name = "lblCurrentCamera";
            this.lblCurrentCamera.Size = new System.Drawing.Size(102, 12);
            this.lblCurrentCamera.TabIndex = 17;
            this.lblCurrentCamera.Text = "Current Device : ";
            // 
            // plDeviceBar
            // 
            this.plDeviceBar.BackColor = System.Drawing.Color.Black;
            this.plDeviceBar.Controls.Add(this.lblCameraName);
            this.plDeviceBar.Controls.Add(this.txtDeviceName);
            this.plDeviceBar.ForeColor = System.Drawing.Color.Black;
            this.plDeviceBar.Location = new System.Drawing.Point(3, 23);
            this.plDeviceBar.Name = "plDeviceBar";
            this.plDeviceBar.Size = new System.Drawing.Size(287, 26);
            this.plDeviceBar.TabIndex = 12;
            // 
            // lblCameraName
            // 
            this.lblCameraName.AutoSize = true;
            this.lblCameraName.Font = new System.Drawing.Font("PMingLiU", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(136)));
            this.lblCameraName.ForeColor = System.Drawing.Color.White;
            this.lblCameraName.Location = new System.Drawing.Point(3, 6);
            this.lblCameraName.Name = "lblCameraName";
            this.lblCameraName.Size = new System.Drawing.Size(63, 11);
            this.lblCameraName.TabIndex = 10;
            this.lblCameraName.Text = "Device Name";
            // 
            // txtDeviceName
            // 
            this.txtDeviceName.BackColor = System.Drawing.Color.Black;
            this.txtDeviceName.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this.txtDeviceName.ForeColor = System.Drawing.Color.White;
            this.txtDeviceName.Location = new System.Drawing.Point(72, 5);
            this.txtDeviceName.Name = "txtDeviceName";
            this.txtDeviceName.Size = new System.Drawing.Size(196, 15);
            this.txtDeviceName.TabIndex = 11;
            // 
            // tcNVRInfo
            // 
            this.tcNVRInfo.Controls.Add(this.tpMain);
            this.tcNVRInfo.Controls.Add(this.tpSub);
            this.tcNVRInfo.Location = new System.Drawing.Point(3, 56);
            this.tcNVRInfo.Name = "tcNVRInfo";
            this.tcNVRInfo.SelectedIndex = 0;
            this.tcNVRInfo.Size = new System.Drawing.Size(441, 144);
            this.tcNVRInfo.TabIndex = 16;
            // 
            // tpMain
            // 
            this.tpMain.BackColor = System.Drawing.Color.Transparent;
            this.tpMain.Controls.Add(this.txtMainMBr);
            this.tpMain.Controls.Add(this.txtMainFR);
            this.tpMain.Controls.Add(this.cbMainRes);
            this.tpMain.Controls.Add(this.lblMainMBr);
            this.tpMain.Controls.Add(this.lblMainFR);
            this.tpMain.Controls.Add(this.lblMainRes);
            this.tpMain.ForeColor = System.Drawing.Color.Black;
            this.tpMain.Location = new System.Drawing.Point(4, 22);
            this.tpMain.Name = "tpMain";
            this.tpMain.Padding = new System.Windows.Forms.Padding(3);
            this.tpMain.Size = new System.Drawing.Size(433, 118);
            this.tpMain.TabIndex = 0;
            this.tpMain.Text = "Main Stream";
            // 
            // txtMainMBr
            // 
            this.txtMainMBr.Enabled = false;
            this.txtMainMBr.Location = new System.Drawing.Point(81, 73);
            this.txtMainMBr.Name = "txtMainMBr";
            this.txtMainMBr.Size = new System.Drawing.Size(111, 22);
            this.txtMainMBr.TabIndex = 5;
            // 
            // txtMainFR
            // 
            this.txtMainFR.Location = new System.Drawing.Point(81, 47);
            this.txtMainFR.Name = "txtMainFR";
            this.txtMainFR.Size = new System.Drawing.Size(82, 22);
            this.txtMainFR.TabIndex = 4;
            // 
            // cbMainRes
            // 
            this.cbMainRes.FormattingEnabled = true;
            this.cbMainRes.Location = new System.Drawing.Point(81, 22);
            this.cbMainRes.Name = "cbMainRes";
            this.cbMainRes.Size = new System.Drawing.Size(169, 20);
            this.cbMainRes.TabIndex = 3;
            // 
            // lblMainMBr
            // 
            this.lblMainMBr.AutoSize = true;
            this.lblMainMBr.ForeColor = System.Drawing.Color.SkyBlue;
            this.lblMainMBr.Location = new System.Drawing.Point(6, 76);
            this.lblMainMBr.Name = "lblMainMBr";
            this.lblMainMBr.Size = new System.Drawing.Size(69, 12);
            this.lblMainMBr.TabIndex = 2;
            this.lblMainMBr.Text = "Max Bitrate : ";
            // 
            // lblMainFR
            // 
            this.lblMainFR.AutoSize = true;
            this.lblMainFR.ForeColor = System.Drawing.Color.SkyBlue;
            this.lblMainFR.Location = new System.Drawing.Point(6, 50);
            this.lblMainFR.Name = "lblMainFR";
            this.lblMainFR.Size = new System.Drawing.Size(60, 12);
            this.lblMainFR.TabIndex = 1;
            this.lblMainFR.Text = "Framerate : ";
            // 
            // lblMainRes
            // 
            this.lblMainRes.AutoSize = true;
            this.lblMainRes.ForeColor = System.Drawing.Color.SkyBlue;
            this.lblMainRes.Location = new System.Drawing.Point(6, 25);
            this.lblMainRes.Name = "lblMainRes";
            this.lblMainRes.Size = new System.Drawing.Size(64, 12);
            this.lblMainRes.TabIndex = 0;
            this.lblMainRes.Text = "Resolution : ";
            // 
            // tpSub
            // 
            this.tpSub.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(24)))), ((int)(((byte)(24)))), ((int)(((byte)(24)))));
            this.tpSub.Controls.Add(this.dudQuality);
            this.tpSub.Controls.Add(this.lblSubQuality);
            this.tpSub.Controls.Add(this.txtSubMBr);
            this.tpSub.Controls.Add(this.txtSubFR);
            this.tpSub.Controls.Add(this.cbSubRes);
            this.tpSub.Controls.Add(this.lblSubMBr);
            this.tpSub.Controls.Add(this.lblSubFR);
            this.tpSub.Controls.Add(this.lblSubRes);
            this.tpSub.ForeColor = System.Drawing.Color.Black;
            this.tpSub.Location = new System.Drawing.Point(4, 22);
            this.tpSub.Name = "tpSub";
            this.tpSub.Padding = new System.Windows.Forms.Padding(3);
            this.tpSub.Size = new System.Drawing.Size(433, 118);
            this.tpSub.TabIndex = 1;
            this.tpSub.Text = "Sub Stream";
            // 
            // dudQuality
            // 
            this.dudQuality.Items.Add("1.0");
            this.dudQuality.Items.Add("2.0");
            this.dudQuality.Items.Add("3.0");
            this.dudQuality.Items.Add("4.0");
            this.dudQuality.Items.Add("5.0");
            this.dudQuality.Items.Add("6.0");
            this.dudQuality.Items.Add("7.0");
            this.dudQuality.Items.Add("8.0");
            this.dudQuality.Items.Add("9.0");
            this.dudQuality.Items.Add("10.0");
            this.dudQuality.Location = new System.Drawing.Point(81, 71);
            this.dudQuality.Name = "dudQuality";
            this.dudQuality.Size = new System.Drawing.Size(82, 22);
            this.dudQuality.TabIndex = 13;
            // 
            // lblSubQuality
            // 
            this.lblSubQuality.AutoSize = true;
            this.lblSubQuality.ForeColor = System.Drawing.Color.LightSkyBlue;
            this.lblSubQuality.Location = new System.Drawing.Point(6, 73);
            this.lblSubQuality.Name = "lblSubQuality";
            this.lblSubQuality.Size = new System.Drawing.Size(48, 12);
            this.lblSubQuality.TabIndex = 12;
            this.lblSubQuality.Text = "Quality : ";
            // 
            // txtSubMBr
            // 
            this.txtSubMBr.Location = new System.Drawing.Point(81, 95);
            this.txtSubMBr.Name = "txtSubMBr";
            this.txtSubMBr.Size = new System.Drawing.Size(111, 22);
            this.txtSubMBr.TabIndex = 11;
            // 
            // txtSubFR
            // 
            this.txtSubFR.Location = new System.Drawing.Point(81, 45);
            this.txtSubFR.Name = "txtSubFR";
            this.txtSubFR.Size = new System.Drawing.Size(82, 22);
            this.txtSubFR.TabIndex = 10;
            // 
            // cbSubRes
            // 
            this.cbSubRes.Enabled = false;
            this.cbSubRes.FormattingEnabled = true;
            this.cbSubRes.Location = new System.Drawing.Point(81, 22);
            this.cbSubRes.Name = "cbSubRes";
            this.cbSubRes.Size = new System.Drawing.Size(169, 20);
            this.cbSubRes.TabIndex = 9;
            // 
            // lblSubMBr
            // 
            this.lblSubMBr.AutoSize = true;
            this.lblSubMBr.ForeColor = System.Drawing.Color.LightSkyBlue;
            this.lblSubMBr.Location = new System.Drawing.Point(6, 98);
            this.lblSubMBr.Name = "lblSubMBr";
            this.lblSubMBr.Size = new System.Drawing.Size(69, 12);
            this.lblSubMBr.TabIndex = 8;
            this.lblSubMBr.Text = "Max Bitrate : ";
            // 
            // lblSubFR
            // 
            this.lblSubFR.AutoSize = true;
            this.lblSubFR.ForeColor = System.Drawing.Color.LightSkyBlue;
            this.lblSubFR.Location = new System.Drawing.Point(6, 50);
            this.lblSubFR.Name = "lblSubFR";
            this.lblSubFR.Size = new System.Drawing.Size(60, 12);
            this.lblSubFR.TabIndex = 7;
            this.lblSubFR.Text = "Framerate : ";
            // 
            // lblSubRes
            // 
            this.lblSubRes.AutoSize = true;
            this.lblSubRes.ForeColor = System.Drawing.Color.LightSkyBlue;
            this.lblSubRes.Location = new System.Drawing.Point(6, 25);
            this.lblSubRes.Name = "lblSubRes";
            this.lblSubRes.Size = new System.Drawing.Size(64, 12);
            this.lblSubRes.TabIndex = 6;
            this.lblSubRes.Text = "Resolution : ";
            // 
            // plControlContent
            // 
            this.plControlContent.BackColor = System.Drawing.Color.Transparent;
            this.plControlContent.Controls.Add(this.plStatusBar);
            this.plControlContent.Controls.Add(this.plDeviceSearch);
            this.plControlContent.Controls.Add(this.plCCBlank);
            this.plControlContent.Controls.Add(this.plSelectContent);
            this.plControlContent.Controls.Add(this.plUserTime);
            this.plControlContent.Controls.Add(this.btnScale);
            this.plControlContent.Dock = System.Windows.Forms.DockStyle.Fill;
            this.plControlContent.Location = new System.Drawing.Point(1066, 0);
            this.plControlContent.Margin = new System.Windows.Forms.Padding(0);
            this.plControlContent.Name = "plControlContent";
            this.plControlContent.Size = new System.Drawing.Size(534, 280);
            this.plControlContent.TabIndex = 3;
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
            this.plStatusBar.Location = new System.Drawing.Point(37, 230);
            this.plStatusBar.Margin = new System.Windows.Forms.Padding(0);
            this.plStatusBar.Name = "plStatusBar";
            this.plStatusBar.Size = new System.Drawing.Size(495, 32);
            this.plStatusBar.TabIndex = 16;
            this.plStatusBar.Visible = false;
            // 
            // lblTx
            // 
            this.lblTx.AutoSize = true;
            this.lblTx.Location = new System.Drawing.Point(424, 11);
            this.lblTx.Name = "lblTx";
            this.lblTx.Size = new System.Drawing.Size(14, 12);
            this.lblTx.TabIndex = 21;
            this.lblTx.Text = "%";
            // 
            // lblRx
            // 
            this.lblRx.AutoSize = true;
            this.lblRx.Location = new System.Drawing.Point(316, 11);
            this.lblRx.Name = "lblRx";
            this.lblRx.Size = new System.Drawing.Size(14, 12);
            this.lblRx.TabIndex = 20;
            this.lblRx.Text = "%";
            // 
            // pbTX
            // 
            this.pbTX.Image = global::BriteTro.MainControlPanel.Properties.Resources.transmit_green;
            this.pbTX.Location = new System.Drawing.Point(393, 5);
            this.pbTX.Margin = new System.Windows.Forms.Padding(0);
            this.pbTX.Name = "pbTX";
            this.pbTX.Size = new System.Drawing.Size(28, 22);
            this.pbTX.TabIndex = 19;
            this.pbTX.TabStop = false;
            // 
            // pbRX
            // 
            this.pbRX.Image = global::BriteTro.MainControlPanel.Properties.Resources.received_green;
            this.pbRX.Location = new System.Drawing.Point(285, 5);
            this.pbRX.Margin = new System.Windows.Forms.Padding(0);
            this.pbRX.Name = "pbRX";
            this.pbRX.Size = new System.Drawing.Size(28, 22);
            this.pbRX.TabIndex = 18;
            this.pbRX.TabStop = false;
            // 
            // lblRAMP
            // 
            this.lblRAMP.AutoSize = true;
            this.lblRAMP.Location = new System.Drawing.Point(133, 11);
            this.lblRAMP.Name = "lblRAMP";
            this.lblRAMP.Size = new System.Drawing.Size(21, 12);
            this.lblRAMP.TabIndex = 3;
            this.lblRAMP.Text = "(V)";
            // 
            // pbCPU
            // 
            this.pbCPU.Image = global::BriteTro.MainControlPanel.Properties.Resources.cpu_green;
            this.pbCPU.Location = new System.Drawing.Point(7, 5);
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
            this.pbRAM.Location = new System.Drawing.Point(102, 5);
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
            this.lblCPUUsage.Location = new System.Drawing.Point(38, 11);
            this.lblCPUUsage.Name = "lblCPUUsage";
            this.lblCPUUsage.Size = new System.Drawing.Size(14, 12);
            this.lblCPUUsage.TabIndex = 2;
            this.lblCPUUsage.Text = "%";
            // 
            // plDeviceSearch
            // 
            this.plDeviceSearch.BackColor = System.Drawing.Color.Black;
            this.plDeviceSearch.Controls.Add(this.btnSearchDevice);
            this.plDeviceSearch.Controls.Add(this.lblDeviceSearchName);
            this.plDeviceSearch.Controls.Add(this.txtSearchDevice);
            this.plDeviceSearch.ForeColor = System.Drawing.Color.Black;
            this.plDeviceSearch.Location = new System.Drawing.Point(119, 39);
            this.plDeviceSearch.Name = "plDeviceSearch";
            this.plDeviceSearch.Size = new System.Drawing.Size(377, 28);
            this.plDeviceSearch.TabIndex = 13;
            this.plDeviceSearch.Visible = false;
            // 
            // lblDeviceSearchName
            // 
            this.lblDeviceSearchName.AutoSize = true;
            this.lblDeviceSearchName.Font = new System.Drawing.Font("PMingLiU", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(136)));
            this.lblDeviceSearchName.ForeColor = System.Drawing.Color.White;
            this.lblDeviceSearchName.Location = new System.Drawing.Point(3, 9);
            this.lblDeviceSearchName.Name = "lblDeviceSearchName";
            this.lblDeviceSearchName.Size = new System.Drawing.Size(63, 11);
            this.lblDeviceSearchName.TabIndex = 10;
            this.lblDeviceSearchName.Text = "Device Name";
            // 
            // txtSearchDevice
            // 
            this.txtSearchDevice.BackColor = System.Drawing.Color.Black;
            this.txtSearchDevice.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this.txtSearchDevice.ForeColor = System.Drawing.Color.White;
            this.txtSearchDevice.Location = new System.Drawing.Point(72, 8);
            this.txtSearchDevice.Name = "txtSearchDevice";
            this.txtSearchDevice.Size = new System.Drawing.Size(260, 15);
            this.txtSearchDevice.TabIndex = 11;
            // 
            // plCCBlank
            // 
            this.plCCBlank.BackColor = System.Drawing.Color.Transparent;
            this.plCCBlank.Dock = System.Windows.Forms.DockStyle.Top;
            this.plCCBlank.ForeColor = System.Drawing.Color.Transparent;
            this.plCCBlank.Location = new System.Drawing.Point(0, 0);
            this.plCCBlank.Margin = new System.Windows.Forms.Padding(0);
            this.plCCBlank.Name = "plCCBlank";
            this.plCCBlank.Size = new System.Drawing.Size(534, 30);
            this.plCCBlank.TabIndex = 11;
            // 
            // plSelectContent
            // 
            this.plSelectContent.Controls.Add(this.btn16Layout);
            this.plSelectContent.Controls.Add(this.btn9Layout);
            this.plSelectContent.Controls.Add(this.btn4Layout);
            this.plSelectContent.Controls.Add(this.btn1Layout);
            this.plSelectContent.Location = new System.Drawing.Point(26, 93);
            this.plSelectContent.Name = "plSelectContent";
            this.plSelectContent.Size = new System.Drawing.Size(405, 108);
            this.plSelectContent.TabIndex = 10;
            // 
            // plUserTime
            // 
            this.plUserTime.BackColor = System.Drawing.Color.Transparent;
            this.plUserTime.Controls.Add(this.pbLight);
            this.plUserTime.Controls.Add(this.lblSplit);
            this.plUserTime.Controls.Add(this.btnDirect);
            this.plUserTime.Controls.Add(this.lblCurrentSystemTime);
            this.plUserTime.Controls.Add(this.lblHello);
            this.plUserTime.ForeColor = System.Drawing.Color.Transparent;
            this.plUserTime.Location = new System.Drawing.Point(0, 30);
            this.plUserTime.Margin = new System.Windows.Forms.Padding(0);
            this.plUserTime.Name = "plUserTime";
            this.plUserTime.Size = new System.Drawing.Size(534, 40);
            this.plUserTime.TabIndex = 9;
            // 
            // pbLight
            // 
            this.pbLight.BackgroundImage = global::BriteTro.MainControlPanel.Properties.Resources.graylight;
            this.pbLight.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Zoom;
            this.pbLight.Location = new System.Drawing.Point(8, 6);
            this.pbLight.Margin = new System.Windows.Forms.Padding(0);
            this.pbLight.Name = "pbLight";
            this.pbLight.Size = new System.Drawing.Size(28, 29);
            this.pbLight.SizeMode = System.Windows.Forms.PictureBoxSizeMode.Zoom;
            this.pbLight.TabIndex = 14;
            this.pbLight.TabStop = false;
            this.pbLight.Tag = "red";
            // 
            // lblSplit
            // 
            this.lblSplit.AutoSize = true;
            this.lblSplit.ForeColor = System.Drawing.Color.SkyBlue;
            this.lblSplit.Location = new System.Drawing.Point(385, 12);
            this.lblSplit.Name = "lblSplit";
            this.lblSplit.Size = new System.Drawing.Size(7, 12);
            this.lblSplit.TabIndex = 5;
            this.lblSplit.Text = "|";
            // 
            // lblCurrentSystemTime
            // 
            this.lblCurrentSystemTime.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.lblCurrentSystemTime.AutoSize = true;
            this.lblCurrentSystemTime.ForeColor = System.Drawing.Color.SkyBlue;
            this.lblCurrentSystemTime.Location = new System.Drawing.Point(420, 12);
            this.lblCurrentSystemTime.Name = "lblCurrentSystemTime";
            this.lblCurrentSystemTime.Size = new System.Drawing.Size(104, 12);
            this.lblCurrentSystemTime.TabIndex = 4;
            this.lblCurrentSystemTime.Text = "2012/01/01 00:00:00";
            // 
            // lblHello
            // 
            this.lblHello.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.lblHello.AutoSize = true;
            this.lblHello.Font = new System.Drawing.Font("PMingLiU", 11.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(136)));
            this.lblHello.ForeColor = System.Drawing.Color.SkyBlue;
            this.lblHello.Location = new System.Drawing.Point(270, 10);
            this.lblHello.Name = "lblHello";
            this.lblHello.RightToLeft = System.Windows.Forms.RightToLeft.Yes;
            this.lblHello.Size = new System.Drawing.Size(38, 15);
            this.lblHello.TabIndex = 3;
            this.lblHello.Text = "Hello";
            this.lblHello.TextAlign = System.Drawing.ContentAlignment.TopRight;
            // 
            // plRightTop
            // 
            this.plRightTop.BackColor = System.Drawing.Color.Transparent;
            this.plRightTop.Controls.Add(this.tlpLivePanel);
            this.plRightTop.Dock = System.Windows.Forms.DockStyle.Fill;
            this.plRightTop.Location = new System.Drawing.Point(0, 0);
            this.plRightTop.Margin = new System.Windows.Forms.Padding(0);
            this.plRightTop.Name = "plRightTop";
            this.plRightTop.Size = new System.Drawing.Size(1600, 800);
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
            this.tlpLivePanel.Size = new System.Drawing.Size(1600, 800);
            this.tlpLivePanel.TabIndex = 2;
            this.tlpLivePanel.DragEnter += new System.Windows.Forms.DragEventHandler(this.tlpLivePanel_DragEnter);
            // 
            // tCheck
            // 
            this.tCheck.Interval = 10000;
            this.tCheck.Tick += new System.EventHandler(this.tCheck_Tick);
            // 
            // ListMainControlPanel
            // 
            this.AllowDrop = true;
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
            this.AutoValidate = System.Windows.Forms.AutoValidate.EnableAllowFocusChange;
            this.BackColor = System.Drawing.Color.Black;
            this.ClientSize = new System.Drawing.Size(1920, 1080);
            this.Controls.Add(this.plBackGroud);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.Name = "ListMainControlPanel";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "MELBETRA HyDRA Manager Monitor System";
            this.WindowState = System.Windows.Forms.FormWindowState.Maximized;
            this.FormClosed += new System.Windows.Forms.FormClosedEventHandler(this.MainControlPanel_FormClosed);
            this.Load += new System.EventHandler(this.MainControlPanel_Load);
            this.DragEnter += new System.Windows.Forms.DragEventHandler(this.ListMainControlPanel_DragEnter);
            this.plBackGroud.ResumeLayout(false);
            this.tlpMain.ResumeLayout(false);
            this.plEventList.ResumeLayout(false);
            this.plDeviceConArea.ResumeLayout(false);
            this.plTitle.ResumeLayout(false);
            this.plTitle.PerformLayout();
            this.plRight.ResumeLayout(false);
            this.tlpRight.ResumeLayout(false);
            this.pRightBottom.ResumeLayout(false);
            this.tlpStatus.ResumeLayout(false);
            this.plControlPanel.ResumeLayout(false);
            this.plToolArea.ResumeLayout(false);
            this.plPTZControl.ResumeLayout(false);
            this.plStatus.ResumeLayout(false);
            this.plCameraInfo.ResumeLayout(false);
            this.plCameraInfo.PerformLayout();
            this.gbVideoInfo.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.dgvCameraSetup)).EndInit();
            this.plDeviceBar.ResumeLayout(false);
            this.plDeviceBar.PerformLayout();
            this.tcNVRInfo.ResumeLayout(false);
            this.tpMain.ResumeLayout(false);
            this.tpMain.PerformLayout();
            this.tpSub.ResumeLayout(false);
            this.tpSub.PerformLayout();
            this.plControlContent.ResumeLayout(false);
            this.plStatusBar.ResumeLayout(false);
            this.plStatusBar.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pbTX)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.pbRX)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.pbCPU)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.pbRAM)).EndInit();
            this.plDeviceSearch.ResumeLayout(false);
            this.plDeviceSearch.PerformLayout();
            this.plSelectContent.ResumeLayout(false);
            this.plUserTime.ResumeLayout(false);
            this.plUserTime.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pbLight)).EndInit();
            this.plRightTop.ResumeLayout(false);
            this.plRightTop.PerformLayout();
            this.ResumeLayout(false);
        }
    }
}
