/*
 * Base of the tool windows opened over the main window; the derived window's XAML gives the
 * content.
 */
using System.Windows;

namespace MyVScan.Controls
{
    public class DialogBase : Window
    {
        public DialogBase()
        {
            Owner = Application.Current.MainWindow;
            ShowInTaskbar = false;
            WindowStartupLocation = WindowStartupLocation.CenterOwner;
        }
    }
}
