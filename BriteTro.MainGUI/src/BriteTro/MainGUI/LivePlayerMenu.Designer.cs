// The designer half of LivePlayerMenu: creates the controls that LivePlayerMenu.cs declares and wires the handlers
// of the fragments. InitAppSetting wires the event and playback player items itself.
using System.Drawing;
using System.Windows.Forms;
using XPTable.Models;

namespace BriteTro.MainGUI
{
    public partial class LivePlayerMenu
    {
        private System.ComponentModel.IContainer components = null;

        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.timerCheckMenu = new System.Windows.Forms.Timer(this.components) { Interval = 3000 };
            this.timerOverwrite = new System.Windows.Forms.Timer(this.components);
            this.timerCheckCamera = new System.Windows.Forms.Timer(this.components);
            this.timerProgress = new System.Windows.Forms.Timer(this.components) { Interval = 500 };
            this.timerShutdown = new System.Windows.Forms.Timer(this.components) { Interval = 1000 };
            this.backgroundWorker1 = new System.ComponentModel.BackgroundWorker();
            this.backgroundWorker2 = new System.ComponentModel.BackgroundWorker();
            this.backgroundWorker3 = new System.ComponentModel.BackgroundWorker();
            this.bwBeep = new System.ComponentModel.BackgroundWorker { WorkerSupportsCancellation = true };
            this.ilIcon = new ImageList(this.components);
            this.elHyDRA = new System.Diagnostics.EventLog { Log = "HyDRALog" };
            this.tbMode4RecSpace = new TableModel();

