using System;
using System.IO;
using System.Windows.Forms;

namespace BriteTro.MainGUI
{
    static class Program
    {
        /// <summary>
        /// BriteTro_Main.exe, the operator console that the launcher (BriteTro.exe, StartProcess) starts.
        /// </summary>
        [STAThread]
        static void Main()
        {
            // The console's config (which 008 opens as BriteTro_Main.exe too), logs, sounds and tools sit in the run
            // folder, the current folder of the code.
            Environment.CurrentDirectory = AppDomain.CurrentDomain.BaseDirectory;
            StreamWriter sw = new StreamWriter(Environment.CurrentDirectory + String.Format("\\logs\\MainError_{0}.log", DateTime.Now.ToString("yyyy-MM-dd")), true);
            try
            {
                Application.EnableVisualStyles();
                Application.SetCompatibleTextRenderingDefault(false);
                Application.Run(new LivePlayerMenu());
            }
            catch (Exception ex)
            {
                sw.WriteLine(ex.Message);
                sw.WriteLine(ex.Source);
                sw.WriteLine(ex.StackTrace);
            }

            sw.Flush();
            sw.Close();
        }
    }
}
