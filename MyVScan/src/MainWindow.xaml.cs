/*
 * The program's one window and the state its pages share. It hosts the three sections (locator
 * configuration, data management, options), each a menu on the left and a CanvasWithControl of
 * pages on the right; navigate shows a section and slides its canvas to a page. Entering the View
 * Reports page builds the report that the data file and filter pages describe. The window also
 * holds the configuration view-model, the dongle level, and the connected locator, which a
 * UnitDetector on the window's handle finds on USB.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Configuration;
using System.Globalization;
using System.Linq;
using System.Windows;
using System.Windows.Interop;
using System.Xml.Linq;
using MMSInterop;
using MyVScan.Controls;
using MyVScan.Data;
using MyVScan.Util;
using UnitMonitor;

namespace MyVScan
{
    /// <summary>
    /// Interaction logic for MainWindow.xaml
    /// </summary>
    public partial class MainWindow : Window
    {
        /// <summary>
        /// Section index held in navigate.NavigateIndex.
        /// </summary>
        public enum NavigateType { Config, Data, Option }

        /// <summary>
        /// Page index inside the Option section.
        /// </summary>
        public enum OptionContent { Support, About }

        public static string cfgFilter = "vScan configuration (*.cfg)|*.cfg";
        public static string dbFilter = "vScan data (*.db3)|*.db3";
        public static string templateFilter = "Report template (*.tmt)|*.tmt";

        public NavigateVM navigate;
        public DongleVM dongleView;
        public ConfigDataVM configView = new ConfigDataVM();
        /// <summary>
        /// The configuration as last saved or sent by the Review page.
        /// </summary>
        public vScanCfgData configFileData;

        public bool m_bConnected;
        public bool m_bvScanLocked;
        public string comVM100 = string.Empty;
        public IMTCConnection MtCon;
        public IMTCCommandVM100 mtc;

        /// <summary>
        /// Area of interest chosen on the map, in degrees times 3 600 000.
        /// </summary>
        public int minLatitude, maxLatitude, minLongitude, maxLongitude;

        private UnitDetector detector;

        /// <summary>
        /// The filter page's data fields: the label DataCombo shows, the element Cookdata writes
        /// for it and its selector bit, in the column order of the report grid.
        /// </summary>
        private static readonly string[] reportFields = { "Frequency Value", "Frequency Mode", "Depth", "Current", "Swing Angle", "Compass Angle", "Sensitivity Setting", "Strength", "Battery Level",
            "Overload Warning", "Swing Warning", "Overhead Warning", "SelfTest Failed", "Service Due", "Proximity Warning", "Low Battery", "Upload Overdue" };
        private static readonly string[] reportElements = { "FrequencyValue", "FrequencyMode", "Depth", "Current", "Swing", "Compass", "Sensitivity", "Strength", "Battery",
            "OverloadWarning", "SwingWarning", "OverheadWarning", "Selftestfail", "Servicedue", "ProximityWarning", "LowBattery", "UploadOverdue" };
        private static readonly int[] reportBits = { Cookdata.idFREQVAL, Cookdata.idFREQSTA, Cookdata.idDEPTH, Cookdata.idCURRENT, Cookdata.idTILT, Cookdata.idCOMPASS, Cookdata.idSENSITIVITY, Cookdata.idMAG, Cookdata.idBATLEVEL,
            Cookdata.wnOVERLOAD, Cookdata.wnTILT, Cookdata.wnUPSIDEDOWN, Cookdata.wnFAILED, Cookdata.wnSERVICEDUE, Cookdata.wnPROXIMITY, Cookdata.wnBATTERYLOW, Cookdata.wnUPLOADDUE };
        /// <summary>
        /// Modes of the mode summary in the order of the CSV export's lstMode columns.
        /// </summary>
        private static readonly string[] modeNames = { "Active-131k", "Active-33k", "CP100", "CP120", "Radio", "Power50", "Power60", "Metal" };

        public MainWindow()
        {
            // The Window constructor has made this the application's MainWindow, which the dongle
            // check and every page built in InitializeComponent look up.
            dongleView = new DongleVM(new Dinkey().DinkeyDongleLevel());
            navigate = new NavigateVM(this);
            InitializeComponent();

            // Only level 3 sees the Hardware page; the page object stays for the code that reads it.
            if (!dongleView.IsLevel3)
                cfgCanvas.Children.Remove(_HardwarePage);
            cfgCanvas.DataContext = configView;

            Downloader.GetInstance().CreateWebClient();
            Downloader.GetInstance().WebUpdateStartChecking();

            if (Properties.Settings.Default.NotShowAgain)
            {
                navigate.NavigateIndex = (int)NavigateType.Config;
                navigate.PageIndex = 0;
            }
        }

        public static string GetSysErrMsg(uint code)
        {
            return new Win32Exception((int)code).Message;
        }

        #region Navigation
        internal void ShowSection()
        {
            welcomePage.Visibility = Visibility.Collapsed;
            cfgCanvas.Visibility = Shown(navigate.NavigateIndex == (int)NavigateType.Config);
            dataCanvas.Visibility = Shown(navigate.NavigateIndex == (int)NavigateType.Data);
            optionCanvas.Visibility = Shown(navigate.NavigateIndex == (int)NavigateType.Option);
        }

        internal void ShowPage()
        {
            // The report's WinForms chart would draw over the other pages, so it shows only on its own page.
            if (navigate.NavigateIndex == (int)NavigateType.Data && navigate.PageIndex == (int)DataMgtPages.ViewReports)
                ShowReport();
            else
                viewReport.host.Visibility = Visibility.Collapsed;

            CanvasWithControl canvas = navigate.NavigateIndex == (int)NavigateType.Config ? cfgCanvas : navigate.NavigateIndex == (int)NavigateType.Data ? dataCanvas : optionCanvas;
            canvas.Move(navigate.PageIndex);
            // The start modes follow the frequencies as they are each time the Features page is shown.
            if (canvas == cfgCanvas && navigate.PageIndex == cfgCanvas.Children.IndexOf(_FeaturesPage))
                ResetStartMode();
        }

        private static Visibility Shown(bool visible)
        {
            return visible ? Visibility.Visible : Visibility.Collapsed;
        }
        #endregion

        #region Locator
        protected override void OnSourceInitialized(EventArgs e)
        {
            base.OnSourceInitialized(e);
            HwndSource source = (HwndSource)PresentationSource.FromVisual(this);
            detector = new UnitDetector(source.Handle, Convert.ToUInt32(ConfigurationManager.AppSettings["LocatorVID"], 16), Convert.ToUInt32(ConfigurationManager.AppSettings["LocatorPID"], 16));
            detector.DeviceAttached += detector_DeviceAttached;
            detector.DeviceRemoved += detector_DeviceRemoved;
            source.AddHook(WndProc);
            // A locator plugged in before the start sends no arrival message.
            detector.UpdateStatus();
        }

        private IntPtr WndProc(IntPtr hwnd, int msg, IntPtr wParam, IntPtr lParam, ref bool handled)
        {
            System.Windows.Forms.Message m = System.Windows.Forms.Message.Create(hwnd, msg, wParam, lParam);
            detector.WndProc(ref m);
            return IntPtr.Zero;
        }

        private void detector_DeviceAttached(object sender, UnitDetector.DeviceEventArgs e)
        {
            m_bConnected = true;
            comVM100 = e.Com;
            MtCon = new vScanLocator.LocatorConnection(e.Com);

            // Command 1005 answers the serial number.
            string serialNo = string.Empty;
            if (MtCon.vScan_Open() == 0)
            {
                mtc = MtCon.CreateCommandVM100();
                if (mtc.vScan_GetCfgFromLocator(1005, "0", out serialNo) != 0)
                    serialNo = string.Empty;
                MtCon.vScan_Close();
            }
            _AboutPage.IDTextbox.Text = serialNo;
            _HardwarePage.snTextbox.Text = serialNo;

            // No command in the program reads the firmware version, so the firmware check is left
            // to Downloader's own test of the version.
            Downloader.GetInstance().SetLocatorProp("vScan", null, true);
            Downloader.GetInstance().WebLdrUpdateStart();
        }

        private void detector_DeviceRemoved(object sender, UnitDetector.DeviceEventArgs e)
        {
            m_bConnected = false;
            comVM100 = string.Empty;
            MtCon = null;
            mtc = null;
            _AboutPage.IDTextbox.Text = string.Empty;
            _HardwarePage.snTextbox.Text = string.Empty;
            Downloader.GetInstance().SetLocatorProp(string.Empty, null, false);
        }
        #endregion

        #region Configuration pages
        /// <summary>
        /// A locked configuration can be changed only at dongle level 2 or above.
        /// </summary>
        public void SetPageStatus(bool locked, bool isLevel2)
        {
            bool enabled = !locked || isLevel2;
            _AboutPage.aboutContentControl.IsEnabled = enabled;
            _DisplayPage.displayContentControl.IsEnabled = enabled;
            _FeaturesPage.featureContentControl.IsEnabled = enabled;
            _MaintenancePage.maintenanceContentControl.IsEnabled = enabled;
            _WarningPage.warningContentControl.IsEnabled = enabled;
            _ReviewPage.reviewContentControl.IsEnabled = enabled;
        }

        /// <summary>
        /// Lists LastMode and the frequency labels as start modes; a start mode whose frequency is
        /// gone falls back to the last mode (-1).
        /// </summary>
        public void ResetStartMode()
        {
            _FeaturesPage.StartLocatorCombo.Items.Clear();
            _FeaturesPage.StartLocatorCombo.Items.Add(Properties.Resources.LastMode);
            foreach (FrequencyItem item in configView.FrequencyCfg)
                _FeaturesPage.StartLocatorCombo.Items.Add(item.Label);
            if (configView.startLocatorModeIndex >= configView.FrequencyCfg.Count)
                configView.startLocatorModeIndex = -1;
            _FeaturesPage.StartLocatorCombo.SelectedIndex = configView.startLocatorModeIndex + 1;
        }
        #endregion

        #region Reports
        /// <summary>
        /// Queries the selected data file for the report chosen on the data file page, with the
        /// time span, area of interest and filters of the filter page, and shows it.
        /// </summary>
        private void ShowReport()
        {
            ViewReportCtrl view = viewReport;
            int type = _SelectDataFilePage.viewTypeIndex;
            Cookdata cook = new Cookdata(_SelectDataFilePage.FilePathTextbox.Text);
            if (!string.IsNullOrEmpty(_SelectDataFilePage.StartDateTextbox.Text))
                cook.start_datetime = Convert.ToDateTime(_SelectDataFilePage.StartDateTextbox.Text);
            if (!string.IsNullOrEmpty(_SelectDataFilePage.EndDateTextbox.Text))
                cook.end_datetime = Convert.ToDateTime(_SelectDataFilePage.EndDateTextbox.Text);
            // An area is chosen on the map; until then (all bounds 0) the file's own bounds stay.
            if (_SetFilterPage.AOIChk.IsChecked == true && minLatitude < maxLatitude)
            {
                cook.min_latitude = minLatitude;
                cook.max_latitude = maxLatitude;
                cook.min_longitude = minLongitude;
                cook.max_longitude = maxLongitude;
            }

            string fields = _SetFilterPage.DataCombo.Text;
            uint selector = Cookdata.idRTC | Cookdata.idLONG | Cookdata.idLAT;
            List<KeyValuePair<string, string>> list = new List<KeyValuePair<string, string>>();
            for (int i = 0; i < reportFields.Length; i++)
            {
                if (fields.Contains(reportFields[i]))
                {
                    selector |= (uint)reportBits[i];
                    list.Add(new KeyValuePair<string, string>(reportFields[i], reportElements[i]));
                }
            }
            if (_SetFilterPage.EventCombo.SelectedIndex == 0)
                selector |= Cookdata.isINFOPRESS;
            else if (_SetFilterPage.EventCombo.SelectedIndex == 1)
                selector |= Cookdata.isINFOCONFIRM;

            // Unqualified data: only depths deeper and shallower than the limits given, and currents
            // less and more than theirs, are kept.
            string depth = string.Empty, current = string.Empty;
            if (_SetFilterPage.UnqualifiedChk.IsChecked == true)
            {
                if (_SetFilterPage.Depth.IsChecked == true)
                    depth = Limits("tab_info.depth", ">", _SetFilterPage.DeeperTextbox.Text, "<", _SetFilterPage.ShallowerTextbox.Text);
                if (_SetFilterPage.Current.IsChecked == true)
                    current = Limits("tab_info.current", "<", _SetFilterPage.LessTextbox.Text, ">", _SetFilterPage.MoreTextbox.Text);
            }

            view.seriaNo = cook.SeriaNo;
            view.lastCal = cook.last_cal_date;
            view.nextCal = cook.next_cal_date;
            view.calStatus = cook.last_cal_staus;
            view.lastVCal = cook.last_vcal_date;
            view.lstTitle.Clear();
            view.SetLocatorDataHeader();

            XElement root;
            switch (type)
            {
                case 0:
                    root = view.rootCopy = cook.Submit(selector, current, depth, fields, true);
                    view.lstMode = new List<int>();
                    foreach (string mode in modeNames)
                    {
                        XElement record = root == null ? null : root.Elements().FirstOrDefault(r => (string)r.Element("name") == mode);
                        view.lstMode.Add(record == null ? 0 : (int)record.Element("time"));
                    }
                    if (root != null)
                        view.ShowModeSummary(root);
                    break;
                case 1:
                case 4:
                    root = view.rootCopy = cook.Submit(selector, current, depth, fields);
                    // ShowMap adds its markers to those on the map: the last report's go first.
                    view.map.map.Markers.Clear();
                    if (root != null)
                        view.map.ShowMap(root, list, list.Count);
                    break;
                case 2:
                    root = view.rootCopy = cook.QueryCompass(selector, current, depth);
                    if (root != null)
                        view.ShowCompass(root);
                    break;
                case 5:
                    root = view.rootSelTextSummaryCopy = cook.QuerySelfTestSummary();
                    if (root != null)
                        view.ShowSelfTestSummaryData();
                    break;
                case 6:
                    root = view.rootSelTestCopy = cook.QuerySelfTestData();
                    if (root != null)
                        view.ShowSelfTestData();
                    break;
                case 7:
                    root = view.rootCalRportCopy = cook.CalReport();
                    if (root != null)
                        view.ShowCalReport();
                    break;
                default:
                    root = view.rootCopy = cook.Submit(selector, current, depth, fields);
                    if (root != null)
                        view.ShowLocatorData(root, list);
                    break;
            }

            // No earlier report stays shown or goes to Print and Export: without data no view is
            // shown, the chart is emptied and the grids let go of their rows.
            bool found = root != null;
            view.host.Visibility = Shown(found && (type == 0 || type == 2));
            view.map.Visibility = Shown(found && (type == 1 || type == 4));
            view.datagrid.Visibility = Shown(found && (type == 3 || type == 8));
            view.selfTestSummary.Visibility = Shown(found && type == 5);
            view.selfTestDatagrid.Visibility = Shown(found && type == 6);
            view.calReport.Visibility = Shown(found && type == 7);
            if (!found)
            {
                view.ClearChart();
                view.datagrid.DataContext = view.selfTestSummary.DataContext = view.selfTestDatagrid.DataContext = view.calReport.DataContext = null;
                MessageBox.Show(this, "No data for this report in the selected file and time span.");
            }
        }

        /// <summary>
        /// An SQL condition bounding column by the numbers in two limit boxes; an empty box adds no bound.
        /// </summary>
        private static string Limits(string column, string op1, string text1, string op2, string text2)
        {
            List<string> bounds = new List<string>();
            float value;
            if (float.TryParse(text1, out value))
                bounds.Add(string.Format(CultureInfo.InvariantCulture, "({0} {1} {2})", column, op1, value));
            if (float.TryParse(text2, out value))
                bounds.Add(string.Format(CultureInfo.InvariantCulture, "({0} {1} {2})", column, op2, value));
            return string.Join(" and ", bounds);
        }
        #endregion
    }

    /// <summary>
    /// The section (NavigateIndex) and page (PageIndex) the main window shows. CanvasWithControl.DefaultNum
    /// as PageIndex only marks a section change and moves nothing.
    /// </summary>
    public class NavigateVM
    {
        private readonly MainWindow _main;
        private int navigateIndex = -1;
        private int pageIndex;

        public NavigateVM(MainWindow main)
        {
            _main = main;
        }

        public int NavigateIndex
        {
            get { return navigateIndex; }
            set
            {
                navigateIndex = value;
                _main.ShowSection();
            }
        }

        public int PageIndex
        {
            get { return pageIndex; }
            set
            {
                pageIndex = value;
                if (value != CanvasWithControl.DefaultNum)
                    _main.ShowPage();
            }
        }
    }

    /// <summary>
    /// The dongle's level; each level includes the ones below it, and no dongle is level 0.
    /// </summary>
    public class DongleVM
    {
        public DongleVM(int level)
        {
            Level = level;
        }

        public int Level { get; private set; }
        public bool IsLevel1 { get { return Level >= 1; } }
        public bool IsLevel2 { get { return Level >= 2; } }
        public bool IsLevel3 { get { return Level >= 3; } }
    }
}
