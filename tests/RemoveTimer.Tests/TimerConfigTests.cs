/*
 * Checks how TimerConfig turns a mode, a date and time, and a span of days, hours and minutes into
 * the fire time.
 */
using System;
using pelretix.Apps.RemoveTimer;
using Xunit;

namespace RemoveTimer.Tests
{
    public class TimerConfigTests
    {
        [Fact]
        public void DateTimeModeGivesTheSetDateTime()
        {
            var dateTime = new DateTime(2030, 5, 6, 14, 37, 0);
            // In DateTime mode the span arguments do not change the result.
            var config = TimerConfig.CreateTimerConfig(TimerMode.DateTime, dateTime, 1, 6, 30);
            Assert.Equal(dateTime, config.TimerDateTime);
        }

        [Fact]
        public void SpanModeCountsFromMidnightToday()
        {
            var config = TimerConfig.CreateTimerConfig(TimerMode.Span, new DateTime(2030, 5, 6, 14, 37, 0), 1, 6, 30);
            // Span mode ignores the passed date: 1 day, 6 hours and 30 minutes from midnight today
            // is 06:30 tomorrow.
            Assert.Equal(DateTime.Today.AddDays(1).AddHours(6).AddMinutes(30), config.TimerDateTime);
        }
    }
}