            // Menu
            this.msTool = new MenuStrip { Dock = DockStyle.Top };
            this.liveToolStripMenuItem = new ToolStripMenuItem("Live");
            this.playToolStripMenuItem = new ToolStripMenuItem("Play");
            this.toolStripMenuItem_setting1 = new ToolStripMenuItem("Live 1");
            this.toolStripMenuItem_setting2 = new ToolStripMenuItem("Live 2");
            this.toolStripMenuItem_setting3 = new ToolStripMenuItem("Live 3");
            this.toolStripMenuItem_setting4 = new ToolStripMenuItem("Live 4");
            this.allChannelsToolStripMenuItem = new ToolStripMenuItem("All Channels");
            this.stopLiveToolStripMenuItem = new ToolStripMenuItem("Stop");
            this.displayOnToolStripMenuItem = new ToolStripMenuItem("Display On");
            this.displayOffToolStripMenuItem = new ToolStripMenuItem("Display Off");
            this.tsmiPlayback = new ToolStripMenuItem("Playback");
            this.tsmiPlaybackStart = new ToolStripMenuItem("Play");
            this.tsmiPlaybackS1 = new ToolStripMenuItem("Playback 1") { Tag = 1 };
            this.tsmiPlaybackS2 = new ToolStripMenuItem("Playback 2") { Tag = 2 };
            this.tsmiPlaybackS3 = new ToolStripMenuItem("Playback 3") { Tag = 3 };
            this.tsmiPlaybackS4 = new ToolStripMenuItem("Playback 4") { Tag = 4 };
            this.tsmiPlaybackStop = new ToolStripMenuItem("Stop");
            this.eventToolStripMenuItem = new ToolStripMenuItem("Event");
            this.startMonitorToolStripMenuItem = new ToolStripMenuItem("Start Monitor");
            this.EventSet1ToolStripMenuItem = new ToolStripMenuItem("Event 1");
            this.EventSet2ToolStripMenuItem = new ToolStripMenuItem("Event 2");
            this.EventSet3ToolStripMenuItem = new ToolStripMenuItem("Event 3");
            this.EventSet4ToolStripMenuItem = new ToolStripMenuItem("Event 4");
            this.stopMonitorToolStripMenuItem = new ToolStripMenuItem("Stop Monitor");
            this.recordeToolStripMenuItem = new ToolStripMenuItem("Record");
            this.timerRecorderToolStripMenuItem = new ToolStripMenuItem("Timer Recorder");
            this.startTimerToolStripMenuItem = new ToolStripMenuItem("Start");
            this.stopTimerToolStripMenuItem = new ToolStripMenuItem("Stop");
            this.manualRecorderToolStripMenuItem = new ToolStripMenuItem("Manual Recorder");
            this.startManualToolStripMenuItem = new ToolStripMenuItem("Start");
            this.stopManualToolStripMenuItem = new ToolStripMenuItem("Stop");
            this.eventRecorderToolStripMenuItem = new ToolStripMenuItem("Event Recorder");
            this.startEventToolStripMenuItem = new ToolStripMenuItem("Start");
            this.stopEventToolStripMenuItem = new ToolStripMenuItem("Stop");
            this.CheckRecStripMenuItem = new ToolStripMenuItem("Check Record");
            this.cMSToolStripMenuItem = new ToolStripMenuItem("CMS");
            this.toolStripMenuItem3 = new ToolStripMenuItem("Wizard");
            this.setupToolStripMenuItem = new ToolStripMenuItem("Setup Wizard");
            this.playbackToolStripMenuItem = new ToolStripMenuItem("Quick Search");
            this.toolStripMenuItem4 = new ToolStripMenuItem("Setup");
            this.autosetupToolStripMenuItem = new ToolStripMenuItem("Auto Setup");
            this.autoScanToolStripMenuItem = new ToolStripMenuItem("Auto Scan");
            this.defaultToolStripMenuItem = new ToolStripMenuItem("Reset to Default");
            this.configSetupToolStripMenuItem = new ToolStripMenuItem("Config Setup");
            this.toolStripMenuItem1 = new ToolStripMenuItem("Access");
            this.AStoolStripMenuItem = new ToolStripMenuItem("Attendance System");
            this.ACtoolStripMenuItem = new ToolStripMenuItem("Access Control");
            this.toolStripMenuItem5 = new ToolStripMenuItem("System");
            this.tsmiSystemSetup = new ToolStripMenuItem("System Configuration");
            this.tsmiSystemLog = new ToolStripMenuItem("System Log");
            this.aboutToolStripMenuItem = new ToolStripMenuItem("About");
            this.closeToolStripMenuItem = new ToolStripMenuItem("Close");
            this.shutDownToolStripMenuItem = new ToolStripMenuItem("Shutdown");
            this.playToolStripMenuItem.DropDownItems.AddRange(new ToolStripItem[] { toolStripMenuItem_setting1, toolStripMenuItem_setting2, toolStripMenuItem_setting3, toolStripMenuItem_setting4, allChannelsToolStripMenuItem });
            this.liveToolStripMenuItem.DropDownItems.AddRange(new ToolStripItem[] { playToolStripMenuItem, stopLiveToolStripMenuItem, displayOnToolStripMenuItem, displayOffToolStripMenuItem });
            this.tsmiPlaybackStart.DropDownItems.AddRange(new ToolStripItem[] { tsmiPlaybackS1, tsmiPlaybackS2, tsmiPlaybackS3, tsmiPlaybackS4 });
            this.tsmiPlayback.DropDownItems.AddRange(new ToolStripItem[] { tsmiPlaybackStart, tsmiPlaybackStop });
            this.startMonitorToolStripMenuItem.DropDownItems.AddRange(new ToolStripItem[] { EventSet1ToolStripMenuItem, EventSet2ToolStripMenuItem, EventSet3ToolStripMenuItem, EventSet4ToolStripMenuItem });
            this.eventToolStripMenuItem.DropDownItems.AddRange(new ToolStripItem[] { startMonitorToolStripMenuItem, stopMonitorToolStripMenuItem });
            this.timerRecorderToolStripMenuItem.DropDownItems.AddRange(new ToolStripItem[] { startTimerToolStripMenuItem, stopTimerToolStripMenuItem });
            this.manualRecorderToolStripMenuItem.DropDownItems.AddRange(new ToolStripItem[] { startManualToolStripMenuItem, stopManualToolStripMenuItem });
            this.eventRecorderToolStripMenuItem.DropDownItems.AddRange(new ToolStripItem[] { startEventToolStripMenuItem, stopEventToolStripMenuItem });
            this.recordeToolStripMenuItem.DropDownItems.AddRange(new ToolStripItem[] { timerRecorderToolStripMenuItem, manualRecorderToolStripMenuItem, eventRecorderToolStripMenuItem, CheckRecStripMenuItem });
            this.toolStripMenuItem3.DropDownItems.AddRange(new ToolStripItem[] { setupToolStripMenuItem, playbackToolStripMenuItem });
            this.toolStripMenuItem4.DropDownItems.AddRange(new ToolStripItem[] { autosetupToolStripMenuItem, autoScanToolStripMenuItem, defaultToolStripMenuItem, configSetupToolStripMenuItem });
            this.toolStripMenuItem1.DropDownItems.AddRange(new ToolStripItem[] { AStoolStripMenuItem, ACtoolStripMenuItem });
            this.toolStripMenuItem5.DropDownItems.AddRange(new ToolStripItem[] { tsmiSystemSetup, tsmiSystemLog, aboutToolStripMenuItem, closeToolStripMenuItem, shutDownToolStripMenuItem });
            this.msTool.Items.AddRange(new ToolStripItem[] { liveToolStripMenuItem, tsmiPlayback, eventToolStripMenuItem, recordeToolStripMenuItem, cMSToolStripMenuItem, toolStripMenuItem3, toolStripMenuItem4, toolStripMenuItem1, toolStripMenuItem5 });
            this.toolStripMenuItem_setting1.Click += new System.EventHandler(this.toolStripMenuItem_ch96_Click);
            this.toolStripMenuItem_setting2.Click += new System.EventHandler(this.toolStripMenuItem_ch54_Click);
            this.toolStripMenuItem_setting3.Click += new System.EventHandler(this.toolStripMenuItem_ch24_Click);
            this.toolStripMenuItem_setting4.Click += new System.EventHandler(this.toolStripMenuItem_ch6_Click);
            this.allChannelsToolStripMenuItem.Click += new System.EventHandler(this.allChannelsToolStripMenuItem_Click);
            this.stopLiveToolStripMenuItem.Click += new System.EventHandler(this.stopLiveToolStripMenuItem_Click);
            this.displayOnToolStripMenuItem.Click += new System.EventHandler(this.displayOnToolStripMenuItem_Click);
            this.displayOffToolStripMenuItem.Click += new System.EventHandler(this.displayOffToolStripMenuItem_Click);
            this.tsmiPlaybackStop.Click += new System.EventHandler(this.tsmiPlaybackStop_Click);
            this.stopMonitorToolStripMenuItem.Click += new System.EventHandler(this.stopMonitorToolStripMenuItem_Click);
            this.startTimerToolStripMenuItem.Click += new System.EventHandler(this.startTimerToolStripMenuItem_Click);
            this.stopTimerToolStripMenuItem.Click += new System.EventHandler(this.stopTimerToolStripMenuItem_Click);
            this.startManualToolStripMenuItem.Click += new System.EventHandler(this.startManualToolStripMenuItem_Click);
            this.stopManualToolStripMenuItem.Click += new System.EventHandler(this.stopManualToolStripMenuItem_Click);
            this.startEventToolStripMenuItem.Click += new System.EventHandler(this.startEventToolStripMenuItem_Click);
            this.stopEventToolStripMenuItem.Click += new System.EventHandler(this.stopEventToolStripMenuItem_Click);
            this.cMSToolStripMenuItem.Click += new System.EventHandler(this.cMSToolStripMenuItem_Click);
            this.setupToolStripMenuItem.Click += new System.EventHandler(this.setupToolStripMenuItem_Click);
            this.playbackToolStripMenuItem.Click += new System.EventHandler(this.playbackToolStripMenuItem_Click);
            this.AStoolStripMenuItem.Click += new System.EventHandler(this.AStoolStripMenuItem_Click);
            this.ACtoolStripMenuItem.Click += new System.EventHandler(this.ACtoolStripMenuItem_Click);
            this.tsmiSystemSetup.Click += new System.EventHandler(this.tsmiSystemSetup_Click);
            this.tsmiSystemLog.Click += new System.EventHandler(this.tsmiSystemLog_Click);
            this.closeToolStripMenuItem.Click += new System.EventHandler(this.closeToolStripMenuItem_Click);
            this.shutDownToolStripMenuItem.Click += new System.EventHandler(this.shutDownToolStripMenuItem_Click);
            this.msTool.MouseDown += new MouseEventHandler(this.menuStrip1_MouseDown);

