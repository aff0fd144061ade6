using System;
using System.IO;
using System.Reflection;
using System.ServiceModel;
using System.ServiceProcess;
using pelretix.Apps.RemoveTimer.RemoveTimerServiceReference;
using pelretix.Srvs.RemoveTimer;
using Xunit;

namespace RemoveTimer.Tests
{
    /// <summary>
    /// Starts the service in this process as its host does, by calling ServiceMain.OnStart, on a
    /// new database beside RemoveTimerService.exe; OnStop stops it.
    /// </summary>
    public class ServiceFixture : IDisposable
    {
        readonly ServiceMain _service = new ServiceMain();

        /// <summary>
        /// The app's client on the service's address. Its config-file form cannot run here: Mono
        /// looks the contract up through all types of the app's assembly, and its WPF types do
        /// not load.
        /// </summary>
        public static RemoveTimerServiceClient NewClient()
        {
            return new RemoveTimerServiceClient(new BasicHttpBinding(), new EndpointAddress("http://localhost:8734/RemoveTimerService/"));
        }

        public ServiceFixture()
        {
            File.Delete(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "galrozo.db"));
            // Mono reads application settings from the entry assembly's config, and a test has
            // none, so the file remover's interval is shortened here.
            pelretix.Srvs.RemoveTimer.Properties.Settings.Default["FileRemoverTimerInterval"] = 200;
            Call("OnStart", new object[] { new string[0] });
        }

        public void Dispose()
        {
            Call("OnStop", new object[0]);
        }

        void Call(string name, object[] args)
        {
            typeof(ServiceBase).GetMethod(name, BindingFlags.Instance | BindingFlags.NonPublic).Invoke(_service, args);
        }
    }

    [CollectionDefinition("Service")]
    public class ServiceCollection : ICollectionFixture<ServiceFixture>
    {
    }
}
