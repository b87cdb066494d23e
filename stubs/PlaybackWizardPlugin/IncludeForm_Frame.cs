// Stands in for the companion programs that the console starts from its run folder with a URL and a quoted title
// (windows onto the appliance's web pages): PlaybackWizardPlugin.exe, whose IncludeForm_Frame the console also opens
// in-process, and, built from this file under their own names, CMSWizardPlugin.exe, SetupWizardPlugin.exe and
// AttSystemPlugin.exe. A window titled with the second argument, showing the first (the URL).
using System;
using System.Windows.Forms;

namespace PlaybackWizardPlugin
{
    public class IncludeForm_Frame : Form
    {
        public IncludeForm_Frame(string[] arrArgs)
        {
            Text = arrArgs[1];
            Controls.Add(new Label { Text = arrArgs[0], Dock = DockStyle.Fill });
        }

        [STAThread]
        static void Main(string[] args)
        {
            Application.Run(new IncludeForm_Frame(args));
        }
    }
}
