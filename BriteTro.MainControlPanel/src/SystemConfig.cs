using System.Drawing;
using System.Windows.Forms;

namespace BriteTro.MainControlPanel
{
    /// <summary>
    /// System configuration of the panel: the run folder and whether the system is validated; "Exit" (Yes)
    /// closes the panel, "Close" (Cancel) goes back to it.
    /// </summary>
    public class SystemConfig : Form
    {
        public SystemConfig(string strRootPath, bool bIsValidated)
        {
            Text = "System Configuration";
            FormBorderStyle = FormBorderStyle.FixedDialog;
            StartPosition = FormStartPosition.CenterScreen;
            ClientSize = new Size(400, 110);
            Controls.Add(new Label { Location = new Point(10, 10), Size = new Size(380, 40), Text = string.Format("Folder : {0}\nValidated : {1}", strRootPath, bIsValidated) });
            Controls.Add(new Button { Text = "Exit", Location = new Point(220, 70), DialogResult = DialogResult.Yes });
            Controls.Add(new Button { Text = "Close", Location = new Point(305, 70), DialogResult = DialogResult.Cancel });
        }
    }
}
