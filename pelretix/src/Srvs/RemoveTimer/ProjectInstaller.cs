using System.ComponentModel;
using System.Configuration.Install;
using System.ServiceProcess;

namespace pelretix.Srvs.RemoveTimer
{
    /// <summary>
    /// RunInstaller(true) lets installation tools find this installer. The service runs as
    /// LocalSystem, so no username or password is set.
    /// </summary>
    [RunInstaller(true)]
    public class ProjectInstaller : Installer
    {
        private IContainer components = null;
        private ServiceProcessInstaller serviceProcessInstaller;
        /// <summary>
        /// The ServiceName given here must stay equal to the one set in ServiceMain.
        /// </summary>
        private ServiceInstaller serviceInstaller;

        public ProjectInstaller()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Component Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.serviceProcessInstaller = new System.ServiceProcess.ServiceProcessInstaller();
            this.serviceInstaller = new System.ServiceProcess.ServiceInstaller();

            // Service Process Installer 
            this.serviceProcessInstaller.Account = ServiceAccount.LocalSystem;
            this.serviceProcessInstaller.Password = null;
            this.serviceProcessInstaller.Username = null;

            // Service Installer 
            this.serviceInstaller.DisplayName = "Lanvotro Remove Timer Service";
            this.serviceInstaller.ServiceName = "galrozo";
            this.serviceInstaller.StartType = ServiceStartMode.Automatic;

            // Project Installer.
            this.Installers.AddRange(new System.Configuration.Install.Installer[] { serviceProcessInstaller, serviceInstaller });
        }
        #endregion
    }
}
