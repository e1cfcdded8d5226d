/*
 * Collects the report-template choices from this panel's controls into a TemplateData and writes
 * it with BinaryFormatter to a file the user picks. The file's folder is remembered in the
 * application settings. The constructor seeds the data and event combos. When the save button is
 * clicked, FillTemplateDatda reads every control, plus the view-type combo on the main window's
 * data-file page. Key and lost-focus handlers keep the depth and current limit boxes to numbers in
 * fixed ranges before those boxes are read. After a save, the main window's folder display and
 * template list are refreshed.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Threading;
using Microsoft.Win32;
using MyVScan.Data;
using MyVScan.Properties;
using System;
using System.IO;
using System.Runtime.Serialization.Formatters.Binary;

namespace MyVScan.Controls
{
    /// <summary>
    /// Interaction logic for SetFiltersCtrl.xaml
    /// </summary>
    public partial class SetFiltersCtrl : UserControl
    {
        /// <summary>
        /// Main window captured once in the constructor and used as the owner of message boxes and
        /// to reach its default-location and data-file pages; the as cast leaves it null when the
        /// application's main window is of another type.
        /// </summary>
        MainWindow _main;
        public SetFiltersCtrl()
        {
            InitializeComponent();
            // The data combo gets a single entry, with key and value both "Frequency Mode", and
            // that entry starts selected because it is also added to SelectedItems.
            ComboBoxData d = new ComboBoxData();
            this.DataCombo.IsEnabled = true;
            this.EventCombo.IsEnabled = true;
            d.Items.Add("Frequency Mode", "Frequency Mode");
            d.SelectedItems.Add("Frequency Mode", "Frequency Mode");
            DataCombo.ItemsSource = d.Items;
            DataCombo.SelectedItems = d.SelectedItems;
            // Index 2 is the "All Data" item, so a fresh panel saves with AllChecked set unless
            // the user picks another event type.
            this.EventCombo.SelectedIndex = 2;
            this.infoConfirmItem.IsEnabled = true;
            this.infoItem.IsEnabled = true;
            // The AOI and unqualified-data boxes start disabled, and UnqualifiedChk unchecked, so
            // FillTemplateDatda skips the depth and current limits until that box is enabled and
            // checked.
            this.AOIChk.IsEnabled = false;
            this.UnqualifiedChk.IsChecked = false;
            this.UnqualifiedChk.IsEnabled = false;

            _main = Application.Current.MainWindow as MainWindow;
        }
        /// <summary>
        /// Saves the current choices as a template file. If the chosen file's folder differs from
        /// the stored TemplatePath, the user must first confirm making it the new default, and
        /// Cancel saves nothing. If it matches, the file is written straight away. Both paths
        /// serialize a fresh FillTemplateDatda result and then reload the template list.
        /// </summary>
        private void btnSaveTemplate_Click(object sender, RoutedEventArgs e)
        {
            SaveFileDialog dialog = new SaveFileDialog();
            dialog.AddExtension = true;
            dialog.DefaultExt = MainWindow.templateFilter;
            dialog.Filter = MainWindow.templateFilter;
            // Opens in the remembered template folder, or in the user's Documents folder when none
            // has been stored yet.
            if (!string.IsNullOrEmpty(Settings.Default.TemplatePath))
            {
                dialog.InitialDirectory = Settings.Default.TemplatePath;
            }
            else
            {
                dialog.InitialDirectory = Environment.GetFolderPath(Environment.SpecialFolder.Personal);
            }
            if (dialog.ShowDialog() == true)
            {
                // The folder is the text before the last backslash, e.g. C:\Templates\a.tmpl gives
                // index 12 and folder C:\Templates; a name with no backslash (-1) or one at
                // position 0 fails the check, and the dialog then closes with no save and no
                // message.
                int index = dialog.FileName.LastIndexOf(@"\");
                if (index > 0 && index < dialog.FileName.Length)
                {
                    string temPath = dialog.FileName.Substring(0, index);
                    if (temPath != Settings.Default.TemplatePath)
                    {
                        // Cancel leaves the settings, the file system and the template list as
                        // they were.
                        if (MessageBoxResult.OK == MessageBox.Show(this._main, "Are you sure to change default template path to this path?", "Warning", MessageBoxButton.OKCancel))
                        {
                            // The new folder is stored and shown on the default-location page
                            // before the template is built and written.
                            Settings.Default.TemplatePath = temPath;
                            Settings.Default.Save();
                            this._main._SetDefaultLocation.TemplatePath.Text = Settings.Default.TemplatePath;
                            TemplateData template = this.FillTemplateDatda();
                            FileStream fs1 = new FileStream(dialog.FileName,
                            FileMode.Create);
                            BinaryFormatter formatter = new BinaryFormatter();
                            formatter.Serialize(fs1, template);
                            fs1.Close();
                            MessageBox.Show(this._main, MyVScan.Properties.Resources.SaveTmtSucc);
                            // Reloads the data-file page's template list once the stream is
                            // closed.
                            this._main._SelectDataFilePage.LoadTemplate();
                        }
                        else
                        {
                            MessageBox.Show(this._main, "Your template will not be saved.");
                        }
                    }
                    else
                    {
                        // Same folder as the stored default: no prompt, and the settings are left
                        // untouched.
                        TemplateData template = this.FillTemplateDatda();
                        FileStream fs1 = new FileStream(dialog.FileName,
                        FileMode.Create);
                        BinaryFormatter formatter = new BinaryFormatter();
                        formatter.Serialize(fs1, template);
                        fs1.Close();
                        MessageBox.Show(this._main, MyVScan.Properties.Resources.SaveTmtSucc);
                        this._main._SelectDataFilePage.LoadTemplate();
                    }
                }
            }
        }

        /// <summary>
        /// Builds a TemplateData from the panel's current state without changing any control. Each
        /// (bool) cast on IsChecked requires that header checkbox to hold true or false, because a
        /// null IsChecked throws.
        /// </summary>
        private TemplateData FillTemplateDatda()
        {
            TemplateData templateData = new TemplateData();
            templateData.Title = this.TitleTextbox.Text;
            templateData.Author = this.GeneratedTextbox.Text;
            templateData.Address = this.LocationTextbox.Text;
            templateData.OwnerNameAndTel = (bool)this.OwnerChk.IsChecked;
            templateData.UserNameAndTel = (bool)this.UserChk.IsChecked;
            templateData.PlantID = (bool)this.IDChk.IsChecked;
            templateData.vScanNo = (bool)this.RevrChk.IsChecked;
            templateData.LastTestDate = (bool)this.LastTestChk.IsChecked;
            templateData.NextTestDate = (bool)this.NextTestChk.IsChecked;
            templateData.CalStatus = (bool)this.TestStatusChk.IsChecked;
            templateData.LastCalDate = (bool)this.CalDateChk.IsChecked;
            templateData.UnitsMeasure = (bool)this.MeasureChk.IsChecked;
            templateData.PrintDate = (bool)this.PrintChk.IsChecked;
            templateData.InculdePage = (bool)this.PageChk.IsChecked;
           if (this.DataCombo.ItemsSource.ContainsKey("Frequency Value"))
            {
                if (this.DataCombo.Text.Contains("Frequency Value"))
                {
                    templateData.FreqValueChecked = true;
                }
                else
                {
                    templateData.FreqValueChecked = false;
                }
            }
            else
            {
                templateData.FreqValueChecked = true;
            }

            // From here on each data field follows one rule: if the combo offers that key, the
            // field is recorded as checked exactly when the name appears in the combo's Text; if
            // the combo does not offer it, the field is recorded as checked. With only the
            // constructor's Frequency Mode item, Depth, Current and every later field therefore
            // save as true.
            if (this.DataCombo.ItemsSource.ContainsKey("Frequency Mode"))
            {
                if (this.DataCombo.Text.Contains("Frequency Mode"))
                {
                    templateData.FreqModeChecked = true;
                }
                else
                {
                    templateData.FreqModeChecked = false;
                }
            }
            else
            {
                templateData.FreqModeChecked = true;
            }

            if (this.DataCombo.ItemsSource.ContainsKey("Depth"))
            {
                if (this.DataCombo.Text.Contains("Depth"))
                {
                    templateData.DepthChecked = true;
                }
                else
                {
                    templateData.DepthChecked = false;
                }
            }
            else
            {
                templateData.DepthChecked = true;
            }

            // Contains is a substring test, so a Text listing several selections matches each name
            // it includes.
            if (this.DataCombo.ItemsSource.ContainsKey("Current"))
            {
                if (this.DataCombo.Text.Contains("Current"))
                {
                    templateData.CurrentChecked = true;
                }
                else
                {
                    templateData.CurrentChecked = false;
                }
            }
            else
            {
                templateData.CurrentChecked = true;
            }

            if (this.DataCombo.ItemsSource.ContainsKey("Swing Angle"))
            {
                if (this.DataCombo.Text.Contains("Swing Angle"))
                {
                    templateData.SwingAngleChecked = true;
                }
                else
                {
                    templateData.SwingAngleChecked = false;
                }
            }
            else
            {
                templateData.SwingAngleChecked = true;
            }

            if (this.DataCombo.ItemsSource.ContainsKey("Compass Angle"))
            {
                if (this.DataCombo.Text.Contains("Compass Angle"))
                {
                    templateData.CompassAngleChecked = true;
                }
                else
                {
                    templateData.CompassAngleChecked = false;
                }
            }
            else
            {
                templateData.CompassAngleChecked = true;
            }

            if (this.DataCombo.ItemsSource.ContainsKey("Sensitivity Setting"))
            {
                if (this.DataCombo.Text.Contains("Sensitivity Setting"))
                {
                    templateData.SensitivityChecked = true;
                }
                else
                {
                    templateData.SensitivityChecked = false;
                }
            }
            else
            {
                templateData.SensitivityChecked = true;
            }

            if (this.DataCombo.ItemsSource.ContainsKey("Strength"))
            {
                if (this.DataCombo.Text.Contains("Strength"))
                {
                    templateData.StrengthChecked = true;
                }
                else
                {
                    templateData.StrengthChecked = false;
                }
            }
            else
            {
                templateData.StrengthChecked = true;
            }

            if (this.DataCombo.ItemsSource.ContainsKey("Battery Level"))
            {
                if (this.DataCombo.Text.Contains("Battery Level"))
                {
                    templateData.BatteryLevelChecked = true;
                }
                else
                {
                    templateData.BatteryLevelChecked = false;
                }
            }
            else
            {
                templateData.BatteryLevelChecked = true;
            }

            if (this.DataCombo.ItemsSource.ContainsKey("Overload Warning"))
            {
                if (this.DataCombo.Text.Contains("Overload Warning"))
                {
                    templateData.OverloadWarningChecked = true;
                }
                else
                {
                    templateData.OverloadWarningChecked = false;
                }
            }
            else
            {
                templateData.OverloadWarningChecked = true;
            }

            if (this.DataCombo.ItemsSource.ContainsKey("Swing Warning"))
            {
                if (this.DataCombo.Text.Contains("Swing Warning"))
                {
                    templateData.SwingWarningChecked = true;
                }
                else
                {
                    templateData.SwingWarningChecked = false;
                }
            }
            else
            {
                templateData.SwingWarningChecked = true;
            }

            if (this.DataCombo.ItemsSource.ContainsKey("Overhead Warning"))
            {
                if (this.DataCombo.Text.Contains("Overhead Warning"))
                {
                    templateData.OverheadChecked = true;
                }
                else
                {
                    templateData.OverheadChecked = false;
                }
            }
            else
            {
                templateData.OverheadChecked = true;
            }

            if (this.DataCombo.ItemsSource.ContainsKey("SelfTest Failed"))
            {
                if (this.DataCombo.Text.Contains("SelfTest Failed"))
                {
                    templateData.SelfTestFailedChecked = true;
                }
                else
                {
                    templateData.SelfTestFailedChecked = false;
                }
            }
            else
            {
                templateData.SelfTestFailedChecked = true;
            }

            if (this.DataCombo.ItemsSource.ContainsKey("Service Due"))
            {
                if (this.DataCombo.Text.Contains("Service Due"))
                {
                    templateData.ServiceDueChecked = true;
                }
                else
                {
                    templateData.ServiceDueChecked = false;
                }
            }
            else
            {
                templateData.ServiceDueChecked = true;
            }

            if (this.DataCombo.ItemsSource.ContainsKey("Proximity Warning"))
            {
                if (this.DataCombo.Text.Contains("Proximity Warning"))
                {
                    templateData.ProximityWarningChecked = true;
                }
                else
                {
                    templateData.ProximityWarningChecked = false;
                }
            }
            else
            {
                templateData.ProximityWarningChecked = true;
            }

            if (this.DataCombo.ItemsSource.ContainsKey("Low Battery"))
            {
                if (this.DataCombo.Text.Contains("Low Battery"))
                {
                    templateData.LowBatteryWarningChecked = true;
                }
                else
                {
                    templateData.LowBatteryWarningChecked = false;
                }
            }
            else
            {
                templateData.LowBatteryWarningChecked = true;
            }

            if (this.DataCombo.ItemsSource.ContainsKey("Upload Overdue"))
            {
                if (this.DataCombo.Text.Contains("Upload Overdue"))
                {
                    templateData.UploadeOverdueWarningChecked = true;
                }
                else
                {
                    templateData.UploadeOverdueWarningChecked = false;
                }
            }
            else
            {
                templateData.UploadeOverdueWarningChecked = true;
            }

            // SelectedIndex maps 0 to Info Press, 1 to Info Press and Confirm and 2 to All Data;
            // with no selection (-1) none of the three flags is set.
            if (EventCombo.SelectedIndex == 0)
            {
                templateData.InfoPressChecked = true;
            }
            if (this.EventCombo.SelectedIndex == 1)
            {
                templateData.InfoPressAndConfirmChecked = true;
            }
            if (this.EventCombo.SelectedIndex == 2)
            {
                templateData.AllChecked = true;
            }
            // ShowOnlyAOI and FilterUnqualifiedData are only ever assigned true here; an unchecked
            // box leaves the field unassigned.
            if (this.AOIChk.IsChecked==true)
            {
                templateData.ShowOnlyAOI = true;
            }
            if (this.UnqualifiedChk.IsChecked==true)
            {
                templateData.FilterUnqualifiedData = true;
                // Limits are read only when both the unqualified-data box and its Depth or Current
                // box are checked; empty or unparsable text leaves that limit unassigned, so a
                // template can carry HideDepth with only one bound.
                if(this.Depth.IsChecked==true)
                {
                    templateData.HideDepth = true;
                    if (!string.IsNullOrEmpty(this.DeeperTextbox.Text))
                    {
                        float depth = 0;
                        // Parsed with the current culture's number format.
                        if (float.TryParse(this.DeeperTextbox.Text, out depth))
                        {
                            templateData.DeepestDepth = depth;
                        }
                    }
                    if (!string.IsNullOrEmpty(this.ShallowerTextbox.Text))
                    {
                        float depth = 0;
                        if (float.TryParse(this.ShallowerTextbox.Text, out depth))
                        {
                            templateData.ShallowestDepth = depth;
                        }
                    }
                }
                if (this.Current.IsChecked==true)
                {
                    templateData.HideCurrent = true;
                    // LessTextbox feeds MinimumCurrent and MoreTextbox feeds MaximumCurrent, each
                    // stored independently as entered.
                    if (!string.IsNullOrEmpty(this.LessTextbox.Text))
                    {
                        float cur = 0;
                        if (float.TryParse(this.LessTextbox.Text, out cur))
                        {
                            templateData.MinimumCurrent = cur;
                        }
                    }
                    if (!string.IsNullOrEmpty(this.MoreTextbox.Text))
                    {
                        float cur = 0;
                        if (float.TryParse(this.MoreTextbox.Text, out cur))
                        {
                            templateData.MaximumCurrent = cur;
                        }
                    }
                }
            }
            // viewTypeIndex is taken from the main window's data-file page rather than this panel,
            // so the template also records the view type chosen there at save time.
            templateData.viewTypeIndex = this._main._SelectDataFilePage.viewTypeCombo.SelectedIndex;
            return templateData;
        }
        /// <summary>
        /// Shows the warning that at least one data field must stay selected; it does not change
        /// the selection itself.
        /// </summary>
        private void DataCombo_OnSelectTextChanged()
        {
            MessageBox.Show(this._main, "You have to select one field at least!");
        }

        /// <summary>
        /// Filters keystrokes for the numeric limit boxes, letting digits, one decimal point,
        /// editing keys, Tab and the arrow keys through. Any key pressed with Control also passes.
        /// Other keys are swallowed by setting Handled before the text changes.
        /// </summary>
        private void Textbox_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            TextBox t = sender as TextBox;
            // A period is refused when the text already has one or is blank, so input cannot start
            // with a point or hold two.
            if (e.Key == Key.OemPeriod && t.Text.Contains(".") || (e.Key == Key.OemPeriod && string.IsNullOrWhiteSpace(t.Text)))
            {
                e.Handled = true;
                return;
            }
            // A lone "0" is replaced rather than extended: a second 0 is refused, and 1-9 clears
            // the box so that key then types alone, e.g. "0" then 5 gives "5", not "05".
            if (t.Text == "0")
            {
                if (e.Key == Key.D0)
                {
                    e.Handled = true;
                    return;
                }
                else if (e.Key > Key.D0 && e.Key <= Key.D9)
                {
                    t.Text = "";
                }
            }
          
                // Ctrl+A lands in this branch, but the inner modifier check lets every Control
                // combination through, so Ctrl+A, Ctrl+C and Ctrl+V reach the box; keys outside
                // the list, such as the numeric keypad digits, are blocked.
                if (!((e.Key >= Key.D0 && e.Key <= Key.D9) || e.Key == Key.Delete || e.Key == Key.Back || e.Key == Key.OemPeriod || e.Key == Key.Tab || e.Key == Key.OemBackTab || e.Key == Key.Left || e.Key == Key.Right || e.Key == Key.Up || e.Key == Key.Down) || ((e.KeyboardDevice.Modifiers == ModifierKeys.Control) && e.Key == Key.A))
                {
                    if (e.KeyboardDevice.Modifiers != ModifierKeys.Control)
                    {
                        e.Handled = true;
                    }
                }

        }

        /// <summary>
        /// Checks the deeper-than depth limit when the box loses focus. Empty text is accepted and
        /// a number from -0.1 to 3 inclusive is kept; anything else shows a message, clears the box
        /// and returns focus to it. For example 3.5 or "abc" is rejected, while 3 and -0.1 are
        /// kept. This also catches text that arrived without passing the key filter, such as a
        /// paste.
        /// </summary>
        private void DeeperTextbox_LostFocus(object sender, RoutedEventArgs e)
        {
            if (!string.IsNullOrEmpty(this.DeeperTextbox.Text))
            {
                decimal dec;
                if (decimal.TryParse(this.DeeperTextbox.Text, out dec))
                {
                    if (dec > 3 || dec < -0.1M)
                    {
                        MessageBox.Show("Please input the vlaue in the range of -0.1 to 3");
                        // Focus is requested through the dispatcher because the box is still
                        // losing focus inside this handler; at Render priority the current focus
                        // change finishes first, and the clearing of the text below runs before
                        // the deferred call.
                        this.Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.Render, new Action(() =>
                        {
                            this.DeeperTextbox.Focus();
                        }));
                        this.DeeperTextbox.Text = "";
                    }
                }
                else
                {
                    MessageBox.Show("Please input the vlaue in the range of -0.1 to 3");
                    this.DeeperTextbox.Text = "";
                    this.Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.Render, new Action(() =>
                    {
                        this.DeeperTextbox.Focus();
                    }));
                }
            }
        }

        /// <summary>
        /// Same check for the less-than current limit, with the range 0.1 to 2000 inclusive; 0 and
        /// 2000.5 are rejected, so a zero minimum cannot be kept in this box.
        /// </summary>
        private void LessTextbox_LostFocus(object sender, RoutedEventArgs e)
        {
            if (!string.IsNullOrEmpty(this.LessTextbox.Text))
            {
                decimal dec;
                if (decimal.TryParse(this.LessTextbox.Text, out dec))
                {
                    if (dec > 2000 || dec < 0.1M)
                    {
                        MessageBox.Show("Please input the vlaue in the range of 0.1 to 2000");
                        this.LessTextbox.Text = "";
                        this.Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.Render, new Action(() =>
                        {
                            this.LessTextbox.Focus();
                        }));
                    }
                }
                else
                {
                    MessageBox.Show("Please input the vlaue in the range of 0.1 to 2000");
                    this.LessTextbox.Text = "";
                    this.Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.Render, new Action(() =>
                    {
                        this.LessTextbox.Focus();
                    }));
                }
            }
        }

        /// <summary>
        /// Same 0.1-to-2000 check for the more-than current limit, judged on its own without
        /// comparison to the less-than value.
        /// </summary>
        private void MoreTextbox_LostFocus(object sender, RoutedEventArgs e)
        {
            if (!string.IsNullOrEmpty(this.MoreTextbox.Text))
            {
                decimal dec;
                if (decimal.TryParse(this.MoreTextbox.Text, out dec))
                {
                    if (dec > 2000 || dec < 0.1M)
                    {
                        MessageBox.Show("Please input the vlaue in the range of 0.1 to 2000");
                        this.MoreTextbox.Text = "";
                        this.Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.Render, new Action(() =>
                        {
                            this.MoreTextbox.Focus();
                        }));
                    }
                }
                else
                {
                    MessageBox.Show("Please input the vlaue in the range of 0.1 to 2000");
                    this.MoreTextbox.Text = "";
                    this.Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.Render, new Action(() =>
                    {
                        this.MoreTextbox.Focus();
                    }));
                }
            }
        }

        /// <summary>
        /// Same -0.1-to-3 check as the deeper-than box, applied to the shallower-than depth limit.
        /// </summary>
        private void ShallowerTextbox_LostFocus(object sender, RoutedEventArgs e)
        {
            if (!string.IsNullOrEmpty(this.ShallowerTextbox.Text))
            {
                decimal dec;
                if (decimal.TryParse(this.ShallowerTextbox.Text, out dec))
                {
                    if (dec > 3 || dec < -0.1M)
                    {
                        MessageBox.Show("Please input the vlaue in the range of -0.1 to 3");
                        this.Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.Render, new Action(() =>
                        {
                            this.ShallowerTextbox.Focus();
                        }));
                        this.ShallowerTextbox.Text = "";
                    }
                }
                else
                {
                    MessageBox.Show("Please input the vlaue in the range of -0.1 to 3");
                    this.ShallowerTextbox.Text = "";
                    this.Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.Render, new Action(() =>
                    {
                        this.ShallowerTextbox.Focus();
                    }));
                }
            }
        }
    }
}
