/*
 * Represents one timer row built from an XML element, identified by a FileID and a timer id. It
 * shows the file's name and directory, the fire and registration times as text, a state icon, and
 * a colour and font weight by how close the fire date is. The setters of the displayed values also
 * raise the derived display properties, so a list view refreshes them together. Instances come
 * only from NewTimerInfo, which turns any bad attribute into an ArgumentException.
 */
using System;
using System.ComponentModel;
using System.Xml.Linq;
using System.IO;
using System.Windows;
using System.Windows.Media.Imaging;
using System.Windows.Media;

namespace pelretix.Apps.RemoveTimer
{
	internal class TimerInfo : INotifyPropertyChanged
	{
		#region Properties
		public FileID FileID
		{
			get;
			private set;
		}

		public string TimerId
		{
			get;
			private set;
		}

		public string Type
		{
			get;
			private set;
		}

		/// <summary>
		/// Name and Directory split FileID.Path, which is read anew on every access.
		/// </summary>
		public string Name
		{
			get
			{
				return Path.GetFileName(FileID.Path);
			}
		}

		public string Directory
		{
			get
			{
				return Path.GetDirectoryName(FileID.Path);
			}
		}

		DateTime _fireDateTime;
		public DateTime FireDateTime
		{
			get
			{
				return _fireDateTime;
			}
			set
			{
				if (_fireDateTime != value)
				{
					_fireDateTime = value;

					// The text, colour and weight are all derived from the fire time, so they are
					// raised with it.
					OnPropertyChanged("FireDateTime");
					OnPropertyChanged("FireDateTimeString");
					OnPropertyChanged("NotifyColor");
					OnPropertyChanged("NotifyFontWeight");
				}
			}
		}

		public string FireDateTimeString
		{
			get
			{
				// The "g" format is the current culture's short date with short time.
				return _fireDateTime.ToString("g");
			}
		}

		DateTime _registeredDateTime;
		public DateTime RegisteredDateTime
		{
			get
			{
				return _registeredDateTime;
			}
			set
			{
				if (_registeredDateTime != value)
				{
					_registeredDateTime = value;

					OnPropertyChanged("RegisteredDateTime");
					OnPropertyChanged("RegisteredDateTimeString");
				}
			}
		}

		public string RegisteredDateTimeString
		{
			get
			{
				// DateTime.MinValue counts as not registered and shows no text.
				if (_registeredDateTime != DateTime.MinValue)
				{
					return _registeredDateTime.ToString("g");
				}
				else
				{
					return null;
				}
			}
		}

		ActivateState _activateState;
		public ActivateState ActivateState
		{
			get
			{
				return _activateState;
			}
			set
			{
				if (_activateState != value)
				{
					_activateState = value;

					OnPropertyChanged("ActivateState");
					OnPropertyChanged("ActivateStateIcon");
				}
			}
		}

		public BitmapImage ActivateStateIcon
		{
			get
			{
				// A new BitmapImage is created from a relative URI on each read; any state without
				// a case here returns null and shows no icon.
				switch (_activateState)
				{
					case ActivateState.TimerStarted:
						return new BitmapImage(new Uri("Images/TimerStart.png", UriKind.Relative));

					case ActivateState.TimerPaused:
						return new BitmapImage(new Uri("Images/TimerPause.png", UriKind.Relative));

					case ActivateState.RemoveFailed:
						return new BitmapImage(new Uri("Images/TimerFailed.png", UriKind.Relative));

					default:
						return null;
				}
			}
		}

		public Brush NotifyColor
		{
			get
			{
				// Days of the span, counted from midnight today and truncated. For example, a fire
				// time of tomorrow 10:00 gives 1 day 10 hours, so Days is 1. Past fire times give
				// zero or negative days and fall into the first tier.
				var span = FireDateTime - DateTime.Today;

				// The first tier is checked first, so the second tier is reachable only when
				// TimerNotifyDays2 is greater than TimerNotifyDays1.
				if (span.Days <= Config.TimerNotifyDays1)
				{
					return Config.TimerNotifyColor1;
				}
				else if (span.Days <= Config.TimerNotifyDays2)
				{
					return Config.TimerNotifyColor2;
				}
				else
				{
					return Brushes.Black;
				}
			}
		}

		public FontWeight NotifyFontWeight
		{
			get
			{
				// Uses the same thresholds as NotifyColor, so the weight and the colour change
				// together.
				var span = FireDateTime - DateTime.Today;

				if (span.Days <= Config.TimerNotifyDays1)
				{
					return FontWeights.UltraBold;
				}
				else if (span.Days <= Config.TimerNotifyDays2)
				{
					return FontWeights.DemiBold;
				}
				else
				{
					return FontWeights.Normal;
				}
			}
		}

		bool _isChecked;
		public bool IsChecked
		{
			get
			{
				return _isChecked;
			}
			set
			{
				if (_isChecked != value)
				{
					_isChecked = value;
					OnPropertyChanged("IsChecked");
				}
			}
		}

		bool _isSelected;
		public bool IsSelected
		{
			get
			{
				return _isSelected;
			}
			set
			{
				if (_isSelected != value)
				{
					_isSelected = value;
					OnPropertyChanged("IsSelected");
				}
			}
		}
		#endregion

		#region METHODS

		#region Constructor
		private TimerInfo() { }

		/// <summary>
		/// Reads the device, objectId, id, type, fire, registered and isActivated attributes. If an
		/// attribute is missing or a value fails to convert, the catch below replaces the error
		/// with a bare ArgumentException and drops the original cause. The fire and registered
		/// times are parsed with DateTime.Parse under the current culture.
		/// </summary>
		public static TimerInfo NewTimerInfo(XElement xTimer)
		{
			try
			{
				var device = xTimer.Attribute("device").Value;
				var objectId = Convert.ToInt64(xTimer.Attribute("objectId").Value);

				return new TimerInfo()
				{
					FileID = FileID.NewFileID(device, objectId),
					TimerId = xTimer.Attribute("id").Value,
					Type = xTimer.Attribute("type").Value,
					FireDateTime = DateTime.Parse(xTimer.Attribute("fire").Value),
					RegisteredDateTime = DateTime.Parse(xTimer.Attribute("registered").Value),
					ActivateState = Convert.ToBoolean(xTimer.Attribute("isActivated").Value) ?
						ActivateState.TimerStarted :
						ActivateState.TimerPaused,
					IsChecked = false,
					IsSelected = false
				};
			}
			catch
			{
				throw new ArgumentException();
			}
		}
		#endregion //Constructor

		#region Event Handling
		public event PropertyChangedEventHandler PropertyChanged;

		protected virtual void OnPropertyChanged(PropertyChangedEventArgs e)
		{
			if (PropertyChanged != null)
			{
				PropertyChanged(this, e);
			}
		}

		protected void OnPropertyChanged(string name)
		{
			if (PropertyChanged != null)
			{
				PropertyChanged(this, new PropertyChangedEventArgs(name));
			}
		}
		#endregion

		#endregion //METHODS
	}
}
