namespace BriteTro.MainControlPanel
{
    partial class NVRSepateUI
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

        private void InitializeComponent()
        {
            this.gbNVR = new System.Windows.Forms.GroupBox();
            this.SuspendLayout();
            // 
            // gbNVR
            // 
            this.gbNVR.Location = new System.Drawing.Point(12, 12);
            this.gbNVR.Name = "gbNVR";
            this.gbNVR.Size = new System.Drawing.Size(311, 168);
            this.gbNVR.TabIndex = 0;
            this.gbNVR.TabStop = false;
            this.gbNVR.Text = "Current NVR machines : ";
            // 
            // NVRSepateUI
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.Color.LightSlateGray;
            this.ClientSize = new System.Drawing.Size(335, 189);
            this.Controls.Add(this.gbNVR);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.SizableToolWindow;
            this.Name = "NVRSepateUI";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "Choose NVR machine :";
            this.ResumeLayout(false);
        }

        private System.Windows.Forms.GroupBox gbNVR;
    }
}
