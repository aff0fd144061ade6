/*
 * Keeps a list of TimerInfo entries that mirrors the timers App.RemoveTimerService holds for
 * App.UserId, and offers the menu and toolbar commands of the main window over the entries the
 * user has checked. The constructor binds each command to an Execute/CanExecute pair, subscribes
 * to language changes and then loads the registered timers from the service. Files, or whole
 * directory trees, enter through RegisterTimers, which calls the service once per file not yet
 * listed and appends what it returns. Each service-backed action updates the local entry only
 * after the service call has returned. Most CanExecute methods also raise PropertyChanged for
 * their toolbar icon, so the icon getters pick an enabled or disabled image each time command
 * state is queried.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using System.Windows.Media.Imaging;

namespace pelretix.Apps.RemoveTimer
{
    class MainWindowViewModel : INotifyPropertyChanged
    {
        /// <summary>
        /// Casts App.Current to the application's App type so RemoveTimerService and UserId can be
        /// reached.
        /// </summary>
        App App { get { return (App)App.Current; } }

        /// <summary>
        /// Backing list shared by every command; GetCheckedTimerInfos reads this field directly,
        /// and the other members read it through TimerInfoList.
        /// </summary>
        ObservableCollection<TimerInfo> _timerInfoList = new ObservableCollection<TimerInfo>();

        /// <summary>
        /// Commands are created before the list is loaded. GetTimers in ListRegisteredTimers is not
        /// inside a try, so an exception from it leaves the constructor.
        /// </summary>
        public MainWindowViewModel()
        {
            FileRegisterCommand        = new Command(FileRegisterCommand_Execute,        FileRegisterCommand_CanExecute);
            FileUnregisterCommand      = new Command(FileUnregisterCommand_Execute,      FileUnregisterCommand_CanExecute);
            ViewSelectAllCommand       = new Command(ViewSelectAllCommand_Execute,       ViewSelectAllCommand_CanExecute);
            ViewUnSelectAllCommand     = new Command(ViewUnSelectAllCommand_Execute,     ViewUnSelectAllCommand_CanExecute);
            ViewSelectTimerStartedCommand = new Command(ViewSelectTimerStartedCommand_Execute, ViewSelectTimerStartedCommand_CanExecute);
            ViewSelectTimerPausedCommand  = new Command(ViewSelectTimerPausedCommand_Execute,  ViewSelectTimerPausedCommand_CanExecute);
            ViewSelectTimerFailedCommand  = new Command(ViewSelectTimerFailedCommand_Execute,  ViewSelectTimerFailedCommand_CanExecute);
            ViewRefreshCommand         = new Command(ViewRefreshCommand_Execute,         ViewRefreshCommand_CanExecute);
            TimerStartCommand          = new Command(TimerStartCommand_Execute,          TimerStartCommand_CanExecute);
            TimerStopCommand           = new Command(TimerStopCommand_Execute,           TimerStopCommand_CanExecute);
            TimerSettingCommand        = new Command(TimerSettingCommand_Execute,        TimerSettingCommand_CanExecute);
            HelpOnlineHelpCommand      = new Command(HelpOnlineHelpCommand_Execute,      HelpOnlineHelpCommand_CanExecute);
            HelpAboutCommand           = new Command(HelpAboutCommand_Execute,           HelpAboutCommand_CanExecute);

            // Lang_DisplayStringChanged re-raises every text property, so bound labels switch
            // language without rebuilding the window.
            Lang.DisplayStringChanged += Lang_DisplayStringChanged;

            ListRegisteredTimers();
        }

        /// <summary>
        /// A null list does nothing. Each path that is an existing file is registered, and each
        /// existing directory is walked recursively, so ["a.txt", "dir"] with dir holding x and
        /// sub\y registers a.txt, dir\x and dir\sub\y. Paths that are neither are skipped without a
        /// message. On an exception the user sees the failing path and chooses Yes to go on with
        /// the next path or No to stop; timers registered before the failure stay in the list.
        /// </summary>
        public void RegisterTimers(List<string> paths)
        {
            if (paths != null)
            {
                // Brings the main window to the front so the error box below, which it owns,
                // appears over it. mainWindow may be null if no MainWindow is open.
                var mainWindow = App.Current.Windows.OfType<MainWindow>().FirstOrDefault();
                if (mainWindow != null) mainWindow.Activate();

                foreach (var path in paths)
                {
                    // p names the path shown in the error message. It starts as the top-level path
                    // and follows each file inside a directory, so the message names the file that
                    // failed rather than its directory.
                    string p = path;
                    try
                    {
                        if (System.IO.File.Exists(path))
                        {
                            //----------------------------------------
                            // ファイルを登録
                            //----------------------------------------
                            RegisterTimer(path);

                        }
                        else if (System.IO.Directory.Exists(path))
                        {
                            //----------------------------------------
                            // ディレクトリ配下のファイルを登録
                            //----------------------------------------
                            foreach (string file in System.IO.Directory.EnumerateFiles(path, "*", System.IO.SearchOption.AllDirectories))
                            {
                                // Because the catch sits outside this inner loop, one failing file
                                // ends the walk of the rest of this directory; answering Yes
                                // resumes with the next top-level path.
                                p = file;
                                RegisterTimer(file);
                            }
                        }
                        else
                        {
                            // Paths that no longer exist are passed over silently, with no error
                            // dialog.
                            continue;
                        }
                    }
                    catch
                    {
                        // The localized template from the current language table gets p inserted
                        // as its format argument.
                        string msg = string.Format(Lang.CurrentDisplayString.Items["RegisterTimerErrorMessage"], p);
                        // Yes is the default button. Only No returns early, leaving the remaining
                        // paths unprocessed.
                        if (MessageBox.Show(mainWindow, msg, Lang.CurrentDisplayString.Items["RegisterTimerErrorMessageCaption"], MessageBoxButton.YesNo, MessageBoxImage.Exclamation, MessageBoxResult.Yes) == MessageBoxResult.No)
                        {
                            return;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Builds a FileID from the path and skips the file if any listed entry's FileID compares
        /// equal with ==, so a file already in the list makes no further service call. Exceptions
        /// from FileID or the service are not caught here and reach the catch in RegisterTimers.
        /// </summary>
        void RegisterTimer(string filePath)
        {
            var fileID = FileID.NewFileID(filePath);
            var info = TimerInfoList.Where(p => p.FileID == fileID).FirstOrDefault();
            if (info == null)
            {
                // Sends the user id, the fixed kind "File", the device and file index (as a
                // string) from the FileID, the default fire time and start-on-registration flag
                // from Config, the path, and the same fixed GUID string every service call in this
                // class passes.
                var timerXml = App.RemoveTimerService.RegisterTimer(
                    App.UserId,
                    "File",
                    fileID.Device,
                    fileID.FileIndex.ToString(),
                    Config.Timer.TimerDateTime,
                    Config.StartTimerOnRegistration,
                    filePath,
                    "F482BBF2-CCC4-4363-B1C7-E4148359154D");

                // The entry is added only after the service call returned, so a failed
                // registration leaves the list unchanged.
                TimerInfoList.Add(TimerInfo.NewTimerInfo(timerXml));
            }
        }

        /// <summary>
        /// Matches the device without regard to case through ToUpper and the file index exactly;
        /// only the first match is removed, and no match does nothing. This changes the local list
        /// only and makes no service call.
        /// </summary>
        public void DeleteTimer(string device, long fileIndex)
        {
            var info = TimerInfoList.Where(p => p.FileID.Device.ToUpper() == device.ToUpper() && p.FileID.FileIndex == fileIndex).FirstOrDefault();
            if (info != null)
            {
                TimerInfoList.Remove(info);
            }
        }

        /// <summary>
        /// Uses the same case-insensitive device and exact index match as DeleteTimer. RemoveFailed
        /// entries become eligible for TimerStopCommand and for ViewSelectTimerFailedCommand.
        /// </summary>
        public void FailedTimer(string device, long fileIndex)
        {
            var info = TimerInfoList.Where(p => p.FileID.Device.ToUpper() == device.ToUpper() && p.FileID.FileIndex == fileIndex).FirstOrDefault();
            if (info != null)
            {
                info.ActivateState = ActivateState.RemoveFailed;
            }
        }

        /// <summary>
        /// Appends without clearing, so a caller wanting a fresh list must clear it first, as
        /// ViewRefreshCommand_Execute does. Any timer that NewTimerInfo cannot turn into an entry
        /// is dropped silently, and the rest still load.
        /// </summary>
        void ListRegisteredTimers()
        {
            var timers = App.RemoveTimerService.GetTimers(App.UserId, "F482BBF2-CCC4-4363-B1C7-E4148359154D");
            foreach (var timer in timers)
            {
                try { TimerInfoList.Add(TimerInfo.NewTimerInfo(timer)); }
                catch { }
            }
        }

        /// <summary>
        /// Returns a deferred query, so each enumeration reflects the check marks at that moment
        /// rather than at the time of the call.
        /// </summary>
        IEnumerable<TimerInfo> GetCheckedTimerInfos()
        {
            return _timerInfoList.Where(p => p.IsChecked == true);
        }

        #region [mainWindow] - プロパティー定義

        public ObservableCollection<TimerInfo> TimerInfoList
        {
            get { return _timerInfoList; }
            // PropertyChanged is raised only when a different collection instance is assigned;
            // changes inside the collection are reported by ObservableCollection itself.
            set { if (_timerInfoList != value) { _timerInfoList = value; OnPropertyChanged("TimerInfoList"); } }
        }

        /// <summary>
        /// Every icon getter builds a new BitmapImage from a relative image path on each read; this
        /// one has no disabled image.
        /// </summary>
        public BitmapImage ToolBarIconRegister
        {
            get
            {
                return new BitmapImage(new Uri("images/CmdRegister.png", UriKind.Relative));
            }
        }
        /// <summary>
        /// Enabled image when at least one entry is checked, matching
        /// FileUnregisterCommand_CanExecute.
        /// </summary>
        public BitmapImage ToolBarIconUnregister
        {
            get
            {
                if(GetCheckedTimerInfos().Count() > 0) return new BitmapImage(new Uri("images/CmdUnregister.png", UriKind.Relative));
                else return new BitmapImage(new Uri("images/CmdUnregister_Disabled.png", UriKind.Relative));
            }
        }
        /// <summary>
        /// This and the next three selection icons are enabled whenever the list has any entry,
        /// matching their CanExecute methods.
        /// </summary>
        public BitmapImage ToolBarIconSelectAll
        {
            get 
            {
                if(TimerInfoList.Count() > 0) return new BitmapImage(new Uri("images/CmdSelectAll.png", UriKind.Relative));
                else return new BitmapImage(new Uri("images/CmdSelectAll_Disabled.png", UriKind.Relative));
            }
        }

        public BitmapImage ToolBarIconUnselectAll
        {
            get
            {
                if (TimerInfoList.Count() > 0) return new BitmapImage(new Uri("images/CmdUnselectAll.png", UriKind.Relative));
                else return new BitmapImage(new Uri("images/CmdUnselectAll_Disabled.png", UriKind.Relative));
            }
        }
        public BitmapImage ToolBarIconSelectTimerStarted
        {
            get
            {
                if (TimerInfoList.Count() > 0) return new BitmapImage(new Uri("images/CmdSelectTimerStarted.png", UriKind.Relative));
                else return new BitmapImage(new Uri("images/CmdSelectTimerStarted_Disabled.png", UriKind.Relative));
            }
        }
        public BitmapImage ToolBarIconSelectTimerPaused
        {
            get
            {
                if (TimerInfoList.Count() > 0) return new BitmapImage(new Uri("images/CmdSelectTimerPaused.png", UriKind.Relative));
                else return new BitmapImage(new Uri("images/CmdSelectTimerPaused_Disabled.png", UriKind.Relative));
            }
        }
        public BitmapImage ToolBarIconSelectTimerFailed
        {
            get
            {
                if (TimerInfoList.Count() > 0) return new BitmapImage(new Uri("images/CmdSelectTimerFailed.png", UriKind.Relative));
                else return new BitmapImage(new Uri("images/CmdSelectTimerFailed_Disabled.png", UriKind.Relative));
            }
        }
        /// <summary>
        /// Enabled only when a checked entry is paused, the same filter TimerStartCommand uses;
        /// e.g. checked entries in Started and Failed give the disabled image.
        /// </summary>
        public BitmapImage ToolBarIconTimerStarted
        {
            get
            {
                if (GetCheckedTimerInfos().Where(p => p.ActivateState == ActivateState.TimerPaused).Count() > 0) return new BitmapImage(new Uri("images/CmdTimerStarted.png", UriKind.Relative));
                else return new BitmapImage(new Uri("images/CmdTimerStarted_Disabled.png", UriKind.Relative));
            }
        }
        /// <summary>
        /// Enabled when a checked entry is started or failed, the same filter TimerStopCommand
        /// uses.
        /// </summary>
        public BitmapImage ToolBarIconTimerPaused
        {
            get
            {
                if (GetCheckedTimerInfos().Where(p => p.ActivateState == ActivateState.TimerStarted || p.ActivateState == ActivateState.RemoveFailed).Count() > 0) return new BitmapImage(new Uri("images/CmdTimerPaused.png", UriKind.Relative));
                else return new BitmapImage(new Uri("images/CmdTimerPaused_Disabled.png", UriKind.Relative));
            }
        }
        /// <summary>
        /// Enabled when at least one entry is checked, since the setting dialog applies to every
        /// checked entry.
        /// </summary>
        public BitmapImage ToolBarIconTimerSetting
        {
            get
            {
                if(GetCheckedTimerInfos().Count() > 0) return new BitmapImage(new Uri("images/CmdTimerSetting.png", UriKind.Relative));
                else return new BitmapImage(new Uri("images/CmdTimerSetting_Disabled.png", UriKind.Relative));
            }
        }
        #endregion

        #region [mainWindow] - 文言定義


        // ウィンドウタイトル
        public string WindowTitle
        {
            get
            {
                // Each text property is looked up in the current language table on every read, so
                // raising its name after a language change is enough to refresh the binding.
                return Lang.CurrentDisplayString.Items["mainWindow_Title"];
            }
        }

        // リスト表示領域の見出し
        public string ListViewName
        {
            get
            {
                return Lang.CurrentDisplayString.Items["mainWindow_ListHeaderName"];
            }
        }
        // タイマー見出し
        public string ListViewTimer
        {
            get
            {
                return Lang.CurrentDisplayString.Items["mainWindow_ListHeaderTimer"];
            }
        }
        // リスト表示領域の見出し
        public string ListViewRegistered
        {
            get
            {
                return Lang.CurrentDisplayString.Items["mainWindow_ListHeaderRegistered"];
            }
        }
        // リスト表示領域の見出し
        public string ListViewDirectory
        {
            get
            {
                return Lang.CurrentDisplayString.Items["mainWindow_ListHeaderDirectory"];
            }
        }

        // [ファイル] メニュー
        public string MenuFile
        {
            get
            {
                return Lang.CurrentDisplayString.Items["mainWindow_MenuFile"];
            }
        }
        public string MenuFileRegister
        {
            get
            {
                return Lang.CurrentDisplayString.Items["mainWindow_MenuFileRegister"];
            }
        }
        public string MenuFileUnregister
        {
            get
            {
                return Lang.CurrentDisplayString.Items["mainWindow_MenuFileUnregister"];
            }
        }
        public string MenuFileExit
        {
            get
            {
                return Lang.CurrentDisplayString.Items["mainWindow_MenuFileExit"];
            }
        }

        // [表示] メニュー
        public string MenuView
        {
            get
            {
                return Lang.CurrentDisplayString.Items["mainWindow_MenuView"];
            }
        }
        public string MenuViewSelectAll
        {
            get
            {
                return Lang.CurrentDisplayString.Items["mainWindow_MenuViewSelectAll"];
            }
        }
        public string MenuViewUnselectAll
        {
            get
            {
                return Lang.CurrentDisplayString.Items["mainWindow_MenuViewUnselectAll"];
            }
        }
        public string MenuViewSelectTimerStarted
        {
            get
            {
                return Lang.CurrentDisplayString.Items["mainWindow_MenuViewSelectTimerStarted"];
            }
        }
        public string MenuViewSelectTimerPaused
        {
            get
            {
                return Lang.CurrentDisplayString.Items["mainWindow_MenuViewSelectTimerPaused"];
            }
        }
        public string MenuViewSelectTimerFailed
        {
            get
            {
                return Lang.CurrentDisplayString.Items["mainWindow_MenuViewSelectTimerFailed"];
            }
        }
        public string MenuViewRefresh
        {
            get
            {
                return Lang.CurrentDisplayString.Items["mainWindow_MenuViewRefresh"];
            }
        }

        // [タイマー] メニュー
        public string MenuTimer
        {
            get
            {
                return Lang.CurrentDisplayString.Items["mainWindow_MenuTimer"];
            }
        }
        public string MenuTimerStart
        {
            get
            {
                return Lang.CurrentDisplayString.Items["mainWindow_MenuTimerStart"];
            }
        }
        public string MenuTimerPause
        {
            get
            {
                return Lang.CurrentDisplayString.Items["mainWindow_MenuTimerPause"];
            }
        }
        public string MenuTimerSetting
        {
            get
            {
                return Lang.CurrentDisplayString.Items["mainWindow_MenuTimerSetting"];
            }
        }

        // [ヘルプ] メニュー
        public string MenuHelp
        {
            get
            {
                return Lang.CurrentDisplayString.Items["mainWindow_MenuHelp"];
            }
        }
        public string MenuHelpOnlineHelp
        {
            get
            {
                return Lang.CurrentDisplayString.Items["mainWindow_MenuHelpOnlineHelp"];
            }
        }
        public string MenuHelpAbout
        {
            get
            {
                return Lang.CurrentDisplayString.Items["mainWindow_MenuHelpAbout"];
            }
        }

        #endregion

        #region [mainWindow] - メニューのCommand定義

        /// <summary>
        /// Each command is assigned once in the constructor; the private setter keeps bindings
        /// pointing at the same instance.
        /// </summary>
        public ICommand FileRegisterCommand { get; private set; }
        /// <summary>
        /// Opens a multi-select file dialog and hands the chosen files to RegisterTimers;
        /// cancelling does nothing.
        /// </summary>
        public void FileRegisterCommand_Execute(object parameter)
        {
            var ofd = new Microsoft.Win32.OpenFileDialog();
            ofd.Multiselect = true;
            ofd.Title = "ファイルの選択";
            if (ofd.ShowDialog() == true)
            {
                RegisterTimers(ofd.FileNames.ToList());
            }
        }
        public bool FileRegisterCommand_CanExecute(object parameter)
        {
            // Raising the icon name here makes the toolbar image re-read each time command state
            // is queried.
            OnPropertyChanged("ToolBarIconRegister");
            return true;
        }
        public ICommand FileUnregisterCommand { get; private set; }
        /// <summary>
        /// Unregisters each checked entry with the service. A failure is swallowed and that entry
        /// stays in the list, still checked; only entries the service accepted are removed.
        /// </summary>
        public void FileUnregisterCommand_Execute(object parameter)
        {
            // Removals are collected and done after the loop because the checked query enumerates
            // TimerInfoList, and removing from an ObservableCollection during that enumeration
            // would throw InvalidOperationException.
            List<TimerInfo> processedList = new List<TimerInfo>();
            foreach (var item in GetCheckedTimerInfos())
            {
                try
                {
                    App.RemoveTimerService.UnregisterTimer(App.UserId, item.TimerId, "F482BBF2-CCC4-4363-B1C7-E4148359154D");
                    processedList.Add(item);

                }
                catch
                {
                }
            }

            foreach(var item in processedList)
            {
                TimerInfoList.Remove(item);
            }
        }
        /// <summary>
        /// Also refreshes the unregister icon, then enables the command only when something is
        /// checked.
        /// </summary>
        public bool FileUnregisterCommand_CanExecute(object parameter)
        {
            OnPropertyChanged("ToolBarIconUnregister");

            return GetCheckedTimerInfos().Count() > 0;
        }
        public ICommand ViewSelectAllCommand { get; private set; }
        /// <summary>
        /// Checks every entry; the entries themselves carry the state, so the list needs no reload.
        /// </summary>
        public void ViewSelectAllCommand_Execute(object parameter)
        {
            foreach (var timerInfo in TimerInfoList)
            {
                timerInfo.IsChecked = true;
            }
        }
        /// <summary>
        /// Also refreshes the select-all icon; an empty list disables the command.
        /// </summary>
        public bool ViewSelectAllCommand_CanExecute(object parameter)
        {
            OnPropertyChanged("ToolBarIconSelectAll");

            return TimerInfoList.Count() > 0;
        }
        public ICommand ViewUnSelectAllCommand { get; private set; }
        /// <summary>
        /// Clears every check mark, which in turn disables the commands that need checked entries.
        /// </summary>
        public void ViewUnSelectAllCommand_Execute(object parameter)
        {
            foreach (var timerInfo in TimerInfoList)
            {
                timerInfo.IsChecked = false;
            }
        }
        /// <summary>
        /// Also refreshes the unselect-all icon; an empty list disables the command.
        /// </summary>
        public bool ViewUnSelectAllCommand_CanExecute(object parameter)
        {
            OnPropertyChanged("ToolBarIconUnselectAll");

            return TimerInfoList.Count() > 0;
        }
        public ICommand ViewSelectTimerStartedCommand { get; private set; }
        /// <summary>
        /// Replaces the selection rather than adding to it: with entries Started, Paused and Failed
        /// only the first ends up checked.
        /// </summary>
        public void ViewSelectTimerStartedCommand_Execute(object parameter)
        {
            foreach (var timerInfo in TimerInfoList)
            {
                timerInfo.IsChecked = (timerInfo.ActivateState == ActivateState.TimerStarted);
            }
        }
        /// <summary>
        /// Also refreshes the select-started icon; an empty list disables the command.
        /// </summary>
        public bool ViewSelectTimerStartedCommand_CanExecute(object parameter)
        {
            OnPropertyChanged("ToolBarIconSelectTimerStarted");

            return TimerInfoList.Count() > 0;
        }
        public ICommand ViewSelectTimerPausedCommand { get; private set; }
        /// <summary>
        /// Checks exactly the paused entries and unchecks all others.
        /// </summary>
        public void ViewSelectTimerPausedCommand_Execute(object parameter)
        {
            foreach (var timerInfo in TimerInfoList)
            {
                timerInfo.IsChecked = (timerInfo.ActivateState == ActivateState.TimerPaused);
            }
        }
        /// <summary>
        /// Also refreshes the select-paused icon; an empty list disables the command.
        /// </summary>
        public bool ViewSelectTimerPausedCommand_CanExecute(object parameter)
        {
            OnPropertyChanged("ToolBarIconSelectTimerPaused");

            return TimerInfoList.Count() > 0;
        }
        public ICommand ViewSelectTimerFailedCommand { get; private set; }
        /// <summary>
        /// Checks exactly the entries marked RemoveFailed, for example by FailedTimer, and unchecks
        /// all others.
        /// </summary>
        public void ViewSelectTimerFailedCommand_Execute(object parameter)
        {
            foreach (var timerInfo in TimerInfoList)
            {
                timerInfo.IsChecked = (timerInfo.ActivateState == ActivateState.RemoveFailed);
            }
        }
        /// <summary>
        /// Also refreshes the select-failed icon; an empty list disables the command.
        /// </summary>
        public bool ViewSelectTimerFailedCommand_CanExecute(object parameter)
        {
            OnPropertyChanged("ToolBarIconSelectTimerFailed");

            return TimerInfoList.Count() > 0;
        }
        public ICommand ViewRefreshCommand { get; private set; }
        /// <summary>
        /// Discards the current entry objects and rebuilds them from the service. If GetTimers
        /// throws, the list stays empty.
        /// </summary>
        public void ViewRefreshCommand_Execute(object parameter)
        {
            TimerInfoList.Clear();
            ListRegisteredTimers();
        }
        /// <summary>
        /// Always enabled and raises no icon change.
        /// </summary>
        public bool ViewRefreshCommand_CanExecute(object parameter)
        {
            return true;
        }
        public ICommand TimerStartCommand { get; private set; }
        /// <summary>
        /// Only checked paused entries are sent to ActivateTimer. The local state turns Started
        /// only after the call returns, and a failure leaves that entry paused without a message.
        /// </summary>
        public void TimerStartCommand_Execute(object parameter)
        {
            foreach (var item in GetCheckedTimerInfos().Where(p => p.ActivateState == ActivateState.TimerPaused))
            {
                try
                {
                    App.RemoveTimerService.ActivateTimer(App.UserId, item.TimerId, "F482BBF2-CCC4-4363-B1C7-E4148359154D");
                    item.ActivateState = ActivateState.TimerStarted;
                }
                catch
                {
                }
            }
        }
        /// <summary>
        /// Also refreshes the start icon, then enables only when a checked entry is paused.
        /// </summary>
        public bool TimerStartCommand_CanExecute(object parameter)
        {
            OnPropertyChanged("ToolBarIconTimerStarted");

            return GetCheckedTimerInfos().Where(p => p.ActivateState == ActivateState.TimerPaused).Count() > 0;
        }
        public ICommand TimerStopCommand { get; private set; }
        /// <summary>
        /// Checked entries that are started or failed are sent to DeactivateTimer and set to Paused
        /// once it returns; a failure leaves that entry's state unchanged.
        /// </summary>
        public void TimerStopCommand_Execute(object parameter)
        {
            foreach (var item in GetCheckedTimerInfos().Where(p => p.ActivateState == ActivateState.TimerStarted || p.ActivateState == ActivateState.RemoveFailed))
            {
                try
                {
                    App.RemoveTimerService.DeactivateTimer(App.UserId, item.TimerId, "F482BBF2-CCC4-4363-B1C7-E4148359154D");
                    item.ActivateState = ActivateState.TimerPaused;
                }
                catch
                {
                }
            }
        }
        /// <summary>
        /// Also refreshes the pause icon, then enables only when a checked entry is started or
        /// failed.
        /// </summary>
        public bool TimerStopCommand_CanExecute(object parameter)
        {
            OnPropertyChanged("ToolBarIconTimerPaused");

            return GetCheckedTimerInfos().Where(p => p.ActivateState == ActivateState.TimerStarted || p.ActivateState == ActivateState.RemoveFailed).Count() > 0;
        }
        public ICommand TimerSettingCommand { get; private set; }
        /// <summary>
        /// Shows the setting dialog with the number of checked entries and a configuration from
        /// Config.Timer.Clone(). On OK every checked entry gets the chosen time, first on the
        /// service and then locally. No try surrounds the service call, so an exception ends the
        /// loop and leaves the entries already handled updated.
        /// </summary>
        public void TimerSettingCommand_Execute(object parameter)
        {
            var selectedList = GetCheckedTimerInfos();
            var vm = new TimerSettingWindowViewModel();
            vm.Count = selectedList.Count();
            vm.TimerConfig = Config.Timer.Clone();

            var dlg = new TimerSettingWindow();
            dlg.DataContext = vm;
            dlg.Owner = App.Current.Windows.OfType<MainWindow>().FirstOrDefault();
            if (dlg.ShowDialog() == true)
            {
                // selectedList is the deferred query, so it is evaluated again here after the
                // dialog has closed.
                foreach (var item in selectedList)
                {
                    App.RemoveTimerService.UpdateTimerDateTime(App.UserId, item.TimerId, vm.TimerDateTime, "F482BBF2-CCC4-4363-B1C7-E4148359154D");
                    item.FireDateTime = vm.TimerDateTime;
                }
            }
        }
        /// <summary>
        /// Also refreshes the setting icon, then enables only when something is checked.
        /// </summary>
        public bool TimerSettingCommand_CanExecute(object parameter)
        {
            OnPropertyChanged("ToolBarIconTimerSetting");

            return GetCheckedTimerInfos().Count() > 0;
        }
        public ICommand HelpOnlineHelpCommand { get; private set; }
        public void HelpOnlineHelpCommand_Execute(object parameter)
        {
            // Hands Config.HelpUrl to Process.Start to be opened by the system.
            System.Diagnostics.Process.Start(Config.HelpUrl);
        }
        public bool HelpOnlineHelpCommand_CanExecute(object parameter)
        {
            return true;
        }
        public ICommand HelpAboutCommand { get; private set; }
        /// <summary>
        /// Keeps a single modeless About window: an open one is activated instead of a second being
        /// created.
        /// </summary>
        public void HelpAboutCommand_Execute(object parameter)
        {
            var window = App.Current.Windows.OfType<AboutWindow>().FirstOrDefault();
            if (window == null)
            {
                window = new AboutWindow();
                window.Show();
            }
            else
            {
                window.Activate();
            }
        }
        /// <summary>
        /// Always enabled and raises no icon change.
        /// </summary>
        public bool HelpAboutCommand_CanExecute(object parameter)
        {
            return true;
        }

        /// <summary>
        /// Every text property of the window must be listed here; a new label property left out
        /// will keep its old language after a switch.
        /// </summary>
        private void Lang_DisplayStringChanged(object sender, EventArgs e)
        {
            OnPropertyChanged("WindowTitle");
            OnPropertyChanged("ListViewName");
            OnPropertyChanged("ListViewTimer");
            OnPropertyChanged("ListViewRegistered");
            OnPropertyChanged("ListViewDirectory");
            OnPropertyChanged("MenuFile");
            OnPropertyChanged("MenuFileRegister");
            OnPropertyChanged("MenuFileUnregister");
            OnPropertyChanged("MenuFileExit");
            OnPropertyChanged("MenuView");
            OnPropertyChanged("MenuViewSelectAll");
            OnPropertyChanged("MenuViewUnselectAll");
            OnPropertyChanged("MenuViewSelectTimerStarted");
            OnPropertyChanged("MenuViewSelectTimerPaused");
            OnPropertyChanged("MenuViewSelectTimerFailed");
            OnPropertyChanged("MenuViewRefresh");
            OnPropertyChanged("MenuTimer");
            OnPropertyChanged("MenuTimerStart");
            OnPropertyChanged("MenuTimerPause");
            OnPropertyChanged("MenuTimerSetting");
            OnPropertyChanged("MenuHelp");
            OnPropertyChanged("MenuHelpOnlineHelp");
            OnPropertyChanged("MenuHelpAbout");
        }
        #endregion

        // INotifyPropertyChanged
        #region INotifyPropertyChanged

        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Overload for callers passing ready-made event args; it can be overridden.
        /// </summary>
        protected virtual void OnPropertyChanged(PropertyChangedEventArgs e)
        {
            if (PropertyChanged != null) { PropertyChanged(this, e); }
        }
        /// <summary>
        /// Raises the event directly instead of through the virtual overload, so an override of
        /// that overload does not see calls made with a name.
        /// </summary>
        protected void OnPropertyChanged(string name)
        {
            if (PropertyChanged != null) { PropertyChanged(this, new PropertyChangedEventArgs(name)); }
        }

        #endregion
    }
}
