/*
 * The Select Configuration page. It loads the configuration that the other configuration pages
 * edit, either from a file saved by the Review page (vScanCfgData written with BinaryFormatter) or
 * as the default vScanCfgData, and hands it to the main window's configView.
 */
using System.IO;
using System.Runtime.Serialization.Formatters.Binary;
using System.Windows;
using System.Windows.Controls;
using Microsoft.Win32;
using MyVScan.Data;

namespace MyVScan.Controls
{
    /// <summary>
    /// Interaction logic for SelectCfgCtrl.xaml
    /// </summary>
    public partial class SelectCfgCtrl : UserControl
    {
        MainWindow _main;

        public SelectCfgCtrl()
        {
            InitializeComponent();
            _main = Application.Current.MainWindow as MainWindow;
        }

        private void openCfgBtn_Click(object sender, RoutedEventArgs e)
        {
            OpenFileDialog dialog = new OpenFileDialog();
            dialog.Filter = MainWindow.cfgFilter;
            if (dialog.ShowDialog() == true)
            {
                using (FileStream fs = new FileStream(dialog.FileName, FileMode.Open, FileAccess.Read))
                {
                    LoadConfig((vScanCfgData)new BinaryFormatter().Deserialize(fs));
                }
                cfgNameText.Text = dialog.FileName;
            }
        }

        private void defaultCfgBtn_Click(object sender, RoutedEventArgs e)
        {
            LoadConfig(new vScanCfgData());
            cfgNameText.Text = defaultCfgBtn.Content as string;
        }

        private void LoadConfig(vScanCfgData data)
        {
            _main.configView.UpdateVM(data, _main.m_bConnected, _main.dongleView.Level);
            _main.ResetStartMode();
            // The splash the Review page saved in the file goes back where the Display page keeps
            // a converted splash, so that it is shown, sent and saved again.
            if (data.displayConfig.splashSource != null)
            {
                File.WriteAllBytes(_main._DisplayPage.tempSplashFileName, data.displayConfig.splashSource);
                _main._DisplayPage.ConvertBitmapToSplash(_main._DisplayPage.tempSplashFileName);
            }
            else
            {
                _main._DisplayPage.selectSplash = false;
                _main._DisplayPage.AddLogoChk.IsChecked = false;
            }
        }
    }
}
