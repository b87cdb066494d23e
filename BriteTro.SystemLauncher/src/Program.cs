/*
 * Reads three optional boolean arguments, runs the launcher form with them, and writes any
 * exception that escapes the form to a daily error log.
 */
using System;
using System.Windows.Forms;
using System.IO;
using System.Diagnostics;
using System.Reflection;

namespace BriteTro.SystemLauncher
{
    static class Program
    {
        /// <summary>
        /// 應用程式的主要進入點。
        /// </summary>
        [STAThread]
        static void Main(string[] arrArgs)
        {

            // Defaults are hidden, no update check, and start the main process; these apply unless
            // exactly three arguments are given.
            bool bNeedShow = false;
            bool bNeedCheckUpdate = false;
            bool bNeedCreateHyDRA = true;

            // Creates the logs folder that this log and the launcher's monitor and service logs
            // are written to.
            Directory.CreateDirectory(Path.GetDirectoryName(Assembly.GetEntryAssembly().Location) + "\\logs");
            StreamWriter sw = new StreamWriter(Path.GetDirectoryName(Assembly.GetEntryAssembly().Location) + String.Format("\\logs\\SystemLauncherError_{0}.log", DateTime.Now.ToString("yyyy-MM-dd")), true);
            try
            {
                // The order is show, check updates, create: 'true false true' shows the form
                // without listing patches. If any argument fails to parse, all three revert to the
                // defaults, even those already parsed.
                if (arrArgs.Length == 3)
                {
                    try
                    {
                        bNeedShow = Convert.ToBoolean(arrArgs[0]);
                        bNeedCheckUpdate = Convert.ToBoolean(arrArgs[1]);
                        bNeedCreateHyDRA = Convert.ToBoolean(arrArgs[2]);
                    }
                    catch (Exception ex)
                    {
                        bNeedShow = false;
                        bNeedCheckUpdate = false;
                        bNeedCreateHyDRA = true;

                        Debug.WriteLine(ex.Message);
                    }

                }

                Application.EnableVisualStyles();
                Application.SetCompatibleTextRenderingDefault(false);
                Application.Run(new HyDRALauncher(bNeedShow, bNeedCheckUpdate, bNeedCreateHyDRA));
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
