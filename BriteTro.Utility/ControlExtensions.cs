// UI helpers of the BriteTro.Utility namespace that 005 and 016 share ("common switch" of the add-in event handlers).
using System;
using System.Runtime.InteropServices;
using System.Windows.Forms;

namespace BriteTro.Utility
{
    public static class ControlExtensions
    {
        /// <summary>
        /// Off the control's thread the work is queued with BeginInvoke and not waited for; on it, it runs at once.
        /// </summary>
        public static void UIThreadWork(this Control ctl, MethodInvoker code)
        {
            if (ctl.InvokeRequired)
                ctl.BeginInvoke(code);
            else
                code();
        }

        /// <summary>
        /// user32 BlockInput: keyboard and mouse input stop reaching applications while blocked. Only Windows has
        /// it; elsewhere nothing is blocked and false comes back.
        /// </summary>
        public static bool BlockInput(bool bBlock)
        {
            return Environment.OSVersion.Platform == PlatformID.Win32NT && NativeBlockInput(bBlock) != 0;
        }

        [DllImport("user32", EntryPoint = "BlockInput", ExactSpelling = true)]
        private static extern int NativeBlockInput(bool bBlock);
    }
}
