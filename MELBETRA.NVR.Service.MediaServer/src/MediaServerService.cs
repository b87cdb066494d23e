/*
 * Runs MediaServer as a Windows service and exposes it through a WCF ServiceHost. OnStart creates
 * the static MediaServer once, calls Startup, then hosts that same object. OnStop cleans it up,
 * closes the host and clears both statics. Diagnostics go only to Debug.WriteLine, which is
 * compiled out in builds without DEBUG.
 */
using System;
using System.ComponentModel;
using System.Diagnostics;
using System.ServiceModel;
using System.ServiceModel.Channels;
using System.ServiceModel.Description;
using System.ServiceProcess;
using System.Configuration.Install;
using MelbeTra.NVR.AddIn.Util;

namespace MELBETRA.NVR.Service
{
    class MediaServerService : ServiceBase
    {
        public static ServiceHost serviceHost = null;
        private static MediaServer srv = null;

        private IContainer components = null;

        public MediaServerService()
        {
            InitializeComponent();
            // InitializeComponent has just set a different name, and this assignment overrides it.
            ServiceName = "MELBETRA Hydra Media Service";
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            components = new Container();
            ServiceName = "ServiceMediaServer";
        }

        public static void Main()
        {
            try
            {
                Debug.WriteLine("Execute Service Main");
                ServiceBase.Run(new MediaServerService());
            }
            catch (Exception e)
            {
                Debug.WriteLine(e.Message);
                Debug.WriteLine(e.StackTrace);
            }
        }

        protected override void OnStart(string[] args)
        {
			try {
				Debug.WriteLine(string.Format("Execute Service OnStart {0}", "v1.4.0.35a"));
                // A host left from an earlier start is closed before being replaced, while srv is
                // reused.
                if (serviceHost != null)
                {
                    serviceHost.Close();
                }
                if (srv == null) srv = new MediaServer();
                // A failing Startup is only logged, so the host still opens around a MediaServer
                // that may not have started.
                try
                {
                    srv.Startup();
                }
                catch (Exception e)
                {
                    Debug.WriteLine("Media Server Service OnStart=>" + e.Message);
                    Debug.WriteLine("Media Server Service OnStart=>" + e.StackTrace);
                }
                // Passing an instance rather than a type sends every WCF call to this one
                // MediaServer, and the empty array gives no base addresses.
                serviceHost = new ServiceHost(srv,new Uri[]{});
                serviceHost.Open();
            }
            catch (Exception ex)
            {
                Debug.WriteLine(ex.Message);
                Debug.WriteLine(ex.StackTrace);
                Debug.WriteLine(ex.Source);
                if (ex.InnerException != null)
                {
                    Debug.WriteLine(ex.InnerException.Message);
                    Debug.WriteLine(ex.InnerException.StackTrace);
                    Debug.WriteLine(ex.InnerException.Source);
                }
                // Rethrowing lets ServiceBase report the start as failed.
                throw;
            }
        }

        protected override void OnStop()
        {
            try
            {
                Debug.WriteLine("Execute Service OnStop");
                // With no host, nothing is torn down. Exceptions here are logged and swallowed, so
                // Stop never reports failure.
                if (serviceHost != null)
                {
					ProcessUtility.KillTree(Process.GetCurrentProcess().Id, true);
                    srv.Cleanup();
                    serviceHost.Close();
                    // The statics are reset last so that a later OnStart builds a new MediaServer
                    // and host.
                    serviceHost = null;
                    srv = null;
                }
            }
            catch (Exception ex)
            {
                Debug.WriteLine(ex.Message);
                Debug.WriteLine(ex.StackTrace);
            }
        }
    }
}
