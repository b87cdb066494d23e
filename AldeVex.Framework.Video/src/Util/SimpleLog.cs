// AldeVex.Framework.Video.Util, part of this assembly missing from the repo: a small logger
// writing "time LEVEL type - message" lines to System.Diagnostics.Trace.
using System;
using System.Diagnostics;

namespace AldeVex.Framework.Video.Util
{
    /// <summary>
    /// The four calls differ only in the level word that Write puts into the line.
    /// </summary>
    public interface ILog
    {
        void Debug(string message);
        void Info(string message);
        void Error(string message);
        void Error(string message, Exception exception);
    }

    public class SimpleLog : ILog
    {
        private readonly string name;

        private SimpleLog(string name)
        {
            this.name = name;
        }

        /// <summary>
        /// Each call builds a new logger named by the type's full name. For example, type Foo in
        /// namespace A.B logs as "A.B.Foo".
        /// </summary>
        public static ILog Create(Type type)
        {
            return new SimpleLog(type.FullName);
        }

        public void Debug(string message) { Write("DEBUG", message); }

        public void Info(string message) { Write("INFO", message); }

        public void Error(string message) { Write("ERROR", message); }

        /// <summary>
        /// Only exception.Message goes into the line. The stack trace and inner exceptions are not
        /// written, and a null exception throws here.
        /// </summary>
        public void Error(string message, Exception exception) { Write("ERROR", message + " (" + exception.Message + ")"); }

        private void Write(string level, string message)
        {
            // Example output: "14:03:07.250 INFO A.B.Foo - started". The time has milliseconds but
            // no date, and the line goes to whatever Trace listeners are attached.
            Trace.WriteLine(String.Format("{0:HH:mm:ss.fff} {1} {2} - {3}", DateTime.Now, level, name, message));
        }
    }
}
