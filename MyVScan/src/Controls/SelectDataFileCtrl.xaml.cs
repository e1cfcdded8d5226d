/*
 * Handles the first step of building a report: choosing a logged data file, whose first and last
 * timestamps are read on a background thread into the start and end boxes, then narrowing that
 * span with calendar-and-clock popups and optionally opening a map preview. Choosing a built-in
 * report, or a saved .tmt template deserialized through a restrictive binder, rewrites the filter
 * page reached through the main window's _SetFilterPage. The choice is recorded in viewTypeIndex
 * and userDefinedOption, and a green label marks which source is active. The main window is looked
 * up on Loaded, so every handler depends on that event having run first.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Shapes;
using System.ComponentModel;
using System.Data.SQLite;
using System.IO;
using System.Xml.Serialization;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Binary;
using MyVScan.Data;
using MyVScan.Properties;
using MyVScan.Util;
using Microsoft.Win32;

namespace MyVScan.Controls
{
    public partial class SelectDataFileCtrl : UserControl
    {
        /// <summary>
        /// Assigned from Application.Current.MainWindow in the Loaded handler, not in the
        /// constructor. Until Loaded has run it is null, and every handler that writes to the
        /// filter page or the busy indicator would throw a NullReferenceException.
        /// </summary>
        MainWindow _main;
        /// <summary>
        /// Holds the most recent map preview window. Each Preview click replaces it with a new
        /// instance, and earlier windows are not closed by this code.
        /// </summary>
        SelectMapRegion _mapCtrl;
        /// <summary>
        /// Report kind as an index into viewTypeCombo's nine items, from 0 (frequency mode) to 8
        /// (event). It is taken from the combo when a built-in report is chosen and from the
        /// template's stored index when a template is applied, so it can differ from
        /// viewTypeCombo.SelectedIndex.
        /// </summary>
        public int viewTypeIndex;
        /// <summary>
        /// True after a template has been applied and false after a built-in report is chosen. It
        /// always changes together with the swap of the green highlight between preDefinedText and
        /// userDefinedText.
        /// </summary>
        public bool userDefinedOption;

        /// <summary>
        /// Only builds the XAML tree. All wiring waits for Loaded, because the main window and its
        /// filter page are reached through Application.Current there.
        /// </summary>
        public SelectDataFileCtrl()
        {
            InitializeComponent();
            this.Loaded += new RoutedEventHandler(SelectDataFileCtrl_Loaded);
        }

        /// <summary>
        /// Runs the setup that needs the main window: it hooks both drop-downs, copies the
        /// initially selected report name into the filter page title, fills the template list and
        /// caps both calendars at the current UTC time. Only the title is preset here. The filter
        /// page's other controls are not put into the built-in report's state until the user first
        /// closes viewTypeCombo's drop-down.
        /// </summary>
        void SelectDataFileCtrl_Loaded(object sender, RoutedEventArgs e)
        {
            _main = Application.Current.MainWindow as MainWindow;
            // DropDownClosed, not SelectionChanged, drives both combos. Closing a list therefore
            // reapplies that choice even when the same item is picked again, which resets the
            // filter page to that report or template.
            viewTypeCombo.DropDownClosed += viewTypeCombo_DropDownClosed;
            userTemplateCombo.DropDownClosed += userTemplateCombo_DropDownClosed;
            // The XAML sets SelectedIndex to 0, so SelectedItem is the 'Frequency Mode Report'
            // item and its Content string becomes the initial title.
            _main._SetFilterPage.TitleTextbox.Text = (viewTypeCombo.SelectedItem as ComboBoxItem).Content as string;
            // Fills userTemplateCombo from the template folder while keeping the fixed 'None'
            // entry that the XAML declares at index 0.
            LoadTemplate();
            // Both calendars start capped at the current UTC moment, so no later day can be shown.
            // Once a file has been read, the browse handler replaces both bounds with the file's
            // own first and last timestamps.
            StartTimeCtrl.DisplayDateEnd = DateTime.UtcNow;
            EndTimeCtrl.DisplayDateEnd = DateTime.UtcNow;
        }

        #region Combox & template event
        /// <summary>
        /// A template is applied when its drop-down closes. ResetFilterPageUI ignores index 0
        /// ('None') and -1, so closing the list on 'None' leaves the filter page, the flags and the
        /// label colors exactly as they were.
        /// </summary>
        void userTemplateCombo_DropDownClosed(object sender, EventArgs e)
        {
            ResetFilterPageUI();
        }

        /// <summary>
        /// Puts the filter page into the preset for the chosen built-in report. Each branch enables
        /// or disables the data and event combos, replaces DataCombo's list and default selection,
        /// picks an event filter, and sets which event items and which AOI and unqualified-data
        /// checkboxes are usable. The shared tail then resets the header fields and marks the
        /// built-in source as active. Event indexes follow the template reader's mapping:
        /// InfoPressChecked gives 0, InfoPressAndConfirmChecked gives 1 and AllChecked gives 2.
        /// </summary>
        void viewTypeCombo_DropDownClosed(object sender, EventArgs e)
        {
            // Enabled up front so that only the frequency-mode branch has to turn it off. Every
            // other branch leaves usable the checkbox that templates store as UnitsMeasure.
            _main._SetFilterPage.MeasureChk.IsEnabled = true;
            // A fresh ComboBoxData on every call supplies both the item list and the selection, so
            // nothing from the previous report's list carries into the new one. Items.Add takes
            // two strings. They are identical except for the self-test entry, which pairs
            // 'SelfTest Failed' with 'Selftestfail'.
            ComboBoxData tempComboBoxData = new ComboBoxData();
            switch (viewTypeCombo.SelectedIndex)
            {
                // Frequency mode report. DataCombo offers only Frequency Mode, preselected. The
                // AOI checkbox is disabled, and unqualified-data filtering is unchecked and
                // disabled.
                case 0:
                    _main._SetFilterPage.MeasureChk.IsEnabled = false;
                    _main._SetFilterPage.DataCombo.IsEnabled = true;
                    _main._SetFilterPage.EventCombo.IsEnabled = true;
                    _main._SetFilterPage.DataCombo.SelectedItems.Clear();
                    tempComboBoxData.Items.Add("Frequency Mode", "Frequency Mode");
                    tempComboBoxData.SelectedItems.Add("Frequency Mode", "Frequency Mode");
                    _main._SetFilterPage.DataCombo.ItemsSource = tempComboBoxData.Items;
                    _main._SetFilterPage.DataCombo.SelectedItems = tempComboBoxData.SelectedItems;
                    _main._SetFilterPage.EventCombo.SelectedIndex = 2;
                    // Both info items are disabled and EventCombo is read-only, so index 2 is the
                    // only event filter this report can end up with.
                    _main._SetFilterPage.infoConfirmItem.IsEnabled = false;
                    _main._SetFilterPage.infoItem.IsEnabled = false;
                    _main._SetFilterPage.allDataItem.IsEnabled = true;
                    _main._SetFilterPage.EventCombo.IsReadOnly = true;
                    _main._SetFilterPage.AOIChk.IsEnabled = false;
                    _main._SetFilterPage.UnqualifiedChk.IsChecked = false;
                    _main._SetFilterPage.UnqualifiedChk.IsEnabled = false;
                    break;
                // Data report. All seventeen data fields are offered, with Frequency Mode, Depth
                // and Current preselected. The event filter starts at index 1, all three event
                // choices stay selectable, and AOI is offered but unchecked.
                case 1:
                    _main._SetFilterPage.DataCombo.IsEnabled = true;
                    _main._SetFilterPage.EventCombo.IsEnabled = true;
                    _main._SetFilterPage.DataCombo.SelectedItems.Clear();
                    tempComboBoxData.Items.Add("Frequency Value", "Frequency Value");
                    tempComboBoxData.Items.Add("Frequency Mode", "Frequency Mode");
                    tempComboBoxData.Items.Add("Depth", "Depth");
                    tempComboBoxData.Items.Add("Current", "Current");
                    tempComboBoxData.Items.Add("Swing Angle", "Swing Angle");
                    tempComboBoxData.Items.Add("Compass Angle", "Compass Angle");
                    tempComboBoxData.Items.Add("Sensitivity Setting", "Sensitivity Setting");
                    tempComboBoxData.Items.Add("Strength", "Strength");
                    tempComboBoxData.Items.Add("Battery Level", "Battery Level");
                    tempComboBoxData.Items.Add("Overload Warning", "Overload Warning");
                    tempComboBoxData.Items.Add("Swing Warning", "Swing Warning");
                    tempComboBoxData.Items.Add("Overhead Warning", "Overhead Warning");
                    // This is the only entry whose two strings differ. The same pair appears in
                    // every list in this file and in the template reader, so keep them identical
                    // everywhere.
                    tempComboBoxData.Items.Add("SelfTest Failed", "Selftestfail");
                    tempComboBoxData.Items.Add("Service Due", "Service Due");
                    tempComboBoxData.Items.Add("Proximity Warning", "Proximity Warning");
                    tempComboBoxData.Items.Add("Low Battery", "Low Battery");
                    tempComboBoxData.Items.Add("Upload Overdue", "Upload Overdue");
                    tempComboBoxData.SelectedItems.Add("Frequency Mode", "Frequency Mode");
                    tempComboBoxData.SelectedItems.Add("Depth", "Depth");
                    tempComboBoxData.SelectedItems.Add("Current", "Current");
                    _main._SetFilterPage.DataCombo.ItemsSource = tempComboBoxData.Items;
                    _main._SetFilterPage.DataCombo.SelectedItems = tempComboBoxData.SelectedItems;
                    _main._SetFilterPage.EventCombo.SelectedIndex = 1;
                    _main._SetFilterPage.infoConfirmItem.IsEnabled = true;
                    _main._SetFilterPage.infoItem.IsEnabled = true;
                    _main._SetFilterPage.allDataItem.IsEnabled = true;
                    _main._SetFilterPage.EventCombo.IsReadOnly = false;
                    _main._SetFilterPage.AOIChk.IsEnabled = true;
                    _main._SetFilterPage.AOIChk.IsChecked = false;
                    _main._SetFilterPage.UnqualifiedChk.IsChecked = false;
                    _main._SetFilterPage.UnqualifiedChk.IsEnabled = true;
                    break;
                // Compass report. DataCombo holds only Compass Angle, preselected. The preset
                // event index is 0.
                case 2:
                    _main._SetFilterPage.DataCombo.IsEnabled = true;
                    _main._SetFilterPage.EventCombo.IsEnabled = true;
                    _main._SetFilterPage.DataCombo.SelectedItems.Clear();
                    tempComboBoxData.Items.Add("Compass Angle", "Compass Angle");
                    tempComboBoxData.SelectedItems.Add("Compass Angle", "Compass Angle");
                    _main._SetFilterPage.DataCombo.ItemsSource = tempComboBoxData.Items;
                    _main._SetFilterPage.DataCombo.SelectedItems = tempComboBoxData.SelectedItems;
                    _main._SetFilterPage.EventCombo.SelectedIndex = 0;
                    _main._SetFilterPage.infoConfirmItem.IsEnabled = true;
                    _main._SetFilterPage.infoItem.IsEnabled = true;
                    // Disabling allDataItem removes 'all data' as an event choice for compass
                    // reports. Only indexes 0 and 1 remain, and the preset 0 is one of them.
                    _main._SetFilterPage.allDataItem.IsEnabled = false;
                    _main._SetFilterPage.EventCombo.IsReadOnly = false;
                    _main._SetFilterPage.AOIChk.IsEnabled = true;
                    _main._SetFilterPage.AOIChk.IsChecked = false;
                    _main._SetFilterPage.UnqualifiedChk.IsChecked = false;
                    _main._SetFilterPage.UnqualifiedChk.IsEnabled = true;
                    break;
                // Depth report. It uses the same field list and defaults as the data report. 'All
                // data' is disabled, unqualified-data filtering is checked, and the depth range
                // filter is switched on with the bounds below.
                case 3:
                    _main._SetFilterPage.DataCombo.IsEnabled = true;
                    _main._SetFilterPage.EventCombo.IsEnabled = true;
                    _main._SetFilterPage.DataCombo.SelectedItems.Clear();
                    tempComboBoxData.Items.Add("Frequency Value", "Frequency Value");
                    tempComboBoxData.Items.Add("Frequency Mode", "Frequency Mode");
                    tempComboBoxData.Items.Add("Depth", "Depth");
                    tempComboBoxData.Items.Add("Current", "Current");
                    tempComboBoxData.Items.Add("Swing Angle", "Swing Angle");
                    tempComboBoxData.Items.Add("Compass Angle", "Compass Angle");
                    tempComboBoxData.Items.Add("Sensitivity Setting", "Sensitivity Setting");
                    tempComboBoxData.Items.Add("Strength", "Strength");
                    tempComboBoxData.Items.Add("Battery Level", "Battery Level");
                    tempComboBoxData.Items.Add("Overload Warning", "Overload Warning");
                    tempComboBoxData.Items.Add("Swing Warning", "Swing Warning");
                    tempComboBoxData.Items.Add("Overhead Warning", "Overhead Warning");
                    tempComboBoxData.Items.Add("SelfTest Failed", "Selftestfail");
                    tempComboBoxData.Items.Add("Service Due", "Service Due");
                    tempComboBoxData.Items.Add("Proximity Warning", "Proximity Warning");
                    tempComboBoxData.Items.Add("Low Battery", "Low Battery");
                    tempComboBoxData.Items.Add("Upload Overdue", "Upload Overdue");
                    tempComboBoxData.SelectedItems.Add("Frequency Mode", "Frequency Mode");
                    tempComboBoxData.SelectedItems.Add("Depth", "Depth");
                    tempComboBoxData.SelectedItems.Add("Current", "Current");
                    _main._SetFilterPage.DataCombo.ItemsSource = tempComboBoxData.Items;
                    _main._SetFilterPage.DataCombo.SelectedItems = tempComboBoxData.SelectedItems;
                    _main._SetFilterPage.EventCombo.SelectedIndex = 1;
                    _main._SetFilterPage.infoConfirmItem.IsEnabled = true;
                    _main._SetFilterPage.infoItem.IsEnabled = true;
                    _main._SetFilterPage.allDataItem.IsEnabled = false;
                    _main._SetFilterPage.EventCombo.IsReadOnly = false;
                    _main._SetFilterPage.AOIChk.IsEnabled = true;
                    _main._SetFilterPage.AOIChk.IsChecked = false;
                    // Of the built-in reports, only the depth report starts with unqualified-data
                    // filtering checked.
                    _main._SetFilterPage.UnqualifiedChk.IsChecked = true;
                    _main._SetFilterPage.UnqualifiedChk.IsEnabled = true;
                    // Only this branch writes the Depth checkbox and its two bound texts. The
                    // other built-in reports leave whatever depth values were last entered or
                    // loaded from a template.
                    _main._SetFilterPage.Depth.IsChecked = true;
                    _main._SetFilterPage.DeeperTextbox.Text = "0";
                    _main._SetFilterPage.ShallowerTextbox.Text = "0.5";
                    break;
                // Area-of-interest report. It uses the data report's fields and defaults with 'all
                // data' disabled. It is the only built-in preset that starts with AOIChk both
                // enabled and checked.
                case 4:
                    _main._SetFilterPage.DataCombo.IsEnabled = true;
                    _main._SetFilterPage.EventCombo.IsEnabled = true;
                    _main._SetFilterPage.DataCombo.SelectedItems.Clear();
                    tempComboBoxData.Items.Add("Frequency Value", "Frequency Value");
                    tempComboBoxData.Items.Add("Frequency Mode", "Frequency Mode");
                    tempComboBoxData.Items.Add("Depth", "Depth");
                    tempComboBoxData.Items.Add("Current", "Current");
                    tempComboBoxData.Items.Add("Swing Angle", "Swing Angle");
                    tempComboBoxData.Items.Add("Compass Angle", "Compass Angle");
                    tempComboBoxData.Items.Add("Sensitivity Setting", "Sensitivity Setting");
                    tempComboBoxData.Items.Add("Strength", "Strength");
                    tempComboBoxData.Items.Add("Battery Level", "Battery Level");
                    tempComboBoxData.Items.Add("Overload Warning", "Overload Warning");
                    tempComboBoxData.Items.Add("Swing Warning", "Swing Warning");
                    tempComboBoxData.Items.Add("Overhead Warning", "Overhead Warning");
                    tempComboBoxData.Items.Add("SelfTest Failed", "Selftestfail");
                    tempComboBoxData.Items.Add("Service Due", "Service Due");
                    tempComboBoxData.Items.Add("Proximity Warning", "Proximity Warning");
                    tempComboBoxData.Items.Add("Low Battery", "Low Battery");
                    tempComboBoxData.Items.Add("Upload Overdue", "Upload Overdue");
                    tempComboBoxData.SelectedItems.Add("Frequency Mode", "Frequency Mode");
                    tempComboBoxData.SelectedItems.Add("Depth", "Depth");
                    tempComboBoxData.SelectedItems.Add("Current", "Current");
                    _main._SetFilterPage.DataCombo.ItemsSource = tempComboBoxData.Items;
                    _main._SetFilterPage.DataCombo.SelectedItems = tempComboBoxData.SelectedItems;
                    _main._SetFilterPage.EventCombo.SelectedIndex = 1;
                    _main._SetFilterPage.infoConfirmItem.IsEnabled = true;
                    _main._SetFilterPage.infoItem.IsEnabled = true;
                    _main._SetFilterPage.allDataItem.IsEnabled = false;
                    _main._SetFilterPage.EventCombo.IsReadOnly = false;
                    _main._SetFilterPage.AOIChk.IsEnabled = true;
                    _main._SetFilterPage.AOIChk.IsChecked = true;
                    _main._SetFilterPage.UnqualifiedChk.IsChecked = false;
                    _main._SetFilterPage.UnqualifiedChk.IsEnabled = true;
                    break;
                // The self test summary, self test detail and calibration reports (5, 6 and 7) share one
                // preset: the data and event combos are disabled, and both filter checkboxes are
                // disabled and unchecked. None of these branches touches DataCombo's list or
                // selection, so both stay as the previous report left them.
                case 5:
                    _main._SetFilterPage.DataCombo.IsEnabled = false;
                    _main._SetFilterPage.EventCombo.IsEnabled = false;
                    _main._SetFilterPage.AOIChk.IsEnabled = false;
                    _main._SetFilterPage.AOIChk.IsChecked = false;
                    _main._SetFilterPage.UnqualifiedChk.IsChecked = false;
                    _main._SetFilterPage.UnqualifiedChk.IsEnabled = false;
                    break;
                case 6:
                    _main._SetFilterPage.DataCombo.IsEnabled = false;
                    _main._SetFilterPage.EventCombo.IsEnabled = false;
                    _main._SetFilterPage.AOIChk.IsEnabled = false;
                    _main._SetFilterPage.AOIChk.IsChecked = false;
                    _main._SetFilterPage.UnqualifiedChk.IsChecked = false;
                    _main._SetFilterPage.UnqualifiedChk.IsEnabled = false;
                    break;
                case 7:
                    _main._SetFilterPage.DataCombo.IsEnabled = false;
                    _main._SetFilterPage.EventCombo.IsEnabled = false;
                    _main._SetFilterPage.AOIChk.IsEnabled = false;
                    _main._SetFilterPage.AOIChk.IsChecked = false;
                    _main._SetFilterPage.UnqualifiedChk.IsChecked = false;
                    _main._SetFilterPage.UnqualifiedChk.IsEnabled = false;
                    break;
                // Event report. It uses the same data fields and defaults as the data report. The
                // event filter starts at index 2, and all three event choices are enabled.
                case 8:
                    _main._SetFilterPage.DataCombo.IsEnabled = true;
                    _main._SetFilterPage.EventCombo.IsEnabled = true;
                    _main._SetFilterPage.DataCombo.SelectedItems.Clear();
                    tempComboBoxData.Items.Add("Frequency Value", "Frequency Value");
                    tempComboBoxData.Items.Add("Frequency Mode", "Frequency Mode");
                    tempComboBoxData.Items.Add("Depth", "Depth");
                    tempComboBoxData.Items.Add("Current", "Current");
                    tempComboBoxData.Items.Add("Swing Angle", "Swing Angle");
                    tempComboBoxData.Items.Add("Compass Angle", "Compass Angle");
                    tempComboBoxData.Items.Add("Sensitivity Setting", "Sensitivity Setting");
                    tempComboBoxData.Items.Add("Strength", "Strength");
                    tempComboBoxData.Items.Add("Battery Level", "Battery Level");
                    tempComboBoxData.Items.Add("Overload Warning", "Overload Warning");
                    tempComboBoxData.Items.Add("Swing Warning", "Swing Warning");
                    tempComboBoxData.Items.Add("Overhead Warning", "Overhead Warning");
                    tempComboBoxData.Items.Add("SelfTest Failed", "Selftestfail");
                    tempComboBoxData.Items.Add("Service Due", "Service Due");
                    tempComboBoxData.Items.Add("Proximity Warning", "Proximity Warning");
                    tempComboBoxData.Items.Add("Low Battery", "Low Battery");
                    tempComboBoxData.Items.Add("Upload Overdue", "Upload Overdue");
                    tempComboBoxData.SelectedItems.Add("Frequency Mode", "Frequency Mode");
                    tempComboBoxData.SelectedItems.Add("Depth", "Depth");
                    tempComboBoxData.SelectedItems.Add("Current", "Current");
                    _main._SetFilterPage.DataCombo.ItemsSource = tempComboBoxData.Items;
                    _main._SetFilterPage.DataCombo.SelectedItems = tempComboBoxData.SelectedItems;
                    _main._SetFilterPage.EventCombo.SelectedIndex = 2;
                    _main._SetFilterPage.infoConfirmItem.IsEnabled = true;
                    _main._SetFilterPage.infoItem.IsEnabled = true;
                    _main._SetFilterPage.allDataItem.IsEnabled = true;
                    _main._SetFilterPage.EventCombo.IsReadOnly = false;
                    _main._SetFilterPage.AOIChk.IsEnabled = true;
                    _main._SetFilterPage.AOIChk.IsChecked = false;
                    _main._SetFilterPage.UnqualifiedChk.IsChecked = false;
                    _main._SetFilterPage.UnqualifiedChk.IsEnabled = true;
                    break;
                // Reached only if SelectedIndex is outside 0–8, and with nine fixed XAML items
                // that can only be -1. It repeats the frequency-mode preset, except that
                // MeasureChk keeps the enabled state set before the switch.
                default:
                    _main._SetFilterPage.DataCombo.IsEnabled = true;
                    _main._SetFilterPage.EventCombo.IsEnabled = true;
                    _main._SetFilterPage.DataCombo.SelectedItems.Clear();
                    tempComboBoxData.Items.Add("Frequency Mode", "Frequency Mode");
                    tempComboBoxData.SelectedItems.Add("Frequency Mode", "Frequency Mode");
                    _main._SetFilterPage.DataCombo.ItemsSource = tempComboBoxData.Items;
                    _main._SetFilterPage.DataCombo.SelectedItems = tempComboBoxData.SelectedItems;
                    _main._SetFilterPage.EventCombo.SelectedIndex = 2;
                    _main._SetFilterPage.infoConfirmItem.IsEnabled = false;
                    _main._SetFilterPage.infoItem.IsEnabled = false;
                    _main._SetFilterPage.allDataItem.IsEnabled = true;
                    _main._SetFilterPage.EventCombo.IsReadOnly = true;
                    _main._SetFilterPage.AOIChk.IsEnabled = false;
                    _main._SetFilterPage.UnqualifiedChk.IsChecked = false;
                    _main._SetFilterPage.UnqualifiedChk.IsEnabled = false;
                    break;
            }
            // The title always follows the combo text, whatever a template set before. The
            // generated-by and location texts are blanked and every header checkbox is turned on,
            // so a built-in report never carries header choices over from a template.
            _main._SetFilterPage.TitleTextbox.Text = (viewTypeCombo.SelectedItem as ComboBoxItem).Content as string;
            _main._SetFilterPage.GeneratedTextbox.Text = "";
            _main._SetFilterPage.LocationTextbox.Text = "";
            _main._SetFilterPage.OwnerChk.IsChecked = true;
            _main._SetFilterPage.UserChk.IsChecked = true;
            _main._SetFilterPage.IDChk.IsChecked = true;
            _main._SetFilterPage.RevrChk.IsChecked = true;
            _main._SetFilterPage.LastTestChk.IsChecked = true;
            _main._SetFilterPage.NextTestChk.IsChecked = true;
            _main._SetFilterPage.TestStatusChk.IsChecked = true;
            _main._SetFilterPage.MeasureChk.IsChecked = true;
            _main._SetFilterPage.CalDateChk.IsChecked = true;
            _main._SetFilterPage.PrintChk.IsChecked = true;
            _main._SetFilterPage.PageChk.IsChecked = true;
            // Called once DataCombo's list and selection are final for this report. For reports
            // 5–7 it runs on the unchanged previous lists.
            _main._SetFilterPage.DataCombo.SetComboBoxUI();
            // The active source is recorded last. The green label shows which drop-down the filter
            // page currently reflects, because choosing here does not clear userTemplateCombo's
            // selection.
            viewTypeIndex = viewTypeCombo.SelectedIndex;
            userDefinedOption = false;
            preDefinedText.Foreground = Brushes.Green;
            userDefinedText.Foreground = Brushes.White;
        }

        /// <summary>
        /// Rebuilds userTemplateCombo from the .tmt files in Settings.Default.TemplatePath and
        /// keeps the current choice if it still exists. The selected item's name is remembered,
        /// every entry after the fixed 'None' is removed, and each matching file becomes a new
        /// item. Only the list and the selection change; the filter page is not updated until the
        /// template drop-down next closes.
        /// </summary>
        public void LoadTemplate()
        {
            // Holds the selected template's file name so that the same item can be reselected
            // after the list is rebuilt.
            string lastChoosedTemplate = string.Empty;
            if (userTemplateCombo.SelectedIndex != -1)
            {
                lastChoosedTemplate = (userTemplateCombo.SelectedItem as ComboBoxItem).Content.ToString();
            }
            // Counting down from the last index to 1 removes entries without shifting the ones
            // still to be visited. The loop stops before index 0, so the XAML 'None' item is never
            // removed. For example, with 4 items, indexes 3, 2 and 1 are removed and only 'None'
            // is left.
            for (int i = userTemplateCombo.Items.Count - 1; i > 0; i--)
            {
                userTemplateCombo.Items.RemoveAt(i);
            }       
            ComboBoxItem tempItem = new ComboBoxItem();
            DirectoryInfo folder = new DirectoryInfo(Settings.Default.TemplatePath);
            if (folder != null)
            {
                // GetFiles with no arguments returns every file in that folder only, not in
                // subfolders. The extension check below does the filtering.
                FileInfo[] fi = folder.GetFiles();
                foreach (FileInfo f in fi)
                {
                    // The comparison is exact and case-sensitive, so a file named 'site.TMT' is
                    // not listed.
                    if (f.Extension == ".tmt")
                    {
                        tempItem = new ComboBoxItem();
                        // Only the file name is shown and stored, not the full path.
                        // ResetFilterPageUI rebuilds the path from Settings.Default.TemplatePath,
                        // so if that setting changes between listing and applying, the lookup uses
                        // the new folder.
                        tempItem.Content = f.Name;
                        userTemplateCombo.Items.Add(tempItem);
                        // File names are unique within one folder, so at most one new item can
                        // match the remembered name.
                        if (lastChoosedTemplate == f.Name)
                        {
                            userTemplateCombo.SelectedItem = tempItem;
                        }
                    }
                }
            }      
            // The selection is -1 here when the previously chosen template no longer exists on
            // disk, because its item was removed above and no new item matched. Index 0, 'None',
            // is then chosen.
            if (userTemplateCombo.SelectedIndex == -1)//if last choosed template is delete or is none, just change this index to 0
            {
                userTemplateCombo.SelectedIndex = 0;
            }
        }

        /// <summary>
        /// Opens the start-time popup and seeds its clock with the time already in the box, or with
        /// the current UTC time when the box is empty. tellerH, tellerM and tellerS hold the
        /// numbers that the popup's Closed handler turns back into text. PreNum and NextNum get the
        /// same two-digit string, so 7 seconds reads '07' in both. DisplayDate moves the calendar
        /// to that moment's month.
        /// </summary>
        private void StartDateTextbox_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            StartTimePopup.IsOpen = true;
            // The box is IsReadOnly, so its text comes only from the popup or from the browsed
            // file. It is empty until one of them has written it.
            if (string.IsNullOrEmpty(StartDateTextbox.Text))
            {
                // Uses UTC, the same clock as the calendars' initial upper bound.
                StartFlipperCtrl.tellerS = DateTime.UtcNow.Second;
                StartFlipperCtrl.tellerM = DateTime.UtcNow.Minute;
                StartFlipperCtrl.tellerH = DateTime.UtcNow.Hour;
                StartFlipperCtrl.Seconds.PreNum = StartFlipperCtrl.tellerS.ToString("00");
                StartFlipperCtrl.Minutes.PreNum = StartFlipperCtrl.tellerM.ToString("00");
                StartFlipperCtrl.Hours.PreNum = StartFlipperCtrl.tellerH.ToString("00");
                StartFlipperCtrl.Seconds.NextNum = StartFlipperCtrl.tellerS.ToString("00");
                StartFlipperCtrl.Minutes.NextNum = StartFlipperCtrl.tellerM.ToString("00");
                StartFlipperCtrl.Hours.NextNum = StartFlipperCtrl.tellerH.ToString("00");
                StartTimeCtrl.DisplayDate = DateTime.UtcNow;
            }
            else
            {
                // The text was written with ToShortDateString plus HH:mm:ss, and
                // Convert.ToDateTime parses it with the current culture too. The round trip
                // therefore depends on the culture not changing between writing and reading.
                DateTime tempTime = Convert.ToDateTime(StartDateTextbox.Text);
                StartFlipperCtrl.tellerS = tempTime.Second;
                StartFlipperCtrl.tellerM = tempTime.Minute;
                StartFlipperCtrl.tellerH = tempTime.Hour;
                StartFlipperCtrl.Seconds.PreNum = StartFlipperCtrl.tellerS.ToString("00");
                StartFlipperCtrl.Minutes.PreNum = StartFlipperCtrl.tellerM.ToString("00");
                StartFlipperCtrl.Hours.PreNum = StartFlipperCtrl.tellerH.ToString("00");
                StartFlipperCtrl.Seconds.NextNum = StartFlipperCtrl.tellerS.ToString("00");
                StartFlipperCtrl.Minutes.NextNum = StartFlipperCtrl.tellerM.ToString("00");
                StartFlipperCtrl.Hours.NextNum = StartFlipperCtrl.tellerH.ToString("00");
                StartTimeCtrl.DisplayDate = tempTime;
            }
        }

        /// <summary>
        /// Mirror of the start-box handler, working on EndFlipperCtrl, EndTimeCtrl and
        /// EndTimePopup. Each popup keeps and seeds its own clock independently of the other.
        /// </summary>
        private void EndDateTextbox_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            EndTimePopup.IsOpen = true;
            if (string.IsNullOrEmpty(EndDateTextbox.Text))
            {
                EndFlipperCtrl.tellerS = DateTime.UtcNow.Second;
                EndFlipperCtrl.tellerM = DateTime.UtcNow.Minute;
                EndFlipperCtrl.tellerH = DateTime.UtcNow.Hour;
                EndFlipperCtrl.Seconds.PreNum = EndFlipperCtrl.tellerS.ToString("00");
                EndFlipperCtrl.Minutes.PreNum = EndFlipperCtrl.tellerM.ToString("00");
                EndFlipperCtrl.Hours.PreNum = EndFlipperCtrl.tellerH.ToString("00");
                EndFlipperCtrl.Seconds.NextNum = EndFlipperCtrl.tellerS.ToString("00");
                EndFlipperCtrl.Minutes.NextNum = EndFlipperCtrl.tellerM.ToString("00");
                EndFlipperCtrl.Hours.NextNum = EndFlipperCtrl.tellerH.ToString("00");
                EndTimeCtrl.DisplayDate = DateTime.UtcNow;
            }
            else
            {
                DateTime tempTime = Convert.ToDateTime(EndDateTextbox.Text);
                EndFlipperCtrl.tellerS = tempTime.Second;
                EndFlipperCtrl.tellerM = tempTime.Minute;
                EndFlipperCtrl.tellerH = tempTime.Hour;
                EndFlipperCtrl.Seconds.PreNum = EndFlipperCtrl.tellerS.ToString("00");
                EndFlipperCtrl.Minutes.PreNum = EndFlipperCtrl.tellerM.ToString("00");
                EndFlipperCtrl.Hours.PreNum = EndFlipperCtrl.tellerH.ToString("00");
                EndFlipperCtrl.Seconds.NextNum = EndFlipperCtrl.tellerS.ToString("00");
                EndFlipperCtrl.Minutes.NextNum = EndFlipperCtrl.tellerM.ToString("00");
                EndFlipperCtrl.Hours.NextNum = EndFlipperCtrl.tellerH.ToString("00");
                EndTimeCtrl.DisplayDate = tempTime;
            }
        }

        /// <summary>
        /// Runs however the popup closes: by picking a day, which closes it through
        /// StartTimeCtrl_SelectedDatesChanged, or by clicking elsewhere, since StaysOpen is false.
        /// The time comes from the flipper at that moment, so it has to be set before a day is
        /// clicked. For example, a selected day with tellerH 9, tellerM 5 and tellerS 0 gives the
        /// short date followed by ' 09:05:00'.
        /// </summary>
        private void StartTimePopup_Closed(object sender, EventArgs e)
        {
            // Without a selected day, DisplayDate supplies the date, so dismissing the popup still
            // writes a complete value.
            if (StartTimeCtrl.SelectedDate.HasValue)
            {
                StartDateTextbox.Text = StartTimeCtrl.SelectedDate.Value.ToShortDateString() + " " + StartFlipperCtrl.tellerH.ToString("00") + ":" + StartFlipperCtrl.tellerM.ToString("00") + ":" + StartFlipperCtrl.tellerS.ToString("00");
                // The end calendar cannot show days before the chosen start, which keeps the range
                // ordered. The end box's text is neither checked nor changed here.
                EndTimeCtrl.DisplayDateStart = StartTimeCtrl.SelectedDate;
            }
            else
            {
                StartDateTextbox.Text = StartTimeCtrl.DisplayDate.ToShortDateString() + " " + StartFlipperCtrl.tellerH.ToString("00") + ":" + StartFlipperCtrl.tellerM.ToString("00") + ":" + StartFlipperCtrl.tellerS.ToString("00");
                EndTimeCtrl.DisplayDateStart = StartTimeCtrl.DisplayDate;
            }
            // Writing StartDateTextbox.Text above also fires StartDateTextbox_TextChanged, which
            // selects that day in the calendar before the text is copied to the filter page.
            _main._SetFilterPage.StartTextbox.Text = StartDateTextbox.Text;
        }

        /// <summary>
        /// Builds the text the same way as the start popup. Here the start calendar's upper display
        /// bound is pulled back to the chosen end day, so once both are set each calendar is
        /// limited by the other.
        /// </summary>
        private void EndTimePopup_Closed(object sender, EventArgs e)
        {
            if (EndTimeCtrl.SelectedDate.HasValue)
            {
                EndDateTextbox.Text = EndTimeCtrl.SelectedDate.Value.ToShortDateString() + " " + EndFlipperCtrl.tellerH.ToString("00") + ":" + EndFlipperCtrl.tellerM.ToString("00") + ":" + EndFlipperCtrl.tellerS.ToString("00");
                StartTimeCtrl.DisplayDateEnd = EndTimeCtrl.SelectedDate;
            }
            else
            {
                EndDateTextbox.Text = EndTimeCtrl.DisplayDate.ToShortDateString() + " " + EndFlipperCtrl.tellerH.ToString("00") + ":" + EndFlipperCtrl.tellerM.ToString("00") + ":" + EndFlipperCtrl.tellerS.ToString("00");
                StartTimeCtrl.DisplayDateEnd = EndTimeCtrl.DisplayDate;
            }
            _main._SetFilterPage.EndTextbox.Text = _main._SelectDataFilePage.EndDateTextbox.Text;
        }
        #endregion

        /// <summary>
        /// Lets the user pick a data file, then reads its time span without blocking the UI. On
        /// confirmation the folder is saved for next time, the main window's coordinate bounds are
        /// zeroed, and a BackgroundWorker builds a Cookdata from the file while the busy indicator
        /// shows. The results come back through the Dispatcher: both date boxes, the filter page's
        /// copies, the Preview button and all four calendar bounds.
        /// </summary>
        private void BrowserBtn_Click(object sender, RoutedEventArgs e)
        {
            OpenFileDialog browserDia = new OpenFileDialog();
            browserDia.Filter = MainWindow.dbFilter;
            // The dialog starts in the folder of the last chosen file, then falls back to the
            // configured raw-data folder, then to the user's Documents folder
            // (SpecialFolder.Personal).
            if (!string.IsNullOrEmpty(Settings.Default.LastFilePath))
            {
                browserDia.InitialDirectory = Settings.Default.LastFilePath;
            }
            else if (!string.IsNullOrEmpty(Settings.Default.RawDataPath))
            {
                browserDia.InitialDirectory = Settings.Default.RawDataPath;
            }
            else
            {
                browserDia.InitialDirectory = Environment.GetFolderPath(Environment.SpecialFolder.Personal);
            }
            if (browserDia.ShowDialog() == true)
            {
                FilePathTextbox.Text = browserDia.FileName;
                // Only the directory is stored, which is what the next dialog's InitialDirectory
                // needs. Save() persists it across runs.
                Settings.Default.LastFilePath = System.IO.Path.GetDirectoryName(browserDia.FileName);
                Settings.Default.Save();
                //reset min&max latitude&longitude
                _main.minLatitude = 0;
                _main.minLongitude = 0;
                _main.maxLatitude = 0;
                _main.maxLongitude = 0;
                // The path is copied into a local before the worker starts. DoWork runs on a
                // thread-pool thread, where reading FilePathTextbox.Text would throw an
                // InvalidOperationException for cross-thread access.
                string path = FilePathTextbox.Text;
                BackgroundWorker bgw = new BackgroundWorker();
                // BackgroundWorker raises RunWorkerCompleted on the thread that called
                // RunWorkerAsync, here the UI thread, so the indicator can be cleared directly. It
                // runs whether DoWork finished or threw. An exception from Cookdata reaches only
                // ea.Error: the user is told and Preview is disabled, while the date boxes keep
                // their previous text.
                bgw.RunWorkerCompleted += (o, ea) =>
                {
                    _main.busyIndicator.IsBusy = false;
                    if (ea.Error != null)
                    {
                        PreviewBtn.IsEnabled = false;
                        MessageBox.Show(_main, "Read data file failed.");
                    }
                };
                bgw.DoWork += new DoWorkEventHandler((o, ea) =>
                {
                    // Cookdata is built on the worker thread. Only its start_datetime and
                    // end_datetime are used here.
                    Cookdata cd = new Cookdata(path);
                    // Dispatcher.Invoke blocks the worker until the UI thread has applied the
                    // update. RunWorkerCompleted therefore cannot hide the busy indicator before
                    // the boxes are filled.
                    this.Dispatcher.Invoke(new Action(() =>
                    {                    
                        // Uses the same format as the popups: short date, then two-digit hour,
                        // minute and second. Setting the text fires the TextChanged handlers,
                        // which select the file's first and last day in the two calendars.
                        StartDateTextbox.Text = cd.start_datetime.ToShortDateString() + " " + cd.start_datetime.Hour.ToString("00") + ":" + cd.start_datetime.Minute.ToString("00") + ":" + cd.start_datetime.Second.ToString("00");
                        EndDateTextbox.Text = cd.end_datetime.ToShortDateString() + " " + cd.end_datetime.Hour.ToString("00") + ":" + cd.end_datetime.Minute.ToString("00") + ":" + cd.end_datetime.Second.ToString("00");
                        _main._SetFilterPage.StartTextbox.Text = StartDateTextbox.Text;
                        _main._SetFilterPage.EndTextbox.Text = _main._SelectDataFilePage.EndDateTextbox.Text;
                        // Preview becomes usable only once a file's time span has been read.
                        PreviewBtn.IsEnabled = true;
                        // All four calendar bounds are reset to the file's span, replacing the UTC
                        // cap set on Loaded and any bounds left by earlier popups. Both pickers
                        // can then show only days the file covers.
                        StartTimeCtrl.DisplayDateStart = cd.start_datetime;
                        StartTimeCtrl.DisplayDateEnd = cd.end_datetime;
                        EndTimeCtrl.DisplayDateStart = cd.start_datetime;
                        EndTimeCtrl.DisplayDateEnd = cd.end_datetime;
                    }));

                });
                // Set before RunWorkerAsync, so the indicator is already up before the work can
                // complete.
                _main.busyIndicator.IsBusy = true;
                bgw.RunWorkerAsync();
                
            }
        }

        /// <summary>
        /// Opens a new map-region window once the chosen path still exists on disk. The path is
        /// checked again here because the file can be moved or deleted after browsing. Each click
        /// creates a separate non-modal window through Show(), and ShowMap is called on its map
        /// before it appears.
        /// </summary>
        private void PreviewBtn_Click(object sender, RoutedEventArgs e)
        {
            if (!string.IsNullOrEmpty(FilePathTextbox.Text))
            {
                if (!File.Exists(FilePathTextbox.Text))
                {
                    MessageBox.Show(_main, "Incorrect file path, please select again.");
                    return;
                }
                _mapCtrl = new SelectMapRegion();
                _mapCtrl.map.ShowMap();
                _mapCtrl.Show();
            }
            else
            {
                MessageBox.Show(_main, "Please select a file first.");
            }
        }

        #region SetFilterPage UI
        /// <summary>
        /// Applies the selected saved template to the filter page. The .tmt file is deserialized
        /// into TemplateData through TemplateBinder, and its title, author, address and header
        /// flags are copied over. A switch on the template's stored viewTypeIndex then repeats the
        /// matching built-in preset. Where that report allows it, the field selection, AOI and
        /// unqualified flags, depth and current limits and the event choice come from the template.
        /// viewTypeCombo's own selection is left alone.
        /// </summary>
        public void ResetFilterPageUI()
        {
            FileStream fs = null;
            try
            {
                // Index 0 is the fixed 'None' entry and -1 means no selection. Both leave the
                // filter page unchanged.
                if (userTemplateCombo.SelectedIndex != 0 && userTemplateCombo.SelectedIndex != -1)
                {
                    // Content is the bare file name that LoadTemplate added, so the full path is
                    // rebuilt by joining it to the template folder with a backslash.
                    string path = Settings.Default.TemplatePath + "\\" + (userTemplateCombo.SelectedItem as ComboBoxItem).Content;
                    // If the file has gone since the list was built, its entry is dropped after
                    // the message. The combo then has no selection until LoadTemplate runs again
                    // and falls back to 'None'.
                    if (!File.Exists(path))
                    {
                        MessageBox.Show(_main, "Cannot found this template");
                        userTemplateCombo.Items.Remove(userTemplateCombo.SelectedItem);
                        return;
                    }
                    // FileMode.Open throws if the file cannot be opened. Like every failure in
                    // this block, that lands in the catch below.
                    fs = new FileStream(path, FileMode.Open);
                    BinaryFormatter bf = new BinaryFormatter();         
                    // The binder must be in place before Deserialize. It is consulted for every
                    // type the stream names, and a rejection aborts the whole read.
                    bf.Binder = new TemplateBinder();
                    TemplateData td = new TemplateData();
                    // The cast requires the stream's root object to be a TemplateData. Anything
                    // else throws an InvalidCastException, which the catch handles.
                    td = (TemplateData)bf.Deserialize(fs);
                    // A template saved without a title falls back to its file name without '.tmt'.
                    // For example, 'Site A.tmt' gives LastIndexOf 6, which lies between 0 and the
                    // length 10, so Remove(6) leaves 'Site A'. A file named exactly '.tmt' gives
                    // 0, fails the > 0 test and keeps the whole name as its title.
                    if (string.IsNullOrEmpty(td.Title))
                    {
                        string tempTitle = (userTemplateCombo.SelectedItem as ComboBoxItem).Content as string;
                        int removeLength = tempTitle.LastIndexOf(".tmt");
                        _main._SetFilterPage.TitleTextbox.Text = (removeLength > 0 && removeLength < tempTitle.Length) ? tempTitle.Remove(removeLength) : tempTitle;
                    }
                    else
                    {
                        _main._SetFilterPage.TitleTextbox.Text = td.Title;
                    }
                    // The header texts and checkboxes are copied one to one from the template.
                    // They are set before the switch, so they apply to every report kind.
                    _main._SetFilterPage.GeneratedTextbox.Text = td.Author;
                    _main._SetFilterPage.LocationTextbox.Text = td.Address;
                    _main._SetFilterPage.OwnerChk.IsChecked = td.OwnerNameAndTel;
                    _main._SetFilterPage.UserChk.IsChecked = td.UserNameAndTel;
                    _main._SetFilterPage.IDChk.IsChecked = td.PlantID;
                    _main._SetFilterPage.RevrChk.IsChecked = td.vScanNo;
                    _main._SetFilterPage.LastTestChk.IsChecked = td.LastTestDate;
                    _main._SetFilterPage.NextTestChk.IsChecked = td.NextTestDate;
                    _main._SetFilterPage.TestStatusChk.IsChecked = td.CalStatus;
                    _main._SetFilterPage.MeasureChk.IsChecked = td.UnitsMeasure;
                    _main._SetFilterPage.CalDateChk.IsChecked = td.LastCalDate;
                    _main._SetFilterPage.PrintChk.IsChecked = td.PrintDate;
                    _main._SetFilterPage.PageChk.IsChecked = td.InculdePage;
                    ComboBoxData tempComboBoxData = new ComboBoxData();
                    // Made read-only first. Branches 1, 2, 3, 4 and 8 set it back to false; branch
                    // 0 and the default keep it read-only, and branches 5 to 7 also disable the
                    // combo.
                    _main._SetFilterPage.EventCombo.IsReadOnly = true;
                    // The template's index, not viewTypeCombo's, becomes the active report kind.
                    // viewTypeCombo keeps showing the built-in report that was last picked, and
                    // the swapped label colors show that the template is now in effect.
                    viewTypeIndex = td.viewTypeIndex;
                    userDefinedOption = true;
                    preDefinedText.Foreground = Brushes.White;
                    userDefinedText.Foreground = Brushes.Green;
                    // Same reset as in the built-in handler: enabled here and disabled again only
                    // by the frequency-mode branch.
                    _main._SetFilterPage.MeasureChk.IsEnabled = true;
                    // Mirrors viewTypeCombo_DropDownClosed's presets by index. Where a report
                    // offers the full field list, the selection comes from the template's
                    // seventeen field flags instead of the fixed Frequency Mode, Depth and Current
                    // defaults.
                    switch (td.viewTypeIndex)
                    {
                        // Frequency-mode template. It matches the built-in preset and takes
                        // nothing from the template beyond the header fields set above.
                        case 0:
                            _main._SetFilterPage.MeasureChk.IsEnabled = false;
                            _main._SetFilterPage.DataCombo.IsEnabled = true;
                            _main._SetFilterPage.EventCombo.IsEnabled = true;
                            _main._SetFilterPage.DataCombo.SelectedItems.Clear();
                            tempComboBoxData.Items.Add("Frequency Mode", "Frequency Mode");
                            tempComboBoxData.SelectedItems.Add("Frequency Mode", "Frequency Mode");
                            _main._SetFilterPage.DataCombo.ItemsSource = tempComboBoxData.Items;
                            _main._SetFilterPage.DataCombo.SelectedItems = tempComboBoxData.SelectedItems;
                            _main._SetFilterPage.EventCombo.SelectedIndex = 2;
                            _main._SetFilterPage.infoConfirmItem.IsEnabled = false;
                            _main._SetFilterPage.infoItem.IsEnabled = false;
                            _main._SetFilterPage.allDataItem.IsEnabled = true;
                            _main._SetFilterPage.EventCombo.IsReadOnly = true;
                            _main._SetFilterPage.AOIChk.IsEnabled = false;
                            _main._SetFilterPage.UnqualifiedChk.IsChecked = false;
                            _main._SetFilterPage.UnqualifiedChk.IsEnabled = false;
                            break;
                        // Data-report template. The field flags are read first, each adding its
                        // field to SelectedItems, and then the full list is built. The flags are
                        // tested in list order, so the selection keeps list order whatever flags
                        // are set.
                        case 1:
                            _main._SetFilterPage.DataCombo.IsEnabled = true;
                            _main._SetFilterPage.EventCombo.IsEnabled = true;
                            _main._SetFilterPage.DataCombo.SelectedItems.Clear();
                            // Each true flag adds one field. A template with no flags set yields
                            // an empty selection, which is applied as it is.
                            if (td.FreqValueChecked)
                            {
                                tempComboBoxData.SelectedItems.Add("Frequency Value", "Frequency Value");
                            }
                            if (td.FreqModeChecked)
                            {
                                tempComboBoxData.SelectedItems.Add("Frequency Mode", "Frequency Mode");
                            }
                            if (td.DepthChecked)
                            {
                                tempComboBoxData.SelectedItems.Add("Depth", "Depth");
                            }
                            if (td.CurrentChecked)
                            {
                                tempComboBoxData.SelectedItems.Add("Current", "Current");
                            }
                            if (td.SwingAngleChecked)
                            {
                                tempComboBoxData.SelectedItems.Add("Swing Angle", "Swing Angle");
                            }
                            if (td.CompassAngleChecked)
                            {
                                tempComboBoxData.SelectedItems.Add("Compass Angle", "Compass Angle");
                            }
                            if (td.SensitivityChecked)
                            {
                                tempComboBoxData.SelectedItems.Add("Sensitivity Setting", "Sensitivity Setting");
                            }
                            if (td.StrengthChecked)
                            {
                                tempComboBoxData.SelectedItems.Add("Strength", "Strength");
                            }
                            if (td.BatteryLevelChecked)
                            {
                                tempComboBoxData.SelectedItems.Add("Battery Level", "Battery Level");
                            }
                            if (td.OverloadWarningChecked)
                            {
                                tempComboBoxData.SelectedItems.Add("Overload Warning", "Overload Warning");
                            }
                            if (td.SwingWarningChecked)
                            {
                                tempComboBoxData.SelectedItems.Add("Swing Warning", "Swing Warning");
                            }
                            if (td.OverheadChecked)
                            {
                                tempComboBoxData.SelectedItems.Add("Overhead Warning", "Overhead Warning");
                            }
                            if (td.SelfTestFailedChecked)
                            {
                                tempComboBoxData.SelectedItems.Add("SelfTest Failed", "Selftestfail");
                            }
                            if (td.ServiceDueChecked)
                            {
                                tempComboBoxData.SelectedItems.Add("Service Due", "Service Due");
                            }
                            if (td.ProximityWarningChecked)
                            {
                                tempComboBoxData.SelectedItems.Add("Proximity Warning", "Proximity Warning");
                            }
                            if (td.LowBatteryWarningChecked)
                            {
                                tempComboBoxData.SelectedItems.Add("Low Battery", "Low Battery");
                            }
                            if (td.UploadeOverdueWarningChecked)
                            {
                                tempComboBoxData.SelectedItems.Add("Upload Overdue", "Upload Overdue");
                            }
                            tempComboBoxData.Items.Add("Frequency Value", "Frequency Value");
                            tempComboBoxData.Items.Add("Frequency Mode", "Frequency Mode");
                            tempComboBoxData.Items.Add("Depth", "Depth");
                            tempComboBoxData.Items.Add("Current", "Current");
                            tempComboBoxData.Items.Add("Swing Angle", "Swing Angle");
                            tempComboBoxData.Items.Add("Compass Angle", "Compass Angle");
                            tempComboBoxData.Items.Add("Sensitivity Setting", "Sensitivity Setting");
                            tempComboBoxData.Items.Add("Strength", "Strength");
                            tempComboBoxData.Items.Add("Battery Level", "Battery Level");
                            tempComboBoxData.Items.Add("Overload Warning", "Overload Warning");
                            tempComboBoxData.Items.Add("Swing Warning", "Swing Warning");
                            tempComboBoxData.Items.Add("Overhead Warning", "Overhead Warning");
                            tempComboBoxData.Items.Add("SelfTest Failed", "Selftestfail");
                            tempComboBoxData.Items.Add("Service Due", "Service Due");
                            tempComboBoxData.Items.Add("Proximity Warning", "Proximity Warning");
                            tempComboBoxData.Items.Add("Low Battery", "Low Battery");
                            tempComboBoxData.Items.Add("Upload Overdue", "Upload Overdue");
                            // Here SelectedItems is assigned before ItemsSource, the reverse of
                            // the built-in presets. Branches 3, 4 and 8 use the same order.
                            _main._SetFilterPage.DataCombo.SelectedItems = tempComboBoxData.SelectedItems;
                            _main._SetFilterPage.DataCombo.ItemsSource = tempComboBoxData.Items;
                            _main._SetFilterPage.AOIChk.IsEnabled = true;
                            // Besides the field selection, the template supplies the AOI and
                            // unqualified-data checks and both range filters: the depth limits and
                            // the current limits, each with its on/off checkbox and with bounds
                            // written back through ToString().
                            _main._SetFilterPage.AOIChk.IsChecked = td.ShowOnlyAOI;
                            _main._SetFilterPage.UnqualifiedChk.IsChecked = td.FilterUnqualifiedData;
                            _main._SetFilterPage.UnqualifiedChk.IsEnabled = true;
                            _main._SetFilterPage.Depth.IsChecked = td.HideDepth;
                            _main._SetFilterPage.DeeperTextbox.Text = td.DeepestDepth.ToString();
                            _main._SetFilterPage.ShallowerTextbox.Text = td.ShallowestDepth.ToString();
                            _main._SetFilterPage.Current.IsChecked = td.HideCurrent;
                            _main._SetFilterPage.MoreTextbox.Text = td.MaximumCurrent.ToString();
                            _main._SetFilterPage.LessTextbox.Text = td.MinimumCurrent.ToString();
                            // The first true flag wins, in the order info press (0), info press
                            // and confirm (1), all data (2). For example, with InfoPressChecked
                            // and InfoPressAndConfirmChecked false and AllChecked true, the index
                            // is 2. With all three false it falls back to 1, the same as the
                            // built-in data report.
                            if (td.InfoPressChecked)
                            {
                                _main._SetFilterPage.EventCombo.SelectedIndex = 0;
                            }
                            else if (td.InfoPressAndConfirmChecked)
                            {
                                _main._SetFilterPage.EventCombo.SelectedIndex = 1;
                            }
                            else if (td.AllChecked)
                            {
                                _main._SetFilterPage.EventCombo.SelectedIndex = 2;
                            }
                            else
                            {
                                _main._SetFilterPage.EventCombo.SelectedIndex = 1;
                            }
                            _main._SetFilterPage.infoConfirmItem.IsEnabled = true;
                            _main._SetFilterPage.infoItem.IsEnabled = true;
                            _main._SetFilterPage.allDataItem.IsEnabled = true;
                            _main._SetFilterPage.EventCombo.IsReadOnly = false;
                            break;
                        // Compass template. The field list is fixed to Compass Angle whatever the
                        // template's field flags say. Because allDataItem is disabled for this
                        // report, there are only two event outcomes: 1 when
                        // InfoPressAndConfirmChecked is set, otherwise 0. AllChecked is never read
                        // here.
                        case 2:
                            _main._SetFilterPage.DataCombo.IsEnabled = true;
                            _main._SetFilterPage.EventCombo.IsEnabled = true;
                            _main._SetFilterPage.DataCombo.SelectedItems.Clear();
                            tempComboBoxData.Items.Add("Compass Angle", "Compass Angle");
                            tempComboBoxData.SelectedItems.Add("Compass Angle", "Compass Angle");
                            _main._SetFilterPage.DataCombo.ItemsSource = tempComboBoxData.Items;
                            _main._SetFilterPage.DataCombo.SelectedItems = tempComboBoxData.SelectedItems;
                            if (td.InfoPressAndConfirmChecked)
                            {
                                _main._SetFilterPage.EventCombo.SelectedIndex = 1;
                            }
                            else
                            {
                                _main._SetFilterPage.EventCombo.SelectedIndex = 0;
                            }
                            _main._SetFilterPage.infoConfirmItem.IsEnabled = true;
                            _main._SetFilterPage.infoItem.IsEnabled = true;
                            _main._SetFilterPage.allDataItem.IsEnabled = false;
                            _main._SetFilterPage.EventCombo.IsReadOnly = false;
                            _main._SetFilterPage.AOIChk.IsEnabled = true;
                            _main._SetFilterPage.AOIChk.IsChecked = td.ShowOnlyAOI;
                            _main._SetFilterPage.UnqualifiedChk.IsChecked = td.FilterUnqualifiedData;
                            _main._SetFilterPage.UnqualifiedChk.IsEnabled = true;
                            _main._SetFilterPage.Depth.IsChecked = td.HideDepth;
                            _main._SetFilterPage.DeeperTextbox.Text = td.DeepestDepth.ToString();
                            _main._SetFilterPage.ShallowerTextbox.Text = td.ShallowestDepth.ToString();
                            _main._SetFilterPage.Current.IsChecked = td.HideCurrent;
                            _main._SetFilterPage.MoreTextbox.Text = td.MaximumCurrent.ToString();
                            _main._SetFilterPage.LessTextbox.Text = td.MinimumCurrent.ToString();
                            break;
                        // Depth template. It uses the full field list with the template's
                        // selections and filters. With 'all data' disabled, the event index is 0
                        // when InfoPressChecked is set and 1 otherwise, so
                        // InfoPressAndConfirmChecked and AllChecked do not affect it.
                        case 3:
                            _main._SetFilterPage.DataCombo.IsEnabled = true;
                            _main._SetFilterPage.EventCombo.IsEnabled = true;
                            _main._SetFilterPage.DataCombo.SelectedItems.Clear();
                            if (td.FreqValueChecked)
                            {
                                tempComboBoxData.SelectedItems.Add("Frequency Value", "Frequency Value");
                            }
                            if (td.FreqModeChecked)
                            {
                                tempComboBoxData.SelectedItems.Add("Frequency Mode", "Frequency Mode");
                            }
                            if (td.DepthChecked)
                            {
                                tempComboBoxData.SelectedItems.Add("Depth", "Depth");
                            }
                            if (td.CurrentChecked)
                            {
                                tempComboBoxData.SelectedItems.Add("Current", "Current");
                            }
                            if (td.SwingAngleChecked)
                            {
                                tempComboBoxData.SelectedItems.Add("Swing Angle", "Swing Angle");
                            }
                            if (td.CompassAngleChecked)
                            {
                                tempComboBoxData.SelectedItems.Add("Compass Angle", "Compass Angle");
                            }
                            if (td.SensitivityChecked)
                            {
                                tempComboBoxData.SelectedItems.Add("Sensitivity Setting", "Sensitivity Setting");
                            }
                            if (td.StrengthChecked)
                            {
                                tempComboBoxData.SelectedItems.Add("Strength", "Strength");
                            }
                            if (td.BatteryLevelChecked)
                            {
                                tempComboBoxData.SelectedItems.Add("Battery Level", "Battery Level");
                            }
                            if (td.OverloadWarningChecked)
                            {
                                tempComboBoxData.SelectedItems.Add("Overload Warning", "Overload Warning");
                            }
                            if (td.SwingWarningChecked)
                            {
                                tempComboBoxData.SelectedItems.Add("Swing Warning", "Swing Warning");
                            }
                            if (td.OverheadChecked)
                            {
                                tempComboBoxData.SelectedItems.Add("Overhead Warning", "Overhead Warning");
                            }
                            if (td.SelfTestFailedChecked)
                            {
                                tempComboBoxData.SelectedItems.Add("SelfTest Failed", "Selftestfail");
                            }
                            if (td.ServiceDueChecked)
                            {
                                tempComboBoxData.SelectedItems.Add("Service Due", "Service Due");
                            }
                            if (td.ProximityWarningChecked)
                            {
                                tempComboBoxData.SelectedItems.Add("Proximity Warning", "Proximity Warning");
                            }
                            if (td.LowBatteryWarningChecked)
                            {
                                tempComboBoxData.SelectedItems.Add("Low Battery", "Low Battery");
                            }
                            if (td.UploadeOverdueWarningChecked)
                            {
                                tempComboBoxData.SelectedItems.Add("Upload Overdue", "Upload Overdue");
                            }
                            tempComboBoxData.Items.Add("Frequency Value", "Frequency Value");
                            tempComboBoxData.Items.Add("Frequency Mode", "Frequency Mode");
                            tempComboBoxData.Items.Add("Depth", "Depth");
                            tempComboBoxData.Items.Add("Current", "Current");
                            tempComboBoxData.Items.Add("Swing Angle", "Swing Angle");
                            tempComboBoxData.Items.Add("Compass Angle", "Compass Angle");
                            tempComboBoxData.Items.Add("Sensitivity Setting", "Sensitivity Setting");
                            tempComboBoxData.Items.Add("Strength", "Strength");
                            tempComboBoxData.Items.Add("Battery Level", "Battery Level");
                            tempComboBoxData.Items.Add("Overload Warning", "Overload Warning");
                            tempComboBoxData.Items.Add("Swing Warning", "Swing Warning");
                            tempComboBoxData.Items.Add("Overhead Warning", "Overhead Warning");
                            tempComboBoxData.Items.Add("SelfTest Failed", "Selftestfail");
                            tempComboBoxData.Items.Add("Service Due", "Service Due");
                            tempComboBoxData.Items.Add("Proximity Warning", "Proximity Warning");
                            tempComboBoxData.Items.Add("Low Battery", "Low Battery");
                            tempComboBoxData.Items.Add("Upload Overdue", "Upload Overdue");
                            _main._SetFilterPage.DataCombo.SelectedItems = tempComboBoxData.SelectedItems;
                            _main._SetFilterPage.DataCombo.ItemsSource = tempComboBoxData.Items;
                            _main._SetFilterPage.AOIChk.IsEnabled = true;
                            _main._SetFilterPage.AOIChk.IsChecked = td.ShowOnlyAOI;
                            _main._SetFilterPage.UnqualifiedChk.IsChecked = td.FilterUnqualifiedData;
                            _main._SetFilterPage.UnqualifiedChk.IsEnabled = true;
                            _main._SetFilterPage.Depth.IsChecked = td.HideDepth;
                            _main._SetFilterPage.DeeperTextbox.Text = td.DeepestDepth.ToString();
                            _main._SetFilterPage.ShallowerTextbox.Text = td.ShallowestDepth.ToString();
                            _main._SetFilterPage.Current.IsChecked = td.HideCurrent;
                            _main._SetFilterPage.MoreTextbox.Text = td.MaximumCurrent.ToString();
                            _main._SetFilterPage.LessTextbox.Text = td.MinimumCurrent.ToString();
                            if (td.InfoPressChecked)
                            {
                                _main._SetFilterPage.EventCombo.SelectedIndex = 0;
                            }
                            else
                            {
                                _main._SetFilterPage.EventCombo.SelectedIndex = 1;
                            }
                            _main._SetFilterPage.infoConfirmItem.IsEnabled = true;
                            _main._SetFilterPage.infoItem.IsEnabled = true;
                            _main._SetFilterPage.allDataItem.IsEnabled = false;
                            _main._SetFilterPage.EventCombo.IsReadOnly = false;
                            break;
                        // Area-of-interest template. It works like the depth template, but the
                        // event index is set only when InfoPressChecked (0) or
                        // InfoPressAndConfirmChecked (1) is true. With neither, EventCombo keeps
                        // whatever index it already had.
                        case 4:
                            _main._SetFilterPage.DataCombo.IsEnabled = true;
                            _main._SetFilterPage.EventCombo.IsEnabled = true;
                            _main._SetFilterPage.DataCombo.SelectedItems.Clear();
                            if (td.FreqValueChecked)
                            {
                                tempComboBoxData.SelectedItems.Add("Frequency Value", "Frequency Value");
                            }
                            if (td.FreqModeChecked)
                            {
                                tempComboBoxData.SelectedItems.Add("Frequency Mode", "Frequency Mode");
                            }
                            if (td.DepthChecked)
                            {
                                tempComboBoxData.SelectedItems.Add("Depth", "Depth");
                            }
                            if (td.CurrentChecked)
                            {
                                tempComboBoxData.SelectedItems.Add("Current", "Current");
                            }
                            if (td.SwingAngleChecked)
                            {
                                tempComboBoxData.SelectedItems.Add("Swing Angle", "Swing Angle");
                            }
                            if (td.CompassAngleChecked)
                            {
                                tempComboBoxData.SelectedItems.Add("Compass Angle", "Compass Angle");
                            }
                            if (td.SensitivityChecked)
                            {
                                tempComboBoxData.SelectedItems.Add("Sensitivity Setting", "Sensitivity Setting");
                            }
                            if (td.StrengthChecked)
                            {
                                tempComboBoxData.SelectedItems.Add("Strength", "Strength");
                            }
                            if (td.BatteryLevelChecked)
                            {
                                tempComboBoxData.SelectedItems.Add("Battery Level", "Battery Level");
                            }
                            if (td.OverloadWarningChecked)
                            {
                                tempComboBoxData.SelectedItems.Add("Overload Warning", "Overload Warning");
                            }
                            if (td.SwingWarningChecked)
                            {
                                tempComboBoxData.SelectedItems.Add("Swing Warning", "Swing Warning");
                            }
                            if (td.OverheadChecked)
                            {
                                tempComboBoxData.SelectedItems.Add("Overhead Warning", "Overhead Warning");
                            }
                            if (td.SelfTestFailedChecked)
                            {
                                tempComboBoxData.SelectedItems.Add("SelfTest Failed", "Selftestfail");
                            }
                            if (td.ServiceDueChecked)
                            {
                                tempComboBoxData.SelectedItems.Add("Service Due", "Service Due");
                            }
                            if (td.ProximityWarningChecked)
                            {
                                tempComboBoxData.SelectedItems.Add("Proximity Warning", "Proximity Warning");
                            }
                            if (td.LowBatteryWarningChecked)
                            {
                                tempComboBoxData.SelectedItems.Add("Low Battery", "Low Battery");
                            }
                            if (td.UploadeOverdueWarningChecked)
                            {
                                tempComboBoxData.SelectedItems.Add("Upload Overdue", "Upload Overdue");
                            }
                            tempComboBoxData.Items.Add("Frequency Value", "Frequency Value");
                            tempComboBoxData.Items.Add("Frequency Mode", "Frequency Mode");
                            tempComboBoxData.Items.Add("Depth", "Depth");
                            tempComboBoxData.Items.Add("Current", "Current");
                            tempComboBoxData.Items.Add("Swing Angle", "Swing Angle");
                            tempComboBoxData.Items.Add("Compass Angle", "Compass Angle");
                            tempComboBoxData.Items.Add("Sensitivity Setting", "Sensitivity Setting");
                            tempComboBoxData.Items.Add("Strength", "Strength");
                            tempComboBoxData.Items.Add("Battery Level", "Battery Level");
                            tempComboBoxData.Items.Add("Overload Warning", "Overload Warning");
                            tempComboBoxData.Items.Add("Swing Warning", "Swing Warning");
                            tempComboBoxData.Items.Add("Overhead Warning", "Overhead Warning");
                            tempComboBoxData.Items.Add("SelfTest Failed", "Selftestfail");
                            tempComboBoxData.Items.Add("Service Due", "Service Due");
                            tempComboBoxData.Items.Add("Proximity Warning", "Proximity Warning");
                            tempComboBoxData.Items.Add("Low Battery", "Low Battery");
                            tempComboBoxData.Items.Add("Upload Overdue", "Upload Overdue");
                            _main._SetFilterPage.DataCombo.SelectedItems = tempComboBoxData.SelectedItems;
                            _main._SetFilterPage.DataCombo.ItemsSource = tempComboBoxData.Items;
                            _main._SetFilterPage.AOIChk.IsEnabled = true;
                            _main._SetFilterPage.AOIChk.IsChecked = td.ShowOnlyAOI;
                            _main._SetFilterPage.UnqualifiedChk.IsChecked = td.FilterUnqualifiedData;
                            _main._SetFilterPage.UnqualifiedChk.IsEnabled = true;
                            _main._SetFilterPage.Depth.IsChecked = td.HideDepth;
                            _main._SetFilterPage.DeeperTextbox.Text = td.DeepestDepth.ToString();
                            _main._SetFilterPage.ShallowerTextbox.Text = td.ShallowestDepth.ToString();
                            _main._SetFilterPage.Current.IsChecked = td.HideCurrent;
                            _main._SetFilterPage.MoreTextbox.Text = td.MaximumCurrent.ToString();
                            _main._SetFilterPage.LessTextbox.Text = td.MinimumCurrent.ToString();
                            if (td.InfoPressChecked)
                            {
                                _main._SetFilterPage.EventCombo.SelectedIndex = 0;
                            }
                            else if (td.InfoPressAndConfirmChecked)
                            {
                                _main._SetFilterPage.EventCombo.SelectedIndex = 1;
                            }
                            _main._SetFilterPage.infoConfirmItem.IsEnabled = true;
                            _main._SetFilterPage.infoItem.IsEnabled = true;
                            _main._SetFilterPage.allDataItem.IsEnabled = false;
                            _main._SetFilterPage.EventCombo.IsReadOnly = false;
                            break;
                        // The self test summary, detail and calibration templates (5–7) get the same
                        // disabled state as the built-in presets. DataCombo keeps its previous
                        // list and selection.
                        case 5:
                            _main._SetFilterPage.DataCombo.IsEnabled = false;
                            _main._SetFilterPage.EventCombo.IsEnabled = false;
                            _main._SetFilterPage.AOIChk.IsEnabled = false;
                            _main._SetFilterPage.AOIChk.IsChecked = false;
                            _main._SetFilterPage.UnqualifiedChk.IsChecked = false;
                            _main._SetFilterPage.UnqualifiedChk.IsEnabled = false;
                            break;
                        case 6:
                            _main._SetFilterPage.DataCombo.IsEnabled = false;
                            _main._SetFilterPage.EventCombo.IsEnabled = false;
                            _main._SetFilterPage.AOIChk.IsEnabled = false;
                            _main._SetFilterPage.AOIChk.IsChecked = false;
                            _main._SetFilterPage.UnqualifiedChk.IsChecked = false;
                            _main._SetFilterPage.UnqualifiedChk.IsEnabled = false;
                            break;
                        case 7:
                            _main._SetFilterPage.DataCombo.IsEnabled = false;
                            _main._SetFilterPage.EventCombo.IsEnabled = false;
                            _main._SetFilterPage.AOIChk.IsEnabled = false;
                            _main._SetFilterPage.AOIChk.IsChecked = false;
                            _main._SetFilterPage.UnqualifiedChk.IsChecked = false;
                            _main._SetFilterPage.UnqualifiedChk.IsEnabled = false;
                            break;
                        // Event template. It takes the full field list and filters from the
                        // template and enables all three event choices. The first true flag wins,
                        // in the order info press, info press and confirm, all data. With none set
                        // it falls back to index 0, not the 1 used by the data report.
                        case 8:
                            _main._SetFilterPage.DataCombo.IsEnabled = true;
                            _main._SetFilterPage.EventCombo.IsEnabled = true;
                            _main._SetFilterPage.DataCombo.SelectedItems.Clear();
                            if (td.FreqValueChecked)
                            {
                                tempComboBoxData.SelectedItems.Add("Frequency Value", "Frequency Value");
                            }
                            if (td.FreqModeChecked)
                            {
                                tempComboBoxData.SelectedItems.Add("Frequency Mode", "Frequency Mode");
                            }
                            if (td.DepthChecked)
                            {
                                tempComboBoxData.SelectedItems.Add("Depth", "Depth");
                            }
                            if (td.CurrentChecked)
                            {
                                tempComboBoxData.SelectedItems.Add("Current", "Current");
                            }
                            if (td.SwingAngleChecked)
                            {
                                tempComboBoxData.SelectedItems.Add("Swing Angle", "Swing Angle");
                            }
                            if (td.CompassAngleChecked)
                            {
                                tempComboBoxData.SelectedItems.Add("Compass Angle", "Compass Angle");
                            }
                            if (td.SensitivityChecked)
                            {
                                tempComboBoxData.SelectedItems.Add("Sensitivity Setting", "Sensitivity Setting");
                            }
                            if (td.StrengthChecked)
                            {
                                tempComboBoxData.SelectedItems.Add("Strength", "Strength");
                            }
                            if (td.BatteryLevelChecked)
                            {
                                tempComboBoxData.SelectedItems.Add("Battery Level", "Battery Level");
                            }
                            if (td.OverloadWarningChecked)
                            {
                                tempComboBoxData.SelectedItems.Add("Overload Warning", "Overload Warning");
                            }
                            if (td.SwingWarningChecked)
                            {
                                tempComboBoxData.SelectedItems.Add("Swing Warning", "Swing Warning");
                            }
                            if (td.OverheadChecked)
                            {
                                tempComboBoxData.SelectedItems.Add("Overhead Warning", "Overhead Warning");
                            }
                            if (td.SelfTestFailedChecked)
                            {
                                tempComboBoxData.SelectedItems.Add("SelfTest Failed", "Selftestfail");
                            }
                            if (td.ServiceDueChecked)
                            {
                                tempComboBoxData.SelectedItems.Add("Service Due", "Service Due");
                            }
                            if (td.ProximityWarningChecked)
                            {
                                tempComboBoxData.SelectedItems.Add("Proximity Warning", "Proximity Warning");
                            }
                            if (td.LowBatteryWarningChecked)
                            {
                                tempComboBoxData.SelectedItems.Add("Low Battery", "Low Battery");
                            }
                            if (td.UploadeOverdueWarningChecked)
                            {
                                tempComboBoxData.SelectedItems.Add("Upload Overdue", "Upload Overdue");
                            }
                            tempComboBoxData.Items.Add("Frequency Value", "Frequency Value");
                            tempComboBoxData.Items.Add("Frequency Mode", "Frequency Mode");
                            tempComboBoxData.Items.Add("Depth", "Depth");
                            tempComboBoxData.Items.Add("Current", "Current");
                            tempComboBoxData.Items.Add("Swing Angle", "Swing Angle");
                            tempComboBoxData.Items.Add("Compass Angle", "Compass Angle");
                            tempComboBoxData.Items.Add("Sensitivity Setting", "Sensitivity Setting");
                            tempComboBoxData.Items.Add("Strength", "Strength");
                            tempComboBoxData.Items.Add("Battery Level", "Battery Level");
                            tempComboBoxData.Items.Add("Overload Warning", "Overload Warning");
                            tempComboBoxData.Items.Add("Swing Warning", "Swing Warning");
                            tempComboBoxData.Items.Add("Overhead Warning", "Overhead Warning");
                            tempComboBoxData.Items.Add("SelfTest Failed", "Selftestfail");
                            tempComboBoxData.Items.Add("Service Due", "Service Due");
                            tempComboBoxData.Items.Add("Proximity Warning", "Proximity Warning");
                            tempComboBoxData.Items.Add("Low Battery", "Low Battery");
                            tempComboBoxData.Items.Add("Upload Overdue", "Upload Overdue");
                            _main._SetFilterPage.DataCombo.SelectedItems = tempComboBoxData.SelectedItems;
                            _main._SetFilterPage.DataCombo.ItemsSource = tempComboBoxData.Items;
                            _main._SetFilterPage.AOIChk.IsEnabled = true;
                            _main._SetFilterPage.AOIChk.IsChecked = td.ShowOnlyAOI;
                            _main._SetFilterPage.UnqualifiedChk.IsChecked = td.FilterUnqualifiedData;
                            _main._SetFilterPage.UnqualifiedChk.IsEnabled = true;
                            _main._SetFilterPage.Depth.IsChecked = td.HideDepth;
                            _main._SetFilterPage.DeeperTextbox.Text = td.DeepestDepth.ToString();
                            _main._SetFilterPage.ShallowerTextbox.Text = td.ShallowestDepth.ToString();
                            _main._SetFilterPage.Current.IsChecked = td.HideCurrent;
                            _main._SetFilterPage.MoreTextbox.Text = td.MaximumCurrent.ToString();
                            _main._SetFilterPage.LessTextbox.Text = td.MinimumCurrent.ToString();
                            _main._SetFilterPage.EventCombo.IsReadOnly = false;
                            if (td.InfoPressChecked)
                            {
                                _main._SetFilterPage.EventCombo.SelectedIndex = 0;
                            }
                            else if (td.InfoPressAndConfirmChecked)
                            {
                                _main._SetFilterPage.EventCombo.SelectedIndex = 1;
                            }
                            else if (td.AllChecked)
                            {
                                _main._SetFilterPage.EventCombo.SelectedIndex = 2;
                            }
                            else
                            {
                                _main._SetFilterPage.EventCombo.SelectedIndex = 0;
                            }
                            _main._SetFilterPage.infoConfirmItem.IsEnabled = true;
                            _main._SetFilterPage.infoItem.IsEnabled = true;
                            _main._SetFilterPage.allDataItem.IsEnabled = true;
                            _main._SetFilterPage.EventCombo.IsReadOnly = false;
                            break;
                        // A stored index outside 0–8 gets the frequency-mode preset, as the
                        // built-in handler's default does.
                        default:
                            _main._SetFilterPage.DataCombo.IsEnabled = true;
                            _main._SetFilterPage.EventCombo.IsEnabled = true;
                            _main._SetFilterPage.DataCombo.SelectedItems.Clear();
                            tempComboBoxData.Items.Add("Frequency Mode", "Frequency Mode");
                            tempComboBoxData.SelectedItems.Add("Frequency Mode", "Frequency Mode");
                            _main._SetFilterPage.DataCombo.ItemsSource = tempComboBoxData.Items;
                            _main._SetFilterPage.DataCombo.SelectedItems = tempComboBoxData.SelectedItems;
                            _main._SetFilterPage.EventCombo.SelectedIndex = 2;
                            _main._SetFilterPage.infoConfirmItem.IsEnabled = false;
                            _main._SetFilterPage.infoItem.IsEnabled = false;
                            _main._SetFilterPage.allDataItem.IsEnabled = true;
                            _main._SetFilterPage.EventCombo.IsReadOnly = true;
                            _main._SetFilterPage.AOIChk.IsEnabled = false;
                            _main._SetFilterPage.UnqualifiedChk.IsChecked = false;
                            _main._SetFilterPage.UnqualifiedChk.IsEnabled = false;
                            break;
                    }
                    // Reached only after all controls are set. The deserialized object is already
                    // in memory, so this just releases the file handle.
                    fs.Close();
                    // Runs once the template's list and selection are in place. For kinds 5–7 it
                    // works on the previous lists.
                    _main._SetFilterPage.DataCombo.SetComboBoxUI();
                }               
            }
            catch
            {
                // Every exception in the block above ends here with one generic message, whether
                // it came from opening the file, deserializing, a binder rejection or a control
                // update. Controls assigned before the failure keep their new values. The flags
                // and label colors change only if the failure came after they were set. A file
                // already opened is closed here.
                if (fs != null)
                {
                    fs.Close();
                }
                MessageBox.Show(_main, "Read user defined template failed.");
            }
        }
        #endregion

        /// <summary>
        /// Picking a day closes the popup, and EndTimePopup_Closed then writes the text. This event
        /// also fires when EndDateTextbox_TextChanged sets SelectedDate; closing a popup that is
        /// already closed does nothing.
        /// </summary>
        private void EndTimeCtrl_SelectedDatesChanged(object sender, SelectionChangedEventArgs e)
        {
            EndTimePopup.IsOpen = false;
        }

        /// <summary>
        /// Same for the start calendar. Choosing a day ends the start popup at once, so the
        /// flipper's time must already be set.
        /// </summary>
        private void StartTimeCtrl_SelectedDatesChanged(object sender, SelectionChangedEventArgs e)
        {
            StartTimePopup.IsOpen = false;
        }

        /// <summary>
        /// Keeps the calendar's selected day in step with the box, whether the text came from a
        /// popup or from the browsed file; .Date drops the time part. Any SelectedDatesChanged this
        /// raises only closes the popup. The text is parsed with the current culture, the same
        /// culture ToShortDateString used to write it.
        /// </summary>
        private void StartDateTextbox_TextChanged(object sender, TextChangedEventArgs e)
        {
            DateTime tempStart = Convert.ToDateTime(StartDateTextbox.Text);
            StartTimeCtrl.SelectedDate = tempStart.Date;
        }

        /// <summary>
        /// Same step for the end box and the end calendar.
        /// </summary>
        private void EndDateTextbox_TextChanged(object sender, TextChangedEventArgs e)
        {
            DateTime tempEnd = Convert.ToDateTime(EndDateTextbox.Text);
            EndTimeCtrl.SelectedDate = tempEnd.Date;
        }

        /// <summary>
        /// Limits which types BinaryFormatter may create while reading a template. A type is
        /// accepted only if it comes from TemplateData's assembly or is a primitive, string,
        /// DateTime or decimal. Anything else, including a name that cannot be resolved, throws a
        /// SerializationException, which ResetFilterPageUI reports as a failed read. A TemplateData
        /// field of another type, such as an array or a generic list from the base library, would
        /// make every template that holds it fail to load.
        /// </summary>
        sealed class TemplateBinder : SerializationBinder
        {
            public override Type BindToType(string assemblyName, string typeName)
            {
                // Type.GetType with an assembly-qualified name returns null when the type is not
                // found, and the null check below treats that the same as a rejected type.
                Type type = Type.GetType(typeName + ", " + assemblyName);
                // IsPrimitive covers types such as bool, int and double. String, DateTime and
                // decimal are not primitive, so they are listed separately. Types declared in
                // TemplateData's own assembly, including nested types and enums, pass the first
                // test.
                if (type != null && (type.Assembly == typeof(TemplateData).Assembly || type.IsPrimitive || type == typeof(string) || type == typeof(DateTime) || type == typeof(decimal)))
                {
                    return type;
                }
                throw new SerializationException("Unexpected type in template: " + typeName);
            }
        }

    }
}
