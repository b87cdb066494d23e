/*
 * Traces method calls through log4net as a PostSharp boundary aspect: each woven method logs at
 * Debug on entry and on success, and at Error with its instance and arguments on exception. Logger
 * keeps one ILog per process-and-domain key from Helper.GetLoggerId. The first call for a key runs
 * ChangeLogFileName, which loads Log4Net.config and points the "trace" rolling file appender at a
 * file for this process and domain. Later calls with the same key reuse that logger, so it stays
 * named after the first declaring type seen.
 */
using System;
using System.Collections.Generic;

using PostSharp.Aspects;
using log4net;
using System.Reflection;
using System.Text;
using System.Diagnostics;
using PostSharp.Extensibility;
using System.IO;

namespace MELBETRA.NVR.AOP
{
    [Serializable]
    [HasInheritedAttribute()]
    public class PostSharpMethodTraceAdviceAttribute: OnMethodBoundaryAspect
    {
        /// <summary>
        /// Shared by every aspect instance and guarded by the lock in Logger.
        /// </summary>
        static Dictionary<string, ILog> logs = new Dictionary<string, ILog>(20);
        string methodName;

        /// <summary>
        /// Failures here are caught and only written to Debug output, so logging goes on with
        /// whatever configuration already exists.
        /// </summary>
        static void ChangeLogFileName()
        {
            try
            {
                string trace_file_path = null;
                string exe_path = null;
                exe_path = Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location);
                // A "pipeline" folder anywhere in the path, in any case, cuts the path there:
                // "C:\App\Pipeline\AddIns" becomes "C:\App\". Without an entry assembly, the
                // executing assembly's folder is kept.
                if (exe_path.ToLower().IndexOf("pipeline") >= 0)
                    exe_path = exe_path.Substring(0, exe_path.ToLower().IndexOf("pipeline"));
                else if (Assembly.GetEntryAssembly() != null)
                    exe_path = Path.GetDirectoryName(Assembly.GetEntryAssembly().Location);

                trace_file_path = Path.Combine(exe_path, "logs");
                Debug.WriteLine(string.Format("Logs Location={0}", trace_file_path));
                if (!System.IO.Directory.Exists(trace_file_path))
                    System.IO.Directory.CreateDirectory(trace_file_path);

                // Tries the resolved base folder first and falls back to this assembly's own
                // folder; if neither has the file, log4net is not configured here.
                string log4net_config = Path.Combine(exe_path, "Log4Net.config");
                if (File.Exists(log4net_config))
                    log4net.Config.XmlConfigurator.Configure(new FileInfo(log4net_config));
                else
                {
                    Debug.WriteLine(string.Format("Logs Location={0}", trace_file_path));
                    log4net_config = Path.Combine(Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location), "Log4Net.config");
                    if (File.Exists(log4net_config))
                    {
                        log4net.Config.XmlConfigurator.Configure(new FileInfo(log4net_config));
                    }
                }

                var repository = log4net.LogManager.GetRepository();
                var appenders = repository.GetAppenders();
                for (int i = 0; i < appenders.Length; i++)
                {
                    var appender = appenders[i];
                    Debug.WriteLine(string.Format("Appender={0}, update log file path={1}", appender.Name.ToLower(), 
                        (appender.Name.Trim().ToLower() == "trace" && appender is log4net.Appender.RollingFileAppender)));
                    // Only the first rolling file appender named "trace" gets the new path,
                    // because the loop breaks after it.
                    if (appender.Name.Trim().ToLower() == "trace" && appender is log4net.Appender.RollingFileAppender)
                    {
                        var fileAppender = (log4net.Appender.FileAppender)appender;
                        // For process "Viewer" with id 4120 in domain 1, this gives
                        // logs\trace_Viewer_4120_1.log.
                        fileAppender.File = System.IO.Path.Combine(trace_file_path, string.Format("trace_{0}_{1}_{2}.log",
                            System.Diagnostics.Process.GetCurrentProcess().ProcessName,
                            System.Diagnostics.Process.GetCurrentProcess().Id, AppDomain.CurrentDomain.Id));
                        // A new File value takes effect only after ActivateOptions reopens the
                        // appender.
                        fileAppender.ActivateOptions();
                        break;
                    }
                }
            }
            catch(Exception ex)
            {
                Debug.WriteLine(string.Format("ChangeLogFileName Fail\n{0}\n{1}\n{2}", ex.Message, ex.Source, ex.StackTrace));
            }
        }

        public override void CompileTimeInitialize(MethodBase method, AspectInfo aspectInfo)
        {
            // Runs when the aspect is woven, and the stored name travels with the serialized
            // aspect.
            methodName = method.DeclaringType.FullName + "." + method.Name;
        }

        [HasInheritedAttribute()]
        public override void OnEntry(MethodExecutionArgs args)
        {
            this.Logger(args.Method.DeclaringType).Debug(string.Format("AOP Trace {0}: OnEntry", methodName));
        }

        [HasInheritedAttribute()]
        public override void OnSuccess(MethodExecutionArgs args)
        {
            // Convert.ToString turns null into an empty string, so void or null results are logged
            // without a ReturnValue part.
            if(string.IsNullOrEmpty(Convert.ToString(args.ReturnValue)))
                this.Logger(args.Method.DeclaringType).Debug(string.Format("AOP Trace {0}: OnSuccess", methodName));
            else
                this.Logger(args.Method.DeclaringType).Debug(string.Format("AOP Trace {0}: OnSuccess, ReturnValue={1}", methodName, args.ReturnValue));
        }

        [HasInheritedAttribute()]
        public override void OnException(MethodExecutionArgs args)
        {
            StringBuilder s = new StringBuilder(1024);
            s.Append("AOP Trace ");
            s.Append(methodName);
            // Adds "(this=...; arg, arg)" so the error line shows the values that were passed in.
            s.Append(GetArgsInfo(args));
            s.AppendFormat(": Exception ", new object[0]);
            s.Append(args.Exception.GetType().Name);
            s.Append(": ");
            s.Append(args.Exception.Message);
            this.Logger(args.Method.DeclaringType).Error(s.ToString(), args.Exception);
        }

        ILog Logger(Type t)
        {
            lock (logs)
            {
                // Both the check and the add run under the lock, so only one thread can configure
                // the logger for a key.
                if (logs.ContainsKey(Helper.GetLoggerId()) == false)
                {
                    ChangeLogFileName();
                    logs.Add(Helper.GetLoggerId(), LogManager.GetLogger(t));
                }
                return logs[Helper.GetLoggerId()];
            }
        }

        public StringBuilder GetArgsInfo(MethodExecutionArgs args)
        {
            StringBuilder s = new StringBuilder(1024);
            s.Append('(');
            object instance = args.Instance;
            if (instance != null)
            {
                s.Append("this=");
                s.Append(instance);
                if (args.Arguments.Count > 0)
                    s.Append("; ");
            }

            for (int i = 0; i < args.Arguments.Count; i++)
            {
                if (i > 0) s.Append(", ");
                // Each argument is written through its ToString form, and null arguments appear as
                // "null".
                s.Append(args.Arguments.GetArgument(i) == null ? "null" : args.Arguments.GetArgument(i));
            }
            s.AppendFormat(")", new object[0]);
            return s;
        }

    }
}
