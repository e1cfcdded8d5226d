/*
 * Welcome page whose links move the main window's navigation. Each handler sets NavigateIndex to
 * choose a section (0, 1 or 2) and resets PageIndex to 0, so the chosen section opens on its first
 * page.
 */
#region Using directives

using System.Windows;
using System.Windows.Controls;

#endregion

namespace MyVScan.Controls
{
    /// <summary>
    /// Interaction logic for FirstContentCtrl.xaml
    /// </summary>
    public partial class FirstContentCtrl : UserControl
    {
        /// <summary>
        /// Captured once in the constructor and used by every handler, so the control expects to be
        /// hosted in a MainWindow.
        /// </summary>
        private MainWindow _main;
        public FirstContentCtrl()
        {
            InitializeComponent();
            _main = Application.Current.MainWindow as MainWindow;
        }

        private void CheckBox_Checked(object sender, RoutedEventArgs e)
        {
            // Ticking the box saves NotShowAgain, then jumps to the same place as the
            // configuration link.
            MyVScan.Properties.Settings.Default.NotShowAgain = true;
            MyVScan.Properties.Settings.Default.Save();

            _main.navigate.NavigateIndex = (int)MainWindow.NavigateType.Config;
            _main.navigate.PageIndex = 0;
        }

        private void Cfg_Hyperlink_Click(object sender, RoutedEventArgs e)
        {
            _main.navigate.NavigateIndex = (int)MainWindow.NavigateType.Config;
            _main.navigate.PageIndex = 0;
        }

        private void Manage_Hyperlink_Click(object sender, RoutedEventArgs e)
        {
            _main.navigate.NavigateIndex = (int)MainWindow.NavigateType.Data;
            _main.navigate.PageIndex = 0;
        }

        private void About_Hyperlink_Click(object sender, RoutedEventArgs e)
        {
            _main.navigate.NavigateIndex = (int)MainWindow.NavigateType.Option;
            _main.navigate.PageIndex = 0;
        }
    }
}
