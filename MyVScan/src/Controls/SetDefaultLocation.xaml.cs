/*
 * Lets the user set two folders, one for raw data and one for templates, kept in the application's
 * user settings. The constructor fills both text boxes and falls back to one shared folder under
 * local application data, creating it, when a setting is empty. Browse buttons and leaving a text
 * box both store the path and save the settings. A template change also makes the main window's
 * data-file page reload its templates.
 */
using MyVScan.Properties;
using System;

using System.Windows;
using System.Windows.Controls;
using System.Windows.Shapes;

namespace MyVScan.Controls
{
    /// <summary>
    /// Interaction logic for SetDefaultLocation.xaml
    /// </summary>
    public partial class SetDefaultLocation : UserControl
    {

        /// <summary>
        /// The application's main window, used to reach its data-file page; the cast uses as, so it
        /// is null if the main window is of another type.
        /// </summary>
        MainWindow _main;

   
        public SetDefaultLocation()
        {
            InitializeComponent();
            _main = System.Windows.Application.Current.MainWindow as MainWindow;

            // These values are replaced below, either by the same setting or by the fallback
            // folder when the setting is empty.
            RawDataPath.Text = Settings.Default.RawDataPath;
            TemplatePath.Text = Settings.Default.TemplatePath;

            // Fallback folder: local application data with a fixed subfolder appended by
            // concatenation; Combine gets a single element and returns it unchanged.
            string defaultPath = System.IO.Path.Combine(new string[] { Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData) + "\\PELRAVAN\\MyvScan" });


            if (!String.IsNullOrEmpty(Properties.Settings.Default.RawDataPath))
            {
                RawDataPath.Text = MyVScan.Properties.Settings.Default.RawDataPath;
            }
            else
            {
                RawDataPath.Text = defaultPath;

                // Both settings share this fallback, so the template branch may find the folder
                // already created.
                if (!System.IO.Directory.Exists(defaultPath))
                {
                    System.IO.Directory.CreateDirectory(defaultPath);
                }
                // Set in memory only; the constructor itself never calls Save.
                MyVScan.Properties.Settings.Default.RawDataPath = defaultPath;
            }

            if (!String.IsNullOrEmpty(MyVScan.Properties.Settings.Default.TemplatePath))
            {
                TemplatePath.Text = MyVScan.Properties.Settings.Default.TemplatePath;
            }
            else
            {
                TemplatePath.Text = defaultPath;
                if (!System.IO.Directory.Exists(defaultPath))
                {
                    System.IO.Directory.CreateDirectory(defaultPath);
                }
                MyVScan.Properties.Settings.Default.TemplatePath = defaultPath;
            }

        }

        private void RawDataBrowserBtn_Click(object sender, RoutedEventArgs e)
        {
            System.Windows.Forms.FolderBrowserDialog dialog = new System.Windows.Forms.FolderBrowserDialog();
            // The dialog opens at the saved folder; the text box and setting change only when the
            // user confirms with OK.
            dialog.SelectedPath = MyVScan.Properties.Settings.Default.RawDataPath;

            if (System.Windows.Forms.DialogResult.OK == dialog.ShowDialog())
            {
                RawDataPath.Text = dialog.SelectedPath;
                MyVScan.Properties.Settings.Default.RawDataPath = dialog.SelectedPath;
                MyVScan.Properties.Settings.Default.Save();
            }
        }
        private void TemplateBrowserBtn_Click(object sender, RoutedEventArgs e)
        {
            System.Windows.Forms.FolderBrowserDialog dialog = new System.Windows.Forms.FolderBrowserDialog();
            dialog.SelectedPath = MyVScan.Properties.Settings.Default.TemplatePath;

            if (System.Windows.Forms.DialogResult.OK == dialog.ShowDialog())
            {
                TemplatePath.Text = dialog.SelectedPath;
                MyVScan.Properties.Settings.Default.TemplatePath = dialog.SelectedPath;
                MyVScan.Properties.Settings.Default.Save();

                // Makes the data-file page read templates from the newly chosen folder.
                _main._SelectDataFilePage.LoadTemplate();
            }
        }


        /// <summary>
        /// Runs when focus leaves the box: an existing folder is stored and saved, a missing one is
        /// created first, and empty text leaves the setting unchanged.
        /// </summary>
        private void RawDataPath_LostFocus(object sender, RoutedEventArgs e)
        {
            if(!String.IsNullOrEmpty(RawDataPath.Text))
            {
                if (System.IO.Directory.Exists(RawDataPath.Text))
                {
                    MyVScan.Properties.Settings.Default.RawDataPath = RawDataPath.Text;
                    MyVScan.Properties.Settings.Default.Save();
                }
                else
                {
                    // CreateDirectory throws on an invalid path or denied access; the setting then
                    // keeps its old value and the box shows it again.
                    try
                    {
                        System.IO.Directory.CreateDirectory(RawDataPath.Text);
                        MyVScan.Properties.Settings.Default.RawDataPath = RawDataPath.Text;
                        MyVScan.Properties.Settings.Default.Save();
                    }
                    catch (Exception ex)
                    {
                        // Wrong input, show the stored folder again
                        RawDataPath.Text = MyVScan.Properties.Settings.Default.RawDataPath;
                    }
                }
            }

        }

        /// <summary>
        /// Same rules as the raw-data box, plus a template reload after each successful save; a
        /// path that fails to be created is neither saved nor reloaded, and the box shows the stored
        /// folder again.
        /// </summary>
        private void TemplatePath_LostFocus(object sender, RoutedEventArgs e)
        {
            if (!String.IsNullOrEmpty(TemplatePath.Text))
            {
                if (System.IO.Directory.Exists(TemplatePath.Text))
                {
                    MyVScan.Properties.Settings.Default.TemplatePath = TemplatePath.Text;
                    MyVScan.Properties.Settings.Default.Save();

                    _main._SelectDataFilePage.LoadTemplate();
                }
                else
                {
                    try
                    {
                        System.IO.Directory.CreateDirectory(TemplatePath.Text);
                        MyVScan.Properties.Settings.Default.TemplatePath = TemplatePath.Text;
                        MyVScan.Properties.Settings.Default.Save();

                        _main._SelectDataFilePage.LoadTemplate();
                    }
                    catch (Exception ex)
                    {
                        // Wrong input, show the stored folder again
                        TemplatePath.Text = MyVScan.Properties.Settings.Default.TemplatePath;
                    }
                }
            }
        }
    }
}
