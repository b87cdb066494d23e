/*
 * Lets the user choose which enabled IP cameras an NVR monitors, set each camera's motion, alarm
 * and duration triggers, and pick a screen to show them on. SetupGUI fills a five-column camera
 * list from the database. It also keeps two lists aligned with the list rows, holding each
 * camera's login and CGI address prefix. Apply writes the trigger settings to the database and
 * sends them to each checked camera through a hidden media control. Start does the same, then
 * rewrites the NVR's camera mapping and screen settings and ends the form with an OK result.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Forms;

using System.Data;
using System.Drawing;
using MELBETRA.NVRSystem.DataAccessLibrary;
using BriteTro.Utility;
using GlacialComponents.Controls;

using PlaybackWizardPlugin;


namespace BriteTro.MainGUI
{
    public class EventSetup : Form
    {
        /// <summary>
        /// NVR id from the constructor; the queries filter on it, and DoStart parses it as an
        /// integer.
        /// </summary>
        private string strNVRId_;
        public string strSelectedMonitor;

        private MySQL_DataAccess da = new MySQL_DataAccess();
        private SMessageDialog fmMD;
        private List<string> lstEnabledCamera = new List<string>();
        /// <summary>
        /// Holds "user:password" for each list row, in the same order as the glCamera items, so
        /// DoApply can look entries up by row index.
        /// </summary>
        private List<string> lstUserInfo = new List<string>();
        /// <summary>
        /// URL prefix for each row, ending in "Notification.Trigger.", so DoApply appends a setting
        /// such as "Motion=ENABLE" to build a full request.
        /// </summary>
        private List<string> lstCGIInfo = new List<string>();

        private Button btnStart;
        private Button btnCancel;
        private Label lblIpCamera;
        private Label label1;
        private ComboBox cbMonitorList;
        /// <summary>
        /// Kept invisible and used only to send the camera CGI requests in DoApply.
        /// </summary>
        private AxMelbetraMediaControlLib.AxAMCCtrl axAMCCtrl1;
        private GlacialList glCamera;
        private Button btnApply;
        private CheckBox cbSelectAll;

        private System.ComponentModel.IContainer components = null;


        #region Construction
        public EventSetup(string strNvrId)
        {
            this.strNVRId_ = strNvrId;
            // InitializeComponent must run first, since SetupGUI fills the controls it creates.
            InitializeComponent();
            this.SetupGUI();
        }
        /// <summary>
        /// 設定介面元件
        /// </summary>
        private void SetupGUI() 
        {
            // Each Screen object goes into the combo box, so its selected index later becomes the
            // screen_id that DoStart saves.
            Screen[] arrayScreens = Screen.AllScreens;
            foreach (Screen tmpScreen in arrayScreens)
            {
                cbMonitorList.Items.Add(tmpScreen);
            }

            string strCmd = string.Format("SELECT * FROM privilege_device AS A LEFT JOIN avmediaserver AS B ON A.device_id = B.DeviceId " +
                                          "LEFT JOIN privilege_device_additional AS C ON A.device_id = C.device_id WHERE B.FlagEnabled='1' ORDER BY A.device_name ASC");

            // Only devices whose media server row has FlagEnabled '1' are listed, sorted by device
            // name.
            DataTable dtSource = da.GetInfoData(strCmd).Tables[0];
            for (int i = 0; i < dtSource.Rows.Count; i++)
            {
                DataRow drTmp = dtSource.Rows[i];
                // 記錄IP Camera登入變數
                string strUserInfo = drTmp["SourceUserId"].ToString() + ":" + drTmp["SourceUserPw"].ToString();
                this.lstUserInfo.Add(strUserInfo);

                // 記錄IP Camera CGI變數
                string strCGI = "http://" + drTmp["SourceIp"].ToString() + ":" + drTmp["SourcePort"].ToString() + "/cgi-bin/user/Config.cgi?action=set&Notification.Trigger.";
                this.lstCGIInfo.Add(strCGI);

                // 設定IP Camera 清單與勾選狀態
                GLItem item = new GLItem();

                // Column 0 carries the device id in Tag and is checked when the NVR already has a
                // mapping row for it. DoStart and DoApply read columns 0, 2, 3 and 4 by these
                // positions.
                GLSubItem ColName = new GLSubItem();
                ColName.Text = drTmp["device_name"].ToString();
                ColName.Tag = drTmp["device_id"].ToString();
                strCmd = string.Format("SELECT COUNT(*) FROM nvr_camera_mapping WHERE nvr_id = '{0}' AND device_id = '{1}'", EscapeSql(this.strNVRId_), EscapeSql(drTmp["device_id"].ToString()));
                // A COUNT(*) above zero means the camera is already mapped to this NVR.
                if (Convert.ToInt16(da.GetInfoData(strCmd).Tables[0].Rows[0][0]) > 0)
                    ColName.Checked = true;
                
                GLSubItem ColIp = new GLSubItem();
                ColIp.Text = drTmp["SourceIp"].ToString();

                GLSubItem ColDuration = new GLSubItem();
                ColDuration.Text = drTmp["trigger_duration"].ToString();

                GLSubItem ColMotion = new GLSubItem();
                ColMotion.ImageAlignment = HorizontalAlignment.Center;
                // Only a trigger_motion of 1 checks the box. An empty value, such as a missing joined
                // row, leaves it unchecked.
                if (drTmp["trigger_motion"].ToString().Trim() == "1")
                    ColMotion.Checked = true;
                
                GLSubItem ColAlarm = new GLSubItem(); 
                if (drTmp["trigger_alarm"].ToString().Trim() == "1")
                    ColAlarm.Checked = true;

                item.SubItems.Add(ColName);
                item.SubItems.Add(ColIp);
                item.SubItems.Add(ColDuration);
                item.SubItems.Add(ColMotion);
                item.SubItems.Add(ColAlarm);
                glCamera.Items.Add(item);

                // 做為相關的查詢與批次設定使用
                this.lstEnabledCamera.Add(drTmp["device_id"].ToString());
            }
        }
        #endregion  Construction

        #region Event Handler
        /// <summary>
        /// 開始監看
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnStart_Click(object sender, EventArgs e)
        {
            // Settings are pushed to the cameras first, without the completion message, and only
            // then is the NVR mapping saved.
            this.DoApply(false);
            this.DoStart();
        }
        /// <summary>
        /// 取消監看事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnCancel_Click(object sender, EventArgs e)
        {
            this.DialogResult = DialogResult.Cancel;
        }
        /// <summary>
        /// 更改IP Camera事件觸發的參數
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnApply_Click(object sender, EventArgs e)
        {
            this.DoApply(true);
        }
        #endregion Event Handler

        #region Invoke
        /// <summary>
        /// 開始監看
        /// </summary>
        private void DoStart()
        {
            // Nothing is written until a screen is chosen.
            if (this.cbMonitorList.SelectedIndex < 0)
            {
                MessageBox.Show("Please choose one scrren to set Event monitor.");
            }
            else
            {
                string strCmd = "";
                // Only NVR ids above 4 continue; any other id writes nothing and shows an error.
                if (Convert.ToInt32(this.strNVRId_) > 4)
                {
                    strCmd = string.Format("UPDATE nvr_setting SET screen_id='{0}', play_args='1' WHERE nvr_id='{1}'",
                                            this.cbMonitorList.SelectedIndex, this.strNVRId_);
                    da.UpdateInfoData(strCmd);

                    int iChnIdx = 0;
                    // Old mappings are removed before the checked rows are inserted, so the table
                    // ends up matching the list. If no row is checked, the message below appears
                    // after the mappings have already been cleared.
                    strCmd = string.Format("DELETE FROM nvr_camera_mapping WHERE nvr_id = '{0}'", this.strNVRId_);
                    da.UpdateInfoData(strCmd);

                    for (int i = 0; i < glCamera.Items.Count; i++)
                    {
                        if (this.glCamera.Items[i].SubItems[0].Checked)
                        {
                            strCmd = string.Format("INSERT INTO nvr_camera_mapping (nvr_id, device_id) VALUES ('{0}','{1}');", this.strNVRId_, EscapeSql(glCamera.Items[i].SubItems[0].Tag.ToString()));
                            da.AddInfoData(strCmd);
                            iChnIdx++;
                        }
                    }

                    if (iChnIdx == 0)
                    {
                        MessageBox.Show("Please check on some cameras to monitor");
                    }
                    else
                    {
                        // The number of checked cameras picks the play_path value: 1 to 6 gives
                        // "0", 7 to 24 gives "1", 25 to 54 gives "2", and 55 to 96 gives "3". For
                        // example, 10 checked cameras store "1".
                        if (iChnIdx <= 6)
                            strCmd = string.Format("UPDATE nvr_setting SET play_path='{0}' WHERE nvr_id='{1}'", "0", this.strNVRId_);
                        else if (iChnIdx > 6 && iChnIdx <= 24)
                            strCmd = string.Format("UPDATE nvr_setting SET play_path='{0}' WHERE nvr_id='{1}'", "1", this.strNVRId_);
                        else if (iChnIdx > 24 && iChnIdx <= 54)
                            strCmd = string.Format("UPDATE nvr_setting SET play_path='{0}' WHERE nvr_id='{1}'", "2", this.strNVRId_);
                        else if (iChnIdx > 54 && iChnIdx <= 96)
                            strCmd = string.Format("UPDATE nvr_setting SET play_path='{0}' WHERE nvr_id='{1}'", "3", this.strNVRId_);
                        da.UpdateInfoData(strCmd);

                        // The selected screen index is stored as a string before the OK result is
                        // set.
                        this.strSelectedMonitor = this.cbMonitorList.SelectedIndex.ToString();
                        this.DialogResult = DialogResult.OK;
                        this.Hide();
                    }
                }
                else
                {
                    MessageBox.Show("Event Monitor may suffer some error, please open it again.");
                }
            }
        }

        /// <summary>
        /// 啟動motion trigger
        /// </summary>
        /// <param name="bShowMsg"></param>
        private void DoApply(bool bShowMsg)
        {
            // The bar's maximum is the row count, and it advances once per row whether or not the
            // row is checked, so it is full when the loop ends.
            this.SetProgressBar("Enable Motion Trigger to multi cameras may takes a seconds, please wait a second.", "", this.glCamera.Items.Count);
            for (int i = 0; i < glCamera.Items.Count; i++)
            {
                int iMotion = 0;
                int iAlarm = 0;
                // Unchecked cameras are skipped: neither their database row nor the camera itself
                // is changed.
                if (this.glCamera.Items[i].SubItems[0].Checked)
                {
                    if (this.glCamera.Items[i].SubItems[3].Checked)
                        iMotion = 1;
                    if (this.glCamera.Items[i].SubItems[4].Checked)
                        iAlarm = 1;

                    // 紀錄DB
                    String strCmd = String.Format("UPDATE privilege_device_additional SET trigger_motion='{0}', trigger_alarm='{1}', trigger_duration='{2}' WHERE device_id = '{3}'",
                        iMotion, iAlarm, EscapeSql(this.glCamera.Items[i].SubItems[2].Text), EscapeSql(this.glCamera.Items[i].SubItems[0].Tag.ToString()));
                    // The trigger flags are stored as 1 or 0 and the duration as the row's typed
                    // text. The device id in Tag selects the privilege_device_additional row to
                    // update.
                    this.da.AddInfoData(strCmd);
                    

                    String strCGI = this.lstCGIInfo[i] + "Motion=";
                    if (iMotion == 1)
                        strCGI += "ENABLE";
                    else
                        strCGI += "DISABLE";
                    // Three requests go to the camera, one each for Motion, Alarm and Duration,
                    // all using the same row's login. The duration text is appended exactly as
                    // typed.
                    int iResult = this.axAMCCtrl1.get_AVC_Request(0, this.lstUserInfo[i], strCGI);

                    String strTmp = this.lstCGIInfo[i] + "Alarm=";
                    if (iAlarm == 1)
                        strTmp += "ENABLE";
                    else
                        strTmp += "DISABLE";
                    this.axAMCCtrl1.get_AVC_Request(0, this.lstUserInfo[i], strTmp);

                    strTmp = this.lstCGIInfo[i] + "Duration="+ this.glCamera.Items[i].SubItems[2].Text;
                    this.axAMCCtrl1.get_AVC_Request(0, this.lstUserInfo[i], strTmp);
                }

                fmMD.pbProgress.Value += 1;
                fmMD.pbProgress.Refresh();
            }

            // The progress dialog is closed before fmMD is reused for the completion message.
            this.fmMD.Close();

            if (bShowMsg)
            {
                this.fmMD = new SMessageDialog();
                this.fmMD.lblMessage.Text = "IP Cameras updated completely.";
                this.fmMD.bIsAutoClose = false;
                this.fmMD.btnOK.Visible = true;
                this.fmMD.Show();
                this.fmMD.lblMessage.Refresh();
            }
        }

        /// <summary>
        /// 設定Progress Bar
        /// </summary>
        /// <param name="strMessage"></param>
        /// <param name="strSubMessage"></param>
        /// <param name="iMaxCount"></param>
        private void SetProgressBar(string strMessage, string strSubMessage, int iMaxCount)
        {
            // Replaces fmMD with a new dialog on each call; DoApply then advances and closes that
            // same instance.
            fmMD = new SMessageDialog();
            fmMD.SuspendLayout();
            fmMD.lblMessage.Text = strMessage;
            fmMD.lblSubMessage.Text = strSubMessage;
            fmMD.pbProgress.Maximum = Convert.ToInt32(iMaxCount);
            fmMD.bIsAutoClose = false;
            fmMD.lblMessage.Visible = true;
            fmMD.lblSubMessage.Visible = true;
            fmMD.pbProgress.Visible = true;
            fmMD.ResumeLayout(true);
            fmMD.TopMost = true;
            fmMD.Activate();
            // The dialog is shown modelessly and topmost. The explicit Refresh calls make the text
            // and bar paint while DoApply's loop keeps the UI thread busy.
            fmMD.Show();
            fmMD.lblMessage.Refresh();
            fmMD.lblSubMessage.Refresh();
            fmMD.pbProgress.Refresh();
        }

        /// <summary>
        /// Doubles backslashes and single quotes for use inside a quoted SQL literal, so a'b
        /// becomes a''b and a\b becomes a\\b. A null value yields an empty string.
        /// </summary>
        private static string EscapeSql(string strValue)
        {
            if (strValue == null)
                return "";
            return strValue.Replace("\\", "\\\\").Replace("'", "''");
        }
        #endregion Invoke

        /// <summary>
        /// 顯示Preview Window
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void cbMonitorList_SelectedIndexChanged(object sender, EventArgs e)
        {
            // A new preview window opens each time the selection changes, labelled with the
            // 1-based screen number. Choosing the second screen gives iScreen_ 1 and strMonitor_
            // "2".
            ShowMonitor monitorForm = new ShowMonitor();
            monitorForm.iScreen_ = this.cbMonitorList.SelectedIndex;
            monitorForm.strMonitor_ = (this.cbMonitorList.SelectedIndex + 1).ToString();
            monitorForm.StartPosition = FormStartPosition.CenterScreen;
            monitorForm.Show();
        }

        private void EventSetup_Load(object sender, EventArgs e)
        {
            ActivationCodeDialog acd = new ActivationCodeDialog();
            // If the licence check fails, the activation dialog runs modally and the check is
            // repeated; the form closes if it still fails.
            if (!MelbeTra.NVR.Util.Activation.VLic())
            {
                acd.ShowDialog();
                acd.Close();

                if (!MelbeTra.NVR.Util.Activation.VLic()) { this.Close(); } 
            }
            
        }

        private void cbSelectAll_CheckedChanged(object sender, EventArgs e)
        {
            // Sets or clears the camera-name check box on every row to match the select-all box.
            for (int i = 0; i < glCamera.Items.Count; i++)
                glCamera.Items[i].SubItems[0].Checked = cbSelectAll.Checked;
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code
        /// <summary>
        /// Defines the list columns in the order Name, IP, Duration, Motion, Alarm, and the other
        /// code reads cells by these positions. Duration is the only column edited through an
        /// embedded text box.
        /// </summary>
        private void InitializeComponent()
        {
            GlacialComponents.Controls.GLColumn glColumn1 = new GlacialComponents.Controls.GLColumn();
            GlacialComponents.Controls.GLColumn glColumn2 = new GlacialComponents.Controls.GLColumn();
            GlacialComponents.Controls.GLColumn glColumn3 = new GlacialComponents.Controls.GLColumn();
            GlacialComponents.Controls.GLColumn glColumn4 = new GlacialComponents.Controls.GLColumn();
            GlacialComponents.Controls.GLColumn glColumn5 = new GlacialComponents.Controls.GLColumn();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(EventSetup));
            this.btnStart = new System.Windows.Forms.Button();
            this.btnCancel = new System.Windows.Forms.Button();
            this.lblIpCamera = new System.Windows.Forms.Label();
            this.label1 = new System.Windows.Forms.Label();
            this.cbMonitorList = new System.Windows.Forms.ComboBox();
            this.glCamera = new GlacialComponents.Controls.GlacialList();
            this.axAMCCtrl1 = new AxMelbetraMediaControlLib.AxAMCCtrl();
            this.btnApply = new System.Windows.Forms.Button();
            this.cbSelectAll = new System.Windows.Forms.CheckBox();
            ((System.ComponentModel.ISupportInitialize)(this.axAMCCtrl1)).BeginInit();
            this.SuspendLayout();
            // 
            // btnStart
            // 
            this.btnStart.Location = new System.Drawing.Point(339, 454);
            this.btnStart.Name = "btnStart";
            this.btnStart.Size = new System.Drawing.Size(126, 23);
            this.btnStart.TabIndex = 1;
            this.btnStart.Text = "Start Monitor";
            this.btnStart.UseVisualStyleBackColor = true;
            this.btnStart.Click += new System.EventHandler(this.btnStart_Click);
            // 
            // btnCancel
            // 
            this.btnCancel.Location = new System.Drawing.Point(339, 427);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Size = new System.Drawing.Size(60, 23);
            this.btnCancel.TabIndex = 2;
            this.btnCancel.Text = "Cancel";
            this.btnCancel.UseVisualStyleBackColor = true;
            this.btnCancel.Click += new System.EventHandler(this.btnCancel_Click);
            // 
            // lblIpCamera
            // 
            this.lblIpCamera.AutoSize = true;
            this.lblIpCamera.Location = new System.Drawing.Point(10, 9);
            this.lblIpCamera.Name = "lblIpCamera";
            this.lblIpCamera.Size = new System.Drawing.Size(271, 12);
            this.lblIpCamera.TabIndex = 3;
            this.lblIpCamera.Text = "Choose to Enable Motion/Alarm IP Cameras to Monitor :";
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(10, 438);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(116, 12);
            this.label1.TabIndex = 4;
            this.label1.Text = "Start in which Monitor :";
            // 
            // cbMonitorList
            // 
            this.cbMonitorList.FormattingEnabled = true;
            this.cbMonitorList.Location = new System.Drawing.Point(12, 456);
            this.cbMonitorList.Name = "cbMonitorList";
            this.cbMonitorList.Size = new System.Drawing.Size(321, 20);
            this.cbMonitorList.TabIndex = 5;
            this.cbMonitorList.SelectedIndexChanged += new System.EventHandler(this.cbMonitorList_SelectedIndexChanged);
            // 
            // glCamera
            // 
            this.glCamera.AllowColumnResize = true;
            this.glCamera.AllowMultiselect = false;
            this.glCamera.AlternateBackground = System.Drawing.Color.DarkGreen;
            this.glCamera.AlternatingColors = false;
            this.glCamera.AutoHeight = true;
            this.glCamera.BackColor = System.Drawing.SystemColors.ControlLightLight;
            this.glCamera.BackgroundStretchToFit = true;
            glColumn1.ActivatedEmbeddedType = GlacialComponents.Controls.GLActivatedEmbeddedTypes.None;
            glColumn1.CheckBoxes = true;
            glColumn1.ImageIndex = -1;
            glColumn1.Name = "colName";
            glColumn1.NumericSort = false;
            glColumn1.Text = "Camera Name";
            glColumn1.TextAlignment = System.Drawing.ContentAlignment.MiddleCenter;
            glColumn1.Width = 150;
            glColumn2.ActivatedEmbeddedType = GlacialComponents.Controls.GLActivatedEmbeddedTypes.None;
            glColumn2.CheckBoxes = false;
            glColumn2.ImageIndex = -1;
            glColumn2.Name = "colIP";
            glColumn2.NumericSort = false;
            glColumn2.Text = "IP Address";
            glColumn2.TextAlignment = System.Drawing.ContentAlignment.MiddleCenter;
            glColumn2.Width = 130;
            glColumn3.ActivatedEmbeddedType = GlacialComponents.Controls.GLActivatedEmbeddedTypes.TextBox;
            glColumn3.CheckBoxes = false;
            glColumn3.ImageIndex = -1;
            glColumn3.Name = "colDuration";
            glColumn3.NumericSort = false;
            glColumn3.Text = "Duration";
            glColumn3.TextAlignment = System.Drawing.ContentAlignment.MiddleCenter;
            glColumn3.Width = 60;
            glColumn4.ActivatedEmbeddedType = GlacialComponents.Controls.GLActivatedEmbeddedTypes.UserControl;
            glColumn4.CheckBoxes = true;
            glColumn4.ImageIndex = -1;
            glColumn4.Name = "colMotion";
            glColumn4.NumericSort = false;
            glColumn4.Text = "Motion";
            glColumn4.TextAlignment = System.Drawing.ContentAlignment.MiddleCenter;
            glColumn4.Width = 45;
            glColumn5.ActivatedEmbeddedType = GlacialComponents.Controls.GLActivatedEmbeddedTypes.UserControl;
            glColumn5.CheckBoxes = true;
            glColumn5.ImageIndex = -1;
            glColumn5.Name = "colAlarm";
            glColumn5.NumericSort = false;
            glColumn5.Text = "Alarm";
            glColumn5.TextAlignment = System.Drawing.ContentAlignment.MiddleCenter;
            glColumn5.Width = 40;
            this.glCamera.Columns.AddRange(new GlacialComponents.Controls.GLColumn[] {
            glColumn1,
            glColumn2,
            glColumn3,
            glColumn4,
            glColumn5});
            this.glCamera.ControlStyle = GlacialComponents.Controls.GLControlStyles.Normal;
            this.glCamera.FullRowSelect = true;
            this.glCamera.GridColor = System.Drawing.Color.LightGray;
            this.glCamera.GridLines = GlacialComponents.Controls.GLGridLines.gridBoth;
            this.glCamera.GridLineStyle = GlacialComponents.Controls.GLGridLineStyles.gridSolid;
            this.glCamera.GridTypes = GlacialComponents.Controls.GLGridTypes.gridOnExists;
            this.glCamera.HeaderHeight = 22;
            this.glCamera.HeaderVisible = true;
            this.glCamera.HeaderWordWrap = false;
            this.glCamera.HotColumnTracking = false;
            this.glCamera.HotItemTracking = false;
            this.glCamera.HotTrackingColor = System.Drawing.Color.LightGray;
            this.glCamera.HoverEvents = false;
            this.glCamera.HoverTime = 1;
            this.glCamera.ImageList = null;
            this.glCamera.ItemHeight = 17;
            this.glCamera.ItemWordWrap = false;
            this.glCamera.Location = new System.Drawing.Point(12, 24);
            this.glCamera.Name = "glCamera";
            this.glCamera.Selectable = false;
            this.glCamera.SelectedTextColor = System.Drawing.Color.White;
            this.glCamera.SelectionColor = System.Drawing.Color.DarkBlue;
            this.glCamera.ShowBorder = true;
            this.glCamera.ShowFocusRect = false;
            this.glCamera.Size = new System.Drawing.Size(453, 395);
            this.glCamera.SortType = GlacialComponents.Controls.SortTypes.InsertionSort;
            this.glCamera.SuperFlatHeaderColor = System.Drawing.Color.White;
            this.glCamera.TabIndex = 7;
            this.glCamera.Text = "glCamera";
            // 
            // axAMCCtrl1
            // 
            this.axAMCCtrl1.Enabled = true;
            this.axAMCCtrl1.Location = new System.Drawing.Point(471, 12);
            this.axAMCCtrl1.Name = "axAMCCtrl1";
            // this.axAMCCtrl1.OcxState = ((System.Windows.Forms.AxHost.State)(resources.GetObject("axAMCCtrl1.OcxState"))); // EventSetup.resx is not in the repo
            this.axAMCCtrl1.Size = new System.Drawing.Size(192, 192);
            this.axAMCCtrl1.TabIndex = 6;
            this.axAMCCtrl1.Visible = false;
            // 
            // btnApply
            // 
            this.btnApply.Location = new System.Drawing.Point(405, 427);
            this.btnApply.Name = "btnApply";
            this.btnApply.Size = new System.Drawing.Size(60, 23);
            this.btnApply.TabIndex = 8;
            this.btnApply.Text = "Apply";
            this.btnApply.UseVisualStyleBackColor = true;
            this.btnApply.Click += new System.EventHandler(this.btnApply_Click);
            // 
            // cbSelectAll
            // 
            this.cbSelectAll.AutoSize = true;
            this.cbSelectAll.Location = new System.Drawing.Point(18, 30);
            this.cbSelectAll.Name = "cbSelectAll";
            this.cbSelectAll.Size = new System.Drawing.Size(15, 14);
            this.cbSelectAll.TabIndex = 9;
            this.cbSelectAll.UseVisualStyleBackColor = true;
            this.cbSelectAll.CheckedChanged += new System.EventHandler(this.cbSelectAll_CheckedChanged);
            // 
            // EventSetup
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(477, 482);
            this.Controls.Add(this.cbSelectAll);
            this.Controls.Add(this.btnApply);
            this.Controls.Add(this.glCamera);
            this.Controls.Add(this.axAMCCtrl1);
            this.Controls.Add(this.cbMonitorList);
            this.Controls.Add(this.label1);
            this.Controls.Add(this.lblIpCamera);
            this.Controls.Add(this.btnCancel);
            this.Controls.Add(this.btnStart);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedToolWindow;
            this.Name = "EventSetup";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "Event Setup";
            this.TopMost = true;
            this.Load += new System.EventHandler(this.EventSetup_Load);
            ((System.ComponentModel.ISupportInitialize)(this.axAMCCtrl1)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
        }
        #endregion

    }
}
