/*
 * Starts the program and decides whether this launch becomes the resident instance or only
 * forwards a request to one that already runs. It loads Config, opens the service client and
 * gathers file paths from the clipboard and from the arguments. It then tries to take a named
 * mutex. The owner starts the remoting server, an optional main window and the tray. Any other
 * launch packs its request into one XML envelope, sends it through the remoting client and exits.
 * Envelopes that reach the resident instance are parsed in RemotingServer_MessageEvent, and the
 * window work is queued onto the UI thread.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Security.Principal;
using System.Threading;
using System.Windows;
using System.Xml.Linq;
using pelretix.Apps.RemoveTimer.RemoveTimerServiceReference;

namespace pelretix.Apps.RemoveTimer
{
    /// <summary>
    /// App.xaml の相互作用ロジック
    /// </summary>
    public partial class App : System.Windows.Application
    {
        /// <summary>
        /// Named mutex that marks the resident instance. A forwarding launch disposes it and sets
        /// it to null, so Application_Exit only releases a mutex this process owns.
        /// </summary>
        Mutex _mutex;
        /// <summary>
        /// Created only in the resident instance, so Application_Exit checks it for null before
        /// disposing it.
        /// </summary>
        Tray _tray;

        /// <summary>
        /// サービスクライアントオブジェクト
        /// </summary>
        public static RemoveTimerServiceClient RemoveTimerService { get; private set; }
        /// <summary>
        /// ユーザID
        /// </summary>
        public static string UserId
        {
            get
            {
                // Returns the current Windows user's security identifier in its string form. It is
                // read fresh on every call.
                return WindowsIdentity.GetCurrent().User.ToString();
            }
        }

        /// <summary>
        /// 他プロセスからのメッセージ受信サーバ
        /// </summary>
        public static RemoveTimerRemotingServer RemotingServer { get; private set; }

        private void Application_Startup(object sender, StartupEventArgs e)
        {
            Config.Load();

            RemoveTimerService = new RemoveTimerServiceClient();
            // The client is opened before any flag is checked, so the silent and forwarding paths
            // open it too. Application_Exit closes it when Shutdown runs.
            RemoveTimerService.Open();

            // Flags are found with IndexOf, so their order does not matter, except that everything
            // after --files is taken as paths.
            var args = e.Args.ToList();
            var files = new List<string>();
            if (args.IndexOf("--clipboard") >= 0)
            {
                // Only present when --clipboard is given; the paths in the clipboard's file drop
                // list are added before any --files paths.
                files.AddRange(System.Windows.Clipboard.GetFileDropList().Cast<string>().ToList());
            }
            var idx = args.IndexOf("--files");
            if (idx >= 0)
            {
                // Takes every argument after --files. For example, with args
                // ["--window","--files","a.txt","b.txt"], idx is 1 and Count is 4, so GetRange(2,
                // 2) yields a.txt and b.txt. If --files is the last argument, nothing is added.
                files.AddRange( args.GetRange(idx + 1, args.Count() - idx - 1));
            }

            // Both silent flags end the process here, before the mutex is taken. No tray, window
            // or message follows, and any collected files go unused.
            if (args.IndexOf("--silent_register") >= 0)
            {
                this.Shutdown();
                return;
            }
            if (args.IndexOf("--silent_unregister") >= 0)
            {
                this.Shutdown();
                return;
            }

            _mutex = new Mutex(false, "AC096824-9AB4-4E8F-B767-96EEF08F0442");

            // WaitOne with a zero timeout returns at once. It is true when this process now owns
            // the mutex and becomes resident, and false when another process already holds the
            // same name.
            if (_mutex.WaitOne(0, false))
            {
                // 常駐プロセスとして起動

                RemotingServer = new RemoveTimerRemotingServer();
                RemotingServer.MessageEvent += RemotingServer_MessageEvent;

                if (args.IndexOf("--window") >= 0)
                {
                    // Collected files reach the window only with --window. A resident launch
                    // without that flag shows only the tray and does not register them.
                    var window = new MainWindow(files);
                    window.WindowStartupLocation = System.Windows.WindowStartupLocation.CenterScreen;
                    window.Show();
                }

                _tray = new Tray();
                _tray.Show();
            }
            else
            {
                // すでに起動済みの場合

                XElement message = null;
                // message starts null. Each builder creates the envelope on first use and appends
                // to it after that, so one send can carry ActivateWindow followed by
                // RegisterTimers.
                if (args.IndexOf("--window") >= 0)
                {
                    message = CreateRemotingMessageActivateWindow(message, true);
                }
                if (files.Count() > 0)
                {
                    message = CreateRemotingMessageRegisterTimers(message, files);
                }
                // With neither --window nor any file, nothing is sent and this launch just exits.
                if (message != null)
                {
                    var client = new RemoveTimerRemotingClient();
                    client.SendMessage(message);
                }

                // Disposed without a release because this process never owned it. Setting it to
                // null keeps Application_Exit from calling ReleaseMutex, which throws on a mutex
                // the calling thread does not own.
                _mutex.Dispose();
                _mutex = null;

                this.Shutdown();
            }
        }

        /// <summary>
        /// Runs on every Shutdown, including the early ones in Application_Startup, so each
        /// resource is checked for null first. Releasing the mutex lets a later launch become
        /// resident.
        /// </summary>
        private void Application_Exit(object sender, ExitEventArgs e)
        {
            if (_tray != null)
            {
                _tray.Dispose();
                _tray = null;
            }

            if (RemoveTimerService != null)
            {
                RemoveTimerService.Close();
                RemoveTimerService = null;
            }

            if (_mutex != null)
            {
                _mutex.ReleaseMutex();
                _mutex = null;
            }
        }

        /// <summary>
        /// A null x makes the Element chain throw, and the catch builds a new
        /// Lanvotro/mu.Apps.RemoveTimer/Remoting/Messages envelope. A non-null x is reused and the
        /// message is appended to it.
        /// </summary>
        XElement CreateRemotingMessageActivateWindow(XElement x, bool activate)
        {
            XElement messages;
            try
            {
                messages = x.Element("mu.Apps.RemoveTimer").Element("Remoting").Element("Messages");
            }
            catch
            {
                messages = new XElement("Messages");
                x = new XElement("Lanvotro",
                        new XElement("mu.Apps.RemoveTimer",
                            new XAttribute("version", "1.0.0"),
                            new XElement("Remoting",
                                messages)));
            }
            messages.Add( new XElement("Message",
                            new XAttribute("type", "Request"),
                            new XAttribute("action", "ActivateWindow"),
                            new XAttribute("value", activate.ToString())));

            return x;
        }
        /// <summary>
        /// Uses the same envelope handling as CreateRemotingMessageActivateWindow and appends one
        /// RegisterTimers request that lists every path.
        /// </summary>
        XElement CreateRemotingMessageRegisterTimers(XElement x, List<string> files)
        {
            XElement messages;
            try
            {
                messages = x.Element("mu.Apps.RemoveTimer").Element("Remoting").Element("Messages");
            }
            catch
            {
                messages = new XElement("Messages");
                x = new XElement("Lanvotro",
                        new XElement("mu.Apps.RemoveTimer",
                            new XAttribute("version", "1.0.0"),
                            new XElement("Remoting",
                                messages)));
            }
            var message = new XElement("Message",
                            new XAttribute("type", "Request"),
                            new XAttribute("action", "RegisterTimers"),
                            new XElement("Items"));
            // Each path becomes one Item. For files ["a","b"], this gives Items containing Item
            // path="a" and Item path="b".
            foreach (var file in files)
            {
                message.Element("Items").Add( new XElement("Item", new XAttribute("path", file)));
            }
            messages.Add(message);

            return x;
        }

        /// <summary>
        /// Handles envelopes built by the two Create methods. XElement.Parse returns the outer
        /// element, so the lookup starts at its mu.Apps.RemoveTimer child. A missing element along
        /// that path gives null and throws.
        /// </summary>
        void RemotingServer_MessageEvent(object sender, RemoveTimerRemotingArgs e)
        {
            var messages = XElement.Parse(e.Message).Element("mu.Apps.RemoveTimer").Element("Remoting").Element("Messages").Elements("Message");
            foreach (var message in messages)
            {
                var type = message.Attribute("type").Value;
                // Types and actions other than those listed fall through the switches and are
                // ignored. A missing type or action attribute throws.
                switch (type)
                {
                    case "Request":
                        {
                            var action = message.Attribute("action").Value;
                            switch (action)
                            {
                                case "ActivateWindow":
                                    {
                                        // Queued with BeginInvoke so the window code runs on the
                                        // UI thread. The value attribute is not read, and a new
                                        // window starts with null files when none is open.
                                        this.Dispatcher.BeginInvoke(new Action(() =>
                                        {
                                            var window = System.Windows.Application.Current.Windows.OfType<MainWindow>().FirstOrDefault();
                                            if (window == null)
                                            {
                                                window = new MainWindow(null);
                                                window.Show();
                                            }
                                            window.Activate();
                                        }));
                                    }
                                    break;
                                case "RegisterTimers":
                                    {
                                        // Paths are copied into a list before queuing, so the
                                        // lambda captures only that list.
                                        var files = new List<string>();
                                        foreach( var m in message.Element("Items").Elements("Item"))
                                        {
                                            files.Add(m.Attribute("path").Value);
                                        }
                                        this.Dispatcher.BeginInvoke(new Action(() =>
                                        {
                                            var window = System.Windows.Application.Current.Windows.OfType<MainWindow>().FirstOrDefault();
                                            // With no MainWindow open the paths are dropped. When
                                            // --window was also sent, ActivateWindow comes first
                                            // in the envelope and is queued first at the same
                                            // priority, so its window exists by the time this
                                            // runs.
                                            if (window != null)
                                            {
                                                var vm = (MainWindowViewModel)window.DataContext;
                                                vm.RegisterTimers(files);
                                            }

                                        }));
                                    }
                                    break;
                            }
                        }
                        break;

                    case "Notification":
                        {
                            var action = message.Attribute("action").Value;
                            switch (action)
                            {
                                case "RemovedFiles":
                                    {
                                        foreach (var m in message.Element("Items").Elements("Item"))
                                        {
                                            var device     = m.Attribute("device").Value;
                                            // objectId must be a decimal integer in the Int64
                                            // range, or Convert.ToInt64 throws. device and
                                            // fileIndex are declared inside the loop, so each
                                            // queued lambda keeps its own pair.
                                            var fileIndex  = Convert.ToInt64(m.Attribute("objectId").Value);
                                            this.Dispatcher.BeginInvoke(new Action(() =>
                                            {
                                                var window = System.Windows.Application.Current.Windows.OfType<MainWindow>().FirstOrDefault();
                                                if (window != null)
                                                {
                                                    var vm = (MainWindowViewModel)window.DataContext;
                                                    // Dropped when no MainWindow is open.
                                                    vm.DeleteTimer(device, fileIndex);
                                                }
                                            }));
                                        }
                                    }
                                    break;
                                case "FailedRemove":
                                    {
                                        foreach (var m in message.Element("Items").Elements("Item"))
                                        {
                                            var device = m.Attribute("device").Value;
                                            // Parses each item the same way as RemovedFiles, but
                                            // passes each pair to FailedTimer.
                                            var fileIndex = Convert.ToInt64(m.Attribute("objectId").Value);
                                            this.Dispatcher.BeginInvoke(new Action(() =>
                                            {
                                                var window = System.Windows.Application.Current.Windows.OfType<MainWindow>().FirstOrDefault();
                                                if (window != null)
                                                {
                                                    var vm = (MainWindowViewModel)window.DataContext;
                                                    vm.FailedTimer(device, fileIndex);
                                                }
                                            }));
                                        }
                                    }
                                    break;
                            }
                        }
                        break;
                }
            }
        }
    }
}
