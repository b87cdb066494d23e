/*
 * Registers this assembly for COM when run by an installer tool that honours RunInstaller(true),
 * and unregisters it on rollback or uninstall. Each action first runs the base Installer step,
 * then calls RegistrationServices, and turns a false result into an InstallException whose text
 * comes from FailureMessage. The components container is created by InitializeComponent in both
 * constructors and released in Dispose.
 */
using System.ComponentModel;
using System.Configuration.Install;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Security;

namespace AldeVex.Integration.Video
{
    [ComVisible(false)]
	[DesignerCategory("Code")]
	[RunInstaller(true)]
	public class MjpegCgiIntegrationInstaller : Installer
	{
		private System.ComponentModel.Container components;

        /// <summary>
        /// Adding the instance to the given container ties its disposal to that container.
        /// </summary>
        public MjpegCgiIntegrationInstaller(System.ComponentModel.IContainer container)
		{
			///
			/// Required for Windows.Forms Class Composition Designer support
			///
            container.Add(this);
			InitializeComponent();
		}

        public MjpegCgiIntegrationInstaller()
		{
			///
			/// Required for Windows.Forms Class Composition Designer support
			///
			InitializeComponent();
		}

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
	    protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if (components != null) 
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		#region Component Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
	    private void InitializeComponent()
		{
			components = new System.ComponentModel.Container();
		}
		#endregion

	    public override void Install( System.Collections.IDictionary stateSaver )
		{
            base.Install(stateSaver);
            RegistrationServices serv = new RegistrationServices();
            // SetCodeBase records the assembly's file location in the registry, so COM clients can
            // load it from the path where it was installed.
            if (!serv.RegisterAssembly(this.GetType().Assembly, AssemblyRegistrationFlags.SetCodeBase))
            {
                throw new InstallException(FailureMessage("Install"));
            }
		}

		public override void Rollback(System.Collections.IDictionary stateSaver)
		{
            base.Rollback(stateSaver);
            RegistrationServices serv = new RegistrationServices();
            if (!serv.UnregisterAssembly(this.GetType().Assembly))
            {
                throw new InstallException(FailureMessage("RollBack"));
            }
		}

		public override void Uninstall(System.Collections.IDictionary savedState)
		{
            base.Uninstall(savedState);
            RegistrationServices serv = new RegistrationServices();
            if (!serv.UnregisterAssembly(this.GetType().Assembly))
            {
                throw new InstallException(FailureMessage("Uninstall"));
            }
		}

        private string FailureMessage(string action)
        {
            // Every caller in this class passes an action name, giving for example "Failed to
            // Install with MjpegCgiIntegrationInstaller"; the null branch only names the type.
            if (action != null)
            {
                return string.Format("Failed to {0} with {1}", action, this.GetType().Name);
            }
            return string.Format("{0} failed.", this.GetType().Name);

        }
	}
}
