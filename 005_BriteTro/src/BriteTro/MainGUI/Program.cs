using System;
using System.IO;
using System.Reflection;
using System.Runtime.CompilerServices;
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
            // The launcher starts "<run folder>\BriteTro_Main.exe", and Mono takes the folder before the backslash as the
            // application base: the console's assemblies are looked up beside the exe. Its config (which 008 opens as
            // BriteTro_Main.exe too), logs, sounds and tools sit in the run folder, the current folder of the code.
            string strRunFolder = Path.GetDirectoryName(Assembly.GetEntryAssembly().Location.Replace('\\', '/'));
            AppDomain.CurrentDomain.AssemblyResolve += delegate(object sender, ResolveEventArgs e)
            {
                string strFile = Path.Combine(strRunFolder, new AssemblyName(e.Name).Name + ".dll");
                return File.Exists(strFile) ? Assembly.LoadFrom(strFile) : null;
            };
            Environment.CurrentDirectory = strRunFolder;
            Run();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        static void Run()
        {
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
