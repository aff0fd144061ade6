/*
 * Runs as the Windows service. OnStart opens the timer file, hosts RemoveTimerService over WCF and
 * starts the FileRemover; OnStop undoes these steps in reverse order.
 */
using System.ComponentModel;
using System.Configuration.Install;
using System.ServiceModel;
using System.ServiceProcess;

namespace pelretix.Srvs.RemoveTimer
{
    public class ServiceMain : ServiceBase
    {
        ServiceHost _serviceRemoveTimer = null;
        FileRemover _fileRemover = null;
        IContainer components = null;

        public ServiceMain()
        {
            InitializeComponent();
        }

        protected override void OnStart(string[] args)
        {
            // The file is opened, and created if missing, before the host or the remover can read
            // it.
            App.DB.Open();

            if (_serviceRemoveTimer != null)
            {
                _serviceRemoveTimer.Close();
            }
            // Constructed from the type alone, the host takes its endpoints from the application
            // configuration.
            _serviceRemoveTimer = new ServiceHost(typeof(RemoveTimerService));
            _serviceRemoveTimer.Open();

            if (_fileRemover != null)
            {
                _fileRemover.Stop();
            }
            _fileRemover = new FileRemover();
            _fileRemover.Start();
        }

        protected override void OnStop()
        {
            if (_fileRemover != null)
            {
                _fileRemover.Stop();
                _fileRemover = null;
            }

            if (_serviceRemoveTimer != null)
            {
                _serviceRemoveTimer.Close();
                _serviceRemoveTimer = null;
            }

            // The database closes last, once nothing else can touch it.
            App.DB.Close();
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        void InitializeComponent()
        {
            this.ServiceName = "galrozo";
        }
    }
}
