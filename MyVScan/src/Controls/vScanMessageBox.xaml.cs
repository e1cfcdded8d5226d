/*
 * Shows the release note of the firmware on offer; its Update button starts the firmware update
 * of the About page.
 */
using System.Windows;

namespace MyVScan.Controls
{
    /// <summary>
    /// Interaction logic for vScanMessageBox.xaml
    /// </summary>
    public partial class vScanMessageBox : Window
    {
        public vScanMessageBox()
        {
            InitializeComponent();
        }

        private void UpdateButton_Click(object sender, RoutedEventArgs e)
        {
            (Application.Current.MainWindow as MainWindow)._AboutPage.UpdateFireware();
            Close();
        }
    }
}
