// The part's error log: time-stamped lines appended to AVM600_ErrorLog.txt beside the program.
using System;
using System.IO;

namespace AVM600
{
    public static class ErrorLog
    {
        /// <summary>
        /// Serialises appends within this process, so lines written from several threads don't
        /// interleave or collide on the file.
        /// </summary>
        private static readonly object m_Lock = new object();

        public static void WriteErrorLog(string where, Exception ex)
        {
            WriteErrorLog(where + " : " + ex);
        }
        public static void WriteErrorLog(Exception ex)
        {
            WriteErrorLog(ex.ToString());
        }
        public static void WriteErrorLog(byte[] data, Exception ex)
        {
            // The bytes are written as hex pairs joined by dashes, so {0x1A, 0x2B} gives "1A-2B".
            // Null data throws before anything is written.
            WriteErrorLog(BitConverter.ToString(data) + " : " + ex);
        }
        public static void WriteErrorLog(string message)
        {
            lock (m_Lock)
            {
                // AppendAllText creates the file on first use. Each line starts with a local
                // timestamp to the second.
                File.AppendAllText(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "AVM600_ErrorLog.txt"),
                    DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss ") + message + Environment.NewLine);
            }
        }
    }
}
