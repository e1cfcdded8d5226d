/*
 * Edits, through a DataGrid, the list of frequency items held in the main window's configView
 * data. Buttons add, delete and move items, and each row's mode combo box enables or disables that
 * row's cells. Column positions are fixed: cell 0 supplies Mode, cell 2 FrequencyValue, cell 4 the
 * Sonde setting and cell 6 another mode-dependent field. Cells are reached by walking from the row
 * container to its DataGridCellsPresenter with GetVisualChild. On the first mode change with no
 * row selected, every row is adjusted once, and the dongle's IsLevel1 access level is also taken
 * into account.
 */
#region Using directives

using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using System.Windows.Media;
using MyVScan.Data;
using System.Linq;

#endregion

namespace MyVScan.Controls
{
    /// <summary>
    /// Interaction logic for FrequencyCtrl.xaml
    /// </summary>
    public partial class FrequencyCtrl : UserControl
    {
        private MainWindow _main;
        /// <summary>
        /// Makes the all-rows pass in Modecombox_SelectionChanged run only once. It is public, so
        /// other code can set it again.
        /// </summary>
        public bool firstTime = true;

        public FrequencyCtrl()
        {
            InitializeComponent();
            _main = Application.Current.MainWindow as MainWindow;
        }

        /// <summary>
        /// A Mode of -1 marks an item that is not filled in yet, so a new item is refused while the
        /// last one is still blank. Otherwise the item is added while frequencyNum, which counts
        /// the items, is below 20.
        /// </summary>
        private void addBtn_Click(object sender, RoutedEventArgs e)
        {
            int lenght = _main.configView.FrequencyCfg.Count;
            if (lenght > 0)
            {
                if (_main.configView.FrequencyCfg[lenght - 1].Mode == -1)
                {
                    MessageBox.Show(_main, "please fill the current item first.");
                    return;
                }
            }

            if (_main.configView.CfgData.frequencyNum < 20)
            {
                _main.configView.CfgData.frequencyConfig.Add(new FrequencyItem());
                _main.configView.CfgData.frequencyNum++;
            }
        }

        /// <summary>
        /// Nothing is removed when no row is selected (SelectedIndex -1), but ResetStartMode is
        /// called in every case. frequencyNum never drops below 0.
        /// </summary>
        private void delBtn_Click(object sender, RoutedEventArgs e)
        {
            int index = datagrid.SelectedIndex;
            if (index >= 0 && index < _main.configView.CfgData.frequencyConfig.Count)
            {
                _main.configView.CfgData.frequencyConfig.RemoveAt(index);
                if (_main.configView.CfgData.frequencyNum > 0)
                {
                    _main.configView.CfgData.frequencyNum--;
                }
            }

            _main.ResetStartMode();
        }

        private void TextBox_LostKeyboardFocus(object sender, KeyboardFocusChangedEventArgs e)
        {
           
        }

