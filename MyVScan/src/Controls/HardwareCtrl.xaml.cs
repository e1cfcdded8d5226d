/*
 * Fills four combo boxes with localized names of AntennaConfig, AntennaGain, AntennaWinding and
 * DisplayStatus values, sets a tooltip for the chosen antenna configuration, and validates the
 * serial number typed into snTextbox. The main window is fetched once in the constructor. The
 * serial-number handler uses it to compare with and update the About page's IDTextbox, and to call
 * the Review page's SetHardwareToLocator.
 */
using MyVScan.Data;
using System;
using System.Text;
using System.Windows;
using System.Windows.Controls;

namespace MyVScan.Controls
{
    /// <summary>
    /// HardwareCtrl.xaml 的交互逻辑
    /// </summary>
    public partial class HardwareCtrl : UserControl
    {
        MainWindow _main;
        public HardwareCtrl()
        {
            InitializeComponent();
            _main = Application.Current.MainWindow as MainWindow;
            InitUI();
        }
        private void InitUI()
        {
            // Enum.GetValues yields members in ascending order of their underlying values, so item
            // order follows the enum. A member named X is shown with the resource string "EnumX";
            // a missing key leaves the item with null content. Tag keeps the enum value itself,
            // independent of the shown text.
            foreach (AntennaConfig temp in Enum.GetValues(typeof(AntennaConfig)))
            {
                ComboBoxItem item = new ComboBoxItem();

                item.Content = Properties.Resources.ResourceManager.GetString("Enum" + temp.ToString());
                item.Tag = temp;
                antennaCfg.Items.Add(item);
            }
            foreach (AntennaGain temp in Enum.GetValues(typeof(AntennaGain)))
            {
                ComboBoxItem item = new ComboBoxItem();

                item.Content = Properties.Resources.ResourceManager.GetString("Enum" + temp.ToString());
                item.Tag = temp;
                antennaGain.Items.Add(item);
            }
            foreach (AntennaWinding temp in Enum.GetValues(typeof(AntennaWinding)))
            {
                ComboBoxItem item = new ComboBoxItem();

                item.Content = Properties.Resources.ResourceManager.GetString("Enum" + temp.ToString());
                item.Tag = temp;
                antennaWindings.Items.Add(item);
            }
            foreach (DisplayStatus temp in Enum.GetValues(typeof(DisplayStatus)))
            {
                ComboBoxItem item = new ComboBoxItem();

                item.Content = Properties.Resources.ResourceManager.GetString("Enum" + temp.ToString());
                item.Tag = temp;
                display.Items.Add(item);
            }

        }

        private void antennaCfg_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Indexes follow the enum order set in InitUI, so only the first two AntennaConfig
            // members get a hint. Any other member, or -1 when nothing is selected, clears the
            // tooltip.
            if (antennaCfg.SelectedIndex == 0)
            {
                antennaCfg.ToolTip = Properties.Resources.AntennaCfgHint1;
            }
            else if (antennaCfg.SelectedIndex == 1)
            {
                antennaCfg.ToolTip = Properties.Resources.AntennaCfgHint2;
            }
            else
            {
                antennaCfg.ToolTip = string.Empty;
            }
        }

        /// <summary>
        /// True only for a non-empty string whose every char passes char.IsDigit, which also
        /// accepts non-ASCII decimal digits. Null or empty gives false.
        /// </summary>
        public bool IsDigit(string str)
        {
            if (str == null || str.Length == 0)
                return false;
            foreach (char temp in str)
            {
                if (!char.IsDigit(temp))
                {
                    return false;
                }
            }
            return true;
        }

        private void snTextbox_MouseLeave(object sender, System.Windows.Input.MouseEventArgs e)
        {
            // Runs each time the pointer leaves the box. Exactly 11 digits, e.g. 12345678901, is
            // valid. A value equal to the About page's ID does nothing. A new value is copied
            // there only after SetHardwareToLocator returns true. Anything else, an empty box
            // included, shows an error and restores the About page's ID.
            if (snTextbox.Text.Length == 11 && IsDigit(snTextbox.Text))
            {
                if (snTextbox.Text != _main._AboutPage.IDTextbox.Text)
                {
                    if (_main._ReviewPage.SetHardwareToLocator())
                    {
                        _main._AboutPage.IDTextbox.Text = snTextbox.Text;
                        MessageBox.Show("Serial No. updated.");
                    }
                }
            }
            else
            {
                MessageBox.Show("Serial No. not valid.");
                snTextbox.Text = _main._AboutPage.IDTextbox.Text;
            }
        }
    }
}
