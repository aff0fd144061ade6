/*
 * Window that lists timers and takes files to register. Its constructor builds a
 * MainWindowViewModel, passes it the initial files and binds it as DataContext. List selection is
 * copied onto each TimerInfo's IsSelected. Dropped files go to the same RegisterTimers call, and a
 * click on a column header sorts the bound collection view, toggling the direction on repeated
 * clicks.
 */
using System.Collections.Generic;
using System.Linq;
using System.Data;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;

namespace pelretix.Apps.RemoveTimer
{
    /// <summary>
    /// 削除予約登録ウインドウ
    /// </summary>
    public partial class MainWindow : Window
    {
        MainWindowViewModel _vm;
        /// <summary>
        /// Remembers the last sorted header and its direction, so a second click on the same header
        /// reverses the order.
        /// </summary>
        GridViewColumnHeader _lastHeaderClicked = null;
        ListSortDirection _lastDirection = ListSortDirection.Ascending;


        public MainWindow(List<string> files)
        {
            InitializeComponent();
            _vm = new MainWindowViewModel();
            // files is null when the window is opened from the tray or by a remote ActivateWindow;
            // RegisterTimers receives it as is.
            _vm.RegisterTimers(files);
            this.DataContext = _vm;
        }

        /// <summary>
        /// ListView の選択が行われたとき
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void ListView_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Keeps each TimerInfo's IsSelected flag equal to the ListView selection. Cast throws
            // if an item is not a TimerInfo.
            foreach (var item in e.RemovedItems.Cast<TimerInfo>())
            {
                item.IsSelected = false;
            }
            foreach (var item in e.AddedItems.Cast<TimerInfo>())
            {
                item.IsSelected = true;
            }
        }

        /// <summary>
        /// ListView 上へのドラッグ状態が変化したとき
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void ListView_DragEnter(object sender, DragEventArgs e)
        {

            // Passing true also accepts data that can be converted to a file list. Only file drops
            // show the copy cursor.
            if (e.Data.GetDataPresent(DataFormats.FileDrop, true))
            {
                e.Effects = DragDropEffects.Copy;
            }
            else
            {
                e.Effects = DragDropEffects.None;
            }
            e.Handled = true;
        }

        /// <summary>
        /// ListView 上にドロップされたとき
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void ListView_Drop(object sender, DragEventArgs e)
        {
            // The as cast gives null when no file list was dropped, and nothing is registered.
            var files = e.Data.GetData(DataFormats.FileDrop) as string[];
            if (files != null)
            {
                _vm.RegisterTimers(files.ToList());
            }
        }

        /// <summary>
        /// ListView 列ヘッダがクリックされたとき
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void ListView_ColumnHeaderClick(object sender, RoutedEventArgs e)
        {
            // The ListView's ItemsSource must be an ICollectionView for sorting to work.
            var view = (sender as ListView).ItemsSource as ICollectionView;
            var clickedHeader = e.OriginalSource as GridViewColumnHeader;
            if (clickedHeader == null)
                return;
            // The padding header is the empty space to the right of the last column and does not
            // sort.
            if (clickedHeader.Role != GridViewColumnHeaderRole.Padding)
            {
                var direction = ListSortDirection.Ascending;
                // Clicking Name gives Ascending, clicking it again gives Descending, and a third
                // click gives Ascending. A click on a different header always starts at Ascending.
                if (clickedHeader == _lastHeaderClicked && _lastDirection == ListSortDirection.Ascending)
                    direction = ListSortDirection.Descending;

                // The property name to sort by is taken from the Tag of the column's header.
                var binding = (clickedHeader.Column.Header as GridViewColumnHeader).Tag.ToString();
                var sort = new SortDescription(binding, direction);
                // Clearing first keeps a single sort key.
                view.SortDescriptions.Clear();
                view.SortDescriptions.Add(sort);
                view.Refresh();

                _lastHeaderClicked = clickedHeader;
                _lastDirection = direction;
            }
        }

        private void MenuItem_Exit(object sender, RoutedEventArgs e)
        {
            this.Close();
        }
    }
}
