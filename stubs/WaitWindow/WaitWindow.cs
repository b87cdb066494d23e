// Working replacement of the Jacksonsoft WaitWindow component (a CodeProject control, not served): Show runs the
// worker on a background thread behind a small modal message window and hands back what the worker put in e.Result.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Threading;
using System.Windows.Forms;

namespace Jacksonsoft
{
    public class WaitWindowEventArgs : EventArgs
    {
        public WaitWindowEventArgs(WaitWindow window, List<object> arguments)
        {
            Window = window;
            Arguments = arguments;
        }

        public WaitWindow Window { get; private set; }
        public List<object> Arguments { get; private set; }
        public object Result { get; set; }
    }

    public class WaitWindow
    {
        private Form form;
        private Label label;

        public string Message
        {
            get { return label.Text; }
            set { label.BeginInvoke((MethodInvoker)delegate { label.Text = value; }); }
        }

        /// <summary>An exception of the worker is thrown again here, once the window is closed.</summary>
        public static object Show(EventHandler<WaitWindowEventArgs> workerMethod, string message, params object[] args)
        {
            WaitWindow window = new WaitWindow();
            WaitWindowEventArgs e = new WaitWindowEventArgs(window, new List<object>(args));
            Exception error = null;
            using (window.form = new Form { FormBorderStyle = FormBorderStyle.FixedSingle, ControlBox = false, ShowInTaskbar = false, TopMost = true, StartPosition = FormStartPosition.CenterScreen, Size = new Size(360, 90), Text = "Please wait" })
            {
                window.label = new Label { Dock = DockStyle.Fill, TextAlign = ContentAlignment.MiddleCenter, Text = message ?? "Please wait..." };
                window.form.Controls.Add(window.label);
                window.form.Shown += delegate
                {
                    new Thread(() =>
                    {
                        try { workerMethod(window, e); }
                        catch (Exception ex) { error = ex; }
                        window.form.BeginInvoke((MethodInvoker)window.form.Close);
                    }) { IsBackground = true }.Start();
                };
                window.form.ShowDialog();
            }
            if (error != null)
                throw error;
            return e.Result;
        }
    }
}