            // Status views
            this.gbCameraStatus = new GroupBox { Text = "IP Camera Status", Dock = DockStyle.Fill };
            this.lvIpCameras = new ListView { View = View.Details, FullRowSelect = true, GridLines = true, Dock = DockStyle.Fill };
            this.colCameraName = new ColumnHeader { Text = "Camera", Width = 130 };
            this.colIp = new ColumnHeader { Text = "IP Address", Width = 100 };
            this.colConnectionStatus = new ColumnHeader { Text = "Connection", Width = 80 };
            this.colhRecStatus = new ColumnHeader { Text = "Record", Width = 80 };
            this.colhEventRecstatus = new ColumnHeader { Text = "Event Record", Width = 90 };
            this.lvIpCameras.Columns.AddRange(new ColumnHeader[] { colCameraName, colIp, colConnectionStatus, colhRecStatus, colhEventRecstatus });
            this.gbCameraStatus.Controls.Add(this.lvIpCameras);
            this.groupBox2 = new GroupBox { Text = "Record Space", Dock = DockStyle.Fill };
            this.tbRecSpace = new Table { Dock = DockStyle.Fill };
            this.groupBox2.Controls.Add(this.tbRecSpace);
            this.groupBox1 = StatusBox("Live Status", out this.lvLiveStatus, out this.columnHeader4, out this.columnHeader5, out this.columnHeader8, "Live Player", "Live 1", "Live 2", "Live 3", "Live 4");
            this.groupBox3 = StatusBox("Event Monitor Status", out this.lvEventStatus, out this.columnHeader6, out this.columnHeader7, out this.columnHeader9, "Event Monitor", "Event 1", "Event 2", "Event 3", "Event 4");
            this.groupBox4 = StatusBox("Recorder Status", out this.lvRecorderStatus, out this.columnHeader10, out this.columnHeader11, out this.columnHeader12, "Recorder", "Timer Recorder", "Manual Recorder", "Event Recorder");
            this.groupBox6 = StatusBox("Tool Status", out this.lvOtherStatus, out this.columnHeader16, out this.columnHeader17, out this.columnHeader18, "Tool", "CMS", "Setup Wizard", "Quick Search");
            this.gbAVX960Status = StatusBox("AVX960 Status", out this.lvAVX960Status, out this.columnHeader1, out this.columnHeader2, out this.columnHeader3, "RFID NAME");
            this.tableLayoutPanel1 = new TableLayoutPanel { Dock = DockStyle.Fill, ColumnCount = 2, RowCount = 3 };
            this.tableLayoutPanel1.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 55F));
            this.tableLayoutPanel1.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 45F));
            this.tableLayoutPanel1.RowStyles.Add(new RowStyle(SizeType.Percent, 40F));
            this.tableLayoutPanel1.RowStyles.Add(new RowStyle(SizeType.Percent, 30F));
            this.tableLayoutPanel1.RowStyles.Add(new RowStyle(SizeType.Percent, 30F));
            this.tableLayoutPanel1.Controls.Add(this.gbCameraStatus, 0, 0);
            this.tableLayoutPanel1.Controls.Add(this.groupBox2, 1, 0);
            this.tableLayoutPanel1.Controls.Add(this.groupBox1, 0, 1);
            this.tableLayoutPanel1.Controls.Add(this.groupBox3, 1, 1);
            this.tableLayoutPanel1.Controls.Add(this.groupBox4, 0, 2);
            this.tableLayoutPanel1.Controls.Add(this.groupBox6, 1, 2);

            // Bottom bar: clock, player buttons, alert mode, snapshot count, backup, upgrade, card readers
            this.panel1 = new Panel { Dock = DockStyle.Bottom, Height = 130 };
            this.panel5 = new Panel { Location = new Point(5, 5), Size = new Size(170, 30) };
            this.lblCurrentTime = new Label { Dock = DockStyle.Fill, TextAlign = ContentAlignment.MiddleLeft };
            this.panel5.Controls.Add(this.lblCurrentTime);
            this.panel2 = new Panel { Location = new Point(5, 40), Size = new Size(170, 30) };
            this.btnLivePlayer = new Button { Dock = DockStyle.Fill, Text = "Live Player", Visible = false };
            this.panel2.Controls.Add(this.btnLivePlayer);
            this.panel3 = new Panel { Location = new Point(5, 75), Size = new Size(170, 30) };
            this.btnPlaybackPlayer = new Button { Dock = DockStyle.Fill, Text = "Playback Player", Visible = false };
            this.panel3.Controls.Add(this.btnPlaybackPlayer);
            this.groupBox7 = new GroupBox { Text = "Alert", Location = new Point(180, 5), Size = new Size(100, 100) };
            this.rbBeep = new RadioButton { Text = "Beep", Location = new Point(10, 20), AutoSize = true };
            this.rbSound = new RadioButton { Text = "Sound", Location = new Point(10, 45), AutoSize = true };
            this.rbOff = new RadioButton { Text = "Off", Location = new Point(10, 70), AutoSize = true };
            this.groupBox7.Controls.AddRange(new Control[] { this.rbBeep, this.rbSound, this.rbOff });
            this.rbBeep.CheckedChanged += new System.EventHandler(this.rbSonud_CheckedChanged);
            this.rbSound.CheckedChanged += new System.EventHandler(this.rbSonud_CheckedChanged);
            this.rbOff.CheckedChanged += new System.EventHandler(this.rbSonud_CheckedChanged);
            this.panel4 = new Panel { Location = new Point(285, 5), Size = new Size(190, 100) };
            this.lblSnapShot = new Label { Location = new Point(5, 5), Size = new Size(180, 20) };
            this.lblSnapshotAlert = new Label { Location = new Point(5, 30), Size = new Size(180, 20), ForeColor = Color.Red, Text = "Snapshots over the alert count!", Visible = false };
            this.btnClearSnapshot = new Panel { Location = new Point(5, 55), Size = new Size(120, 30) };
            this.btnClearSnap = new Button { Dock = DockStyle.Fill, Text = "Clear Snapshots", Visible = false };
            this.btnClearSnap.Click += new System.EventHandler(this.btnClearSnap_Click);
            this.btnClearSnapshot.Controls.Add(this.btnClearSnap);
            this.panel4.Controls.AddRange(new Control[] { this.lblSnapShot, this.lblSnapshotAlert, this.btnClearSnapshot });
            this.groupBox8 = new GroupBox { Text = "Video Backup", Location = new Point(480, 5), Size = new Size(170, 100) };
            this.dateTimePicker1 = new DateTimePicker { Location = new Point(10, 20), Width = 150 };
            this.dateTimePicker2 = new DateTimePicker { Location = new Point(10, 45), Width = 150 };
            this.btnVideoBackup = new Button { Text = "Backup", Location = new Point(10, 70), Width = 150 };
            this.btnVideoBackup.Click += new System.EventHandler(this.btnVideoBackup_Click);
            this.groupBox8.Controls.AddRange(new Control[] { this.dateTimePicker1, this.dateTimePicker2, this.btnVideoBackup });
            this.gbUpgrade = new GroupBox { Text = "Upgrade", Location = new Point(655, 5), Size = new Size(100, 100) };
            this.btnUpgrade = new Button { Text = "Upgrade", Location = new Point(10, 40), Width = 80 };
            this.btnUpgrade.Click += new System.EventHandler(this.btnUpgrade_Click);
            this.gbUpgrade.Controls.Add(this.btnUpgrade);
            this.gbAVX960Status.Dock = DockStyle.None;
            this.gbAVX960Status.Location = new Point(760, 5);
            this.gbAVX960Status.Size = new Size(230, 100);
            this.panel1.Controls.AddRange(new Control[] { this.panel5, this.panel2, this.panel3, this.groupBox7, this.panel4, this.groupBox8, this.gbUpgrade, this.gbAVX960Status });
            this.btnAlertMsg = new Button { Dock = DockStyle.Top, Height = 30, ForeColor = Color.Red, Visible = false, Enabled = false };

            // Form
            this.bwBeep.DoWork += new System.ComponentModel.DoWorkEventHandler(this.bwBeep_DoWork);
            this.timerCheckMenu.Tick += new System.EventHandler(this.timerCheckMenu_Tick);
            this.ClientSize = new Size(1000, 720);
            this.Controls.Add(this.tableLayoutPanel1);
            this.Controls.Add(this.btnAlertMsg);
            this.Controls.Add(this.panel1);
            this.Controls.Add(this.msTool);
            this.MainMenuStrip = this.msTool;
            this.FormBorderStyle = FormBorderStyle.None;
            this.StartPosition = FormStartPosition.CenterScreen;
            this.Text = "BriteTro";
            this.Load += new System.EventHandler(this.LivePlayerMenu_Load);
            this.FormClosing += new FormClosingEventHandler(this.LivePlayerMenu_FormClosing);
            this.FormClosed += new FormClosedEventHandler(this.LivePlayerMenu_FormClosed);
        }

        /// <summary>
        /// A group box holding a status list: a name, a status and a time column, and one row per name (Tag 0, 1, ...).
        /// </summary>
        private static GroupBox StatusBox(string strTitle, out ListView lv, out ColumnHeader chName, out ColumnHeader chStatus, out ColumnHeader chTime, string strColumn, params string[] arrRows)
        {
            GroupBox gb = new GroupBox { Text = strTitle, Dock = DockStyle.Fill };
            lv = new ListView { View = View.Details, FullRowSelect = true, GridLines = true, Dock = DockStyle.Fill };
            chName = new ColumnHeader { Text = strColumn, Width = 140 };
            chStatus = new ColumnHeader { Text = "Status", Width = 90 };
            chTime = new ColumnHeader { Text = "Time", Width = 130 };
            lv.Columns.AddRange(new ColumnHeader[] { chName, chStatus, chTime });
            for (int i = 0; i < arrRows.Length; i++)
                lv.Items.Add(new ListViewItem(new string[] { arrRows[i], "Stopped", "" }) { Tag = i });
            gb.Controls.Add(lv);
            return gb;
        }
    }
}
