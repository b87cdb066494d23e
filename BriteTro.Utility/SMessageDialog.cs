// Message and progress dialog of 005 and 016. The controls are public fields, as the callers set them directly
// (object initialisers included). OK gives DialogResult.OK, Cancel DialogResult.Cancel; with bIsAutoClose the dialog
// closes itself three seconds after it is shown.
using System.Drawing;
using System.Windows.Forms;

namespace BriteTro.Utility
{
    public class SMessageDialog : Form
    {
        public bool bIsAutoClose = true;
        public Label lblMessage = new Label { Location = new Point(10, 15), Size = new Size(380, 40), TextAlign = ContentAlignment.MiddleCenter };
        public Label lblSubMessage = new Label { Location = new Point(10, 55), Size = new Size(380, 20), TextAlign = ContentAlignment.MiddleCenter, Visible = false };
        public ProgressBar pbProgress = new ProgressBar { Location = new Point(10, 80), Size = new Size(380, 18), Visible = false };
        public Button btnOK = new Button { Text = "OK", Location = new Point(230, 108), DialogResult = DialogResult.OK };
        public Button btnCancel = new Button { Text = "Cancel", Location = new Point(315, 108), DialogResult = DialogResult.Cancel, Visible = false };
        private Timer tAutoClose = new Timer { Interval = 3000 };

        public SMessageDialog()
        {
            Text = "Message";
            FormBorderStyle = FormBorderStyle.FixedDialog;
            StartPosition = FormStartPosition.CenterScreen;
            ClientSize = new Size(400, 140);
            Controls.AddRange(new Control[] { lblMessage, lblSubMessage, pbProgress, btnOK, btnCancel });
            tAutoClose.Tick += delegate { tAutoClose.Stop(); Close(); };
            Shown += delegate { if (bIsAutoClose) tAutoClose.Start(); };
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
                tAutoClose.Dispose();
            base.Dispose(disposing);
        }
    }
}
