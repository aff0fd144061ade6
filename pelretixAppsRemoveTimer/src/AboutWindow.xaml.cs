/*
 * Code-behind for the about dialog: it builds the XAML content, binds it to a new
 * AboutWindowViewModel, and dismisses itself when focus leaves or the mouse is pressed on it.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace pelretix.Apps.RemoveTimer
{
    public partial class AboutWindow : Window
    {
        //--------------------------------------------------------------------++
        // Constructor/Destructor
        //--------------------------------------------------------------------++
        public AboutWindow()
        {
            InitializeComponent();

            // Each window gets its own view model instance.
            this.DataContext = new AboutWindowViewModel();
        }

        //--------------------------------------------------------------------++
        // Event Handler
        //--------------------------------------------------------------------++
        private void Window_Deactivate(object sender, EventArgs e)
        {
            // Losing activation closes the window for good, so a closed instance cannot be shown
            // again.
            Close();
        }

        private void Window_MouseDown(object sender, MouseButtonEventArgs e)
        {
            // Hide only makes the window invisible; the object stays alive and Show can bring it
            // back.
            Hide();
        }
    }
}
