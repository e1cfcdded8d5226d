/*
 * Opens regional support contact pages in the default browser when one of the panel's images is
 * clicked, each handler passing a fixed web address to Process.Start.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Diagnostics;

namespace MyVScan.Controls
{
    /// <summary>
    /// Interaction logic for SupportTrainingCtrl.xaml
    /// </summary>
    public partial class SupportTrainingCtrl : UserControl
    {
        public SupportTrainingCtrl()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Wired to both the first and third images in the panel, so the two open the same page.
        /// </summary>
        private void Image_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            Process.Start("https://www.support-portal.example/contact-us/");
        }

        private void FrImage_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            Process.Start("https://fr.support-portal.example/contact/");
        }

        private void DEImage_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            Process.Start("https://de.support-portal.example/contact/");
        }
    }
}
