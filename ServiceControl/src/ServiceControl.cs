/*
 * Starts or stops one Windows service named on the command line, and reports each outcome to the
 * console and to the Application event log. Main registers an event source, splits the single
 * argument into a service name and an action, and finds that service among the installed ones. It
 * acts only when the service's current status calls for a change, then waits up to 300 seconds for
 * the new status. Each early return, and the finally block after the try, calls Cleanup, which
 * removes the event source again.
 */
using System;
using System.ServiceProcess;
using System.Diagnostics;

namespace AldeVex.AnalyticsService.Installer.CustomActions
{
    /// <summary>
    ///     Command Line Arguments<br />
    ///     arg[0]: name of the service and the operation to perform on it, separated by '|'
    /// </summary>
    internal class ServiceControl
    {
        /// <summary>
        /// If the target status is not reached within 300 seconds, WaitForStatus throws a timeout
        /// exception, which the catch block below logs and rethrows.
        /// </summary>
        private static readonly int ServiceControlTimeoutInSeconds = 300;
        private static readonly string EventLogSource = "ServiceControlCustomAction";
        private static EventLog mEventLog;
        static void Main(string[] args)
        {
            string msg = string.Empty;
            // if the specified event source does not exists then create it
            // Note: This operation locks the EventLog
            if (!EventLog.SourceExists(EventLogSource))
            {
                EventLog.CreateEventSource(EventLogSource, "Application");
            }

            // Created before any argument check, so that even argument errors reach the event log.
            mEventLog = new EventLog {Source = EventLogSource};

            // We require one argument (Service name and operation separated by '|')
            if (args.Length != 1)
            {
                msg = "Incorrect arguments";
                LogMsg(msg, EventLogEntryType.Error);
                Cleanup();
                return;
            }

            string argstr = args[0];
            // "Svc|stop|x" gives three parts, and only the first two are used; an argument without
            // '|' yields one part and is rejected below.
            string[] argParts = argstr.Split('|');

            if (argParts.Length < 2)
            {
                msg = "Insufficient arguments";
                LogMsg(msg, EventLogEntryType.Error);
                Cleanup();
                return;
            }

            string serviceName = argParts[0];
            string serviceAction = argParts[1];

            // see if the specified service is installed; and if so find its state
            ServiceController[] services = ServiceController.GetServices();

            ServiceController serviceToControl = null;

            foreach (ServiceController sc in services)
            {
                // Exact, case-sensitive match on the service's short name, not its display name.
                if (sc.ServiceName == serviceName)
                {
                    serviceToControl = sc;
                    break;
                }
            }

            if (serviceToControl == null)
            {
                msg = string.Format("Service {0} is not installed", serviceName);
                // Logged as Information rather than Error, so a missing service ends the run
                // without an error entry.
                LogMsg(msg, EventLogEntryType.Information);
                Cleanup();
                return;
            }

            try
            {
                // The action is case-insensitive, so "Start" and "START" both match.
                switch (serviceAction.ToLower())
                {
                    case "start":
                        // Any status other than Running, such as Stopped or StopPending, leads to
                        // a Start call.
                        if (serviceToControl.Status != ServiceControllerStatus.Running)
                        {
                            LogMsg("Starting service " + serviceName, EventLogEntryType.Information);
                            serviceToControl.Start();
                            serviceToControl.WaitForStatus(ServiceControllerStatus.Running,
                                                           TimeSpan.FromSeconds(
                                                               ServiceControlTimeoutInSeconds));
                            msg = string.Format("Service {0} started successfully", serviceName);
                            LogMsg(msg, EventLogEntryType.Information);
                        }
                        else
                        {
                            msg = string.Format("Service {0} is running - nothing to do", serviceName);
                            LogMsg(msg, EventLogEntryType.Information);
                        }
                        break;

                    case "stop":
                        // Only a Running service is stopped; a Paused or StartPending one is
                        // reported as not running and left alone.
                        if (serviceToControl.Status == ServiceControllerStatus.Running)
                        {
                            LogMsg("Stopping service " + serviceName, EventLogEntryType.Information);
                            serviceToControl.Stop();
                            serviceToControl.WaitForStatus(ServiceControllerStatus.Stopped,
                                                           TimeSpan.FromSeconds(
                                                               ServiceControlTimeoutInSeconds));
                            msg = string.Format("Service {0} stopped successfully", serviceName);
                            LogMsg(msg, EventLogEntryType.Information);
                        }
                        else
                        {
                            msg = string.Format("Service {0} is not running - nothing to do", serviceName);
                            LogMsg(msg, EventLogEntryType.Information);
                        }
                        break;

                    default:
                        LogMsg("Operation " + serviceAction + " not supported", EventLogEntryType.Warning);
                        break;
                }
            }
            catch (Exception ex)
            {
                msg = "Service control exception " + ex.Message;
                LogMsg(msg, EventLogEntryType.Error);
                // Rethrowing passes the exception on to the caller, after the finally block has
                // run Cleanup.
                throw;
            }
            finally
            {
                Cleanup();
            }
        }

        /// <summary>
        /// Deletes the event source registered in Main, so the source exists only while a run is in
        /// progress.
        /// </summary>
        private static void Cleanup()
        {
            if (EventLog.SourceExists(EventLogSource))
            {
                EventLog.DeleteEventSource(EventLogSource);
            }
        }

        private static void LogMsg(string message, EventLogEntryType type)
        {
            Console.WriteLine(message);
            try
            {
                // Failures writing to the event log are swallowed, so logging never aborts a
                // service operation; the console line above is still written.
                mEventLog.WriteEntry(message, type);
            }
            catch
            {
            }
        }
    }
}
