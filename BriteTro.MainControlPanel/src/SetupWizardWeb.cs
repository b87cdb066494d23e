using System.Windows.Forms;

namespace BriteTro.MainControlPanel
{
    /// <summary>
    /// The web setup wizard (a page of the local web server) in a browser; OK when the operator is done.
    /// </summary>
    public class SetupWizardWeb : Form
    {
        public WebBrowser wbWizard = new WebBrowser { Dock = DockStyle.Fill };

        public SetupWizardWeb()
        {
            StartPosition = FormStartPosition.CenterScreen;
            Controls.Add(wbWizard);
            Controls.Add(new Button { Text = "OK", Dock = DockStyle.Bottom, DialogResult = DialogResult.OK });
        }
    }
}
