/*
 * Code-behind for the preferences window; its text handler pushes each edit of the after-days box
 * straight into the bound source.
 */
using System.Windows;
using System.Windows.Controls;

namespace pelretix.Apps.RemoveTimer
{
	public partial class PreferenceWindow : Window
	{
		public PreferenceWindow()
		{
			InitializeComponent();
		}

		private void AfterDays_TextChanged(object sender, TextChangedEventArgs e)
		{
			(sender as TextBox).GetBindingExpression(TextBox.TextProperty).UpdateSource();
		}
	}
}
