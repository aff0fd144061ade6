/*
 * Shows the resident instance's notification-area icon and its context menu. The icon images come
 * from embedded PNG resources, and the menu texts come from Lang and are set again whenever the
 * display strings change. Each menu item opens an About, Preferences or main window, or activates
 * one that is already open, opens the help URL, or shuts the application down. A repeating timer
 * pings the service and switches to the service-not-found icon while that ping throws. Dispose
 * stops the timer and removes the icon.
 */
using System;
using System.Linq;
using System.Reflection;
using System.Drawing;
using System.Windows.Forms;

namespace pelretix.Apps.RemoveTimer
{
    class Tray : IDisposable
    {
        NotifyIcon _tray;
        Icon _trayIcon;
        /// <summary>
        /// Shown while the polling call to the service throws.
        /// </summary>
        Icon _trayIconServiceNotFound;
        ToolStripMenuItem _menuItemExit;
        ToolStripMenuItem _menuItemMain;
        ToolStripMenuItem _menuItemPref;
        ToolStripMenuItem _menuItemHelp;
        ToolStripMenuItem _menuItemAbout;
        /// <summary>
        /// Repeating timer whose Elapsed handler runs off the UI thread and sets the tray icon.
        /// </summary>
        System.Timers.Timer _pollingTimer;
        public Tray()
        {
            using (var stream = Assembly.GetExecutingAssembly().GetManifestResourceStream("mu.Apps.RemoveTimer.Images.Tray.png"))
            {
                // Converts the PNG bitmap into an icon through a native icon handle.
                _trayIcon = Icon.FromHandle(((Bitmap)Bitmap.FromStream(stream)).GetHicon());
            }
            using (var stream = Assembly.GetExecutingAssembly().GetManifestResourceStream("mu.Apps.RemoveTimer.Images.Tray_ServiceNotFound.png"))
            {
                _trayIconServiceNotFound = Icon.FromHandle(((Bitmap)Bitmap.FromStream(stream)).GetHicon());
            }

            _tray = new NotifyIcon();
            _tray.Text = "Remove Timer";
            _tray.Icon = _trayIcon;
            _menuItemAbout = new ToolStripMenuItem();
            _menuItemAbout.Click += this.MenuItemAbout_Click;
            _menuItemHelp = new ToolStripMenuItem();
            _menuItemHelp.Click += this.MenuItemHelp_Click;
            _menuItemPref = new ToolStripMenuItem();
            _menuItemPref.Click += this.MenuItemPref_Click;
            _menuItemMain = new ToolStripMenuItem();
            _menuItemMain.Click += this.MenuItemMain_Click;
            // The new bold font is built from the item's current font, the shared default menu
            // font, which is not this item's to dispose.
            var font = _menuItemMain.Font;
            _menuItemMain.Font = new Font(font, font.Style | FontStyle.Bold);
            _menuItemExit = new ToolStripMenuItem();
            _menuItemExit.Click += this.MenuItemExit_Click;
            var contextMenuStrip = new ContextMenuStrip();
            contextMenuStrip.Items.Add(_menuItemAbout);
            contextMenuStrip.Items.Add(_menuItemHelp);
            // In a ContextMenuStrip, adding the text "-" creates a separator.
            contextMenuStrip.Items.Add("-");
            contextMenuStrip.Items.Add(_menuItemPref);
            contextMenuStrip.Items.Add("-");
            contextMenuStrip.Items.Add(_menuItemMain);
            contextMenuStrip.Items.Add("-");
            contextMenuStrip.Items.Add(_menuItemExit);
            _tray.DoubleClick += this.Tray_DoubleClick;
            _tray.ContextMenuStrip = contextMenuStrip;

            // The handler is attached before the first SetDisplayString, so the texts are set now
            // and again after every language change.
            Lang.DisplayStringChanged += Lang_DisplayStringChanged;
            this.SetDisplayString();

            var dummy = new TrayDummyWindow();
            dummy.Show();

            // The first check runs one interval after startup. Until then the normal icon is
            // shown.
            _pollingTimer = new System.Timers.Timer(Config.ServicePollingInterval);
            _pollingTimer.AutoReset = true;
            _pollingTimer.Enabled = true;
            _pollingTimer.Elapsed += this._pollingTimer_Elapsed;
        }

        public void Show()
        {
            _tray.Visible = true;
        }
        public void Dispose()
        {
            if (_pollingTimer != null)
            {
                _pollingTimer.Enabled = false;
                _pollingTimer.Dispose();
                _pollingTimer = null;
            }

            if (_tray != null)
            {
                _tray.Dispose();
                _tray = null;
            }
        }

