/*
 * Turns clicks on the configuration buttons into a page number on the main window's navigate
 * object. All buttons share one Click handler attached to their StackPanel. The clicked Button's
 * x:Name picks the page, and dongleView.IsLevel3 picks which numbering applies. Level 3 users get
 * eight pages with Hardware first; other users get seven, with no Hardware page.
 */
using System.Windows;
using System.Windows.Controls;

namespace MyVScan.Controls
{
    /// <summary>
    /// LocatorCfgContent.xaml 的交互逻辑
    /// </summary>
    public partial class LocatorCfgContent : UserControl
    {
        private MainWindow _main;

        public LocatorCfgContent()
        {
            InitializeComponent();
            _main = Application.Current.MainWindow as MainWindow;
        }

        /// <summary>
        /// Button.Click bubbles up to the StackPanel, so sender is the panel and e.OriginalSource
        /// is the Button that was clicked. Clicks whose source is not a Button are ignored.
        /// </summary>
        private void ConfigBtn_Click(object sender, RoutedEventArgs e)
        {
            if (e.OriginalSource is Button)
            {
                // When another navigation section is active, this switches to section 0 and resets
                // PageIndex to CanvasWithControl.DefaultNum before the button's own page is set
                // below. If no case then matches, PageIndex stays at that default.
                if (_main.navigate.NavigateIndex != (int)MainWindow.NavigateType.Config)
                {
                    _main.navigate.NavigateIndex = (int)MainWindow.NavigateType.Config;
                    _main.navigate.PageIndex = CanvasWithControl.DefaultNum;
                }
                Button btn = e.OriginalSource as Button;
                if (btn != null)
                {
                    #region 3级及以上用户
                    // Page numbers follow the button order in the XAML: Hardware 0, Select
                    // Configuration 1, Frequency 2, Maintenance 3, Display 4, Features 5, Warnings
                    // 6, Review 7. The switch lists Maintenance after Warnings, but its number
                    // still matches its button position.
                    if (_main.dongleView.IsLevel3)
                    {
                        switch (btn.Name)
                        {
                            case "HardwareBtn":
                                {
                                    _main.navigate.PageIndex = 0;
                                }
                                break;
                            case "SelectCfgBtn":
                                {
                                    _main.navigate.PageIndex = 1;
                                }
                                break;
                            case "FrequencyBtn":
                                {
                                    _main.navigate.PageIndex = 2;
                                }
                                break;
                            case "DisplayBtn":
                                {
                                    _main.navigate.PageIndex = 4;
                                }
                                break;
                            case "FeaturesBtn":
                                {
                                    _main.navigate.PageIndex = 5;
                                }
                                break;
                            case "WarningsBtn":
                                {
                                    _main.navigate.PageIndex = 6;
                                }
                                break;
                            case "MaintenanceBtn":
                                {
                                    _main.navigate.PageIndex = 3;
                                }
                                break;
                            case "ReviewBtn":
                                {
                                    _main.navigate.PageIndex = 7;
                                }
                                break;
                            default:
                                break;
                        }
                    }
                    #endregion

                    #region 1级，2级用户
                    else
                    {
                        // Without a Hardware page, every later page moves down by one. For
                        // example, Maintenance is 3 at level 3 but 2 here, and Review is 7 but 6
                        // here. HardwareBtn has no case here, so it falls to default and leaves
                        // PageIndex unchanged.
                        switch (btn.Name)
                        {
                            case "SelectCfgBtn":
                                {
                                    _main.navigate.PageIndex = 0;
                                }
                                break;
                            case "FrequencyBtn":
                                {
                                    _main.navigate.PageIndex = 1;
                                }
                                break;
                            case "DisplayBtn":
                                {
                                    _main.navigate.PageIndex = 3;
                                }
                                break;
                            case "FeaturesBtn":
                                {
                                    _main.navigate.PageIndex = 4;
                                }
                                break;
                            case "WarningsBtn":
                                {
                                    _main.navigate.PageIndex = 5;
                                }
                                break;
                            case "MaintenanceBtn":
                                {
                                    _main.navigate.PageIndex = 2;
                                }
                                break;
                            case "ReviewBtn":
                                {
                                    _main.navigate.PageIndex = 6;
                                }
                                break;
                            default:
                                break;
                        }
                    }
                    #endregion
                }
            }
        }
    }
}
