/*
 * Code-behind for the timer setting window; it only loads its XAML.
 */
using System.Windows;
using System.Windows.Controls;

using mu.Libs.Language;

namespace pelretix.Apps.RemoveTimer
{
	public partial class TimerSettingWindow : Window
	{
		public TimerSettingWindow()
		{
			InitializeComponent();
		}
	}
}