        /// <summary>
        /// Runs for each row's mode combo box. When a row is selected, only that row is updated
        /// from the new combo index. When none is selected, the firstTime branch updates every row
        /// from its stored Mode.
        /// </summary>
        private void Modecombox_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            ComboBox cb = sender as ComboBox;
            int curIndex = cb.SelectedIndex;
            if (curIndex >= 0 && curIndex < cb.Items.Count)
            {
                int rowIndex = datagrid.SelectedIndex;
                if (rowIndex >= 0 && rowIndex < datagrid.Items.Count)
                {
                    // All cells of a row share the row's FrequencyItem as DataContext, so item1
                    // and item3 are the same object read through different cells.
                    DataGridRow row = datagrid.ItemContainerGenerator.ContainerFromIndex(rowIndex) as DataGridRow;
                    DataGridCellsPresenter pre = FrequencyCtrl.GetVisualChild<DataGridCellsPresenter>(row);
                    DataGridCell cell1 = pre.ItemContainerGenerator.ContainerFromIndex(4) as DataGridCell;
                    DataGridCell cell2 = pre.ItemContainerGenerator.ContainerFromIndex(6) as DataGridCell;
                    DataGridCell cell3 = pre.ItemContainerGenerator.ContainerFromIndex(2) as DataGridCell;

                    FrequencyItem item3 = cell3.DataContext as FrequencyItem;
                    FrequencyItem item1 = cell1.DataContext as FrequencyItem;
                    // Column 4 is usable only in mode 5 with one of four fixed frequency values.
                    // In every other case it is disabled and Sonde is cleared, so a disabled cell
                    // never keeps Sonde set.
                    if (curIndex != 5)
                    {
                        cell1.IsEnabled = false;
                        item1.Sonde = false;
                    }
                    else
                    {
                        if (item3.FrequencyValue == 131072 || item3.FrequencyValue == 32768 || item3.FrequencyValue == 512
                            || item3.FrequencyValue == (512 | 128))
                        {
                            cell1.IsEnabled = true;
                        }
                        else
                        {
                            cell1.IsEnabled = false;
                            item1.Sonde = false;
                        }                        
                    }

                    // Column 6 is enabled only for modes 5 and 6, and column 2 is locked only for
                    // mode 4.
                    if (curIndex == 5 || curIndex == 6)
                    {
                        cell2.IsEnabled = true;
                    }
                    else
                    {
                        cell2.IsEnabled = false;
                    }

                    if (curIndex == 4)
                    {
                        cell3.IsEnabled = false;                        
                    }
                    else
                    {
                        cell3.IsEnabled = true;
                    }
                }
                else if (rowIndex == -1 && firstTime)
                {
                    for (int i = 0; i < datagrid.Items.Count; i++)
                    {
                        // A row that has not been realized yet returns null; ScrollIntoView and
                        // UpdateLayout force its container to be generated before its cells are
                        // read.
                        DataGridRow row = datagrid.ItemContainerGenerator.ContainerFromIndex(i) as DataGridRow;
                        if (row == null)
                        {
                            datagrid.ScrollIntoView(datagrid.Items[i]);
                            datagrid.UpdateLayout();
                            row = datagrid.ItemContainerGenerator.ContainerFromIndex(i) as DataGridRow;
                        }
                        DataGridCellsPresenter pre = FrequencyCtrl.GetVisualChild<DataGridCellsPresenter>(row);
                        DataGridCell cell0 = pre.ItemContainerGenerator.ContainerFromIndex(0) as DataGridCell;
                        DataGridCell cell1 = pre.ItemContainerGenerator.ContainerFromIndex(4) as DataGridCell;
                        DataGridCell cell2 = pre.ItemContainerGenerator.ContainerFromIndex(6) as DataGridCell;
                        DataGridCell cell3 = pre.ItemContainerGenerator.ContainerFromIndex(2) as DataGridCell;

                        FrequencyItem item0 = cell0.DataContext as FrequencyItem;
                        FrequencyItem item3 = cell3.DataContext as FrequencyItem;
                        FrequencyItem item1 = cell1.DataContext as FrequencyItem;
                        // Items not yet filled in (Mode -1) are left untouched.
                        int mode = item0.Mode;
                        if (mode == -1)
                        {
                            continue;
                        }

                        bool sondeFrequency = item3.FrequencyValue == 131072 || item3.FrequencyValue == 32768 || item3.FrequencyValue == 512
                            || item3.FrequencyValue == (512 | 128);

                        if (mode != 5)
                        {
                            cell1.IsEnabled = false;
                            item1.Sonde = false;
                        }
                        else if (_main.dongleView.IsLevel1)
                        {
                            if (sondeFrequency)
                            {
                                cell1.IsEnabled = true;
                            }
                            else
                            {
                                cell1.IsEnabled = false;
                                item1.Sonde = false;
                            }
                        }
                        else
                        {
                            cell1.IsEnabled = false;
                            if (!sondeFrequency)
                            {
                                item1.Sonde = false;
                            }
                        }

                        // Column 6 also needs level 1. Column 2 is only ever disabled in this
                        // pass, never re-enabled.
                        if (mode == 5 || mode == 6)
                        {
                            cell2.IsEnabled = _main.dongleView.IsLevel1;
                        }
                        else
                        {
                            cell2.IsEnabled = false;
                        }

                        if (mode == 4)
                        {
                            cell3.IsEnabled = false;
                        }
                    }
                    // Cleared after the loop, so later changes with no selection do nothing.
                    firstTime = false;
                }
            }
        }

        /// <summary>
        /// Depth-first search of the visual tree below parent that returns the first descendant of
        /// type T, or null when there is none. Parent itself is never returned.
        /// </summary>
        public static T GetVisualChild<T>(Visual parent) where T : Visual
        {
            T child = default(T);

            int numVisuals = VisualTreeHelper.GetChildrenCount(parent);
            for (int i = 0; i < numVisuals; i++)
            {
                Visual v = (Visual)VisualTreeHelper.GetChild(parent, i);
                child = v as T;
                if (child == null)
                {
                    child = GetVisualChild<T>(v);
                }
                if (child != null)
                {
                    break;
                }
            }
            return child;
        }

        /// <summary>
        /// Moves the selected item one place earlier by removing and reinserting it, then reselects
        /// it so repeated clicks keep moving the same item; for example, index 3 moves to 2. Row 0
        /// has nowhere to go and is ignored.
        /// </summary>
        private void upBtn_Click(object sender, RoutedEventArgs e)
        {
            int index = datagrid.SelectedIndex;
            if (index > 0 && index < _main.configView.CfgData.frequencyConfig.Count)
            {
                FrequencyItem item = _main.configView.CfgData.frequencyConfig.ElementAt(index);
                _main.configView.CfgData.frequencyConfig.RemoveAt(index);
                _main.configView.CfgData.frequencyConfig.Insert(index - 1, item);
                datagrid.SelectedIndex = index - 1;
            }
        }

        /// <summary>
        /// Mirror of upBtn_Click. The Count - 1 bound keeps the last item in place.
        /// </summary>
        private void downBtn_Click(object sender, RoutedEventArgs e)
        {
            int index = datagrid.SelectedIndex;
            if (index >= 0 && index < (_main.configView.CfgData.frequencyConfig.Count - 1))
            {
                FrequencyItem item = _main.configView.CfgData.frequencyConfig.ElementAt(index);
                _main.configView.CfgData.frequencyConfig.RemoveAt(index);
                _main.configView.CfgData.frequencyConfig.Insert(index + 1, item);
                datagrid.SelectedIndex = index + 1;
            }
        }

        /// <summary>
        /// Up is disabled on the first row and Down on the last. With no selection (-1) both stay
        /// enabled, except that an empty list makes Count - 1 also -1, which disables Down.
        /// </summary>
        private void datagrid_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            int rowIndex = datagrid.SelectedIndex;
            upBtn.IsEnabled = rowIndex != 0;
            downBtn.IsEnabled = rowIndex != (_main.configView.CfgData.frequencyConfig.Count - 1);
        }
    }
}