        /// <summary>
        /// A double-click does the same as the register-timer menu item.
        /// </summary>
        void Tray_DoubleClick(object sender, EventArgs e)
        {
            this.MenuItemMain_Click(sender, e);
        }

        void MenuItemExit_Click(object sender, EventArgs e)
        {
            // Shutting down raises Application_Exit, which disposes this tray.
            System.Windows.Application.Current.Shutdown();
        }
        void MenuItemMain_Click(object sender, EventArgs e)
        {
            // Only one MainWindow is kept. An existing window is restored from minimized and
            // brought to the front.
            var window = System.Windows.Application.Current.Windows.OfType<MainWindow>().FirstOrDefault();
            if (window == null)
            {
                window = new MainWindow(null);
                window.WindowStartupLocation = System.Windows.WindowStartupLocation.CenterScreen;
                window.Show();
            }
            else
            {
                window.WindowState = System.Windows.WindowState.Normal;
                window.Activate();
            }
        }
        void MenuItemPref_Click(object sender, EventArgs e)
        {
            var window = System.Windows.Application.Current.Windows.OfType<PreferenceWindow>().FirstOrDefault();
            if (window == null)
            {
                // The dialog's view model is filled from the current Config. ShowDialog blocks
                // until the window closes.
                var vm = new PreferenceWindowViewModel();
                vm.Timer.TimerConfig = Config.Timer.Clone();
                vm.StartTimerOnRegistration = Config.StartTimerOnRegistration;
                vm.Locale = Config.Locale;
                vm.IsCheckedStartupAtLogin = Config.StartupAtLogin;
                window = new PreferenceWindow();
                window.DataContext = vm;
                window.ShowDialog();

                // Values are written back to Config and saved only when the dialog returns true.
                // After that, the display language is switched to the chosen locale.
                if (window.DialogResult == true)
                {
                    Config.Timer.Mode = vm.Timer.Mode;
                    Config.Timer.DateTimeDateTime = vm.Timer.DateTimeDateTime;
                    Config.Timer.SpanDays = vm.Timer.SpanDays;
                    Config.Timer.SpanHour = vm.Timer.SpanHour;
                    Config.Timer.SpanMinute = vm.Timer.SpanMinute;
                    Config.StartTimerOnRegistration = vm.StartTimerOnRegistration;
                    Config.Locale = vm.Locale;
                    Config.StartupAtLogin = vm.IsCheckedStartupAtLogin;
                    Config.Save();
                    Lang.ChangeDisplayString(Config.Locale);
                }
            }
            else
            {
                window.Activate();
            }
        }
        void MenuItemHelp_Click(object sender, EventArgs e)
        {
            System.Diagnostics.Process.Start(Config.HelpUrl);
        }

        void MenuItemAbout_Click(object sender, EventArgs e)
        {
            var window = System.Windows.Application.Current.Windows.OfType<AboutWindow>().FirstOrDefault();
            if(window == null)
            {
                window = new AboutWindow();
                window.Show();
            }
            else
            {
                window.Activate();
            }
        }

        void _pollingTimer_Elapsed(object sender, System.Timers.ElapsedEventArgs e)
        {
            // Locking the timer keeps two Elapsed calls from pinging at the same time when one
            // call takes longer than the interval.
            lock (_pollingTimer)
            {
                try
                {
                    // The result of Nop is not used; only whether it throws matters. Any exception
                    // selects the service-not-found icon, and the next successful ping restores
                    // the normal one.
                    App.RemoveTimerService.Nop();
                    _tray.Icon = _trayIcon;
                }
                catch
                {
                    _tray.Icon = _trayIconServiceNotFound;
                }
            }
        }

        /// <summary>
        /// Called from the constructor and on every DisplayStringChanged. Each key must exist in
        /// the current display strings.
        /// </summary>
        void SetDisplayString()
        {
            _menuItemAbout.Text = Lang.CurrentDisplayString.Items["trayMenu_About"];
            _menuItemHelp.Text = Lang.CurrentDisplayString.Items["trayMenu_Help"];
            _menuItemPref.Text = Lang.CurrentDisplayString.Items["trayMenu_Preferences"];
            _menuItemMain.Text = Lang.CurrentDisplayString.Items["trayMenu_RegisterTimer"];
            _menuItemExit.Text = Lang.CurrentDisplayString.Items["trayMenu_Exit"];
        }

        void Lang_DisplayStringChanged(object sender, EventArgs e)
        {
            this.SetDisplayString();
        }
    }

    /// <summary>
    /// TrayDummyWindow.xaml の相互作用ロジック
    /// </summary>
    public partial class TrayDummyWindow : System.Windows.Window
    {
        public TrayDummyWindow()
        {
            InitializeComponent();
        }
    }
}
