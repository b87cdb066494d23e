using System.ComponentModel;
using System.Configuration.Install;
using System.ServiceProcess;

namespace MELBETRA.NVR.Service
{
    /// <summary>
    /// RunInstaller lets installutil find this installer and register the service.
    /// </summary>
    [RunInstaller(true)]
    public class ProjectInstaller : Installer
    {
        private ServiceInstaller service;
        private ServiceProcessInstaller process;

        public ProjectInstaller()
        {
            // Service Account Information 
            process = new ServiceProcessInstaller();
            // LocalSystem runs the service with full local rights and no password to configure.
            process.Account = ServiceAccount.LocalSystem;

            // Service Information 
            service = new ServiceInstaller();
            // Service control and uninstall find the service by this name, so changing it leaves
            // any service installed under the old name behind.
            service.ServiceName = "MELBETRA Hydra Media Server";
            service.StartType = ServiceStartMode.Automatic;

            // Installer 를 추가해 주지 않으면 서비스는 올라가지만 서비스 핸들 획득에 실패합니다. 
            Installers.Add(process);
            Installers.Add(service);
        }
    }
}
