using System;
using System.ServiceModel;
using System.ServiceProcess;

namespace MELBETRA.NVR.Service
{
    /// <summary>
    /// Service that publishes the monitor server through WCF (endpoints from the config) and starts its watch over the
    /// media server and the keypad, on the serial port given as start argument (COM2 when none).
    /// </summary>
    class MonitorServerService : ServiceBase
    {
        static ServiceHost serviceHost = null;

        public MonitorServerService()
        {
            ServiceName = "MELBETRA Hydra Monitor Server";
        }

        public static void Main()
        {
            ServiceBase.Run(new MonitorServerService());
        }

        protected override void OnStart(string[] args)
        {
            MonitorServer monitor = new MonitorServer();
            serviceHost = new ServiceHost(monitor, new Uri[] { });
            serviceHost.Open();
            monitor.Startup(args.Length > 0 ? args[0] : null);
        }

        protected override void OnStop()
        {
            serviceHost.Close();
        }
    }
}
