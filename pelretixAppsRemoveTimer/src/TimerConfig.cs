/*
 * Holds one timer setting in one of two modes: a fixed local date and time, or a span of days,
 * hours and minutes counted from today. Its date, hour and minute accessors each rebuild
 * DateTimeDateTime from the parts they leave alone, with seconds set to zero. TimerDateTime
 * resolves the mode into the moment the timer fires.
 */
using System;

namespace pelretix.Apps.RemoveTimer
{
	internal class TimerConfig
	{
		/// <summary>
		/// Private so that instances come only from CreateTimerConfig or Clone.
		/// </summary>
		private TimerConfig()
		{
		}

		public static TimerConfig CreateTimerConfig(
			TimerMode mode,
			DateTime dateTime,
			int spanDays,
			int spanHour,
			int spanMinute)
		{
			return new TimerConfig()
			{
				Mode = mode,
				DateTimeDateTime = dateTime,
				SpanDays = spanDays,
				SpanHour = spanHour,
				SpanMinute = spanMinute
			};
		}

		public TimerMode Mode { get; set; }
		public DateTime DateTimeDateTime { get; set; }

		public DateTime DateTimeDate
		{
			get
			{
				return new DateTime(DateTimeDateTime.Year, DateTimeDateTime.Month, DateTimeDateTime.Day, 0, 0, 0, DateTimeKind.Local);
			}
			set
			{
				// Keeps the stored hour and minute and drops the seconds; an hour of 24 or a
				// minute of 60 in the other setters makes the DateTime constructor throw.
				DateTimeDateTime = new DateTime(value.Year, value.Month, value.Day, DateTimeDateTime.Hour, DateTimeDateTime.Minute, 0, DateTimeKind.Local);
			}
		}
		public int    DateTimeHour
		{
			get
			{
				return DateTimeDateTime.Hour;
			}
			set
			{
				DateTimeDateTime = new DateTime(DateTimeDateTime.Year, DateTimeDateTime.Month, DateTimeDateTime.Day, value, DateTimeDateTime.Minute, 0, DateTimeKind.Local);
			}
		}
		public int DateTimeMinute
		{
			get
			{
				return DateTimeDateTime.Minute;
			}
			set
			{
				DateTimeDateTime = new DateTime(DateTimeDateTime.Year, DateTimeDateTime.Month, DateTimeDateTime.Day, DateTimeDateTime.Hour, value, 0, DateTimeKind.Local);
			}
		}
		public int SpanDays     { get; set; }
		public int SpanHour     { get; set; }
		public int SpanMinute   { get; set; }

		public DateTime TimerDateTime
		{
			get
			{
				switch (Mode)
				{
					case TimerMode.DateTime:
						return DateTimeDateTime;

					case TimerMode.Span:
						// Counted from midnight today, not from now. For example, a span of 2
						// days, 3 hours and 15 minutes set on any time of the 10th gives 03:15 on
						// the 12th.
						return DateTime.Today + new TimeSpan(SpanDays, SpanHour, SpanMinute, 0);

					default:
						// Any mode other than the two above throws.
						throw new ArgumentException();
				}
			}
		}

		/// <summary>
		/// Copies all five values into a new instance, so edits to the copy leave this one
		/// unchanged.
		/// </summary>
		public TimerConfig Clone()
		{
			return CreateTimerConfig(Mode, DateTimeDateTime, SpanDays, SpanHour, SpanMinute);
		}
	}
}
