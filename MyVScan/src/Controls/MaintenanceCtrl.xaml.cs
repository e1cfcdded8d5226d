/*
 * Handles input on the maintenance form. Two read-only date boxes each open a Calendar popup and
 * receive the picked date as short text. Edits to the owner, user and ID boxes call the Display
 * page's SetStartupText. Typed characters are filtered: phone boxes accept digits only, while
 * count boxes also refuse a leading zero.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace MyVScan.Controls
{
    /// <summary>
    /// MaintenanceCtrl.xaml 的交互逻辑
    /// </summary>
    public partial class MaintenanceCtrl : UserControl
    {
        MainWindow _main;

        public MaintenanceCtrl()
        {
            InitializeComponent();
            _main = Application.Current.MainWindow as MainWindow;
        }

        /// <summary>
        /// Picking a date closes the popup and writes the date with ToShortDateString, so the
        /// format follows the current culture. If the selection was cleared, the box is emptied.
        /// The calendar's SelectedDate is bound to ServiceEndDate, so a picked date sets the end
        /// period and a loaded configuration selects its date here. The rental handler below works
        /// the same way.
        /// </summary>
        private void EndDateCtrl_SelectedDatesChanged(object sender, SelectionChangedEventArgs e)
        {
            EndDatePopup.IsOpen = false;
            if (EndDateCtrl.SelectedDate.HasValue)
            {
                DateEndTextbox.Text = EndDateCtrl.SelectedDate.Value.ToShortDateString();
            }
            else
            {
                DateEndTextbox.Text = string.Empty;
            }
        }

        private void DateEndTextbox_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            EndDatePopup.IsOpen = true;
            // Setting DisplayDateStart to the current UTC time each time the popup opens keeps
            // earlier dates out of view.
            EndDateCtrl.DisplayDateStart = DateTime.UtcNow;
        }

        private void RentalDateEndTextbox_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            RentalEndDatePopup.IsOpen = true;
            RentalEndDateCtrl.DisplayDateStart = DateTime.UtcNow;
        }

        private void RentalEndDateCtrl_SelectedDatesChanged(object sender, SelectionChangedEventArgs e)
        {
            RentalEndDatePopup.IsOpen = false;
            if (RentalEndDateCtrl.SelectedDate.HasValue)
            {
                RentalDateEndTextbox.Text = RentalEndDateCtrl.SelectedDate.Value.ToShortDateString();
            }
            else
            {
                RentalDateEndTextbox.Text = string.Empty;
            }
        }

        /// <summary>
        /// All five TextChanged handlers make the same call, so every keystroke in the owner, owner
        /// phone, user, user phone or ID box runs _DisplayPage.SetStartupText.
        /// </summary>
        private void OwnerTextbox_TextChanged(object sender, TextChangedEventArgs e)
        {
            _main._DisplayPage.SetStartupText();
        }

        private void OwnerTelTextbox_TextChanged(object sender, TextChangedEventArgs e)
        {
            _main._DisplayPage.SetStartupText();
        }

        private void UserTelTextbox_TextChanged(object sender, TextChangedEventArgs e)
        {
            _main._DisplayPage.SetStartupText();
        }

        private void UserTextbox_TextChanged(object sender, TextChangedEventArgs e)
        {
            _main._DisplayPage.SetStartupText();
        }

        private void IDTextbox1_TextChanged(object sender, TextChangedEventArgs e)
        {
            _main._DisplayPage.SetStartupText();
        }

        private void Textbox_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            // Space raises no PreviewTextInput, so it is refused here; every other key is left to
            // the digit filters below.
            e.Handled = e.Key == Key.Space;
        }

        private void Textbox_PreviewTextInput(object sender, TextCompositionEventArgs e)
        {
            // Marks the input handled, which keeps it out of the box, when the typed text holds
            // any non-digit. For example, "5" passes while "-" or "a" is rejected.
            System.Text.RegularExpressions.Regex re = new System.Text.RegularExpressions.Regex("[^0-9]+");
            e.Handled = re.IsMatch(e.Text);
        }

        private void TextboxNum_PreviewTextInput(object sender, TextCompositionEventArgs e)
        {
            // In an empty box, the first character must be 1 to 9, so "0" is refused and "7"
            // accepted. Once the box holds text, 0 to 9 are all allowed, so typing "07" from
            // scratch is blocked.
            if (string.IsNullOrEmpty((sender as TextBox).Text))
            {
                System.Text.RegularExpressions.Regex re = new System.Text.RegularExpressions.Regex("[^1-9]+");
                e.Handled = re.IsMatch(e.Text);
            }
            else
            {
                System.Text.RegularExpressions.Regex re = new System.Text.RegularExpressions.Regex("[^0-9]+");
                e.Handled = re.IsMatch(e.Text);
            }
        }
    }
}
