namespace BriteTro.MainGUI
{
    partial class PTZControlPanel
    {
        private System.ComponentModel.IContainer components = null;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        private void InitializeComponent()
        {
            this.pToolbar = new System.Windows.Forms.Panel();
            this.gToolbar = new System.Windows.Forms.GroupBox();
            this.pControl = new System.Windows.Forms.Panel();
            this.btnShow = new System.Windows.Forms.Button();
            this.btnSmartZoomTen = new System.Windows.Forms.Button();
            this.btnSmartZoom = new System.Windows.Forms.Button();
            this.btnFocusIn = new System.Windows.Forms.Button();
            this.btnFocusOut = new System.Windows.Forms.Button();
            this.btnAutoTracking = new System.Windows.Forms.Button();
            this.btnAutoPan = new System.Windows.Forms.Button();
            this.btnZoomOutMax = new System.Windows.Forms.Button();
            this.btnZoomInMax = new System.Windows.Forms.Button();
            this.btnZoomIn = new System.Windows.Forms.Button();
            this.btnZoomOut = new System.Windows.Forms.Button();
            this.btnRightBottom = new System.Windows.Forms.Button();
            this.btnBottom = new System.Windows.Forms.Button();
            this.btnLeftBottom = new System.Windows.Forms.Button();
            this.btnLeft = new System.Windows.Forms.Button();
            this.btnRight = new System.Windows.Forms.Button();
            this.btnRightTop = new System.Windows.Forms.Button();
            this.btnTop = new System.Windows.Forms.Button();
            this.btnLeftTop = new System.Windows.Forms.Button();
            this.pToolbar.SuspendLayout();
            this.gToolbar.SuspendLayout();
            this.pControl.SuspendLayout();
            this.SuspendLayout();
            // 
            // pToolbar
            // 
            this.pToolbar.BackColor = System.Drawing.Color.Black;
            this.pToolbar.Controls.Add(this.gToolbar);
            this.pToolbar.Dock = System.Windows.Forms.DockStyle.Right;
            this.pToolbar.Location = new System.Drawing.Point(199, 0);
            this.pToolbar.Name = "pToolbar";
            this.pToolbar.Size = new System.Drawing.Size(304, 194);
            this.pToolbar.TabIndex = 3;
            // 
            // gToolbar
            // 
            this.gToolbar.Controls.Add(this.btnSmartZoomTen);
            this.gToolbar.Controls.Add(this.btnSmartZoom);
            this.gToolbar.Controls.Add(this.btnFocusIn);
            this.gToolbar.Controls.Add(this.btnFocusOut);
            this.gToolbar.Controls.Add(this.btnAutoTracking);
            this.gToolbar.Controls.Add(this.btnAutoPan);
            this.gToolbar.Controls.Add(this.btnZoomOutMax);
            this.gToolbar.Controls.Add(this.btnZoomInMax);
            this.gToolbar.Controls.Add(this.btnZoomIn);
            this.gToolbar.Controls.Add(this.btnZoomOut);
            this.gToolbar.Location = new System.Drawing.Point(3, 33);
            this.gToolbar.Name = "gToolbar";
            this.gToolbar.Size = new System.Drawing.Size(292, 126);
            this.gToolbar.TabIndex = 2;
            this.gToolbar.TabStop = false;
            // 
            // pControl
            // 
            this.pControl.BackColor = System.Drawing.Color.Black;
            this.pControl.Controls.Add(this.btnShow);
            this.pControl.Controls.Add(this.btnRightBottom);
            this.pControl.Controls.Add(this.btnBottom);
            this.pControl.Controls.Add(this.btnLeftBottom);
            this.pControl.Controls.Add(this.btnLeft);
            this.pControl.Controls.Add(this.btnRight);
            this.pControl.Controls.Add(this.btnRightTop);
            this.pControl.Controls.Add(this.btnTop);
            this.pControl.Controls.Add(this.btnLeftTop);
            this.pControl.Dock = System.Windows.Forms.DockStyle.Left;
            this.pControl.Location = new System.Drawing.Point(0, 0);
            this.pControl.Margin = new System.Windows.Forms.Padding(0);
            this.pControl.Name = "pControl";
            this.pControl.Size = new System.Drawing.Size(199, 194);
            this.pControl.TabIndex = 2;
            // 
            // btnShow
            // 
            this.btnShow.BackColor = System.Drawing.Color.Black;
            this.btnShow.FlatAppearance.BorderSize = 0;
            this.btnShow.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.btnShow.Font = new System.Drawing.Font("PMingLiU", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(136)));
            this.btnShow.ForeColor = System.Drawing.Color.LightGray;
            this.btnShow.Location = new System.Drawing.Point(65, 62);
            this.btnShow.Name = "btnShow";
            this.btnShow.Size = new System.Drawing.Size(68, 67);
            this.btnShow.TabIndex = 17;
            this.btnShow.UseVisualStyleBackColor = false;
            // 
            // btnSmartZoomTen
            // 
            this.btnSmartZoomTen.BackgroundImage = global::BriteTro.MainGUI.Properties.Resources.smartZoom_10;
            this.btnSmartZoomTen.FlatStyle = System.Windows.Forms.FlatStyle.Popup;
            this.btnSmartZoomTen.Location = new System.Drawing.Point(230, 70);
            this.btnSmartZoomTen.Name = "btnSmartZoomTen";
            this.btnSmartZoomTen.Size = new System.Drawing.Size(50, 50);
            this.btnSmartZoomTen.TabIndex = 9;
            this.btnSmartZoomTen.UseVisualStyleBackColor = true;
            this.btnSmartZoomTen.MouseLeave += new System.EventHandler(this.btnSmartZoomTen_MouseLeave);
            this.btnSmartZoomTen.MouseEnter += new System.EventHandler(this.btnSmartZoomTen_MouseEnter);
            // 
            // btnSmartZoom
            // 
            this.btnSmartZoom.BackgroundImage = global::BriteTro.MainGUI.Properties.Resources.smartZoom;
            this.btnSmartZoom.FlatStyle = System.Windows.Forms.FlatStyle.Popup;
            this.btnSmartZoom.Location = new System.Drawing.Point(230, 14);
            this.btnSmartZoom.Name = "btnSmartZoom";
            this.btnSmartZoom.Size = new System.Drawing.Size(50, 50);
            this.btnSmartZoom.TabIndex = 8;
            this.btnSmartZoom.UseVisualStyleBackColor = true;
            this.btnSmartZoom.MouseLeave += new System.EventHandler(this.btnSmartZoom_MouseLeave);
            this.btnSmartZoom.MouseEnter += new System.EventHandler(this.btnSmartZoom_MouseEnter);
            // 
            // btnFocusIn
            // 
            this.btnFocusIn.BackgroundImage = global::BriteTro.MainGUI.Properties.Resources.focusNear;
            this.btnFocusIn.FlatStyle = System.Windows.Forms.FlatStyle.Popup;
            this.btnFocusIn.Location = new System.Drawing.Point(118, 18);
            this.btnFocusIn.Name = "btnFocusIn";
            this.btnFocusIn.Size = new System.Drawing.Size(50, 50);
            this.btnFocusIn.TabIndex = 7;
            this.btnFocusIn.UseVisualStyleBackColor = true;
            this.btnFocusIn.MouseLeave += new System.EventHandler(this.btnFocusIn_MouseLeave);
            this.btnFocusIn.MouseEnter += new System.EventHandler(this.btnFocusIn_MouseEnter);
            // 
            // btnFocusOut
            // 
            this.btnFocusOut.BackgroundImage = global::BriteTro.MainGUI.Properties.Resources.focusFar;
            this.btnFocusOut.FlatStyle = System.Windows.Forms.FlatStyle.Popup;
            this.btnFocusOut.Location = new System.Drawing.Point(118, 70);
            this.btnFocusOut.Name = "btnFocusOut";
            this.btnFocusOut.Size = new System.Drawing.Size(50, 50);
            this.btnFocusOut.TabIndex = 6;
            this.btnFocusOut.UseVisualStyleBackColor = true;
            this.btnFocusOut.MouseLeave += new System.EventHandler(this.btnFocusOut_MouseLeave);
            this.btnFocusOut.MouseEnter += new System.EventHandler(this.btnFocusOut_MouseEnter);
            // 
            // btnAutoTracking
            // 
            this.btnAutoTracking.BackgroundImage = global::BriteTro.MainGUI.Properties.Resources.autoTracking;
            this.btnAutoTracking.FlatStyle = System.Windows.Forms.FlatStyle.Popup;
            this.btnAutoTracking.Location = new System.Drawing.Point(174, 70);
            this.btnAutoTracking.Name = "btnAutoTracking";
            this.btnAutoTracking.Size = new System.Drawing.Size(50, 50);
            this.btnAutoTracking.TabIndex = 5;
            this.btnAutoTracking.UseVisualStyleBackColor = true;
            this.btnAutoTracking.MouseLeave += new System.EventHandler(this.btnAutoTracking_MouseLeave);
            this.btnAutoTracking.MouseEnter += new System.EventHandler(this.btnAutoTracking_MouseEnter);
            // 
            // btnAutoPan
            // 
            this.btnAutoPan.BackgroundImage = global::BriteTro.MainGUI.Properties.Resources.autopaning;
            this.btnAutoPan.FlatStyle = System.Windows.Forms.FlatStyle.Popup;
            this.btnAutoPan.Location = new System.Drawing.Point(174, 14);
            this.btnAutoPan.Name = "btnAutoPan";
            this.btnAutoPan.Size = new System.Drawing.Size(50, 50);
            this.btnAutoPan.TabIndex = 4;
            this.btnAutoPan.UseVisualStyleBackColor = true;
            this.btnAutoPan.MouseLeave += new System.EventHandler(this.btnAutoPan_MouseLeave);
            this.btnAutoPan.MouseEnter += new System.EventHandler(this.btnAutoPan_MouseEnter);
            // 
            // btnZoomOutMax
            // 
            this.btnZoomOutMax.BackgroundImage = global::BriteTro.MainGUI.Properties.Resources.zoomOutMax;
            this.btnZoomOutMax.FlatStyle = System.Windows.Forms.FlatStyle.Popup;
            this.btnZoomOutMax.Location = new System.Drawing.Point(62, 70);
            this.btnZoomOutMax.Name = "btnZoomOutMax";
            this.btnZoomOutMax.Size = new System.Drawing.Size(50, 50);
            this.btnZoomOutMax.TabIndex = 3;
            this.btnZoomOutMax.UseVisualStyleBackColor = true;
            this.btnZoomOutMax.MouseLeave += new System.EventHandler(this.btnZoomOutMax_MouseLeave);
            this.btnZoomOutMax.MouseEnter += new System.EventHandler(this.btnZoomOutMax_MouseEnter);
            // 
            // btnZoomInMax
            // 
            this.btnZoomInMax.BackgroundImage = global::BriteTro.MainGUI.Properties.Resources.zoomInMax;
            this.btnZoomInMax.FlatStyle = System.Windows.Forms.FlatStyle.Popup;
            this.btnZoomInMax.Location = new System.Drawing.Point(62, 14);
            this.btnZoomInMax.Name = "btnZoomInMax";
            this.btnZoomInMax.Size = new System.Drawing.Size(50, 50);
            this.btnZoomInMax.TabIndex = 2;
            this.btnZoomInMax.UseVisualStyleBackColor = true;
            this.btnZoomInMax.MouseLeave += new System.EventHandler(this.btnZoomInMax_MouseLeave);
            this.btnZoomInMax.MouseEnter += new System.EventHandler(this.btnZoomInMax_MouseEnter);
            // 
            // btnZoomIn
            // 
            this.btnZoomIn.BackColor = System.Drawing.Color.Black;
            this.btnZoomIn.BackgroundImage = global::BriteTro.MainGUI.Properties.Resources.zoomIn;
            this.btnZoomIn.FlatAppearance.MouseDownBackColor = System.Drawing.Color.White;
            this.btnZoomIn.FlatStyle = System.Windows.Forms.FlatStyle.Popup;
            this.btnZoomIn.Location = new System.Drawing.Point(6, 14);
            this.btnZoomIn.Name = "btnZoomIn";
            this.btnZoomIn.Size = new System.Drawing.Size(50, 50);
            this.btnZoomIn.TabIndex = 0;
            this.btnZoomIn.UseVisualStyleBackColor = false;
            this.btnZoomIn.MouseLeave += new System.EventHandler(this.btnZoomIn_MouseLeave);
            this.btnZoomIn.MouseEnter += new System.EventHandler(this.btnZoomIn_MouseEnter);
            // 
            // btnZoomOut
            // 
            this.btnZoomOut.BackgroundImage = global::BriteTro.MainGUI.Properties.Resources.zoomOut;
            this.btnZoomOut.FlatStyle = System.Windows.Forms.FlatStyle.Popup;
            this.btnZoomOut.Location = new System.Drawing.Point(6, 70);
            this.btnZoomOut.Name = "btnZoomOut";
            this.btnZoomOut.Size = new System.Drawing.Size(50, 50);
            this.btnZoomOut.TabIndex = 1;
            this.btnZoomOut.UseVisualStyleBackColor = true;
            this.btnZoomOut.MouseLeave += new System.EventHandler(this.btnZoomOut_MouseLeave);
            this.btnZoomOut.MouseEnter += new System.EventHandler(this.btnZoomOut_MouseEnter);
            // 
            // btnRightBottom
            // 
            this.btnRightBottom.BackgroundImage = global::BriteTro.MainGUI.Properties.Resources.rightBottom_s;
            this.btnRightBottom.FlatAppearance.MouseDownBackColor = System.Drawing.Color.Black;
            this.btnRightBottom.FlatAppearance.MouseOverBackColor = System.Drawing.Color.Black;
            this.btnRightBottom.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.btnRightBottom.Location = new System.Drawing.Point(135, 132);
            this.btnRightBottom.Name = "btnRightBottom";
            this.btnRightBottom.Size = new System.Drawing.Size(51, 51);
            this.btnRightBottom.TabIndex = 16;
            this.btnRightBottom.UseVisualStyleBackColor = true;
            this.btnRightBottom.MouseLeave += new System.EventHandler(this.btnRightBottom_MouseLeave);
            this.btnRightBottom.MouseEnter += new System.EventHandler(this.btnRightBottom_MouseEnter);
            // 
            // btnBottom
            // 
            this.btnBottom.BackgroundImage = global::BriteTro.MainGUI.Properties.Resources.bottom_s;
            this.btnBottom.FlatAppearance.MouseDownBackColor = System.Drawing.Color.Black;
            this.btnBottom.FlatAppearance.MouseOverBackColor = System.Drawing.Color.Black;
            this.btnBottom.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.btnBottom.ImageKey = "(none)";
            this.btnBottom.Location = new System.Drawing.Point(64, 132);
            this.btnBottom.Name = "btnBottom";
            this.btnBottom.Size = new System.Drawing.Size(68, 60);
            this.btnBottom.TabIndex = 15;
            this.btnBottom.UseVisualStyleBackColor = true;
            this.btnBottom.MouseLeave += new System.EventHandler(this.btnBottom_MouseLeave);
            this.btnBottom.MouseEnter += new System.EventHandler(this.btnBottom_MouseEnter);
            // 
            // btnLeftBottom
            // 
            this.btnLeftBottom.BackgroundImage = global::BriteTro.MainGUI.Properties.Resources.leftBottom_s;
            this.btnLeftBottom.FlatAppearance.MouseDownBackColor = System.Drawing.Color.Black;
            this.btnLeftBottom.FlatAppearance.MouseOverBackColor = System.Drawing.Color.Black;
            this.btnLeftBottom.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.btnLeftBottom.Location = new System.Drawing.Point(10, 132);
            this.btnLeftBottom.Name = "btnLeftBottom";
            this.btnLeftBottom.Size = new System.Drawing.Size(51, 51);
            this.btnLeftBottom.TabIndex = 14;
            this.btnLeftBottom.UseVisualStyleBackColor = true;
            this.btnLeftBottom.MouseLeave += new System.EventHandler(this.btnLeftBottom_MouseLeave);
            this.btnLeftBottom.MouseEnter += new System.EventHandler(this.btnLeftBottom_MouseEnter);
            // 
            // btnLeft
            // 
            this.btnLeft.BackgroundImage = global::BriteTro.MainGUI.Properties.Resources.left_s;
            this.btnLeft.FlatAppearance.MouseDownBackColor = System.Drawing.Color.Black;
            this.btnLeft.FlatAppearance.MouseOverBackColor = System.Drawing.Color.Black;
            this.btnLeft.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.btnLeft.Location = new System.Drawing.Point(4, 63);
            this.btnLeft.Name = "btnLeft";
            this.btnLeft.Size = new System.Drawing.Size(59, 67);
            this.btnLeft.TabIndex = 13;
            this.btnLeft.UseVisualStyleBackColor = true;
            this.btnLeft.MouseLeave += new System.EventHandler(this.btnLeft_MouseLeave);
            this.btnLeft.MouseEnter += new System.EventHandler(this.btnLeft_MouseEnter);
            // 
            // btnRight
            // 
            this.btnRight.BackgroundImage = global::BriteTro.MainGUI.Properties.Resources.right_s;
            this.btnRight.FlatAppearance.MouseDownBackColor = System.Drawing.Color.Black;
            this.btnRight.FlatAppearance.MouseOverBackColor = System.Drawing.Color.Black;
            this.btnRight.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.btnRight.Location = new System.Drawing.Point(136, 63);
            this.btnRight.Name = "btnRight";
            this.btnRight.Size = new System.Drawing.Size(58, 66);
            this.btnRight.TabIndex = 12;
            this.btnRight.UseVisualStyleBackColor = true;
            this.btnRight.MouseLeave += new System.EventHandler(this.btnRight_MouseLeave);
            this.btnRight.MouseEnter += new System.EventHandler(this.btnRight_MouseEnter);
            // 
            // btnRightTop
            // 
            this.btnRightTop.BackgroundImage = global::BriteTro.MainGUI.Properties.Resources.rightTop_s;
            this.btnRightTop.FlatAppearance.BorderSize = 0;
            this.btnRightTop.FlatAppearance.MouseDownBackColor = System.Drawing.Color.Black;
            this.btnRightTop.FlatAppearance.MouseOverBackColor = System.Drawing.Color.Black;
            this.btnRightTop.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.btnRightTop.Location = new System.Drawing.Point(135, 10);
            this.btnRightTop.Name = "btnRightTop";
            this.btnRightTop.Size = new System.Drawing.Size(51, 51);
            this.btnRightTop.TabIndex = 11;
            this.btnRightTop.UseVisualStyleBackColor = true;
            this.btnRightTop.MouseLeave += new System.EventHandler(this.btnRightTop_MouseLeave);
            this.btnRightTop.MouseEnter += new System.EventHandler(this.btnRightTop_MouseEnter);
            // 
            // btnTop
            // 
            this.btnTop.BackgroundImage = global::BriteTro.MainGUI.Properties.Resources.top_s;
            this.btnTop.FlatAppearance.MouseDownBackColor = System.Drawing.Color.Black;
            this.btnTop.FlatAppearance.MouseOverBackColor = System.Drawing.Color.Black;
            this.btnTop.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.btnTop.Location = new System.Drawing.Point(65, 2);
            this.btnTop.Name = "btnTop";
            this.btnTop.Size = new System.Drawing.Size(68, 58);
            this.btnTop.TabIndex = 10;
            this.btnTop.UseVisualStyleBackColor = true;
            this.btnTop.MouseLeave += new System.EventHandler(this.btnTop_MouseLeave);
            this.btnTop.MouseDown += new System.Windows.Forms.MouseEventHandler(this.btnTop_MouseDown);
            this.btnTop.MouseUp += new System.Windows.Forms.MouseEventHandler(this.btnTop_MouseUp);
            this.btnTop.MouseEnter += new System.EventHandler(this.btnTop_MouseEnter);
            // 
            // btnLeftTop
            // 
            this.btnLeftTop.BackgroundImage = global::BriteTro.MainGUI.Properties.Resources.leftTop_s;
            this.btnLeftTop.FlatAppearance.MouseDownBackColor = System.Drawing.Color.Black;
            this.btnLeftTop.FlatAppearance.MouseOverBackColor = System.Drawing.Color.Black;
            this.btnLeftTop.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.btnLeftTop.Location = new System.Drawing.Point(12, 11);
            this.btnLeftTop.Name = "btnLeftTop";
            this.btnLeftTop.Size = new System.Drawing.Size(51, 51);
            this.btnLeftTop.TabIndex = 9;
            this.btnLeftTop.UseVisualStyleBackColor = true;
            this.btnLeftTop.MouseLeave += new System.EventHandler(this.btnLeftTop_MouseLeave);
            this.btnLeftTop.MouseEnter += new System.EventHandler(this.btnLeftTop_MouseEnter);
            // 
            // PTZControlPanel
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(503, 194);
            this.Controls.Add(this.pToolbar);
            this.Controls.Add(this.pControl);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
            this.Name = "PTZControlPanel";
            this.StartPosition = System.Windows.Forms.FormStartPosition.Manual;
            this.Text = "PTZControlPanel";
            this.pToolbar.ResumeLayout(false);
            this.gToolbar.ResumeLayout(false);
            this.pControl.ResumeLayout(false);
            this.ResumeLayout(false);

        }

        #endregion

        private System.Windows.Forms.Panel pToolbar;
        private System.Windows.Forms.GroupBox gToolbar;
        private System.Windows.Forms.Button btnSmartZoomTen;
        private System.Windows.Forms.Button btnSmartZoom;
        private System.Windows.Forms.Button btnFocusIn;
        private System.Windows.Forms.Button btnFocusOut;
        private System.Windows.Forms.Button btnAutoTracking;
        private System.Windows.Forms.Button btnAutoPan;
        private System.Windows.Forms.Button btnZoomOutMax;
        private System.Windows.Forms.Button btnZoomInMax;
        private System.Windows.Forms.Button btnZoomIn;
        private System.Windows.Forms.Button btnZoomOut;
        private System.Windows.Forms.Panel pControl;
        private System.Windows.Forms.Button btnRightBottom;
        private System.Windows.Forms.Button btnLeft;
        private System.Windows.Forms.Button btnRight;
        private System.Windows.Forms.Button btnRightTop;
        private System.Windows.Forms.Button btnTop;
        private System.Windows.Forms.Button btnLeftTop;
        private System.Windows.Forms.Button btnBottom;
        private System.Windows.Forms.Button btnShow;
        private System.Windows.Forms.Button btnLeftBottom;
    }
}
