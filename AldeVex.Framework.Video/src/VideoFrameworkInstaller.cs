/*
 * Registers this assembly for COM interop when run by an installation tool, and unregisters it on
 * rollback or uninstall. Each override runs the base Installer step first, then calls
 * RegistrationServices, and turns a false result into an InstallException.
 */
using System;
using System.ComponentModel;
using System.Collections;
using System.Configuration.Install;
using System.Runtime.InteropServices;

namespace AldeVex.Framework.Video
{
	/// <summary>
	/// Video Framework Installer
	/// </summary>

	[ComVisible(false)]
	[DesignerCategory("Code")]
	[RunInstaller(true)]
	public class VideoFrameworkInstaller : System.Configuration.Install.Installer
	{
		private System.ComponentModel.Container components;

		/// <summary>
		/// Adds this installer to the given container so that it is tracked with the container's
		/// other components.
		/// </summary>
		public VideoFrameworkInstaller( IContainer container)
		{
			///
			/// Required by the Windows.Forms Designer
			///

			container.Add( this);
			InitializeComponent();
		}

		public VideoFrameworkInstaller()
		{
			InitializeComponent();
		}

		/// Required by the Windows.Forms Designer
		private void InitializeComponent()
		{
			components = new System.ComponentModel.Container();
		}

		override public void Install(IDictionary stateSaver)
		{
			base.Install( stateSaver);

			RegistrationServices regServices = new RegistrationServices();

			// Uses the assembly of the runtime type, so a subclass declared in another assembly
			// registers that assembly instead.
			if( !regServices.RegisterAssembly(this.GetType().Assembly, 
				AssemblyRegistrationFlags.None))
			{
				throw new InstallException(FailureMessage("Install"));
			}
		}

		override public void Rollback(IDictionary stateSaver)
		{
			base.Rollback( stateSaver);

			RegistrationServices regServices = new RegistrationServices();

			if( !regServices.UnregisterAssembly(this.GetType().Assembly))
			{
				throw new InstallException(FailureMessage("Rollback"));
			}
		}

		override public void Uninstall(IDictionary savedState)
		{
			base.Uninstall( savedState);
			RegistrationServices regServices = new RegistrationServices();

			if( !regServices.UnregisterAssembly(this.GetType().Assembly))
			{
				throw new InstallException(FailureMessage("Uninstall"));
			}
		}

		/// <summary>
		/// A null action gives "VideoFrameworkInstaller failed."; "Install" gives "Failed to
		/// Install with VideoFrameworkInstaller".
		/// </summary>
		private string FailureMessage(string action)
		{
			if(action != null)
				return String.Format("Failed to {0} with {1}", action, this.GetType().Name);
			else
				return String.Format("{0} failed.", this.GetType().Name);
		}
	}
}
