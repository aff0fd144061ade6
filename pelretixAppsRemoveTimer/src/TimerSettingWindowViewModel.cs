/*
 * Extends the timer control model for the dialog that sets a timer on several selected items at
 * once. It adds the localized window texts, a selected-count line, and the fire time as text. Its
 * OnPropertyChanged override chains TimerDateTimeString onto each TimerDateTime notification the
 * base setters raise. OK closes the window passed as the command parameter.
 */
using System;
using System.Windows.Input;

using mu.Libs.Language;

namespace pelretix.Apps.RemoveTimer
{
	internal class TimerSettingWindowViewModel : TimerControlViewModel
	{
		public TimerSettingWindowViewModel()
		{
			OKCommand = new Command(OKCommand_Execute, OKCommand_CanExecute);

			// The base constructor has already subscribed its own private handler; both handlers
			// run, and each one raises its own labels.
			Lang.DisplayStringChanged += Lang_DisplayStringChanged;
		}

		#region Properties
		public string Title
		{
			get
			{
				return Lang.CurrentDisplayString.Items["timerSetting_Title"];
			}
		}

		/// <summary>
		/// Write-only and silent; set it before the window shows, because SelectedCountText is
		/// raised again only on a language change.
		/// </summary>
		public int Count { private get; set; }

		public string SelectedCountText
		{
			get
			{
				// Count fills the {0} placeholder. For example, with Count 3 a format text of "{0}
				// selected" gives "3 selected".
				return string.Format(Lang.CurrentDisplayString.Items["timerSetting_StringSelectedCount"], Count);
			}
		}

		public string TimerDateTimeString
		{
			get
			{
				return TimerDateTime.ToString("g");
			}
		}

		public string CommentString1
		{
			get
			{
				return Lang.CurrentDisplayString.Items["timerSetting_StringComment1"];
			}
		}

		public string CommentString2
		{
			get
			{
				return Lang.CurrentDisplayString.Items["timerSetting_StringComment2"];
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

		private void Lang_DisplayStringChanged(object sender, EventArgs e)
		{
			OnPropertyChanged("Title");
			OnPropertyChanged("SelectedCountText");
			OnPropertyChanged("CommentString1");
			OnPropertyChanged("CommentString2");
			OnPropertyChanged("StringOK");
			OnPropertyChanged("StringCancel");
		}

		protected override void OnPropertyChanged(string name)
		{
			base.OnPropertyChanged(name);

			// The base setters call the virtual OnPropertyChanged(string), so every TimerDateTime
			// change lands here; the nested call for TimerDateTimeString does not match this name
			// and stops.
			if (name == "TimerDateTime")
			{
				OnPropertyChanged("TimerDateTimeString");
			}
		}
		#endregion

		#region Commands
		public ICommand OKCommand { get; private set; }
		#endregion

		#region Methods
		/// <summary>
		/// The command parameter must be the TimerSettingWindow; setting DialogResult to true gives
		/// ShowDialog a positive result.
		/// </summary>
		public void OKCommand_Execute(object parameter)
		{
			(parameter as TimerSettingWindow).DialogResult = true;
			(parameter as TimerSettingWindow).Close();
		}

		public bool OKCommand_CanExecute(object parameter)
		{
			return true;
		}
		#endregion

	}
}
