/*
 * Message box whose text lines and Yes, No and OK buttons the caller shows or hides. Yes and OK
 * close it with DialogResult true, No (or Escape) with false.
 */
using System.Windows;

namespace MyVScan.Controls
{
    /// <summary>
    /// Interaction logic for vScanMessageBoxEx.xaml
    /// </summary>
    public partial class vScanMessageBoxEx : Window
    {
        public vScanMessageBoxEx()
        {
            InitializeComponent();
        }

        private void YesButton_Click(object sender, RoutedEventArgs e)
        {
            DialogResult = true;
        }
    }
}
