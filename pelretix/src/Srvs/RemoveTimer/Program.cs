/*
 * Chooses between command-line maintenance and running as a Windows service. Started
 * interactively, it acts on its arguments; otherwise it hands a ServiceMain to the service control
 * manager.
 */
using System;
using System.Configuration.Install;
using System.Reflection;
using System.ServiceProcess;

namespace pelretix.Srvs.RemoveTimer
{
    static class Program
    {
        static void Main(string[] args)
        {
            if (Environment.UserInteractive)
            {
                // Arguments run in the order given and unknown ones are ignored, so an interactive
                // start with no arguments does nothing.
                foreach (string parameter in args)
                {
                    switch (parameter)
                    {
                        case "--install":
                            try
                            {
                                // InstallHelper runs the assembly's installers on this
                                // executable's own path; the empty /LogFile= writes no install
                                // log.
                                ManagedInstallerClass.InstallHelper(
                                    new string[]
                                    {
                                        "/LogFile=",
                                        "/LogToConsole=false",
                                        Assembly.GetExecutingAssembly().Location
                                    }
                                );
                            }
                            catch (InvalidOperationException ex)
                            {
                                // An InvalidOperationException is reduced to its message, and
                                // later arguments still run.
                                Console.WriteLine(ex.Message);
                            }
                            break;
                        case "--uninstall":
                            try
                            {
                                // /u makes the same helper uninstall instead.
                                ManagedInstallerClass.InstallHelper(
                                    new string[]
                                    {
                                        "/LogFile=",
                                        "/LogToConsole=false",
                                        "/u",
                                        Assembly.GetExecutingAssembly().Location
                                    }
                                );
                            }
                            catch (InvalidOperationException ex)
                            {
                                Console.WriteLine(ex.Message);
                            }
                            break;
                        case "--delete_db":
                            // Deletes the timer file directly, without going through a running
                            // service.
                            App.DB.DeleteDB();
                            break;
                    }
                }
            }
            else
            {
                ServiceBase.Run(new ServiceMain());
            }
        }
    }
}
