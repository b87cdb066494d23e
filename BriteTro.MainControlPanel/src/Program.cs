using System;
using System.Drawing;
using System.Windows.Forms;

namespace BriteTro.MainControlPanel
{
    static class Program
    {
        /// <summary>
        /// EventMainGUI.exe &lt;nvr id&gt;: the video wall of that nvr_setting row, as 005's event monitor starts it. The
        /// list panel needs 1920 x 1080; a smaller screen gets the scaled panel.
        /// </summary>
        [STAThread]
        static void Main(string[] args)
        {
            Application.EnableVisualStyles();
            Application.SetCompatibleTextRenderingDefault(false);
            // The add-ins' Pipeline folder and the log sit in the run folder.
            Environment.CurrentDirectory = AppDomain.CurrentDomain.BaseDirectory;
            int iNvrId = Convert.ToInt32(args[0]);
            Rectangle rcScreen = Screen.PrimaryScreen.Bounds;
            if (rcScreen.Width < 1920 || rcScreen.Height < 1080)
            {
                ScaledMainControlPanel fmScaled = new ScaledMainControlPanel(iNvrId);
                fmScaled.SetLivePlayer();
                Application.Run(fmScaled);
            }
            else
            {
                ListMainControlPanel fmList = new ListMainControlPanel(iNvrId);
                fmList.SetLivePlayer();
                Application.Run(fmList);
            }
        }
    }
}
