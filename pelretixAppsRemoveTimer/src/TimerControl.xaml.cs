/*
 * Code-behind for the timer control; the span-days text handler pushes each text change into the
 * bound source at once, so TimerDateTime updates while typing.
 */
using System.Windows;
using System.Windows.Controls;

using mu.Libs.Language;

namespace pelretix.Apps.RemoveTimer
{
	public partial class TimerControl : UserControl
	{
		public TimerControl()
		{
			InitializeComponent();
		}

		private void SpanDays_TextChanged(object sender, TextChangedEventArgs e)
		{
			(sender as TextBox).GetBindingExpression(TextBox.TextProperty).UpdateSource();
		}
	}
}
