/*
 * Provides Win32 window calls through P/Invoke and a managed reader and writer for INI-style
 * files. Both INI methods match section headers and key= prefixes as exact, case-sensitive text
 * with no trimming, so spaces around the brackets or the equals sign keep a line from matching.
 */
using System.Text;
using System.Data.Sql;
using System;
using System.Runtime.InteropServices;
using System.Collections.Generic;
using System.IO;
namespace Win32API
{
    class API
    {
        [DllImport("user32.dll", EntryPoint = "ShowWindow")]
        public static extern int ShowWindow(IntPtr hwnd, SW_showMode nCmdShow);
        [DllImport("user32.dll", EntryPoint = "FindWindow")]
        public static extern IntPtr FindWindow(string lpClassName, string lpWindowName);

        /// <summary>
        /// kernel32's INI calls written in managed code (Mono has no kernel32): sets key=val in
        /// [section], adding the key or the section when missing.
        /// </summary>
        public static long WritePrivateProfileString(string section, string key, string val, string filePath)
        {
            // A missing file starts as an empty list. The key line is searched only between the
            // section header and the next line starting with a bracket; when it is absent, the key
            // is inserted just before that next header, or at the end. For example, setting y=2 in
            // A on the lines [A], x=1, [B] stops at [B] and gives [A], x=1, y=2, [B]. A missing
            // section is appended with the key after it.
            List<string> lines = File.Exists(filePath) ? new List<string>(File.ReadAllLines(filePath)) : new List<string>();
            int i = lines.IndexOf("[" + section + "]") + 1;
            if (i == 0)
            {
                lines.Add("[" + section + "]");
                i = lines.Count;
            }
            while (i < lines.Count && !lines[i].StartsWith("[") && !lines[i].StartsWith(key + "="))
                i++;
            if (i < lines.Count && lines[i].StartsWith(key + "="))
                lines[i] = key + "=" + val;
            else
                lines.Insert(i, key + "=" + val);
            File.WriteAllLines(filePath, lines.ToArray());
            // Returns 1 whenever the file write does not throw.
            return 1;
        }
        public static int GetPrivateProfileString(string section, string key, string def, StringBuilder retVal, int size, string filePath)
        {
            string value = def;
            string[] lines = File.Exists(filePath) ? File.ReadAllLines(filePath) : new string[0];
            // i is 0 when the header is missing, and the i > 0 test then skips the loop, so def is
            // returned. Otherwise the scan stops at the next section header.
            for (int i = Array.IndexOf(lines, "[" + section + "]") + 1; i > 0 && i < lines.Length && !lines[i].StartsWith("["); i++)
            {
                if (lines[i].StartsWith(key + "="))
                {
                    value = lines[i].Substring(key.Length + 1);
                    break;
                }
            }
            // retVal is cleared and refilled with the whole value, and the length of that value is
            // returned.
            retVal.Length = 0;
            retVal.Append(value);
            return value.Length;
        }

        /// <summary>
        /// Values passed to ShowWindow as nCmdShow.
        /// </summary>
        public enum SW_showMode
        {
            /// <summary>
            /// 隐藏窗口并激活其他窗口
            /// </summary>
            SW_HIDE = 0,
            /// <summary>
            /// 激活并显示一个窗口。如果窗口被最小化或最大化，系统将其回复到原来的尺寸和位置。在激活窗口时应指定这个标志
            /// </summary>
            SW_NORMAL = 1,
            /// <summary>
            /// 激活窗口并将其最大化
            /// </summary>
            SW_MAXIMIZE = 3,
            /// <summary>
            /// 以窗口最近一次的大小和状态显示窗口。激活窗口仍然维持激活状态
            /// </summary>
            SW_SHOWNOACTIVATE = 4,
            /// <summary>
            /// 在窗口原来的位置以原来的尺寸激活和显示窗口
            /// </summary>
            SW_SHOW = 5,
            /// <summary>
            /// 最小化窗口，并将激活窗口转移到Z序中的下一个顶层窗口
            /// </summary>
            SW_MINIMIZE = 6,
            /// <summary>
            /// 如果窗口处于最小化或最大化状态，系统将其恢复为原来的尺寸和位置
            /// </summary>
            SW_RESTORE = 9,
            /// <summary>
            /// 激活窗口并以窗口的默认状态显示
            /// </summary>
            SW_SHOWDEFAULT = 10
        }
    }
}
