/*
 * Handles the Support and About buttons, whose clicks bubble to one StackPanel handler, by moving
 * the main window's navigator to the matching option page. A first click from another section
 * switches the navigator to the option section and resets its page index before the page is
 * chosen.
 */
using System.Windows;
using System.Windows.Controls;

namespace MyVScan.Controls
{
    /// <summary>
    /// Interaction logic for OptionContent.xaml
    /// </summary>
    public partial class OptionContent : UserControl
    {
        private MainWindow _main;
        public OptionContent()
        {
            InitializeComponent();

            _main = Application.Current.MainWindow as MainWindow;
        }

        private void OptionBtn_Click(object sender, RoutedEventArgs e)
        {
            if (e.OriginalSource is Button)
            {
                // Set page flip direction
                if (_main.navigate.NavigateIndex != (int)MainWindow.NavigateType.Option)
                {
                    _main.navigate.NavigateIndex = (int)MainWindow.NavigateType.Option;
                    _main.navigate.PageIndex = CanvasWithControl.DefaultNum;
                }

                Button oBtn = e.OriginalSource as Button;
                // Buttons are told apart by their x:Name; any other name leaves the page index as
                // it was.
                switch (oBtn.Name)
                {
                    case "SupportBtn":
                        _main.navigate.PageIndex = (int)MainWindow.OptionContent.Support;
                        break;
                    case "AboutBtn":
                        _main.navigate.PageIndex = (int)MainWindow.OptionContent.About;
                        break;
                }
            }
        }
    }
}
