/*
 * Stores a pass mode for each device address in an INI file in the current directory. The address
 * is the section and "PassMode" is the key, read and written through Win32 private-profile calls.
 * The mode is written as its integer value, and reading returns -1 when the entry is missing or
 * not a number.
 */
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Animation;

using ConstantsAndTypes;

namespace AVM600
{
    public class SaveData
    {
        public static void WritePassMode(string address, AVM600.RS232.Command.RS232Command_PassMode.Mode mode)
        {
            Win32API.API.WritePrivateProfileString(address, "PassMode", ((int)mode).ToString(), GetFileName());
        }
        public static int ReadPassMode(string address)
        {
            StringBuilder sb = new StringBuilder(255);
            // A missing section or key yields the "-1" default, which then parses to -1; values
            // longer than the buffer come back truncated.
            Win32API.API.GetPrivateProfileString(address, "PassMode", "-1", sb, 255, GetFileName());
            if (sb.Length > 0)
            {
                int num = 0;
                if (int.TryParse(sb.ToString(), out num))
                {
                    return num;
                }
                else
                {
                    return -1;
                }
            }
            else
            {
                return -1;
            }
        }
        public static string GetFileName()
        {
            // Uses the process's working directory, not the executable's folder, so the file
            // location follows the current directory.
            return System.IO.Directory.GetCurrentDirectory() + @"\" + "AVM600_SaveData.ini";
        }
    }
}
