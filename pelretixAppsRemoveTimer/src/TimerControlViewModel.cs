/*
 * Binds the timer control to a TimerConfig. The TimerConfig must be assigned before the view reads
 * anything. Each setter writes through to the config and then raises change events for every
 * property the edit affects, including the computed TimerDateTime. The hour and minute pickers
 * offer fixed lists. The localized labels are raised again whenever Lang reports a display string
 * change.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Collections.ObjectModel;
using System.ComponentModel;

using mu.Libs.Language;

namespace pelretix.Apps.RemoveTimer
{
	internal class TimerControlViewModel : INotifyPropertyChanged
	{
		public TimerControlViewModel()
		{
			// The subscription is never removed, so Lang keeps this instance reachable for as long
			// as Lang lives.
			Lang.DisplayStringChanged += Lang_DisplayStringChanged;
		}

		#region Properties
		public ObservableCollection<int> HourList
		{
			get
			{
				// Values 0 through 23, one for each hour.
				return new ObservableCollection<int>(Enumerable.Range(0, 24));
			}
		}

		public ObservableCollection<int> MinuteList
		{
			get
			{
				// Quarter hours only, so a stored minute such as 10 has no matching entry in the
				// picker.
				return new ObservableCollection<int>(new int[] { 0, 15, 30, 45 });
			}
		}

		public DateTime DateTimeDateStart
		{
			get
			{
				// Midnight today, read anew on each access.
				return DateTime.Today;
			}
		}

		/// <summary>
		/// Every other property reads through this field without a null check, and setting it
		/// raises no notifications, so views bound before the assignment keep their old values.
		/// </summary>
		public TimerConfig TimerConfig { private get; set; }

		public TimerMode Mode
		{
			get
			{
				return TimerConfig.Mode;
			}
		}

		public bool IsCheckedDateTime
		{
			get
			{
				return TimerConfig.Mode == TimerMode.DateTime;
			}
			set
			{
				// Setting false picks Span mode. Only this property's own name and TimerDateTime
				// are raised, not IsCheckedSpan.
				TimerConfig.Mode = (value) ? TimerMode.DateTime : TimerMode.Span;

				OnPropertyChanged("IsCheckedDateTime");
				OnPropertyChanged("TimerDateTime");
			}
		}

		public bool IsCheckedSpan
		{
			get
			{
				return TimerConfig.Mode == TimerMode.Span;
			}
			set
			{
				TimerConfig.Mode = (value) ? TimerMode.Span : TimerMode.DateTime;

				OnPropertyChanged("IsCheckedSpan");
				OnPropertyChanged("TimerDateTime");
			}
		}

		public DateTime DateTimeDateTime
		{
			get
			{
				return TimerConfig.DateTimeDateTime;
			}
			set
			{
				TimerConfig.DateTimeDateTime = value;

				// The whole value was replaced, so it and the date, hour and minute parts are raised
				// for their pickers to re-read.
				OnPropertyChanged("DateTimeDateTime");
				OnPropertyChanged("DateTimeDate");
				OnPropertyChanged("DateTimeHour");
				OnPropertyChanged("DateTimeMinute");
				OnPropertyChanged("TimerDateTime");
			}
		}

		/// <summary>
		/// Unlike the hour and minute setters, this one raises its events even when the date is
		/// unchanged.
		/// </summary>
		public DateTime DateTimeDate
		{
			get
			{
				return TimerConfig.DateTimeDate;
			}
			set
			{
				TimerConfig.DateTimeDate = value;

				OnPropertyChanged("DateTimeDate");
				OnPropertyChanged("TimerDateTime");
			}
		}

		public int DateTimeHour
		{
			get
			{
				return TimerConfig.DateTimeHour;
			}
			set
			{
				if (TimerConfig.DateTimeHour != value)
				{
					// Changing the hour changes the whole stored value, so DateTimeDateTime is
					// raised as well.
					TimerConfig.DateTimeHour = value;

					OnPropertyChanged("DateTimeDateTime");
					OnPropertyChanged("DateTimeHour");
					OnPropertyChanged("TimerDateTime");
				}
			}
		}

		public int DateTimeMinute
		{
			get
			{
				return TimerConfig.DateTimeMinute;
			}
			set
			{
				if (TimerConfig.DateTimeMinute != value)
				{
					// Changing the minute changes the whole stored value, so DateTimeDateTime is
					// raised as well.
					TimerConfig.DateTimeMinute = value;

					OnPropertyChanged("DateTimeDateTime");
					OnPropertyChanged("DateTimeMinute");
					OnPropertyChanged("TimerDateTime");
				}
			}
		}

		/// <summary>
		/// The span setters touch only the span fields, so they change TimerDateTime only in Span
		/// mode, though they raise it in either mode.
		/// </summary>
		public int SpanDays
		{
			get
			{
				return TimerConfig.SpanDays;
			}
			set
			{
				if (TimerConfig.SpanDays != value)
				{
					TimerConfig.SpanDays = value;

					OnPropertyChanged("SpanDays");
					OnPropertyChanged("TimerDateTime");
				}
			}
		}

		public int SpanHour
		{
			get
			{
				return TimerConfig.SpanHour;
			}
			set
			{
				if (TimerConfig.SpanHour != value)
				{
					TimerConfig.SpanHour = value;

					OnPropertyChanged("SpanHour");
					OnPropertyChanged("TimerDateTime");
				}
			}
		}

		public int SpanMinute
		{
			get
			{
				return TimerConfig.SpanMinute;
			}
			set
			{
				if (TimerConfig.SpanMinute != value)
				{

					TimerConfig.SpanMinute = value;

					OnPropertyChanged("SpanMinute");
					OnPropertyChanged("TimerDateTime");
				}
			}
		}

		public DateTime TimerDateTime
		{
			get
			{
				// Recomputed from the config on each read; in Span mode it moves whenever the date
				// rolls over.
				return TimerConfig.TimerDateTime;
			}
		}
		#endregion //Properties

		/// <summary>
		/// Re-raises only the label properties, so the bound text is read again from the new table.
		/// </summary>
		private void Lang_DisplayStringChanged(object sender, EventArgs e)
		{
			OnPropertyChanged("TitleDateTime");
			OnPropertyChanged("TitleSpan");
			OnPropertyChanged("StringAfter");
			OnPropertyChanged("StringDays");
		}

		#region Strings
		public string TitleDateTime
		{
			get
			{
				return Lang.CurrentDisplayString.Items["timerCtrl_TitleDateTime"];
			}
		}

		public string TitleSpan
		{
			get
			{
				return Lang.CurrentDisplayString.Items["timerCtrl_TitleSpan"];
			}
		}

		public string StringAfter
		{
			get
			{
				return Lang.CurrentDisplayString.Items["timerCtrl_After"];
			}
		}

		public string StringDays
		{
			get
			{
				return Lang.CurrentDisplayString.Items["timerCtrl_Days"];
			}
		}
		#endregion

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
		/// Virtual so that TimerSettingWindowViewModel can add derived notifications to every
		/// change raised here.
		/// </summary>
		protected virtual void OnPropertyChanged(string name)
		{
			if (PropertyChanged != null)
			{
				PropertyChanged(this, new PropertyChangedEventArgs(name));
			}
		}
		#endregion
	}
}
