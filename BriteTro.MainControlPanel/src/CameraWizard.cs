using System.Drawing;
using System.Windows.Forms;
using System.Windows.Forms.Integration;

namespace BriteTro.MainControlPanel
{
    /// <summary>
    /// The device setup wizard: 023's WPF wizard (search, model, credentials, channels) in a dialog; OK when
    /// the operator is done. Runs where WPF does.
    /// </summary>
    public class CameraWizard : Form
    {
        public CameraWizard()
        {
            Text = "MELBETRA HyDRA Setup Wizard";
            StartPosition = FormStartPosition.CenterScreen;
            Size = new Size(1024, 768);
            Button btnOK = new Button { Text = "OK", Dock = DockStyle.Bottom, DialogResult = DialogResult.OK };
            Controls.Add(new ElementHost { Dock = DockStyle.Fill, Child = new SetupWizard.UserControl1() });
            Controls.Add(btnOK);
        }
    }
}
