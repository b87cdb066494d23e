/*
 * Declares user32 imports for registering and removing global hot keys and for blocking keyboard
 * and mouse input, plus the modifier flags they take.
 */
using System;
using System.Runtime.InteropServices;
using System.Windows.Forms;

namespace BriteTro.MainGUI
{
    class HotKey
    {
        [DllImport("user32.dll", SetLastError = true)]
        public static extern bool RegisterHotKey(IntPtr hWnd, int id, KeyModifiers fsModifiers, Keys vk); 
        [DllImport("user32.dll", SetLastError = true)]
        public static extern bool UnregisterHotKey(IntPtr hWnd, int id);

        [DllImport("user32", CharSet = CharSet.Ansi, SetLastError = true, ExactSpelling = true)]
        public static extern int BlockInput(bool bBlock);

        /// <summary>
        /// Flags combine by bitwise OR, so Ctrl with Shift passes 0x0006.
        /// </summary>
        [Flags]
        public enum KeyModifiers
        {
            None = 0x0000,
            Alt = 0x0001,
            Ctrl = 0x0002,
            Shift = 0x0004,
            WindowsKey = 0x0008
        }
    }
}
