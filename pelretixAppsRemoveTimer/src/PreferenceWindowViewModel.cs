/*
 * View model for the preferences dialog. It holds the startup and registration check boxes and the
 * language choice, and it nests a TimerControlViewModel for the default timer. The language list
 * and the selected locale are both read from Lang.DisplayStringList, so an index into one maps to
 * the same entry in the other. The labels are looked up in the current display string table on
 * each read. The OK command expects the dialog window as its parameter, and it closes that window
 * with a positive result.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using System.Collections.ObjectModel;
using System.ComponentModel;

using mu.Libs.Language;

namespace pelretix.Apps.RemoveTimer
{
	internal class PreferenceWindowViewModel : INotifyPropertyChanged
	{
        /// <summary>
        /// Starts as a fresh control model, which subscribes to language changes in its
        /// constructor; the Timer setter can replace it and notifies the view.
        /// </summary>
        private TimerControlViewModel _timerControlViewModel = new TimerControlViewModel();

		private bool _startTimerOnRegistration;
		private bool _isCheckedStartupIcon;
		private bool _isCheckedStartupAtLogin;
		private int _localeNameIndex;

		public PreferenceWindowViewModel()
		{
			// CanExecute always returns true, so OK is never disabled.
			OKCommand = new Command(OKCommand_Execute, OKCommand_CanExecute);
		}

		#region Properties
		public TimerControlViewModel Timer
		{
			get
			{
				return _timerControlViewModel;
			}
			set
			{
				if (_timerControlViewModel != value)
				{
					_timerControlViewModel = value;

					OnPropertyChanged("Timer");
				}
			}
		}

		public bool StartTimerOnRegistration
		{
			get
			{
				return _startTimerOnRegistration;
			}
			set
			{
				if (_startTimerOnRegistration != value)
				{
					_startTimerOnRegistration = value;
					OnPropertyChanged("StartTimerOnRegistration");
				}
			}
		}

		public bool IsCheckedStartupIcon
		{
			get
			{
				return _isCheckedStartupIcon;
			}
			set
			{
				if (_isCheckedStartupIcon != value)
				{
					_isCheckedStartupIcon = value;
					OnPropertyChanged("IsCheckedStartupIcon");
				}
			}
		}

		public bool IsCheckedStartupAtLogin
		{
			get
			{
				return _isCheckedStartupAtLogin;
			}
			set
			{
				if (_isCheckedStartupAtLogin != value)
				{
					_isCheckedStartupAtLogin = value;
					OnPropertyChanged("IsCheckedStartupAtLogin");
				}
			}
		}

		/// <summary>
		/// Builds a new collection on each read, in the same order as Lang.DisplayStringList; the
		/// combo box index that is chosen here is LocaleNameIndex.
		/// </summary>
		public ObservableCollection<string> LocaleNameList
		{
			get
			{
				return new ObservableCollection<string>(Lang.DisplayStringList.Select(i => i.Name));
			}
		}

		public int LocaleNameIndex
		{
			get
			{
				return _localeNameIndex;
			}
			set
			{
				if (_localeNameIndex != value)
				{
					_localeNameIndex = value;
					OnPropertyChanged("LocaleNameIndex");
				}
			}
		}

		/// <summary>
		/// Converts between a locale string and LocaleNameIndex. For example, if the second entry's
		/// Locale is assigned, IndexOf gives 1 and the getter then returns that entry's Locale
		/// again.
		/// </summary>
		public string Locale
		{
			get
			{
				return Lang.DisplayStringList.Select(i => i.Locale).ToArray()[_localeNameIndex];
			}
			set
			{
				// A locale that is not in the list makes IndexOf return -1, and -1 is stored as
				// the index.
				LocaleNameIndex = Lang.DisplayStringList.Select(i => i.Locale).ToList().IndexOf(value);
			}
		}

		/// <summary>
		/// These label getters look up fixed keys in Lang.CurrentDisplayString on every read; a key
		/// absent from the table fails at that lookup.
		/// </summary>
		public string Title
		{
			get
			{
				return Lang.CurrentDisplayString.Items["pref_Title"];
			}
		}

		public string TitleDefaultTimer
		{
			get
			{
				return Lang.CurrentDisplayString.Items["pref_DefaultTimer"];
			}
		}

		public string TitleRegistration
		{
			get
			{
				return Lang.CurrentDisplayString.Items["pref_Registration"];
			}
		}

		public string TitleStartup
		{
			get
			{
				return Lang.CurrentDisplayString.Items["pref_Startup"];
			}
		}

		public string TitleLanguage
		{
			get
			{
				return Lang.CurrentDisplayString.Items["pref_Language"];
			}
		}

		public string StringTimerStart
		{
			get
			{
				return Lang.CurrentDisplayString.Items["pref_TimerStart"];
			}
		}

		public string StringShowIcon
		{
			get
			{
				return Lang.CurrentDisplayString.Items["pref_ShowIconAtLogin"];
			}
		}

		public string StringOK
		{
			get
			{
				return Lang.CurrentDisplayString.Items["OK"];
			}
		}

		public string StringCancel
		{
			get
			{
				return Lang.CurrentDisplayString.Items["Cancel"];
			}
		}

		public ICommand OKCommand { get; private set; }

		#endregion

		#region Method
		/// <summary>
		/// The command parameter must be the PreferenceWindow itself; setting DialogResult to true
		/// is what ShowDialog hands back to the caller.
		/// </summary>
		public void OKCommand_Execute(object parameter)
		{
			(parameter as PreferenceWindow).DialogResult = true;
			(parameter as PreferenceWindow).Close();
		}

		public bool OKCommand_CanExecute(object parameter)
		{
			return true;
		}
		#endregion //Method

		#region Event Handling
		public event PropertyChangedEventHandler PropertyChanged;

		protected virtual void OnPropertyChanged(PropertyChangedEventArgs e)
		{
			if (PropertyChanged != null)
			{
				PropertyChanged(this, e);
			}
		}

		/// <summary>
		/// Used by every setter here, and only when the stored value actually changed.
		/// </summary>
		protected void OnPropertyChanged(string name)
		{
			if (PropertyChanged != null)
			{
				PropertyChanged(this, new PropertyChangedEventArgs(name));
			}
		}
		#endregion
	}
}
