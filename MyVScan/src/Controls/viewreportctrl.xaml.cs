/*
 * Turns locator log data that other pages have already loaded into charts, data grids and a map
 * snapshot inside one WPF control, then prints, previews or exports whichever view is active.
 * Callers first fill the public XML roots, lstTitle and the calibration fields. They then call one
 * Show method, which either rebuilds the WinForms chart from an XElement or binds a DataGrid to an
 * XML file in a fixed folder under the user's local application data. The main window's
 * viewTypeIndex later decides which surface the Print, Preview and Export buttons act on. Exports
 * run on a BackgroundWorker and return to the UI thread through Dispatcher.Invoke whenever they
 * touch a control.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Forms.DataVisualization.Charting;
using System.Windows.Media.Imaging;
using System.Windows.Threading;
using System.Xml.Linq;
using iTextSharp.text;
using iTextSharp.text.pdf;
using libxl;
using Microsoft.Win32;
using MyVScan.Properties;
using SeriesChartType = System.Windows.Forms.DataVisualization.Charting.SeriesChartType;
using ToolTipEventArgs = System.Windows.Forms.DataVisualization.Charting.ToolTipEventArgs;
using VisualTreeHelper = System.Windows.Media.VisualTreeHelper;
using BackgroundWorker = System.ComponentModel.BackgroundWorker;
using DoWorkEventArgs = System.ComponentModel.DoWorkEventArgs;
using DoWorkEventHandler = System.ComponentModel.DoWorkEventHandler;
using RunWorkerCompletedEventArgs = System.ComponentModel.RunWorkerCompletedEventArgs;
using RunWorkerCompletedEventHandler = System.ComponentModel.RunWorkerCompletedEventHandler;
using Size = System.Windows.Size;
using Window = System.Windows.Window;
using MessageBox = System.Windows.MessageBox;
using MessageBoxResult = System.Windows.MessageBoxResult;
using Application = System.Windows.Application;
using Bitmap = System.Drawing.Bitmap;
using BitmapData = System.Drawing.Imaging.BitmapData;
using Brush = System.Drawing.Brush;
using Color = System.Drawing.Color;
using Font = iTextSharp.text.Font;
using FontStyle = System.Drawing.FontStyle;
using Image = System.Drawing.Image;
using ImageFormat = System.Drawing.Imaging.ImageFormat;
using PointF = System.Drawing.PointF;
using Rectangle = System.Drawing.Rectangle;
using RectangleF = System.Drawing.RectangleF;
using SolidBrush = System.Drawing.SolidBrush;
using PixelFormat = System.Drawing.Imaging.PixelFormat;
using Point = System.Windows.Point;
using NumberFormatInfo = System.Globalization.NumberFormatInfo;
using Paragraph = iTextSharp.text.Paragraph;
using Document = iTextSharp.text.Document;
using PdfImage = iTextSharp.text.Image;
using Thread = System.Threading.Thread;
using Chart = System.Windows.Forms.DataVisualization.Charting.Chart;
using PdfPTable = iTextSharp.text.pdf.PdfPTable;
using System.Windows.Controls.Primitives;
using System.Windows.Media;

namespace MyVScan.Controls
{
    /// <summary>
    /// Interaction logic for ViewReportCtrl.xaml
    /// </summary>
    public partial class ViewReportCtrl : System.Windows.Controls.UserControl
    {
        /// <summary>
        /// Chart area named Default that the constructor sets up with a zoomable X axis. ClearChart
        /// detaches it from the chart, and ShowTimeEvent is the one view that adds this same object
        /// back.
        /// </summary>
        private ChartArea area;
        /// <summary>
        /// Taken from Application.Current.MainWindow at construction. The as-cast leaves it null if
        /// the main window is some other type. Every button handler dereferences it to read
        /// viewTypeIndex, the filter page and the busy indicator.
        /// </summary>
        private readonly MainWindow _main;
        private Legend legend;
        /// <summary>
        /// Printable width and height of the default print queue, read once when the control is
        /// created. Every paginator reuses it, so choosing another printer in a later dialog does
        /// not change the page layout built here.
        /// </summary>
        private Size pageSize;               //  print page size.

        /// <summary>
        /// Ordered header lines for every print, preview and export, with the label as Key and the
        /// text as Value. SetLocatorDataHeader appends to it. pd_PrintPage, PDF, CSV and Excel
        /// export all write the entries in list order.
        /// </summary>
        public List<KeyValuePair<string, string>> lstTitle = new List<KeyValuePair<string, string>>();     //  Title text message.

        /// <summary>
        /// XML roots supplied by the caller and read by the exporters and ShowModeSummary, not by
        /// the bound grids. rootCopy holds locator records with an RTC child and measurement
        /// children. The other roots hold self-test details, the self-test summary and calibration
        /// records. CSV and Excel export write no data rows for a view whose root is null.
        /// </summary>
        public XElement rootCopy;
        public XElement rootSelTestCopy;
        public XElement rootSelTextSummaryCopy;
        public XElement rootTimeLineCopy;
        public XElement rootCalRportCopy;
        public List<double> lstLqq;
        /// <summary>
        /// Mode counts written as the single data row of the CSV and Excel exports for view type 0. A
        /// non-empty list must hold at least eight entries, because indices 0 to 7 are read
        /// directly.
        /// </summary>
        public List<int> lstMode;
        /// <summary>
        /// lastCal, nextCal and lastVCal hold seconds since 1970-01-01 UTC. SetLocatorDataHeader
        /// turns a non-zero value into a date and time line and a zero into an empty value. For
        /// example, 90061 is shown as 2 January 1970 at 01:01:01.
        /// </summary>
        public uint lastCal;
        /// <summary>
        /// Self-test status text, copied unchanged into the header when its checkbox is ticked.
        /// </summary>
        public string calStatus;
        public uint nextCal;
        public uint lastVCal;
        /// <summary>
        /// Serial number text, added to the header only when the serial checkbox on the filter page
        /// is ticked.
        /// </summary>
        public string seriaNo;

        /// <summary>
        /// LibXL workbook for the Excel export in progress. ExportToExcel replaces it with a new
        /// XmlBook on every call, so nothing carries over from one export to the next.
        /// </summary>
        private Book book;

        /// <summary>
        /// Slice colours for the pie in ShowModeSummary, picked by point index. The 22 entries
        /// limit how many slices can be coloured; a 23rd point would index past the end of the
        /// list. LightGreen appears at both index 7 and index 19.
        /// </summary>
        private List<Color> colorLst;
        /// <summary>
        /// Builds the starting chart area and legend, hooks the tooltip handler, captures the print
        /// page size and fills the pie colour list. The first Show method called afterwards
        /// replaces this area and legend through ClearChart.
        /// </summary>
        public ViewReportCtrl()
        {
            InitializeComponent();
            _main = Application.Current.MainWindow as MainWindow;
            // Dark grey chart background; the transparent area lets it show through behind the
            // plots.
            chart.BackColor = Color.FromArgb(55, 55, 55);
            area = new ChartArea("Default");
            area.BackColor = Color.Transparent;
            chart.ChartAreas.Add(area);
            legend = new Legend("legend");
            legend.IsDockedInsideChartArea = false;
            legend.Alignment = System.Drawing.StringAlignment.Center;
            legend.Docking = System.Windows.Forms.DataVisualization.Charting.Docking.Top;
            chart.Legends.Add(legend);
            legend.Name = "legend";
            // The user can drag a selection along the X axis. Because the axis is zoomable, that
            // selection zooms in, and the scroll bar drawn inside the plot then pans the zoomed
            // range.
            area.CursorX.IsUserEnabled = true;
            area.CursorX.IsUserSelectionEnabled = true;

            area.AxisX.ScaleView.Zoomable = true;
            area.AxisX.ScrollBar.IsPositionedInside = true;

            chart.GetToolTipText += chart_GetToolTipText;
            // The dialog is never shown. Creating it is enough to read the default queue's
            // printable area in device-independent units.
            var pd = new System.Windows.Controls.PrintDialog();
            pageSize = new Size(pd.PrintableAreaWidth, pd.PrintableAreaHeight);

            // Order matters: slice i of the mode pie gets colour i.
            colorLst = new List<Color>();
            colorLst.Add(Color.Red);
            colorLst.Add(Color.Green);
            colorLst.Add(Color.Blue);
            colorLst.Add(Color.Yellow);
            colorLst.Add(Color.Indigo);
            colorLst.Add(Color.Chocolate);
            colorLst.Add(Color.DarkGray);
            colorLst.Add(Color.LightGreen);
            colorLst.Add(Color.DarkCyan);
            colorLst.Add(Color.Olive);
            colorLst.Add(Color.Purple);
            colorLst.Add(Color.Orange);
            colorLst.Add(Color.Gold);
            colorLst.Add(Color.Pink);
            colorLst.Add(Color.DarkRed);
            colorLst.Add(Color.DarkGreen);
            colorLst.Add(Color.DarkOrange);
            colorLst.Add(Color.DarkBlue);
            colorLst.Add(Color.LightBlue);
            colorLst.Add(Color.LightGreen);
            colorLst.Add(Color.LightPink);
            colorLst.Add(Color.LightYellow);
        }

        /// <summary>
        /// Supplies hover text for chart elements. Data points in the Compass area show the bucket
        /// label and its count. Points in any other area except Default show the X axis label as a
        /// time, because the time-series views use formatted dates as X values. Points in the
        /// Default area, which is the mode pie, get no text from this handler. Axis and scroll-bar
        /// parts get fixed descriptions.
        /// </summary>
        private void chart_GetToolTipText(object sender, ToolTipEventArgs e)
        {
            switch (e.HitTestResult.ChartElementType)
            {
                case ChartElementType.DataPoint:
                    // Example tooltip for a point in ShowCompass: "Compass Angle: 5-10 deg" on the
                    // first line, then "Value: 12".
                    if (e.HitTestResult.ChartArea.Name == "Compass")
                    {
                        var dataPoint = (DataPoint)e.HitTestResult.Object;
                        e.Text = e.HitTestResult.Series.Name + ": " + dataPoint.AxisLabel + "\nValue: " + dataPoint.YValues[0];
                        break;
                    }

                    // The pie from ShowModeSummary lives in an area named Default. It is excluded
                    // here, so e.Text stays as the chart supplied it.
                    if (e.HitTestResult.ChartArea.Name != "Default")
                    {
                        var point = (DataPoint)e.HitTestResult.Object;
                        e.Text = "Time: " + point.AxisLabel + "\n" + e.HitTestResult.Series.Name + ": " + point.YValues[0];
                    }

                    break;
                // Axis hover shows the axis name as the chart reports it.
                case ChartElementType.Axis:
                    e.Text = e.HitTestResult.Axis.Name;
                    break;
                case ChartElementType.ScrollBarLargeDecrement:
                    e.Text = "A scrollbar large decrement button";
                    break;
                case ChartElementType.ScrollBarLargeIncrement:
                    e.Text = "A scrollbar large increment button";
                    break;
                case ChartElementType.ScrollBarSmallDecrement:
                    e.Text = "A scrollbar small decrement button";
                    break;
                case ChartElementType.ScrollBarSmallIncrement:
                    e.Text = "A scrollbar small increment button";
                    break;
                case ChartElementType.ScrollBarThumbTracker:
                    e.Text = "A scrollbar tracking thumb";
                    break;
                case ChartElementType.ScrollBarZoomReset:
                    e.Text = "The ZoomReset button of a scrollbar";
                    break;
            }
        }

        /// <summary>
        ///     Show Locator Data information.
        /// </summary>
        /// <param name="root"></param>
        public void ShowLocatorData(XElement root, List<KeyValuePair<string, string>> list)
        {
            // Binds rows to the Datalog.xml file on disk, not to root. The list argument only
            // decides which optional columns are visible.
            var m_dataProvider = new XmlDataProvider();
            // Path.Combine with one element returns that element unchanged. The folder is
            // therefore the local application data folder plus two fixed subfolders, and each
            // Show*Data method rebuilds the same path.
            string strConfigDir = Path.Combine(new string[]
            {Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData) + "\\PELRAVAN" + "\\MyvScan"});
            // Appending "/Datalog.xml" mixes separators. The Uri constructor still normalises the
            // absolute Windows path into a file URI. XmlDataProvider loads asynchronously by
            // default, so the grid can still be empty when this method returns, and
            // btnPreview_Click asks the user to retry while it has no items.
            m_dataProvider.Source = new Uri(strConfigDir + "/Datalog.xml");
            // Each /LogData/Record element becomes one row. The XAML columns bind by XPath to
            // child element names, so a child missing from a record shows as an empty cell.
            m_dataProvider.XPath = "/LogData/Record";
            datagrid.DataContext = m_dataProvider;
            // A Binding with no path uses the DataContext itself, which is the provider's node
            // list, as ItemsSource.
            datagrid.SetBinding(ItemsControl.ItemsSourceProperty, new Binding());

            // Columns 0 to 2 (RTC, longitude and latitude) are always visible. Columns 3 to 19
            // follow the XAML column order, and each is shown only when list holds exactly that
            // label and element pair. KeyValuePair equality compares both parts, so
            // ("Depth","Depth") shows column 5 while ("Depth","depth") hides it. Reordering the
            // XAML columns breaks these indices.
            if (!list.Contains(new KeyValuePair<string, string>("Frequency Value", "FrequencyValue")))
                datagrid.Columns[3].Visibility = Visibility.Collapsed;
            else
                datagrid.Columns[3].Visibility = Visibility.Visible;

            if (!list.Contains(new KeyValuePair<string, string>("Frequency Mode", "FrequencyMode")))
                datagrid.Columns[4].Visibility = Visibility.Collapsed;
            else
                datagrid.Columns[4].Visibility = Visibility.Visible;

            if (!list.Contains(new KeyValuePair<string, string>("Depth", "Depth")))
                datagrid.Columns[5].Visibility = Visibility.Collapsed;
            else
                datagrid.Columns[5].Visibility = Visibility.Visible;

            if (!list.Contains(new KeyValuePair<string, string>("Current", "Current")))
                datagrid.Columns[6].Visibility = Visibility.Collapsed;
            else
                datagrid.Columns[6].Visibility = Visibility.Visible;

            // The label and element name differ here: the pair ("Swing Angle", "Swing") controls
            // the Swing column.
            if (!list.Contains(new KeyValuePair<string, string>("Swing Angle", "Swing")))
                datagrid.Columns[7].Visibility = Visibility.Collapsed;
            else
                datagrid.Columns[7].Visibility = Visibility.Visible;

            if (!list.Contains(new KeyValuePair<string, string>("Compass Angle", "Compass")))
                datagrid.Columns[8].Visibility = Visibility.Collapsed;
            else
                datagrid.Columns[8].Visibility = Visibility.Visible;

            if (!list.Contains(new KeyValuePair<string, string>("Sensitivity Setting", "Sensitivity")))
                datagrid.Columns[9].Visibility = Visibility.Collapsed;
            else
                datagrid.Columns[9].Visibility = Visibility.Visible;

            if (!list.Contains(new KeyValuePair<string, string>("Strength", "Strength")))
                datagrid.Columns[10].Visibility = Visibility.Collapsed;
            else
                datagrid.Columns[10].Visibility = Visibility.Visible;

            if (!list.Contains(new KeyValuePair<string, string>("Battery Level", "Battery")))
                datagrid.Columns[11].Visibility = Visibility.Collapsed;
            else
                datagrid.Columns[11].Visibility = Visibility.Visible;

            if (!list.Contains(new KeyValuePair<string, string>("Overload Warning", "OverloadWarning")))
                datagrid.Columns[12].Visibility = Visibility.Collapsed;
            else
                datagrid.Columns[12].Visibility = Visibility.Visible;

            if (!list.Contains(new KeyValuePair<string, string>("Swing Warning", "SwingWarning")))
                datagrid.Columns[13].Visibility = Visibility.Collapsed;
            else
                datagrid.Columns[13].Visibility = Visibility.Visible;

            if (!list.Contains(new KeyValuePair<string, string>("Overhead Warning", "OverheadWarning")))
                datagrid.Columns[14].Visibility = Visibility.Collapsed;
            else
                datagrid.Columns[14].Visibility = Visibility.Visible;

            // The element name Selftestfail must match the XAML binding's casing exactly; the
            // label is "SelfTest Failed".
            if (!list.Contains(new KeyValuePair<string, string>("SelfTest Failed", "Selftestfail")))
                datagrid.Columns[15].Visibility = Visibility.Collapsed;
            else
                datagrid.Columns[15].Visibility = Visibility.Visible;

            if (!list.Contains(new KeyValuePair<string, string>("Service Due", "Servicedue")))
                datagrid.Columns[16].Visibility = Visibility.Collapsed;
            else
                datagrid.Columns[16].Visibility = Visibility.Visible;

            if (!list.Contains(new KeyValuePair<string, string>("Proximity Warning", "ProximityWarning")))
                datagrid.Columns[17].Visibility = Visibility.Collapsed;
            else
                datagrid.Columns[17].Visibility = Visibility.Visible;

            if (!list.Contains(new KeyValuePair<string, string>("Low Battery", "LowBattery")))
                datagrid.Columns[18].Visibility = Visibility.Collapsed;
            else
                datagrid.Columns[18].Visibility = Visibility.Visible;

            if (!list.Contains(new KeyValuePair<string, string>("Upload Overdue", "UploadOverdue")))
                datagrid.Columns[19].Visibility = Visibility.Collapsed;
            else
                datagrid.Columns[19].Visibility = Visibility.Visible;
        }

        public void ShowCalReport()
        {
            var m_dataProvider = new XmlDataProvider();
            string strConfigDir = Path.Combine(new string[]
            {Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData) + "\\PELRAVAN" + "\\MyvScan"});
            m_dataProvider.Source = new Uri(strConfigDir + "/CalReport.xml");
            // The calibration file uses a lowercase record element. The calibration exporters
            // filter rootCalRportCopy by that same name.
            m_dataProvider.XPath = "/CalReport/record";
            calReport.DataContext = m_dataProvider;
            calReport.SetBinding(ItemsControl.ItemsSourceProperty, new Binding());
        }

        /// <summary>
        /// Self-test detail rows are bound from SelfTestData.xml. The grid shows freqid as raw
        /// text, while the CSV and Excel exports translate 0, 1 and 2 into Power, Radio and Active.
        /// </summary>
        public void ShowSelfTestData()
        {
            var m_dataProvider = new XmlDataProvider();
            string strConfigDir = Path.Combine(new string[]
            {Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData) + "\\PELRAVAN" + "\\MyvScan"});
            m_dataProvider.Source = new Uri(strConfigDir + "/SelfTestData.xml");
            m_dataProvider.XPath = "/SelfTestData/Record";
            selfTestDatagrid.DataContext = m_dataProvider;
            selfTestDatagrid.SetBinding(ItemsControl.ItemsSourceProperty, new Binding());
        }

        /// <summary>
        /// Summary rows from SelfTestSummary.xml. The power, radio and active columns show raw
        /// numbers here, while the CSV and Excel exporters decode them into numbered fault lines.
        /// </summary>
        public void ShowSelfTestSummaryData()
        {
            var m_dataProvider = new XmlDataProvider();
            string strConfigDir = Path.Combine(new string[]
            {Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData) + "\\PELRAVAN" + "\\MyvScan"});
            m_dataProvider.Source = new Uri(strConfigDir + "/SelfTestSummary.xml");
            m_dataProvider.XPath = "/SelfTestSummary/Record";
            selfTestSummary.DataContext = m_dataProvider;
            selfTestSummary.SetBinding(ItemsControl.ItemsSourceProperty, new Binding());
        }

        /// <summary>
        ///     Show summary information.
        /// </summary>
        /// <param name="root"></param>
        public void ShowModeSummary(XElement root)
        {
            // Draws a pie of time spent per mode from rootCopy, not from root. Every child with
            // name, value and time elements becomes one slice, except the element named
            // total-time, whose value goes into totalTime instead.
            ClearChart();

            var areaMode = new ChartArea("Default");
            areaMode.BackColor = Color.Transparent;
            // 3D drawing is switched on with rotation and inclination both 0, so the pie faces the
            // viewer head-on.
            areaMode.Area3DStyle.Enable3D = true;
            areaMode.Area3DStyle.Rotation = 0;
            areaMode.Area3DStyle.Inclination = 0;

            chart.ChartAreas.Add(areaMode);

            var legendMode = new Legend("legend");
            legendMode.IsDockedInsideChartArea = false;
            legendMode.Alignment = System.Drawing.StringAlignment.Center;
            legendMode.Docking = System.Windows.Forms.DataVisualization.Charting.Docking.Right;
            legendMode.BorderWidth = 0;
            chart.Legends.Add(legendMode);
            legendMode.Name = "legend";

            var series = new Series("series");
            series.Legend = "legend";
            series.ShadowOffset = 2;
            series.BorderWidth = 1;
            series.ChartType = SeriesChartType.Pie;
            // Each point's label is overwritten below. This series-level label only remains when
            // no point is added.
            series.Label = "#PERCENT{P1}";
            series["PieLabelStyle"] = "Outside";
            series.BorderColor = Color.FromArgb(255, 101, 101, 101);
            chart.Series.Add(series);

            var names = new List<string>();
            var values = new List<float>();
            var timelst = new List<string>();
            var totalTime = 0;
            // Elements are read in document order. A child without name, value or time throws
            // NullReferenceException on .Value. An unparsable value becomes 0 through TryParse.
            foreach (var element in rootCopy.Elements())
            {
                string result = element.Element("name").Value;
                if (result == "total-time")
                {
                    int.TryParse(element.Element("value").Value, out totalTime);
                }
                else
                {
                    float value;
                    float.TryParse(element.Element("value").Value, out value);

                    names.Add(result);
                    values.Add(value);
                }

                // Every element, total-time included, adds one entry to timelst. The legend later
                // pairs point i with timelst[i], so the order of elements in rootCopy decides
                // which time each slice shows.
                int time;
                int.TryParse(element.Element("time").Value, out time);

                // Splits seconds into hours, minutes and seconds and skips zero parts. For
                // example, 3725 gives 1, 2 and 5, so "1hr 2m 5s ". 120 gives "2m ". 0 gives
                // nothing and becomes a single space.
                var hour = time / 3600;
                var min = (time % 3600) / 60;
                var sec = (time % 3600) % 60;
                var timestr = new StringBuilder();
                if (hour > 0)
                {
                    timestr.Append(hour + "hr ");
                }
                if (min > 0)
                {
                    timestr.Append(min + "m ");
                }
                if (sec > 0)
                {
                    timestr.Append(sec + "s ");
                }
                if (timestr.Length > 0)
                {
                    timelst.Add(timestr.ToString());
                }
                else
                {
                    timelst.Add(" ");
                }
            }
            // When rootCopy holds only total-time or nothing at all, no slices are bound and the
            // pie stays empty.
            if (names.Count > 0)
            {
                series.Points.DataBindXY(names, values);
                for (var i = 0; i < series.Points.Count; i++)
                {
                    // #PERCENT{P2} is a chart keyword replaced by the point's share of the total
                    // with two decimals. Values 30 and 10 give labels of about "name: 75.00%" and
                    // "name: 25.00%".
                    series.Points[i].Label = names[i] + ": #PERCENT{P2}";
                    series.Points[i].LegendText = names[i] + ": " + timelst[i];
                    // Colour comes from colorLst by the same index, so the first slice is always
                    // red and the second green.
                    series.Points[i].Color = colorLst[i];
                }
            }
        }

        public void ShowTimeEvent(XElement root)
        {
            // Plots one column per record at its RTC time, all in the Power On/Off series. The POI
            // and Mode Switched series get no points and only add their colours to the legend. A
            // column's height is its Eventmarker text, and its colour encodes the marker: 3 or -3
            // red, 2 or -2 yellow, 1 green, anything else blue.
            ClearChart();
            var area2 = new ChartArea("area1");
            area2.BackColor = Color.Transparent;
            area2.CursorX.IsUserEnabled = true;
            area2.CursorX.IsUserSelectionEnabled = true;

            area2.AxisX.ScaleView.Zoomable = true;
            area2.AxisX.ScrollBar.IsPositionedInside = true;
            area2.AxisX.IsLabelAutoFit = false;
            area2.AxisX.LabelStyle.Angle = -30;
            chart.ChartAreas.Add(area);
            var legend2 = new Legend("legend");
            legend2.Docking = System.Windows.Forms.DataVisualization.Charting.Docking.Top;
            legend2.Alignment = System.Drawing.StringAlignment.Center;
            chart.Legends.Add(legend2);
            legend2.Name = "legend";

            var series0 = new Series("Power On/Off");
            series0.Color = Color.Red;
            series0.Legend = "legend";

            series0.ChartType = SeriesChartType.Column;

            var series1 = new Series("POI");
            series1.Color = Color.Yellow;
            series1.Legend = "legend";
            series1.ChartType = SeriesChartType.Column;

            var series2 = new Series("Mode Switched");
            series2.Color = Color.Green;
            series2.Legend = "legend";
            series2.ChartType = SeriesChartType.Column;

            chart.Series.Add(series0);
            chart.Series.Add(series1);
            chart.Series.Add(series2);

            // i counts only the points actually added, so Points[i] is always the point appended
            // just above.
            var i = 0;
            foreach (var element in root.Elements())
            {
                // Records whose RTC is not an unsigned integer add no point and do not advance i.
                // A record without an RTC or Eventmarker child throws.
                string rtc = element.Element("RTC").Value;
                ulong time;
                if (ulong.TryParse(rtc, out time))
                {
                    // RTC counts seconds after 1970-01-01 UTC. The ToString and DateTime.Parse
                    // round trip uses the current culture both ways and drops the UTC kind, so the
                    // label shows UTC clock time. For example, RTC 90061 becomes the short date of
                    // 2 January 1970 followed by 01:01:01. Values too large for DateTime make
                    // AddSeconds throw ArgumentOutOfRangeException.
                    var date = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);
                    date = date.AddSeconds(time);
                    string st = date.ToString();
                    string eventTag = element.Element("Eventmarker").Value;
                    chart.Series[0].Points.AddXY(DateTime.Parse(st).ToShortDateString() + " " + DateTime.Parse(st).ToLongTimeString(), eventTag);

                    // The marker is compared as text, so "+3" or " 3" fall to the blue default.
                    switch (eventTag)
                    {
                        case "3":
                            chart.Series[0].Points[i].Color = Color.Red;
                            break;
                        case "-3":
                            chart.Series[0].Points[i].Color = Color.Red;
                            break;
                        case "2":
                            chart.Series[0].Points[i].Color = Color.Yellow;
                            break;
                        case "-2":
                            chart.Series[0].Points[i].Color = Color.Yellow;
                            break;
                        case "1":
                            chart.Series[0].Points[i].Color = Color.Green;
                            break;
                        default:
                            chart.Series[0].Points[i].Color = Color.Blue;
                            break;
                    }
                    i++;
                }
            }
        }

        /// <summary>
        /// Counts absolute compass angles into five buckets whose lower bounds are inclusive. -12.5
        /// counts in 10-20 deg, exactly 20 counts in 20-90 deg, and 90 or more counts in other. The
        /// five counts become five columns.
        /// </summary>
        public void ShowCompass(XElement root)
        {
            ClearChart();
            var compassArea = new ChartArea("Compass");
            compassArea.BackColor = Color.Transparent;
            chart.ChartAreas.Add(compassArea);

            var names = new List<string> { "0-5 deg", "5-10 deg", "10-20 deg", "20-90 deg", "other" };
            var series = new Series("Compass Angle");
            var legendMode = new Legend("Compass Angle");
            series.Legend = "legend";
            series.ShadowOffset = 2;
            series["PointWidth"] = "0.2";
            series.ChartType = SeriesChartType.Column;
            chart.Series.Add(series);
            var values = new List<int> { 0, 0, 0, 0, 0 };
            foreach (var element in root.Elements())
            {
                double compassValue = Math.Abs(Convert.ToDouble(element.Element("Compass").Value));
                if (compassValue < 5.0)
                {
                    values[0]++;
                }
                else if (5.0 <= compassValue && compassValue < 10.0)
                {
                    values[1]++;
                }
                else if (10.0 <= compassValue && compassValue < 20.0)
                {
                    values[2]++;
                }
                else if (20.0 <= compassValue && compassValue < 90.0)
                {
                    values[3]++;
                }
                else
                {
                    values[4]++;
                }
            }
            // DataBindXY pairs names and values by position, so the bucket labels must stay in the
            // same order as the counters.
            series.Points.DataBindXY(names, values);
        }

        /// <summary>
        /// Adds one stacked column series for each of the first num entries of list, named by the
        /// entry's label. Each record with a parsable RTC then adds one point per series, at its
        /// timestamp, holding the text of the child named by the entry's element name. num must not
        /// exceed list.Count, and labels must be unique, because the chart rejects a second series
        /// with the same name and the points are looked up by name.
        /// </summary>
        public void ShowAlarm(XElement root, List<KeyValuePair<string, string>> list, int num)
        {
            ClearChart();

            // This local area hides the field of the same name; the field is left untouched here.
            var area = new ChartArea("area1");

            area.CursorX.IsUserEnabled = true;
            area.CursorX.IsUserSelectionEnabled = true;

            area.AxisX.ScaleView.Zoomable = true;
            area.AxisX.ScrollBar.IsPositionedInside = true;
            area.BackColor = Color.Transparent;
            chart.ChartAreas.Add(area);

            for (var i = 0; i < num; i++)
            {
                var series = new Series((list[i]).Key);

                series.ChartType = SeriesChartType.StackedColumn;

                chart.Series.Add(series);
            }

            var legendMode = new Legend("legend");
            legendMode.Docking = System.Windows.Forms.DataVisualization.Charting.Docking.Top;
            legendMode.Alignment = System.Drawing.StringAlignment.Center;
            chart.Legends.Add(legendMode);
            legendMode.Name = "legend";

            foreach (var element in root.Elements())
            {
                ulong time;
                if (ulong.TryParse(element.Element("RTC").Value, out time))
                {
                    var date = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);
                    date = date.AddSeconds(time);
                    string result = date.ToString();

                    // Every series gets the same X labels in the same order, which stacked columns
                    // need so the values for one timestamp land in one column.
                    for (var i = 0; i < num; i++)
                    {
                        chart.Series[((list[i]).Key)].Points.AddXY(DateTime.Parse(result).ToShortDateString() + " " + DateTime.Parse(result).ToLongTimeString(), element.Element(list[i].Value).Value);
                    }
                }
            }
        }

        /// <summary>
        ///     Load Locator Data XML File to Figure.
        /// </summary>
        /// <param name="root"></param>
        public void ShowReport(XElement root, List<KeyValuePair<string, string>> list, int num)
        {
            // Builds up to three line series: FrequencyMode, which plots the FrequencyValue
            // element, Depth and Current. It spreads them over one or two chart areas. Two areas
            // are used when the frequency mode pair and at least one of depth or current are
            // requested. area1 then sits on top with its X labels hidden, area2 sits below, and
            // both are 75 percent wide so the right-docked legends fit.
            ClearChart();
            var area = new ChartArea("area1");
            area.BackColor = Color.Transparent;
            area.CursorX.IsUserEnabled = true;
            area.CursorX.IsUserSelectionEnabled = true;

            area.AxisX.ScaleView.Zoomable = true;
            area.AxisX.ScrollBar.IsPositionedInside = true;

            area.AxisX.IsLabelAutoFit = false;
            area.AxisX.LabelStyle.Angle = -30;

            var legend1 = new Legend("legend1");
            legend1.IsDockedInsideChartArea = false;
            legend1.Docking = System.Windows.Forms.DataVisualization.Charting.Docking.Right;

            var area2 = new ChartArea("area2");
            area2.BackColor = Color.Transparent;
            area2.CursorX.IsUserEnabled = true;
            area2.CursorX.IsUserSelectionEnabled = true;

            area2.AxisX.ScaleView.Zoomable = true;
            area2.AxisX.ScrollBar.IsPositionedInside = true;
            area2.AxisX.IsLabelAutoFit = false;
            area2.AxisX.LabelStyle.Angle = -30;
            var legend2 = new Legend("legend2");
            legend2.IsDockedInsideChartArea = false;
            legend2.Docking = System.Windows.Forms.DataVisualization.Charting.Docking.Right;

            int seriesCount = 0;
            var seriesFreMode = new Series("FrequencyMode");
            seriesFreMode.ChartType = SeriesChartType.Line;
            seriesCount++;
            var seriesDepth = new Series("Depth");
            seriesDepth.ChartType = SeriesChartType.Line;
            seriesCount++;
            var seriesCurrent = new Series("Current");
            seriesCurrent.ChartType = SeriesChartType.Line;

            var arealst = new List<Series>();
            var areaSeries = new List<Series>();
            var nameCount = 0;
            // nameCount reaches 2 only when the frequency mode pair is present together with the
            // Depth pair, the Current pair, or both.
            if (list.Contains(new KeyValuePair<string, string>("Frequency Mode", "FrequencyMode")))
                nameCount++;
            if (list.Contains(new KeyValuePair<string, string>("Current", "Current")) ||
                list.Contains(new KeyValuePair<string, string>("Depth", "Depth")))
                nameCount++;
            if (nameCount == 2)
            {
                // Positions are percentages of the chart. area1 covers 1 to 47 of the height and
                // area2 covers 48 to 100, both starting 1 percent from the left.
                area.Position.Auto = false;
                area.Position.Height = 46f;
                area.Position.Width = 75f;
                area.Position.X = 1f;
                area.Position.Y = 1f;

                area2.Position.Auto = false;
                area2.Position.Height = 52f;
                area2.Position.Width = 75f;
                area2.Position.X = 1f;
                area2.Position.Y = 48f;
                area.InnerPlotPosition.Auto = true;
                area2.InnerPlotPosition.Auto = true;
                // Aligning area2 to area1 vertically on all aspects lines up the plot rectangles
                // and cursors, so the same timestamp falls at the same X in both plots.
                area2.AlignmentOrientation = AreaAlignmentOrientations.Vertical;
                area2.AlignmentStyle = AreaAlignmentStyles.All;
                area2.AlignWithChartArea = "area1";
                chart.ChartAreas.Add(area);
                area.AxisX.LabelStyle.Enabled = false;
                chart.ChartAreas.Add(area2);
                chart.Legends.Add(legend1);
                chart.Legends.Add(legend2);
                legend1.DockedToChartArea = "area1";
                legend2.DockedToChartArea = "area2";
            }
            else
            {
                area.InnerPlotPosition.Auto = true;
                chart.ChartAreas.Add(area);
                chart.Legends.Add(legend1);
                legend1.DockedToChartArea = "area1";
            }

            // Series are added only for requested pairs, and the point loop looks series up by
            // element name. Every element name among the first num list entries must therefore be
            // FrequencyMode, Depth or Current; any other name makes the chart.Series indexer
            // throw.
            if (list.Contains(new KeyValuePair<string, string>("Frequency Mode", "FrequencyMode")))
            {
                chart.Series.Add(seriesFreMode);
                arealst.Add(seriesFreMode);
            }
            if (list.Contains(new KeyValuePair<string, string>("Depth", "Depth")))
            {
                chart.Series.Add(seriesDepth);
                areaSeries.Add(seriesDepth);
            }
            if (list.Contains(new KeyValuePair<string, string>("Current", "Current")))
            {
                chart.Series.Add(seriesCurrent);
                areaSeries.Add(seriesCurrent);
            }

            foreach (var element in root.Elements())
            {
                ulong time;
                if (ulong.TryParse(element.Element("RTC").Value, out time))
                {
                    var date = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);
                    date = date.AddSeconds(time);
                    string result = date.ToString();
                    for (var i = 0; i < num; i++)
                    {
                        // The FrequencyMode series plots the FrequencyValue child, not the
                        // FrequencyMode child.
                        if (list[i].Value == "FrequencyMode") //  Draw Frequency Mode
                        {
                            chart.Series[list[i].Value].Points.AddXY(DateTime.Parse(result).ToShortDateString() + " " + DateTime.Parse(result).ToLongTimeString(),
                                element.Element("FrequencyValue").Value);
                        }
                        else
                        {
                            chart.Series[list[i].Value].Points.AddXY(DateTime.Parse(result).ToShortDateString() + " " + DateTime.Parse(result).ToLongTimeString(),
                                element.Element(list[i].Value).Value);
                        }
                    }
                }
            }
            // Series are assigned to areas and legends only after all points are added. When the
            // frequency series is present, it goes to area1 and legend1, and depth and current go
            // to area2 and legend2. Otherwise depth and current share area1. For example, a list
            // with only Depth and Current gives one area with two lines and one legend.
            if (arealst.Count == 1)
            {
                seriesFreMode.ChartArea = "area1";
                seriesFreMode.Legend = "legend1";
                if (areaSeries.Count > 0)
                {
                    foreach (var item in areaSeries)
                    {
                        item.ChartArea = "area2";
                        item.Legend = "legend2";
                    }
                }
            }
            else
            {
                if (areaSeries.Count > 0)
                {
                    foreach (var item in areaSeries)
                    {
                        item.ChartArea = "area1";
                        item.Legend = "legend1";
                    }
                }
            }
        }

        /// <summary>
        ///     Clear the chart graph.
        /// </summary>
        public void ClearChart()
        {
            // Removes every series, area and legend. Every chart view calls it first, so views
            // never stack on top of one another, and the constructor's Default area disappears
            // after the first call.
            chart.Series.Clear();
            chart.ChartAreas.Clear();
            chart.Legends.Clear();
        }

        private void WindowsFormsHost_LayoutError(object sender, System.Windows.Forms.Integration.LayoutExceptionEventArgs e)
        {
            // Marks layout exceptions from the WinForms host as handled, so they are not rethrown
            // into the WPF layout pass.
            e.ThrowException = false;
        }

        private void Hyperlink_Click(object sender, RoutedEventArgs e)
        {
            // The Back link switches the main window's navigation to page index 2.
            _main.navigate.PageIndex = 2;
        }

        /// <summary>
        /// Asks for a target file in the format shown in FileTypeComboBox, then runs the matching
        /// exporter on a BackgroundWorker while the busy indicator is visible. The combo text is
        /// copied into fileName before the worker starts, because WPF controls cannot be read from
        /// the worker thread. The exporters get everything else from controls through
        /// Dispatcher.Invoke.
        /// </summary>
        private void btnExport_Click(object sender, RoutedEventArgs e)
        {
            var saveDlg = new SaveFileDialog();
            string filetype = FileTypeComboBox.Text;
            switch (filetype)
            {
                case ".xlsx":
                    saveDlg.Filter = "Excel file(*.xlsx)|*.xlsx";
                    break;
                case ".csv":
                    saveDlg.Filter = "CSV file(*.csv)|*.csv";
                    break;
                case ".kml":
                    saveDlg.Filter = "KML file(*.kml)|*.kml";
                    break;
                case ".pdf":
                    saveDlg.Filter = "PDF file(*.pdf)|*.pdf";
                    break;
                case ".jpg":
                    saveDlg.Filter = "JPEG file(*.jpg)| (*.JPG;*.JPEG;*.JPE;*JFIF)";
                    break;
                default:
                    break;
            }
            if (saveDlg.ShowDialog() == true)
            {

                var bk = new BackgroundWorker();
                // This already runs on the UI thread, and Invoke at Send priority runs the setter
                // at once, before the worker starts.
                Dispatcher.Invoke(DispatcherPriority.Send, new Action(() => { _main.busyIndicator.IsBusy = true; }));
                string fileName = FileTypeComboBox.Text;
                bk.DoWork += (oa, e1) =>
                {
                    // SaveFileDialog from Microsoft.Win32 is not a WPF dispatcher object, so
                    // reading FileName from the worker thread passes no thread check.
                    string filestr = saveDlg.FileName;
                    switch (fileName)
                    {
                        case ".xlsx":
                            ExportToExcel(filestr);
                            break;
                        case ".csv":
                            ExportToCSV(filestr);
                            break;
                        case ".kml":
                            ExportToKML(filestr);
                            break;
                        case ".pdf":
                            ExportToPdf(filestr);
                            break;
                        case ".jpg":
                            ExportToBitmap(filestr);
                            break;
                    }
                };
                // RunWorkerCompleted is raised on the thread that called RunWorkerAsync, which is
                // the UI thread here. It also runs when DoWork throws, so the busy indicator is
                // cleared in every case, and an error that left the exporter is shown.
                bk.RunWorkerCompleted += (o, ea) => { _main.busyIndicator.IsBusy = false; if (ea.Error != null) MessageBox.Show(_main, ea.Error.Message); };
                bk.RunWorkerAsync();
            }
        }

        private void btnPrint_Click(object sender, RoutedEventArgs e)
        {
            // viewTypeIndex picks the surface to print. 0 and 2 print the chart, 3 and 8 the
            // locator grid, 1 and 4 a map snapshot, 6 the self-test details, 5 the self-test
            // summary and 7 the calibration grid. Any other index prints nothing.
            if (_main._SelectDataFilePage.viewTypeIndex == 2 || _main._SelectDataFilePage.viewTypeIndex == 0)
            {
                try
                {
                    // A new PrintDocument on each click means pd_PrintPage is attached once per
                    // document, so repeated clicks do not draw the page twice.
                    chart.Printing.PrintDocument = new System.Drawing.Printing.PrintDocument();
                    chart.Printing.PrintDocument.PrintPage += pd_PrintPage;
                    // Print(true) shows the printer dialog first. Any printing error is reported
                    // in a message box instead of escaping the click handler.
                    chart.Printing.Print(true);
                }
                catch (Exception ex)
                {
                    MessageBox.Show(_main, ex.Message);
                }
            }
            else if (_main._SelectDataFilePage.viewTypeIndex == 3 || _main._SelectDataFilePage.viewTypeIndex == 8)
            {
                var dlg = new PrintDialog();
                if (dlg.ShowDialog() == true)
                {
                    // The paginator receives the locator grid, the header lines, the page size
                    // captured at construction, and margins of 30 left and right and 20 top and
                    // bottom.
                    var doc = new CustomDataGridDocumentPaginator(datagrid, lstTitle, pageSize, new Thickness(30, 20, 30, 20));
                    dlg.PrintDocument(doc, "Locator Data");
                }
            }

            else if (_main._SelectDataFilePage.viewTypeIndex == 1 || _main._SelectDataFilePage.viewTypeIndex == 4)
            {
                var dlg = new PrintDialog();
                if (dlg.ShowDialog() == true)
                {
                    // The map is rendered at its current on-screen size, so only the part visible
                    // in the control is printed.
                    var img = CreateScreenShot(map, map.ActualWidth, map.ActualHeight);
                    var doc = new CustomGmapDocumentPaginator(img, lstTitle, pageSize, new Thickness(30, 20, 30, 20));
                    dlg.PrintDocument(doc, "Map Data");
                }
            }
            else if (_main._SelectDataFilePage.viewTypeIndex == 6)
            {
                var dlg = new PrintDialog();
                if (dlg.ShowDialog() == true)
                {
                    var doc = new CustomDataGridDocumentPaginator(selfTestDatagrid, lstTitle, pageSize, new Thickness(30, 20, 30, 20));
                    dlg.PrintDocument(doc, "Self Test Details");
                }
            }
            else if (_main._SelectDataFilePage.viewTypeIndex == 5)
            {
                var dlg = new PrintDialog();
                if (dlg.ShowDialog() == true)
                {
                    var doc = new CustomDataGridDocumentPaginator(selfTestSummary, lstTitle, pageSize, new Thickness(30, 20, 30, 20));
                    dlg.PrintDocument(doc, "Self Test Summary");
                }
            }
            else if (_main._SelectDataFilePage.viewTypeIndex == 7)
            {
                var dlg = new PrintDialog();
                if (dlg.ShowDialog() == true)
                {
                    var doc = new CustomDataGridDocumentPaginator(calReport, lstTitle, pageSize, new Thickness(30, 20, 30, 20));
                    dlg.PrintDocument(doc, "Cal Report");
                }
            }
                
        }

        /// <summary>
        /// Appends header lines to lstTitle in a fixed order. The five text fields from the filter
        /// page always come first. The optional lines follow, each only when its filter-page
        /// checkbox is ticked: owner, user, plant ID, serial, self-test dates and status, measure
        /// units, calibration date and print date. Nothing is cleared first, so a second call
        /// appends a second copy of every line.
        /// </summary>
        public void SetLocatorDataHeader()
        {
            lstTitle.Add(new KeyValuePair<string, string>(Properties.Resources.TitleText, _main._SetFilterPage.TitleTextbox.Text));
            lstTitle.Add(new KeyValuePair<string, string>(Properties.Resources.GeneratedBy, _main._SetFilterPage.GeneratedTextbox.Text));
            lstTitle.Add(new KeyValuePair<string, string>(Properties.Resources.StartingDate, _main._SetFilterPage.StartTextbox.Text));
            lstTitle.Add(new KeyValuePair<string, string>(Properties.Resources.EndingDate, _main._SetFilterPage.EndTextbox.Text));
            lstTitle.Add(new KeyValuePair<string, string>(Properties.Resources.LocationText, _main._SetFilterPage.LocationTextbox.Text));
            // Name and phone are joined with " / ", so an empty phone still leaves the separator,
            // for example "A / ".
            if (_main._SetFilterPage.OwnerChk.IsChecked == true)
                lstTitle.Add(new KeyValuePair<string, string>(Properties.Resources.OwnerName, _main._MaintenancePage.OwnerTextbox.Text
                    + " / " + _main._MaintenancePage.OwnerTelTextbox.Text));
            if (_main._SetFilterPage.UserChk.IsChecked == true)
                lstTitle.Add(new KeyValuePair<string, string>(Properties.Resources.UserName, _main._MaintenancePage.UserTextbox.Text
                    + " / " + _main._MaintenancePage.UserTelTextbox.Text));
            if (_main._SetFilterPage.IDChk.IsChecked == true)
                lstTitle.Add(new KeyValuePair<string, string>(Properties.Resources.PlantID, _main._MaintenancePage.IDTextbox1.Text));
            if (_main._SetFilterPage.RevrChk.IsChecked == true)
                lstTitle.Add(new KeyValuePair<string, string>(Properties.Resources.vScanSeriral, seriaNo));

            // A zero timestamp gives an empty value instead of the 1970 epoch date. Any other
            // value is shown as its UTC date followed by the long time.
            if (_main._SetFilterPage.LastTestChk.IsChecked == true)
            {
                uint lastCalRtc;
                if (uint.TryParse(lastCal.ToString(CultureInfo.InvariantCulture), out lastCalRtc))
                {
                    if (lastCalRtc != 0)
                    {
                        var date = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);
                        date = date.AddSeconds(lastCalRtc);
                        string result = date.ToString();

                        lstTitle.Add(new KeyValuePair<string, string>(Properties.Resources.LastSelftest,
                            DateTime.Parse(result).ToShortDateString() + " " + DateTime.Parse(result).ToLongTimeString()));
                    }
                    else
                    {
                        lstTitle.Add(new KeyValuePair<string, string>(Properties.Resources.LastSelftest, ""));
                    }
                }
                else
                {
                    lstTitle.Add(new KeyValuePair<string, string>(Properties.Resources.LastSelftest, ""));
                }
            }
            if (_main._SetFilterPage.NextTestChk.IsChecked == true)
            {
                uint nextCalRtc;
                if (uint.TryParse(nextCal.ToString(CultureInfo.InvariantCulture), out nextCalRtc))
                {
                    if (nextCalRtc != 0)
                    {
                        var date = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);
                        date = date.AddSeconds(nextCalRtc);
                        string result = date.ToString();

                        lstTitle.Add(new KeyValuePair<string, string>(Properties.Resources.NextSelftest,
                            DateTime.Parse(result).ToShortDateString() + " " + DateTime.Parse(result).ToLongTimeString()));
                    }
                    else
                    {
                        lstTitle.Add(new KeyValuePair<string, string>(Properties.Resources.NextSelftest, ""));
                    }
                }
                else
                {
                    lstTitle.Add(new KeyValuePair<string, string>(Properties.Resources.NextSelftest, ""));
                }
            }

            // Status text is copied as stored in calStatus; a null value gives a line with an
            // empty value.
            if (_main._SetFilterPage.TestStatusChk.IsChecked == true)
                lstTitle.Add(new KeyValuePair<string, string>(Properties.Resources.SelftestStatus, calStatus));

            // The units line needs the checkbox to be both ticked and enabled, and its text is
            // always "(m)".
            if (_main._SetFilterPage.MeasureChk.IsChecked == true && _main._SetFilterPage.MeasureChk.IsEnabled)
                lstTitle.Add(new KeyValuePair<string, string>(Properties.Resources.MeasureUnits, "(m)"));

            if (_main._SetFilterPage.CalDateChk.IsChecked == true)
            {
                uint cal;
                if (uint.TryParse(lastVCal.ToString(CultureInfo.InvariantCulture), out cal))
                {
                    if (cal != 0)
                    {
                        var date = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);
                        date = date.AddSeconds(cal);
                        string result = date.ToString();
                        lstTitle.Add(new KeyValuePair<string, string>(Properties.Resources.LastCalDate,
                            DateTime.Parse(result).ToShortDateString() + " " + DateTime.Parse(result).ToLongTimeString()));
                    }
                    else
                    {
                        lstTitle.Add(new KeyValuePair<string, string>(Properties.Resources.LastCalDate, ""));
                    }
                }
                else
                {
                    lstTitle.Add(new KeyValuePair<string, string>(Properties.Resources.LastCalDate, ""));
                }
            }
            // The print date uses the current UTC time, not local time, matching the other UTC
            // timestamps in the header.
            if (_main._SetFilterPage.PrintChk.IsChecked == true)
                lstTitle.Add(new KeyValuePair<string, string>(Properties.Resources.PrintSystemDate, DateTime.UtcNow.ToShortDateString()
                                                                                         + " " + DateTime.UtcNow.ToLongTimeString()));
        }


        /// <summary>
        /// Draws one page. Each lstTitle entry goes in 14-point Arial, 25 units below the previous
        /// one, starting at (30, 30). The chart image follows, scaled to the page width minus 30 on
        /// each side with its aspect ratio kept. HasMorePages is never set, so the output is always
        /// a single page.
        /// </summary>
        private void pd_PrintPage(object sender, System.Drawing.Printing.PrintPageEventArgs ev)
        {
            var printFont = new System.Drawing.Font("Arial", 14);
            var printBrush = new SolidBrush(Color.Black);
            var x = 30;
            var y = 30;

            foreach (var printtitle in lstTitle)
            {
                ev.Graphics.DrawString(printtitle.Key + " : " + printtitle.Value + "\r\n", printFont, printBrush, new PointF(x, y));
                y += 25;
            }
            // Worked example: a visible clip width of 850 gives a drawing width of 790. A 1000 by
            // 500 chart image then becomes a 790 by 395 rectangle placed 30 units below the last
            // title line.
            var width = ev.Graphics.VisibleClipBounds.Width - 2 * x;

            var ms = new MemoryStream();
            // SaveImage renders the chart afresh into a BMP in memory, independent of what the
            // WinForms host currently shows.
            chart.SaveImage(ms, ImageFormat.Bmp);
            var img = new Bitmap(ms);
            var drect = new Rectangle(x, y + 30, (int)width, (int)(img.Height * width / img.Width));
            var srect = new Rectangle(0, 0, img.Width, img.Height);

            ev.Graphics.DrawImage(img, drect, srect, System.Drawing.GraphicsUnit.Pixel);
        }

        private void btnPreview_Click(object sender, RoutedEventArgs e)
        {
            // Same viewTypeIndex mapping as printing. The chart views use the chart's own print
            // preview. The other views build a paginator and open PrintPreviewWindow modally, but
            // refuse when it has 20 or more pages.
            if (_main._SelectDataFilePage.viewTypeIndex == 2 || _main._SelectDataFilePage.viewTypeIndex == 0)
            {
                try
                {
                    chart.Printing.PrintDocument = new System.Drawing.Printing.PrintDocument();
                    chart.Printing.PrintDocument.PrintPage += pd_PrintPage;
                    chart.Printing.PrintPreview();
                }
                catch (Exception ex)
                {
                    MessageBox.Show(_main, ex.Message);
                }
            }
            else
            {
                if (_main._SelectDataFilePage.viewTypeIndex == 3 || _main._SelectDataFilePage.viewTypeIndex == 8)
                {
                    // The grid is filled asynchronously by XmlDataProvider, so zero items means
                    // the file has not finished loading.
                    if (datagrid.Items.Count == 0)
                    {
                        MessageBox.Show("Please try again after the data display is complete.");
                        return;
                    }

                    // Preview uses side margins of 10, while printing uses 30, so the preview can
                    // show a different page count than the printout.
                    var doc = new CustomDataGridDocumentPaginator(datagrid, lstTitle, pageSize, new Thickness(10, 20, 10, 20));
                    // Twenty or more pages are refused, so the largest preview has 19 pages.
                    if (doc.PageCount >= 20)
                    {
                        MessageBox.Show("Too much data to display. You can save to PC and then review it.");
                        return;
                    }
                    var previewWin = new PrintPreviewWindow();
                    previewWin.Owner = Application.Current.MainWindow as MainWindow;
                    previewWin.ShowInTaskbar = false;
                    // Two workers keep the busy indicator up while the preview is built. bg polls
                    // end once per second and clears the indicator when it turns true. bg2 hands
                    // the work to the UI thread, where ShowXps builds the preview, end is set, and
                    // ShowDialog blocks bg2 until the window closes. The indicator therefore
                    // clears within about a second of the XPS being ready, while the preview is
                    // still open.
                    var end = false;
                    var bg = new BackgroundWorker();
                    bg.DoWork += (oa, e1) =>
                    {
                        while (!end)
                            Thread.Sleep(1000);
                    };
                    bg.RunWorkerCompleted += (oa, e1) =>
                    {
                        _main.busyIndicator.IsBusy = false;
                    };
                    _main.busyIndicator.IsBusy = true;
                    bg.RunWorkerAsync();

                    var bg2 = new BackgroundWorker();
                    bg2.DoWork += (oa, e1) =>
                    {
                        Dispatcher.Invoke(new Action(() =>
                        {
                            previewWin.ShowXps(doc);
                            end = true;
                            previewWin.ShowDialog();
                        }));
                    };
                    bg2.RunWorkerAsync();
                }
                else
                {
                    if (_main._SelectDataFilePage.viewTypeIndex == 1 || _main._SelectDataFilePage.viewTypeIndex == 4)
                    {
                        // The map preview is built from a screenshot of the map at its current
                        // on-screen size, with margins of 30 and 20.
                        var img = CreateScreenShot(map, map.ActualWidth, map.ActualHeight);
                        var doc = new CustomGmapDocumentPaginator(img, lstTitle, pageSize, new Thickness(30, 20, 30, 20));
                        if (doc.PageCount >= 20)
                        {
                            MessageBox.Show("Too much data to display. You can save to PC and then review it.");
                            return;
                        }
                        var previewWin = new PrintPreviewWindow();
                        previewWin.ShowXps(doc);
                        previewWin.Owner = Application.Current.MainWindow as MainWindow;
                        previewWin.ShowInTaskbar = false;
                        previewWin.ShowDialog();
                    }
                    else
                    {
                        if (_main._SelectDataFilePage.viewTypeIndex == 5)
                        {
                            // Self-test and calibration previews use a uniform 30-unit margin on
                            // all four sides.
                            var doc = new CustomDataGridDocumentPaginator(selfTestSummary, lstTitle,
                                pageSize, new Thickness(30));
                            if (doc.PageCount >= 20)
                            {
                                MessageBox.Show("Too much data to display. You can save to PC and then review it.");
                                return;
                            }
                            var previewWin = new PrintPreviewWindow();
                            previewWin.ShowXps(doc);
                            previewWin.Owner = Application.Current.MainWindow as MainWindow;
                            previewWin.ShowInTaskbar = false;
                            previewWin.ShowDialog();
                        }
                        else if (_main._SelectDataFilePage.viewTypeIndex == 6)
                        {
                            var doc = new CustomDataGridDocumentPaginator(selfTestDatagrid, lstTitle,
                                pageSize, new Thickness(30));
                            if (doc.PageCount >= 20)
                            {
                                MessageBox.Show("Too much data to display. You can save to PC and then review it.");
                                return;
                            }
                            var previewWin = new PrintPreviewWindow
                            {
                                Owner = Application.Current.MainWindow as MainWindow,
                                ShowInTaskbar = false
                            };
                            previewWin.ShowXps(doc);
                            previewWin.ShowDialog();
                        }
                        else if (_main._SelectDataFilePage.viewTypeIndex == 7)
                        {
                            var doc = new CustomDataGridDocumentPaginator(calReport, lstTitle,
                                pageSize, new Thickness(30));
                            if (doc.PageCount >= 20)
                            {
                                MessageBox.Show("Too much data to display. You can save to PC and then review it.");
                                return;
                            }
                            var previewWin = new PrintPreviewWindow();
                            previewWin.ShowXps(doc);
                            previewWin.Owner = Application.Current.MainWindow as MainWindow;
                            previewWin.ShowInTaskbar = false;
                            previewWin.ShowDialog();
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Renders the visual into a 96-dpi Pbgra32 bitmap of the given size and wraps it in a WPF
        /// Image for the map paginator. Convert.ToInt32 rounds halves to the nearest even number,
        /// so 300.5 becomes 300 and 301.5 becomes 302.
        /// </summary>
        private System.Windows.Controls.Image CreateScreenShot(System.Windows.UIElement visual, double width, double height)
        {
            // The NaN check only informs the user; execution continues to the conversion below.
            if (double.IsNaN(width) || double.IsNaN(height))
            {
                MessageBox.Show(_main, "Width and Height values of the UIElement is incorrect.");
            }
            double renderWidth = Convert.ToInt32(width);
            double renderHeight = Convert.ToInt32(height);

            // At 96 dpi one pixel equals one device-independent unit, so a 640 by 480 map gives a
            // 640 by 480 pixel bitmap.
            var renderTargetBitmap = new RenderTargetBitmap((int)renderWidth, (int)renderHeight, 96d, 96d, PixelFormats.Pbgra32);
            renderTargetBitmap.Render(visual);
            var testImage = new System.Windows.Controls.Image();
            testImage.Source = renderTargetBitmap;

            return testImage;
        }
  /// <summary>
  /// Same render, but returns a System.Drawing image made by encoding the bitmap as BMP into
  /// memory. For a UIElement argument, C# picks the UIElement overload because it is more specific,
  /// so this one is chosen for Visuals that are not UIElements.
  /// </summary>
  private Image CreateScreenShot(Visual visual, double width, double height)
        {
            if (double.IsNaN(width) || double.IsNaN(height))
            {
                MessageBox.Show(_main, "Width and Height values of the UIElement is incorrect.");
            }
            double renderWidth = Convert.ToInt32(width);
            double renderHeight = Convert.ToInt32(height);

            var renderTargetBitmap = new RenderTargetBitmap((int)renderWidth, (int)renderHeight, 96d, 96d, PixelFormats.Pbgra32);
            renderTargetBitmap.Render(visual);
            var ms = new MemoryStream();
            var e = new BmpBitmapEncoder();
            e.Frames.Add(BitmapFrame.Create(renderTargetBitmap));
            e.Save(ms);
            ms.Flush();
            // GDI+ needs the source stream to stay open for the lifetime of an image read from it,
            // so ms must not be disposed while the returned image is in use.
            var img = Image.FromStream(ms);
            return img;
        }

        /// <summary>
        /// Writes the header lines, a blank paragraph, and then the content for the current
        /// viewTypeIndex into a new PDF. It runs on the export worker thread, so every step that
        /// reads a control is wrapped in Dispatcher.Invoke.
        /// </summary>
        private void ExportToPdf(string fileName)
        {
            // The default iTextSharp Document is A4 portrait with 36-point margins, so docWidth
            // works out to 595 minus 36 minus 36, which is 523 points.
            var document = new Document();
            try
            {
                // The writer is tied to a new file stream that overwrites any existing file.
                // document.Close in the finally block writes the end of the PDF.
                PdfWriter.GetInstance(document, new FileStream(fileName, FileMode.Create));
                document.Open();
                float docWidth = document.PageSize.Width - document.LeftMargin - document.RightMargin;
                foreach (var item in lstTitle)
                {
                    var title = new Paragraph(item.Key + ":  " + item.Value, new Font(Font.TIMES_ROMAN, 12));
                    document.Add(title);
                }
                document.Add(new Paragraph("\r\n", new Font(Font.TIMES_ROMAN, 12)));
                if (_main._SelectDataFilePage.viewTypeIndex == 3 || _main._SelectDataFilePage.viewTypeIndex == 8)  //  locator data export pdf.
                {
                    var heardList = new List<string>();
                    var count = 0;
                    // DataGrid columns are dispatcher objects, so their visibility can only be
                    // read on the UI thread.
                    Dispatcher.Invoke(new Action(() =>
                    {
                        foreach (var column in datagrid.Columns)
                        {
                            if (column.Visibility == Visibility.Visible)
                            {
                                count++;
                            }
                        }
                    }));
                    // PdfPTable fills cells left to right and starts a new row after every count
                    // cells. Each record must add exactly count cells, or every later row shifts.
                    var table = new PdfPTable(count);
                    Dispatcher.Invoke(new Action(() =>
                    {
                        foreach (var column in datagrid.Columns)
                        {
                            if (column.Visibility == Visibility.Visible)
                            {
                                table.AddCell(new Phrase(column.Header.ToString(),
                                     new Font(Font.TIMES_ROMAN, 8.5f)));
                            }
                        }
                        // Data columns are chosen by substring matches on DataCombo's text, in the
                        // same fixed order as the XAML columns. Each match contributes one element
                        // name for the record loop.
                        if (_main._SetFilterPage.DataCombo.Text.Contains("Frequency Value"))
                            heardList.Add("FrequencyValue");
                        if (_main._SetFilterPage.DataCombo.Text.Contains("Frequency Mode"))
                            heardList.Add("FrequencyMode");
                        if (_main._SetFilterPage.DataCombo.Text.Contains("Depth"))
                            heardList.Add("Depth");
                        if (_main._SetFilterPage.DataCombo.Text.Contains("Current"))
                            heardList.Add("Current");
                        if (_main._SetFilterPage.DataCombo.Text.Contains("Swing Angle"))
                            heardList.Add("Swing");
                        if (_main._SetFilterPage.DataCombo.Text.Contains("Compass Angle"))
                            heardList.Add("Compass");
                        if (_main._SetFilterPage.DataCombo.Text.Contains("Sensitivity Setting"))
                            heardList.Add("Sensitivity");
                        if (_main._SetFilterPage.DataCombo.Text.Contains("Strength"))
                            heardList.Add("Strength");
                        if (_main._SetFilterPage.DataCombo.Text.Contains("Battery Level"))
                            heardList.Add("Battery");
                        if (_main._SetFilterPage.DataCombo.Text.Contains("Overload Warning"))
                            heardList.Add("OverloadWarning");
                        if (_main._SetFilterPage.DataCombo.Text.Contains("Swing Warning"))
                            heardList.Add("SwingWarning");
                        if (_main._SetFilterPage.DataCombo.Text.Contains("Overhead Warning"))
                            heardList.Add("OverheadWarning");
                        if (_main._SetFilterPage.DataCombo.Text.Contains("SelfTest Failed"))
                            heardList.Add("Selftestfail");
                        if (_main._SetFilterPage.DataCombo.Text.Contains("Service Due"))
                            heardList.Add("Servicedue");
                        if (_main._SetFilterPage.DataCombo.Text.Contains("Proximity Warning"))
                            heardList.Add("ProximityWarning");
                        if (_main._SetFilterPage.DataCombo.Text.Contains("Low Battery"))
                        {
                            heardList.Add("LowBattery");
                        }
                        if (_main._SetFilterPage.DataCombo.Text.Contains("Upload Overdue"))
                            heardList.Add("UploadOverdue");

                    }));
                    // HeaderRows repeats the first row on every page. Complete set to false marks
                    // the table as large, so each document.Add writes the finished rows and frees
                    // them. With 450 records, rows are written at records 200 and 400, and the
                    // last 50 go out with the final Add after Complete is set to true.
                    table.HeaderRows = 1;
                    table.ElementComplete = false;
                    int i = 0;
                    foreach (var element in rootCopy.Elements())
                    {
                        // This cell uses the full DateTime.ToString text, unlike the other
                        // exports. An unparsable RTC still adds an empty cell, which keeps the
                        // columns aligned.
                        string rtc = element.Element("RTC").Value;
                        ulong time;
                        if (ulong.TryParse(rtc, out time))
                        {
                            var date = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);
                            date = date.AddSeconds(time);
                            string result = date.ToString();
                            table.AddCell(new Phrase(result, new Font(Font.TIMES_ROMAN, 8.5f)));
                        }
                        else
                        {
                            table.AddCell(new Phrase( "", new Font(Font.TIMES_ROMAN, 8.5f)));
                        }

                        if (_main._SelectDataFilePage.viewTypeIndex == 1 || _main._SelectDataFilePage.viewTypeIndex == 4
                            || _main._SelectDataFilePage.viewTypeIndex == 3 || _main._SelectDataFilePage.viewTypeIndex == 8)
                        {
                            // Longitude and latitude are divided by 3600000 and printed with seven
                            // decimals. For example, 186840000 becomes 51.9000000. An unparsable
                            // value still adds an empty cell to keep the row aligned.
                            rtc = element.Element("LongitudeValue").Value;
                            double result = 0;
                            if (double.TryParse(rtc.ToString(), out result))
                            {
                                table.AddCell(new Phrase(string.Format("{0:F7}", result / 3600000.0), new Font(Font.TIMES_ROMAN, 8.5f)));
                            }
                            else
                            {
                                table.AddCell(new Phrase("", new Font(Font.TIMES_ROMAN, 8.5f)));
                            }

                            rtc = element.Element("LatitudeValue").Value;
                            result = 0;
                            if (double.TryParse(rtc.ToString(), out result))
                            {
                                table.AddCell(new Phrase(string.Format("{0:F7}", result / 3600000.0), new Font(Font.TIMES_ROMAN, 8.5f)));
                            }
                            else
                            {
                                table.AddCell(new Phrase("", new Font(Font.TIMES_ROMAN, 8.5f)));
                            }
                        }

                        // Values are copied as raw text in heardList order. A record that lacks
                        // one of these children throws NullReferenceException.
                        for (var j = 0; j < heardList.Count; j++)
                        {
                            rtc = element.Element(heardList[j]).Value;
                            table.AddCell(new Phrase(rtc, new Font(Font.TIMES_ROMAN, 8.5f)));
                        }

                        i++;
                        if (i % 200 == 0)
                        {
                            document.Add(table);
                        }
                    }
                    table.ElementComplete = true;
                    document.Add(table);
                }
                else
                {
                    if (_main._SelectDataFilePage.viewTypeIndex == 2 || _main._SelectDataFilePage.viewTypeIndex == 0) // summary export pdf.
                    {
                        // The chart is drawn on the UI thread, then scaled so its width fills
                        // docWidth. For an 800-pixel-wide chart the scale is 523 divided by 800,
                        // times 100, which is 65.375 percent.
                        Dispatcher.Invoke(new Action(() =>
                        {
                            var bitmap = new Bitmap(chart.Width, chart.Height);
                            chart.DrawToBitmap(bitmap, new System.Drawing.Rectangle(new System.Drawing.Point(0, 0), chart.Bounds.Size));

                            var rfPart = new RectangleF(0, 0, chart.Width, chart.Height);

                            var bmPartImage = bitmap.Clone(rfPart, PixelFormat.Undefined);
                            var img = PdfImage.GetInstance(PngBytes(bmPartImage));
                            img.ScalePercent((docWidth / chart.Width) * 100);
                            document.Add(img);
                        }));
                    }
                    else
                    {
                        if (_main._SelectDataFilePage.viewTypeIndex == 1 || _main._SelectDataFilePage.viewTypeIndex == 4) // Map and timeline.
                        {
                            Dispatcher.Invoke(new Action(() =>
                            {
                                using (var ms = new MemoryStream())
                                {
                                    var e = new BmpBitmapEncoder();
                                    // The map control's own image source is encoded as BMP and
                                    // added at 80 percent, regardless of the page width.
                                    e.Frames.Add(BitmapFrame.Create(map.map.ToImageSource() as BitmapSource));
                                    e.Save(ms);
                                    ms.Flush();
                                    var img = PdfImage.GetInstance(PngBytes(System.Drawing.Image.FromStream(ms)));
                                    img.ScalePercent(80);
                                    document.Add(img);
                                }
                            }));
                        }
                        else
                        {
                            if (_main._SelectDataFilePage.viewTypeIndex == 6)  //  Self test.
                            {
                                // The grid helpers read realised rows and cells, so they must run
                                // on the UI thread.
                                Dispatcher.Invoke(new Action(() =>
                                {
                                    ExportDatagridToPDF(document, selfTestDatagrid);
                                }));
                            }
                            else if (_main._SelectDataFilePage.viewTypeIndex == 5) // Self test summary.
                            {
                                Dispatcher.Invoke(new Action(() =>
                                {
                                    ExportDatagridToPDF(document, selfTestSummary);
                                }));
                            }
                            else if (_main._SelectDataFilePage.viewTypeIndex == 7)
                            {
                                Dispatcher.Invoke(new Action(() =>
                                {
                                    ExportDatagridToPDFEx(document, calReport);
                                }));
                            }
                        }
                    }
                }
            }
            catch (DocumentException de)
            {
                // DocumentException and IOException are shown on the UI thread. Any other
                // exception passes through the finally block and ends the worker, whose
                // completion handler shows it.
                Dispatcher.Invoke(new Action(() => { MessageBox.Show(_main, de.Message); }));
            }
            catch (IOException ioe)
            {
                Dispatcher.Invoke(new Action(() => { MessageBox.Show(_main, ioe.Message); }));
            }
            finally
            {
                document.Close();
            }
        }

        /// <summary>
        /// PNG bytes of a drawn image, the form in which iTextSharp takes it.
        /// </summary>
        private static byte[] PngBytes(Image image)
        {
            var png = new MemoryStream();
            image.Save(png, ImageFormat.Png);
            return png.ToArray();
        }

        /// <summary>
        /// Copies the grid as it is displayed into a PDF table. It builds a header row from the
        /// visible columns, then reads each visible cell's TextBlock text row by row. It must run
        /// on the UI thread.
        /// </summary>
        private void ExportDatagridToPDF(Document doc, DataGrid _datagrid)
        {
            int count = 0;
            foreach (DataGridColumn column in _datagrid.Columns)
            {
                if (column.Visibility == Visibility.Visible)
                {
                    count++;
                }
            }
            var table = new PdfPTable(count);
            foreach (var column in _datagrid.Columns)
            {
                if (column.Visibility == Visibility.Visible)
                {
                    table.AddCell(new Phrase(column.Header.ToString(),
                         new Font(Font.TIMES_ROMAN, 8.5f)));
                }
            }
            table.HeaderRows = 1;
            if (_datagrid.ItemsSource != null)
            {
                // With virtualisation off, UpdateLayout creates a row container for every item. A
                // virtualised row that is off screen would return null from ContainerFromItem and
                // be left out. Virtualisation is switched back on afterwards, and for large grids
                // this builds every row at once.
                VirtualizingPanel.SetIsVirtualizing(_datagrid, false);
                _datagrid.UpdateLayout();
                foreach (var item in _datagrid.ItemsSource)
                {
                    var r = _datagrid.ItemContainerGenerator.ContainerFromItem(item) as DataGridRow;
                    if (r != null)
                    {
                        var cellPlaceholder = FindVisualChild<DataGridCellsPresenter>(r);
                        for (var i = 0; i < _datagrid.Columns.Count; i++)
                        {
                            if (_datagrid.Columns[i].Visibility == Visibility.Visible)
                            {
                                // Index i counts all columns, collapsed ones included, which
                                // matches the order of cells in the presenter. Text columns show
                                // their value in a TextBlock, and a cell without one adds no PDF
                                // cell.
                                var content = ((DataGridCell)cellPlaceholder.ItemContainerGenerator.ContainerFromIndex(i)).Content as TextBlock;
                                if (content != null)
                                {
                                    table.AddCell(new Phrase(content.Text,
                                        new Font(Font.TIMES_ROMAN, 8.5f)));
                                }
                            }
                        }
                    }
                }
                VirtualizingPanel.SetIsVirtualizing(_datagrid, true);
                _datagrid.UpdateLayout();
                // When the grid has no ItemsSource, no table is added to the document at all.
                doc.Add(table);
            }
        }

        /// <summary>
        /// Used for the calibration grid, whose template columns hold StackPanels rather than
        /// TextBlocks. Cells are therefore built from rootCalRportCopy instead of the visual rows.
        /// The grid's ItemsSource only decides whether a table is written.
        /// </summary>
        private void ExportDatagridToPDFEx(Document doc, DataGrid _datagrid)
        {
            int count = 0;
            foreach (DataGridColumn column in _datagrid.Columns)
            {
                if (column.Visibility == Visibility.Visible)
                {
                    count++;
                }
            }
            var table = new PdfPTable(count);
            foreach (var column in _datagrid.Columns)
            {
                if (column.Visibility == Visibility.Visible)
                {
                    table.AddCell(new Phrase(column.Header.ToString(),
                         new Font(Font.TIMES_ROMAN, 8.5f)));
                }
            }
            table.HeaderRows = 1;
            if (_datagrid.ItemsSource != null)
            {
                if (rootCalRportCopy != null)
                {
                    foreach (var element in rootCalRportCopy.Elements())
                    {
                        // Only record elements count. Each one adds four cells, for frequency,
                        // current, the bottom pair and the top pair, matching the four grid
                        // columns. Each pair is joined by a line break, mirroring the grid's two
                        // stacked text lines. A missing child throws.
                        if (element.Name == "record")
                        {
                            table.AddCell(new Phrase(element.Element("frequency").Value.ToString(),
                                 new Font(Font.TIMES_ROMAN, 8.0f)));
                            table.AddCell(new Phrase(element.Element("current").Value.ToString(),
                                 new Font(Font.TIMES_ROMAN, 8.0f)));
                            table.AddCell(new Phrase("Bottom High    " + element.Element("bottom_high").Value.ToString()
                                + "    \r\nBottom Low    " + element.Element("bottom_low").Value.ToString(),
                                 new Font(Font.TIMES_ROMAN, 8.0f)));
                            table.AddCell(new Phrase("Top High    " + element.Element("top_high").Value.ToString()
                                + "    \r\nTop Low    " + element.Element("top_low").Value.ToString(),
                                 new Font(Font.TIMES_ROMAN, 8.0f)));
                        }
                    }
                }
                doc.Add(table);
            }
        }


        /// <summary>
        /// Depth-first search in pre-order. Each child is tested, then its whole subtree, before
        /// the next sibling. It returns the first match, or null when none exists.
        /// </summary>
        private T FindVisualChild<T>(DependencyObject obj) where T : DependencyObject
        {
            for (int i = 0; i < VisualTreeHelper.GetChildrenCount(obj); i++)
            {
                var child = VisualTreeHelper.GetChild(obj, i);

                if (child != null && child is T)
                {
                    return (T)child;
                }
                else
                {
                    var childOfChild = FindVisualChild<T>(child);
                    if (childOfChild != null)
                        return childOfChild;
                }
            }
            return default(T);
        }

        private void ExportToBitmap(string fileName)
        {
            // The whole export runs on the UI thread because it reads the chart and the map. View
            // types 0 and 2 save the chart image, 1 and 4 write the map as JPEG bytes under the
            // chosen name, and any other view creates no file.
            Dispatcher.Invoke(new Action(() =>
            {
                if (_main._SelectDataFilePage.viewTypeIndex == 2 || _main._SelectDataFilePage.viewTypeIndex == 0)
                {
                    // The bitmap matches the chart's current pixel size, so the saved image has
                    // the same dimensions as the on-screen chart.
                    var bitmap = new Bitmap(chart.Width, chart.Height);
                    chart.DrawToBitmap(bitmap, new System.Drawing.Rectangle(new System.Drawing.Point(0, 0), chart.Bounds.Size));
                    bitmap.Save(fileName, ImageFormat.Jpeg);

                }
                else
                {
                    if (_main._SelectDataFilePage.viewTypeIndex == 1 || _main._SelectDataFilePage.viewTypeIndex == 4)
                    {
                        using (var ms = new MemoryStream())
                        {
                            var e = new JpegBitmapEncoder();
                            e.Frames.Add(BitmapFrame.Create(map.map.ToImageSource() as BitmapSource));
                            e.Save(ms);
                            var fs = new FileStream(fileName, System.IO.FileMode.Create);
                            // GetBuffer returns the stream's whole internal array, which can be
                            // longer than the data, so only Length bytes are written.
                            fs.Write(ms.GetBuffer(), 0, (int)ms.Length);
                            fs.Close();
                            ms.Flush();
                        }
                    }
                }
            }));
        }

        /// <summary>
        /// Writes the header lines and a blank line, then one table chosen by viewTypeIndex. 5
        /// writes the self-test summary, 6 the self-test details, 7 the calibration records and 0
        /// the mode counts. Any other index writes locator records from rootCopy.
        /// </summary>
        private void ExportToCSV(string fileName)
        {
            var sw = File.CreateText(fileName);
            var sb = new StringBuilder();
            try
            {
                foreach (var item in lstTitle)
                {
                    // Each header line becomes "Key,Value" followed by a tab character.
                    sb.Append(item.Key + "," + item.Value + "\t");
                    sw.WriteLine(sb.ToString());
                    sb.Clear();
                }
                sw.WriteLine("");
                sb.Clear();
                if (_main._SelectDataFilePage.viewTypeIndex == 5)
                {
                    if (rootSelTextSummaryCopy != null)
                    {
                        var tempList = new List<string>();
                        sb.Append("RTC");
                        tempList.Add("powerbe");
                        sb.Append(",Power Result");
                        tempList.Add("radiobe");
                        sb.Append(",Radio Result");
                        tempList.Add("activebe");
                        sb.Append(",Active Result");
                        sb.Append(",Status");
                        sw.WriteLine(sb.ToString());
                        foreach (var element in rootSelTextSummaryCopy.Elements())
                        {
                            sb.Clear();
                            ulong time;
                            if (ulong.TryParse(element.Element("RTC").Value, out time))
                            {
                                var date = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);
                                date = date.AddSeconds(time);
                                string result = date.ToString();
                                // The date field ends with a tab. An unparsable RTC adds nothing,
                                // so that row begins directly with the comma of the next field.
                                sb.Append(DateTime.Parse(result).ToShortDateString() + " " + DateTime.Parse(result).ToLongTimeString() + "\t");
                            }
                            else
                            {
                                sb.Append("");
                            }

                            foreach (var tag in tempList)
                            {
                                string rtc = element.Element(tag).Value.ToString();
                                string strResult = string.Empty;
                                uint result;
                                if (uint.TryParse(rtc, out result))
                                {
                                    // A value of 0 becomes OK, and non-numeric text becomes Error.
                                    // Otherwise each known set bit adds one numbered line: bits
                                    // 0x001, 0x002, 0x010, 0x020 and 0x080 for low gain, and
                                    // 0x0100, 0x0200, 0x1000, 0x2000 and 0x8000 for high gain. For
                                    // example, 0x0011 gives "1. Top Over Range(Low Gain)" and "2.
                                    // Bottom Over Range(Low Gain)", each ending in CRLF. A value
                                    // with only unlisted bits, such as 0x004, gives an empty
                                    // string.
                                    var index = 1;
                                    if (result == 0)
                                    {
                                        strResult = "OK";
                                    }
                                    else
                                    {
                                        if ((result & 0x001) == 0x001)
                                            strResult += string.Format("{0}. Top Over Range(Low Gain)\r\n", index++);

                                        if ((result & 0x002) == 0x002)
                                            strResult += string.Format("{0}. Top Under Range(Low Gain)\r\n", index++);

                                        if ((result & 0x010) == 0x010)
                                            strResult += string.Format("{0}. Bottom Over Range(Low Gain)\r\n", index++);

                                        if ((result & 0x020) == 0x020)
                                            strResult += string.Format("{0}. Bottom Under Range(Low Gain)\r\n", index++);

                                        if ((result & 0x080) == 0x080)
                                            strResult += string.Format("{0}. Phase Difference Exceeded(Low Gain)\r\n", index++);

                                        if ((result & 0x0100) == 0x0100)
                                            strResult += string.Format("{0}. Top Over Range(High Gain)\r\n", index++);

                                        if ((result & 0x0200) == 0x0200)
                                            strResult += string.Format("{0}. Top Under Range(High Gain)\r\n", index++);

                                        if ((result & 0x1000) == 0x1000)
                                             strResult += string.Format("{0}. Bottom Over Range(High Gain)\r\n", index++);

                                        if ((result & 0x2000) == 0x2000)
                                            strResult += string.Format("{0}. Bottom Under Range(High Gain)\r\n", index++);

                                        if ((result & 0x8000) == 0x8000)
                                            strResult += string.Format("{0}. Phase Difference Exceeded(High Gain)\r\n", index++);
                                    }
                                }
                                else
                                {
                                    strResult = "Error";
                                }
                                // Quoted, as the numbered lines hold line breaks.
                                sb.Append(",\"" + strResult + "\"");
                            }
                            // Status is appended raw after the three decoded results, matching the
                            // five-column header.
                            sb.Append("," + element.Element("Status").Value);
                            sw.WriteLine(sb.ToString());
                        }
                    }
                }
                else if (_main._SelectDataFilePage.viewTypeIndex == 6)
                {
                    if (rootSelTestCopy != null)
                    {
                        var tempList = new List<string>();
                        sb.Append("RTC");
                        tempList.Add("freqid");
                        sb.Append(",Frequency Mode");
                        tempList.Add("dtop_low");
                        sb.Append(",Top(Low Gain)");
                        tempList.Add("dbot_low");
                        sb.Append(",Bot(Low Gain)");
                        tempList.Add("dphase_low");
                        sb.Append(",Phase(Low Gain)");
                        tempList.Add("dtop_high");
                        sb.Append(",Top(High Gain)");
                        tempList.Add("dbot_high");
                        sb.Append(",Bot(High Gain)");
                        tempList.Add("dphase_high");
                        sb.Append(",Phase(High Gain)");
                        sw.WriteLine(sb.ToString());
                        foreach (var element in rootSelTestCopy.Elements())
                        {
                            sb.Clear();
                            ulong time;
                            if (ulong.TryParse(element.Element("RTC").Value, out time))
                            {
                                var date = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);
                                date = date.AddSeconds(time);
                                string result = date.ToString();
                                sb.Append(DateTime.Parse(result).ToShortDateString() + " " + DateTime.Parse(result).ToLongTimeString() + "\t");
                            }
                            else
                            {
                                sb.Append("");
                            }

                            foreach (var tag in tempList)
                            {
                                // freqid 0, 1 and 2 become Power, Radio and Active. Any other
                                // number, or any non-number, becomes Error.
                                if (tag == "freqid")
                                {
                                    string rtc = element.Element(tag).Value.ToString();
                                    string strResult = string.Empty;
                                    uint result;
                                    if (uint.TryParse(rtc, out result))
                                    {
                                        switch (result)
                                        {
                                            case 0:
                                                strResult = "Power";
                                                break;
                                            case 1:
                                                strResult = "Radio";
                                                break;
                                            case 2:
                                                strResult = "Active";
                                                break;
                                            default:
                                                strResult = "Error";
                                                break;
                                        }
                                    }
                                    else
                                    {
                                         strResult = "Error";
                                    }
                                    sb.Append("," + strResult);
                                }
                                else
                                {
                                    sb.Append("," + element.Element(tag).Value);
                                }
                            }
                            sw.WriteLine(sb.ToString());
                        }
                    }
                }
                else if (_main._SelectDataFilePage.viewTypeIndex == 7)
                {
                    if (rootCalRportCopy != null)
                    {
                        var tempList = new List<string>();
                        tempList.Add("frequency");
                        sb.Append("Frequency");
                        tempList.Add("current");
                        sb.Append(",Current");
                        tempList.Add("bottom_high");
                        sb.Append(",Bottom High");
                        tempList.Add("bottom_low");
                        sb.Append(",Bottom Low");
                        tempList.Add("top_high");
                        sb.Append(",Top High");
                        tempList.Add("top_low");
                        sb.Append(",Top Low");
                        sw.WriteLine(sb.ToString());
                        foreach (var element in rootCalRportCopy.Elements())
                        {
                            if (element.Name == "record")
                            {
                                sb.Clear();
                                string strResult = string.Empty;
                                foreach (var tag in tempList)
                                {
                                    strResult = element.Element(tag).Value.ToString();

                                    // frequency opens the row without a leading comma; every other
                                    // field is prefixed with one.
                                    if (tag != "frequency")
                                    {
                                        sb.Append("," + strResult);
                                    }
                                    else
                                    {
                                        sb.Append(strResult);
                                    }
                                }
                                sw.WriteLine(sb.ToString());
                            }
                        }
                    }
                }
                else if (_main._SelectDataFilePage.viewTypeIndex == 0)
                {
                    // Writes an eight-name header and one row of lstMode[0] to lstMode[7] in the
                    // same order. A null lstMode throws here, and the catch below shows that as a
                    // message box.
                    if (lstMode.Count > 0)
                    {
                        sb.Append("Active-131");
                        sb.Append(",Active-33");
                        sb.Append(",Active-CP100");
                        sb.Append(",Active-CP120");
                        sb.Append(",Radio");
                        sb.Append(",Power 50");
                        sb.Append(",Power 60");
                        sb.Append(",Metal");
                        sw.WriteLine(sb.ToString());
                        sb.Clear();
                        sb.Append(lstMode[0]);
                        sb.Append("," + lstMode[1]);
                        sb.Append("," + lstMode[2]);
                        sb.Append("," + lstMode[3]);
                        sb.Append("," + lstMode[4]);
                        sb.Append("," + lstMode[5]);
                        sb.Append("," + lstMode[6]);
                        sb.Append("," + lstMode[7]);
                        sw.WriteLine(sb.ToString());
                    }
                }
                else
                {
                    if (rootCopy != null)
                    {
                        var heardList = new List<string>();
                        sb.Append("RTC");
                        // The header is built on the UI thread because DataCombo is read there.
                        // heardList gets the same element names in the same order, and the data
                        // rows follow that order.
                        Dispatcher.Invoke(new Action(() =>
                        {
                            if (_main._SelectDataFilePage.viewTypeIndex == 1 || _main._SelectDataFilePage.viewTypeIndex == 4
                                || _main._SelectDataFilePage.viewTypeIndex == 3 || _main._SelectDataFilePage.viewTypeIndex == 8)
                            {
                                sb.Append(",LongitudeValue");
                                sb.Append(",LatitudeValue");
                            }
                            if (_main._SetFilterPage.DataCombo.Text.Contains("Frequency Value"))
                            {
                                heardList.Add("FrequencyValue");
                                sb.Append(",FrequencyValue");
                            }

                            if (_main._SetFilterPage.DataCombo.Text.Contains("Frequency Mode"))
                            {
                                heardList.Add("FrequencyMode");
                                sb.Append(",FrequencyMode");
                            }

                            if (_main._SetFilterPage.DataCombo.Text.Contains("Depth"))
                            {
                                heardList.Add("Depth");
                                sb.Append(",Depth");
                            }

                            if (_main._SetFilterPage.DataCombo.Text.Contains("Current"))
                            {
                                heardList.Add("Current");
                                sb.Append(",Current");
                            }

                            if (_main._SetFilterPage.DataCombo.Text.Contains("Swing Angle"))
                            {
                                heardList.Add("Swing");
                                sb.Append(",Swing");
                            }

                            if (_main._SetFilterPage.DataCombo.Text.Contains("Compass Angle"))
                            {
                                heardList.Add("Compass");
                                sb.Append(",Compass");
                            }

                            if (_main._SetFilterPage.DataCombo.Text.Contains("Sensitivity Setting"))
                            {
                                heardList.Add("Sensitivity");
                                sb.Append(",Sensitivity");
                            }

                            if (_main._SetFilterPage.DataCombo.Text.Contains("Strength"))
                            {
                                heardList.Add("Strength");
                                sb.Append(",Strength");
                            }

                            if (_main._SetFilterPage.DataCombo.Text.Contains("Battery Level"))
                            {
                                heardList.Add("Battery");
                                sb.Append(",Battery");
                            }

                            if (_main._SetFilterPage.DataCombo.Text.Contains("Overload Warning"))
                            {
                                heardList.Add("OverloadWarning");
                                sb.Append(",OverloadWarning");
                            }

                            if (_main._SetFilterPage.DataCombo.Text.Contains("Swing Warning"))
                            {
                                heardList.Add("SwingWarning");
                                sb.Append(",SwingWarning");
                            }

                            if (_main._SetFilterPage.DataCombo.Text.Contains("Overhead Warning"))
                            {
                                heardList.Add("OverheadWarning");
                                sb.Append(",OverheadWarning");
                            }

                            if (_main._SetFilterPage.DataCombo.Text.Contains("SelfTest Failed"))
                            {
                                heardList.Add("Selftestfail");
                                sb.Append(",Selftestfail");
                            }

                            if (_main._SetFilterPage.DataCombo.Text.Contains("Service Due"))
                            {
                                heardList.Add("Servicedue");
                                sb.Append(",Servicedue");
                            }

                            if (_main._SetFilterPage.DataCombo.Text.Contains("Proximity Warning"))
                            {
                                heardList.Add("ProximityWarning");
                                sb.Append(",ProximityWarning");
                            }

                            if (_main._SetFilterPage.DataCombo.Text.Contains("Low Battery"))
                            {
                                heardList.Add("LowBattery");
                                sb.Append(",LowBattery");
                            }

                            if (_main._SetFilterPage.DataCombo.Text.Contains("Upload Overdue"))
                            {
                                heardList.Add("UploadOverdue");
                                sb.Append(",UploadOverdue");
                            }
                        }));
                        sw.WriteLine(sb.ToString());
                        foreach (var element in rootCopy.Elements())
                        {
                            sb.Clear();
                            string rtc = element.Element("RTC").Value;
                            ulong time;
                            if (ulong.TryParse(rtc, out time))
                            {
                                var date = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);
                                date = date.AddSeconds(time);
                                string result = date.ToString();
                                sb.Append(DateTime.Parse(result).ToShortDateString() + " " + DateTime.Parse(result).ToLongTimeString() + "\t");
                            }
                            else
                            {
                                sb.Append("");
                            }

                            if (_main._SelectDataFilePage.viewTypeIndex == 1 || _main._SelectDataFilePage.viewTypeIndex == 4
                                || _main._SelectDataFilePage.viewTypeIndex == 3 || _main._SelectDataFilePage.viewTypeIndex == 8)
                            {
                                rtc = element.Element("LongitudeValue").Value;
                                double result = 0;
                                if (double.TryParse(rtc, out result))
                                {
                                    // Coordinates are divided by 3600000 and printed with seven
                                    // decimals in the current culture. For example, 186840000
                                    // gives 51.9000000. An unparsable value leaves an empty field.
                                    sb.Append("," + string.Format("{0:F7}", result / 3600000.0));
                                }
                                else
                                {
                                    sb.Append(",");
                                }

                                rtc = element.Element("LatitudeValue").Value;
                                result = 0;
                                if (double.TryParse(rtc, out result))
                                {
                                    sb.Append("," + string.Format("{0:F7}", result / 3600000.0));
                                }
                                else
                                {
                                    sb.Append(",");
                                }
                            }

                            for (var i = 0; i < heardList.Count; i++)
                            {
                                rtc = element.Element(heardList[i]).Value;
                                // Swing and Compass are parsed as double and printed back with
                                // ToString, so "12.50" becomes "12.5". An unparsable value leaves
                                // an empty field.
                                if ((heardList[i] == "Swing") || (heardList[i] == "Compass"))
                                {
                                    double result;
                                    if (double.TryParse(rtc, out result))
                                    {
                                        sb.Append("," + result.ToString());
                                    }
                                    else
                                    {
                                        sb.Append(",");
                                    }
                                }
                                else
                                {
                                    sb.Append("," + rtc);
                                }
                            }
                            sw.WriteLine(sb.ToString());
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // Any failure is shown with its full exception text. The finally block then closes
                // the file, so rows written before the failure stay in it.
                Dispatcher.Invoke(new Action(() => { MessageBox.Show(_main, ex.ToString()); }));
            }
            finally
            {
                sw.Close();
            }

        }


        /// <summary>
        /// Writes an xlsx workbook with one sheet. Rows start at index 1, leaving row 0 empty.
        /// Header lines fill columns 0 and 1, a blank row follows, and then the table for the
        /// current viewTypeIndex. Every cell except an unparsable coordinate is written as text.
        /// </summary>
        private void ExportToExcel(string fileName)
        {
            book = new XmlBook();
            // The library licence is registered before any sheet is added.
            book.setKey("LICENSE_NAME_PLACEHOLDER", "LICENSE_KEY_PLACEHOLDER");
            var sheet = book.addSheet("MyvScan");
            var format = book.addFormat();
            format.alignH = AlignH.ALIGNH_CENTER;
            var heardList = new List<string>();
            var rowNum = 1;
            var rowCol = 0;
            try
            {
                foreach (var item in lstTitle)
                {
                    // setCol sets a column's width, and a later call for the same column replaces
                    // it. The data header's widths therefore override the 20 and 30 set for the
                    // header columns.
                    sheet.setCol(rowCol, 20);
                    sheet.writeStr(rowNum, rowCol++, item.Key, format);
                    sheet.setCol(rowCol, 30);
                    sheet.writeStr(rowNum, rowCol++, item.Value, format);
                    rowNum++;
                    rowCol = 0;
                }
                rowCol = 0;
                rowNum++;
                if (_main._SelectDataFilePage.viewTypeIndex == 6)
                {
                    if (rootSelTestCopy != null)
                    {
                        sheet.setCol(rowCol, 20);
                        sheet.writeStr(rowNum, rowCol++, "RTC", format);
                        heardList.Add("freqid");
                        sheet.setCol(rowCol, 10);
                        sheet.writeStr(rowNum, rowCol++, "Frequency Mode", format);
                        heardList.Add("dtop_low");
                        sheet.setCol(rowCol, 10);
                        sheet.writeStr(rowNum, rowCol++, "Top(Low Gain)", format);
                        heardList.Add("dbot_low");
                        sheet.setCol(rowCol, 10);
                        sheet.writeStr(rowNum, rowCol++, "Bot(Low Gain)", format);
                        heardList.Add("dphase_low");
                        sheet.setCol(rowCol, 10);
                        sheet.writeStr(rowNum, rowCol++, "Phase(Low Gain)", format);
                        heardList.Add("dtop_high");
                        sheet.setCol(rowCol, 10);
                        sheet.writeStr(rowNum, rowCol++, "Top(High Gain)", format);
                        heardList.Add("dbot_high");
                        sheet.setCol(rowCol, 10);
                        sheet.writeStr(rowNum, rowCol++, "Bot(High Gain)", format);
                        heardList.Add("dphase_high");
                        sheet.setCol(rowCol, 10);
                        sheet.writeStr(rowNum, rowCol++, "Phase(High Gain)", format);
                        foreach (var element in rootSelTestCopy.Elements())
                        {
                            rowCol = 0;
                            rowNum++;
                            ulong time;
                            if (ulong.TryParse(element.Element("RTC").Value, out time))
                            {
                                var date = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);
                                date = date.AddSeconds(time);
                                string result = date.ToString();
                                sheet.writeStr(rowNum, rowCol++, DateTime.Parse(result).ToShortDateString() + " " + DateTime.Parse(result).ToLongTimeString(), format);
                            }
                            else
                            {
                                sheet.writeStr(rowNum, rowCol++, "", format);
                            }
                            foreach (var tag in heardList)
                            {
                                if (tag == "freqid")
                                {
                                    string rtc = element.Element(tag).Value.ToString();
                                    string strResult = string.Empty;
                                    uint result;
                                    if (uint.TryParse(rtc, out result))
                                    {
                                        switch (result)
                                        {
                                            case 0:
                                                strResult = "Power";
                                                break;
                                            case 1:
                                                strResult = "Radio";
                                                break;
                                            case 2:
                                                strResult = "Active";
                                                break;
                                            default:
                                                strResult = "Error";
                                                break;
                                        }
                                    }
                                    else
                                    {
                                        strResult = "Error";
                                    }
                                    sheet.writeStr(rowNum, rowCol++, strResult, format);
                                }
                                else
                                {
                                    sheet.writeStr(rowNum, rowCol++, element.Element(tag).Value, format);
                                }
                            }
                        }
                    }
                }
                else
                {
                    if (_main._SelectDataFilePage.viewTypeIndex == 5)
                    {
                        if (rootSelTextSummaryCopy != null)
                        {
                            sheet.setCol(rowCol, 20);
                            sheet.writeStr(rowNum, rowCol++, "RTC", format);
                            heardList.Add("powerbe");
                            sheet.setCol(rowCol, 50);
                            sheet.writeStr(rowNum, rowCol++, "Power Result", format);
                            heardList.Add("radiobe");
                            sheet.setCol(rowCol, 50);
                            sheet.writeStr(rowNum, rowCol++, "Radio Result", format);
                            heardList.Add("activebe");
                            sheet.setCol(rowCol, 50);
                            sheet.writeStr(rowNum, rowCol++, "Active Result", format);
                            // Status is in heardList, so all four tags go through the bit decoding
                            // below, and the raw Status text then fills the next column. The
                            // resulting columns are RTC, Power, Radio, Active, decoded Status and
                            // raw Status, which matches the six header cells.
                            heardList.Add("Status");
                            sheet.setCol(rowCol, 10);
                            sheet.writeStr(rowNum, rowCol++, "Status", format);
                            sheet.setCol(rowCol, 10);
                            sheet.writeStr(rowNum, rowCol++, "Status", format);
                            foreach (var element in rootSelTextSummaryCopy.Elements())
                            {
                                rowCol = 0;
                                rowNum++;
                                ulong time;
                                if (ulong.TryParse(element.Element("RTC").Value, out time))
                                {
                                    var date = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);
                                    date = date.AddSeconds(time);
                                    string result = date.ToString();
                                    sheet.writeStr(rowNum, rowCol++,
                                        DateTime.Parse(result).ToShortDateString() + " " + DateTime.Parse(result).ToLongTimeString(), format);
                                }
                                else
                                {
                                    sheet.writeStr(rowNum, rowCol++, "", format);
                                }

                                foreach (var tag in heardList)
                                {
                                    string rtc = element.Element(tag).Value.ToString();
                                    string strResult = string.Empty;
                                    uint result;
                                    if (uint.TryParse(rtc, out result))
                                    {
                                        var index = 1;
                                        if (result == 0)
                                        {
                                            strResult = "OK";
                                        }
                                        else
                                        {
                                            // Same bit table as the CSV export. 0 gives OK,
                                            // non-numeric text gives Error, and each known set bit
                                            // adds one numbered line ending in CRLF.
                                            if ((result & 0x001) == 0x001)
                                                strResult += string.Format("{0}. Top Over Range(Low Gain)\r\n", index++);

                                            if ((result & 0x002) == 0x002)
                                                strResult += string.Format("{0}. Top Under Range(Low Gain)\r\n", index++);

                                            if ((result & 0x010) == 0x010)
                                                strResult += string.Format("{0}. Bottom Over Range(Low Gain)\r\n", index++);

                                            if ((result & 0x020) == 0x020)
                                                strResult += string.Format("{0}. Bottom Under Range(Low Gain)\r\n", index++);

                                            if ((result & 0x080) == 0x080)
                                                strResult += string.Format("{0}. Phase Difference Exceeded(Low Gain)\r\n", index++);

                                            if ((result & 0x0100) == 0x0100)
                                                strResult += string.Format("{0}. Top Over Range(High Gain)\r\n", index++);

                                            if ((result & 0x0200) == 0x0200)
                                                strResult += string.Format("{0}. Top Under Range(High Gain)\r\n", index++);

                                            if ((result & 0x1000) == 0x1000)
                                                strResult += string.Format("{0}. Bottom Over Range(High Gain)\r\n", index++);

                                            if ((result & 0x2000) == 0x2000)
                                                strResult += string.Format("{0}. Bottom Under Range(High Gain)\r\n", index++);

                                            if ((result & 0x8000) == 0x8000)
                                                strResult += string.Format("{0}. Phase Difference Exceeded(High Gain)\r\n", index++);
                                        }
                                    }
                                    else
                                    {
                                        strResult = "Error";
                                    }
                                    sheet.writeStr(rowNum, rowCol++, strResult, format);
                                }
                                sheet.writeStr(rowNum, rowCol++, element.Element("Status").Value, format);
                            }
                        }
                    }
                    else if (_main._SelectDataFilePage.viewTypeIndex == 7)
                    {
                        if (rootCalRportCopy != null)
                        {
                            heardList.Add("frequency");
                            sheet.setCol(rowCol, 20);
                            sheet.writeStr(rowNum, rowCol++, "Frequency", format);
                            heardList.Add("current");
                            sheet.setCol(rowCol, 20);
                            sheet.writeStr(rowNum, rowCol++, "Current", format);
                            heardList.Add("bottom_high");
                            sheet.setCol(rowCol, 20);
                            sheet.writeStr(rowNum, rowCol++, "Bottom High", format);
                            heardList.Add("bottom_low");
                            sheet.setCol(rowCol, 20);
                            sheet.writeStr(rowNum, rowCol++, "Bottom Low", format);
                            heardList.Add("top_high");
                            sheet.setCol(rowCol, 20);
                            sheet.writeStr(rowNum, rowCol++, "Top High", format);
                            heardList.Add("top_low");
                            sheet.setCol(rowCol, 20);
                            sheet.writeStr(rowNum, rowCol++, "Top Low", format);
                            foreach (var element in rootCalRportCopy.Elements())
                            {
                                // Only record elements become rows, with the six values in header
                                // order.
                                if (element.Name == "record")
                                {
                                    rowCol = 0;
                                    rowNum++;
                                    string strResult = string.Empty;
                                    foreach (var tag in heardList)
                                    {
                                        strResult = element.Element(tag).Value.ToString();

                                        sheet.writeStr(rowNum, rowCol++, strResult, format);
                                    }
                                }
                            }
                        }
                    }
                    else if (_main._SelectDataFilePage.viewTypeIndex == 0)
                    {
                        // The mode summary, as the CSV export writes it: the eight mode names and
                        // lstMode's eight values below them.
                        string[] modes = { "Active-131", "Active-33", "Active-CP100", "Active-CP120", "Radio", "Power 50", "Power 60", "Metal" };
                        for (rowCol = 0; rowCol < modes.Length; rowCol++)
                        {
                            sheet.setCol(rowCol, 15);
                            sheet.writeStr(rowNum, rowCol, modes[rowCol], format);
                            sheet.writeStr(rowNum + 1, rowCol, lstMode[rowCol].ToString(), format);
                        }
                    }
                    else
                    {
                        if (rootCopy != null)
                        {
                            sheet.setCol(rowCol, 20);
                            sheet.writeStr(rowNum, rowCol++, "RTC", format);
                            // DataCombo is read on the UI thread, and the matching header cells
                            // are written there too, in the same order that heardList is filled.
                            Dispatcher.Invoke(new Action(() =>
                            {
                                
                                if (_main._SelectDataFilePage.viewTypeIndex == 1 || _main._SelectDataFilePage.viewTypeIndex == 4
                                    || _main._SelectDataFilePage.viewTypeIndex == 3 || _main._SelectDataFilePage.viewTypeIndex == 8)
                                {
                                    sheet.setCol(rowCol, 20);
                                    sheet.writeStr(rowNum, rowCol++, "LongitudeValue", format);
                                    sheet.setCol(rowCol, 20);
                                    sheet.writeStr(rowNum, rowCol++, "LatitudeValue", format);
                                }

                                if (_main._SetFilterPage.DataCombo.Text.Contains("Frequency Value"))
                                {
                                    heardList.Add("FrequencyValue");
                                    sheet.setCol(rowCol, 15);
                                    sheet.writeStr(rowNum, rowCol++, "FrequencyValue", format);
                                }

                                if (_main._SetFilterPage.DataCombo.Text.Contains("Frequency Mode"))
                                {
                                    heardList.Add("FrequencyMode");
                                    sheet.setCol(rowCol, 15);
                                    sheet.writeStr(rowNum, rowCol++, "FrequencyMode", format);
                                }

                                if (_main._SetFilterPage.DataCombo.Text.Contains("Depth"))
                                {
                                    heardList.Add("Depth");
                                    sheet.setCol(rowCol, 10);
                                    sheet.writeStr(rowNum, rowCol++, "Depth", format);
                                }

                                if (_main._SetFilterPage.DataCombo.Text.Contains("Current"))
                                {
                                    heardList.Add("Current");
                                    sheet.setCol(rowCol, 10);
                                    sheet.writeStr(rowNum, rowCol++, "Current", format);
                                }

                                if (_main._SetFilterPage.DataCombo.Text.Contains("Swing Angle"))
                                {
                                    heardList.Add("Swing");
                                    sheet.setCol(rowCol, 10);
                                    sheet.writeStr(rowNum, rowCol++, "Swing", format);
                                }

                                if (_main._SetFilterPage.DataCombo.Text.Contains("Compass Angle"))
                                {
                                    heardList.Add("Compass");
                                    sheet.setCol(rowCol, 10);
                                    sheet.writeStr(rowNum, rowCol++, "Compass", format);
                                }

                                if (_main._SetFilterPage.DataCombo.Text.Contains("Sensitivity Setting"))
                                {
                                    heardList.Add("Sensitivity");
                                    sheet.setCol(rowCol, 10);
                                    sheet.writeStr(rowNum, rowCol++, "Sensitivity", format);
                                }

                                if (_main._SetFilterPage.DataCombo.Text.Contains("Strength"))
                                {
                                    heardList.Add("Strength");
                                    sheet.setCol(rowCol, 10);
                                    sheet.writeStr(rowNum, rowCol++, "Strength", format);
                                }

                                if (_main._SetFilterPage.DataCombo.Text.Contains("Battery Level"))
                                {
                                    heardList.Add("Battery");
                                    sheet.setCol(rowCol, 10);
                                    sheet.writeStr(rowNum, rowCol++, "Battery", format);
                                }

                                if (_main._SetFilterPage.DataCombo.Text.Contains("Overload Warning"))
                                {
                                    heardList.Add("OverloadWarning");
                                    sheet.setCol(rowCol, 15);
                                    sheet.writeStr(rowNum, rowCol++, "OverloadWarning", format);
                                }

                                if (_main._SetFilterPage.DataCombo.Text.Contains("Swing Warning"))
                                {
                                    heardList.Add("SwingWarning");
                                    sheet.setCol(rowCol, 15);
                                    sheet.writeStr(rowNum, rowCol++, "SwingWarning", format);
                                }

                                if (_main._SetFilterPage.DataCombo.Text.Contains("Overhead Warning"))
                                {
                                    heardList.Add("OverheadWarning");
                                    sheet.setCol(rowCol, 10);
                                    sheet.writeStr(rowNum, rowCol++, "OverheadWarning", format);
                                }

                                if (_main._SetFilterPage.DataCombo.Text.Contains("SelfTest Failed"))
                                {
                                    heardList.Add("Selftestfail");
                                    sheet.setCol(rowCol, 10);
                                    sheet.writeStr(rowNum, rowCol++, "Selftestfail", format);
                                }

                                if (_main._SetFilterPage.DataCombo.Text.Contains("Service Due"))
                                {
                                    heardList.Add("Servicedue");
                                    sheet.setCol(rowCol, 10);
                                    sheet.writeStr(rowNum, rowCol++, "Servicedue", format);
                                }

                                if (_main._SetFilterPage.DataCombo.Text.Contains("Proximity Warning"))
                                {
                                    heardList.Add("ProximityWarning");
                                    sheet.setCol(rowCol, 15);
                                    sheet.writeStr(rowNum, rowCol++, "ProximityWarning", format);
                                }

                                if (_main._SetFilterPage.DataCombo.Text.Contains("Low Battery"))
                                {
                                    heardList.Add("LowBattery");
                                    sheet.setCol(rowCol, 10);
                                    sheet.writeStr(rowNum, rowCol++, "LowBattery", format);
                                }

                                if (_main._SetFilterPage.DataCombo.Text.Contains("Upload Overdue"))
                                {
                                    heardList.Add("UploadOverdue");
                                    sheet.setCol(rowCol, 15);
                                    sheet.writeStr(rowNum, rowCol++, "UploadOverdue", format);
                                }
                            }));
                            foreach (var element in rootCopy.Elements())
                            {
                                rowCol = 0;
                                rowNum++;
                                string rtc = element.Element("RTC").Value;
                                ulong time;
                                if (ulong.TryParse(rtc, out time))
                                {
                                    var date = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);
                                    date = date.AddSeconds(time);
                                    string result = date.ToString();
                                    sheet.writeStr(rowNum, rowCol++,
                                        DateTime.Parse(result).ToShortDateString() + " " + DateTime.Parse(result).ToLongTimeString(), format);
                                }
                                else
                                {
                                    sheet.writeStr(rowNum, rowCol++, "", format);
                                }

                                if (_main._SelectDataFilePage.viewTypeIndex == 1 || _main._SelectDataFilePage.viewTypeIndex == 4
                                    || _main._SelectDataFilePage.viewTypeIndex == 3 || _main._SelectDataFilePage.viewTypeIndex == 8)
                                {
                                    rtc = element.Element("LongitudeValue").Value;
                                    double result = 0;
                                    if (double.TryParse(rtc.ToString(), out result))
                                    {
                                        sheet.writeStr(rowNum, rowCol++, string.Format("{0:F7}", result / 3600000.0), format);
                                    }
                                    else
                                    {
                                        // An unparsable coordinate is written as the number 0,
                                        // while parsed ones are text with seven decimals, so the
                                        // column mixes numbers and text.
                                        sheet.writeNum(rowNum, rowCol++, 0, format);
                                    }

                                    rtc = element.Element("LatitudeValue").Value;
                                    result = 0;
                                    if (double.TryParse(rtc.ToString(), out result))
                                    {
                                        sheet.writeStr(rowNum, rowCol++, string.Format("{0:F7}", result / 3600000.0), format);
                                    }
                                    else
                                    {
                                        sheet.writeNum(rowNum, rowCol++, 0, format);
                                    }
                                }

                                for (var i = 0; i < heardList.Count; i++)
                                {
                                    rtc = element.Element(heardList[i]).Value;
                                    sheet.writeStr(rowNum, rowCol++, rtc, format);
                                }
                            }
                        }
                    }
                }
                // The workbook is saved only when nothing above threw. On failure a message box
                // shows the exception, and no file is written.
                book.save(fileName);
            }
            catch (Exception ex)
            {
                Dispatcher.Invoke(new Action(() => { MessageBox.Show(_main, ex.ToString()); }));
            }

        }
        /// <summary>
        /// Writes a KML 2.2 document: three icon styles, one Placemark per rootCopy record named by
        /// its index 0, 1, 2 and so on, and a final LineString that joins all points in record
        /// order. rootCopy must not be null.
        /// </summary>
        private void ExportToKML(string fileName)
        {
            var sw = File.CreateText(fileName);
            sw.WriteLine("<?xml version=\"1.0\" encoding=\"UTF-8\"?>");
            sw.WriteLine("<kml xmlns=\"http://www.opengis.net/kml/2.2\" xmlns:gx=\"http://www.google.com/kml/ext/2.2\" xmlns:kml=\"http://www.opengis.net/kml/2.2\" xmlns:atom=\"http://www.w3.org/2005/Atom\">");
            sw.WriteLine("<Document>");
            WriteMarkerStyle(sw, "red", 0xFF0000FF);
            WriteMarkerStyle(sw, "green", 0xFF00FF00);
            WriteMarkerStyle(sw, "blue", 0xFFFF0000);
            // The first three names are read directly. The description loop starts at index 3, so
            // only the optional names picked from DataCombo (frequency value, frequency mode,
            // depth and current) get description lines.
            var heardList = new List<string>();
            heardList.Add("RTC");
            heardList.Add("LongitudeValue");
            heardList.Add("LatitudeValue");
            Dispatcher.Invoke(new Action(() =>
            {
                if (_main._SetFilterPage.DataCombo.Text.Contains("Frequency Value"))
                {
                    heardList.Add("FrequencyValue");
                }

                if (_main._SetFilterPage.DataCombo.Text.Contains("Frequency Mode"))
                {
                    heardList.Add("FrequencyMode");
                }

                if (_main._SetFilterPage.DataCombo.Text.Contains("Depth"))
                {
                    heardList.Add("Depth");
                }

                if (_main._SetFilterPage.DataCombo.Text.Contains("Current"))
                {
                    heardList.Add("Current");
                }
            }));
            var i = 0;
            var lst = new List<string>();
            foreach (var element in rootCopy.Elements())
            {
                // A NumberFormatInfo with "." as the decimal separator keeps coordinates in dot
                // notation whatever the current culture is. A new one is created for each record.
                var culture = new NumberFormatInfo();
                culture.NumberDecimalSeparator = ".";
                // Every placemark uses the blue style; red and green are defined but never
                // referenced here.
                var tagName = "blue";

                sw.WriteLine("<Placemark>");
                sw.WriteLine(string.Format("<name>{0}</name>", i++));
                sw.WriteLine("<Point>");
                string rtc = element.Element("LongitudeValue").Value;
                double longitude = 0;
                if (double.TryParse(rtc, out longitude))
                {
                    // The raw value is divided by 3600000. Unparsable text gives 0 on that axis.
                    longitude /= 3600000.0;
                }
                else
                {
                    longitude = 0;
                }
                rtc = element.Element("LatitudeValue").Value;
                double latitude = 0;
                if (double.TryParse(rtc, out latitude))
                {
                    latitude /= 3600000.0;
                }
                else
                {
                    latitude = 0;
                }
                // Coordinates are written in KML order, longitude before latitude, with nine
                // decimals. For example, raw values -360000 and 186840000 give
                // "-0.100000000,51.900000000". The same string is kept in lst for the track line.
                string result = string.Format(culture, "{0:0.000000000},{1:0.000000000}", longitude, latitude);
                sw.WriteLine(string.Format(culture, "<coordinates>{0}</coordinates>", result));
                lst.Add(result);
                sw.WriteLine("</Point>");
                sw.WriteLine("<description>");
                // Description values use the default formatting of the current culture, unlike the
                // coordinates above.
                sw.WriteLine(string.Format("LongitudeValue= {0}", longitude));
                sw.WriteLine(string.Format("LatitudeValue= {0}", latitude));
                rtc = element.Element("RTC").Value;
                ulong time;
                if (ulong.TryParse(rtc, out time))
                {
                    var date = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);
                    date = date.AddSeconds(time);
                    string dateText = date.ToString();
                    sw.WriteLine("Date= " + DateTime.Parse(dateText).ToShortDateString());
                    sw.WriteLine("Time= " + DateTime.Parse(dateText).ToLongTimeString());
                }
                else
                {
                    sw.WriteLine("Date= ");
                    sw.WriteLine("Time= ");
                }

                for (var j = 3; j < heardList.Count; j++)
                {
                    rtc = element.Element(heardList[j]).Value;

                    if (heardList[j] == "FrequencyMode")
                    {
                        sw.WriteLine("FrequencyMode= " + rtc);
                    }
                    else if ((heardList[j] == "Swing") || (heardList[j] == "Compass"))
                    {
                        uint value;
                        if (uint.TryParse(rtc, out value))
                        {
                            // The raw value is multiplied by 180/3.1415926, divided by 2 to the
                            // power 31, and truncated. For example, 1073741824 gives about 28.65,
                            // which is written as 28.
                            sw.WriteLine(string.Format("{0}= {1}", heardList[j], (int)(value * (180.0 / 3.1415926) / Math.Pow(2.0, 31.0))));
                        }
                        else
                        {
                            sw.WriteLine(string.Format("{0}= {1}", heardList[j], rtc));
                        }
                    }
                    else if (heardList[j] == "Depth")
                    {
                        double value;
                        if (double.TryParse(rtc, out value))
                        {
                            // Depth gets an "m" suffix and Current an "mA" suffix. Unparsable text
                            // is written raw with the same suffix.
                            sw.WriteLine(string.Format("{0}= {1}m", heardList[j], value));
                        }
                        else
                        {
                            sw.WriteLine(string.Format("{0}= {1}m", heardList[j], rtc));
                        }
                    }
                    else if (heardList[j] == "Current")
                    {
                        double value;
                        if (double.TryParse(rtc, out value))
                        {
                            sw.WriteLine(string.Format("{0}= {1}mA", heardList[j], value));
                        }
                        else
                        {
                            sw.WriteLine(string.Format("{0}= {1}mA", heardList[j], rtc));
                        }
                    }
                    else
                    {
                        double value;
                        if (double.TryParse(rtc, out value))
                        {
                            sw.WriteLine(string.Format("{0}= {1}", heardList[j], value));
                        }
                        else
                        {
                            sw.WriteLine(string.Format("{0}= {1}", heardList[j], rtc));
                        }
                    }
                }
                sw.WriteLine("</description>");
                sw.WriteLine(string.Format("<styleUrl>#{0}</styleUrl>", tagName));
                sw.WriteLine("</Placemark>");
            }
            // Track line through all points in record order, three units wide. Its colour ffff0000
            // is in KML's aabbggrr order, so it is opaque blue. Each coordinate pair goes on its
            // own line.
            sw.WriteLine("<Placemark>");
            sw.WriteLine("<Style>");
            sw.WriteLine("<LineStyle>");
            sw.WriteLine("<color>#ffff0000</color>");
            sw.WriteLine("<width>3</width>");
            sw.WriteLine("</LineStyle>");
            sw.WriteLine("</Style>");
            sw.WriteLine("<LineString>");
            sw.WriteLine("<coordinates>");
            for (var j = 0; j < lst.Count; j++)
            {
                sw.WriteLine(lst[j]);
            }
            sw.WriteLine("</coordinates>");
            sw.WriteLine("</LineString>");
            sw.WriteLine("</Placemark>");
            sw.WriteLine("</Document>");
            sw.WriteLine("</kml>");
            sw.Close();
        }

        /// <summary>
        /// Writes a reusable icon Style with the given id, scaled to 80 percent. The colour is
        /// printed as eight lowercase hex digits, which KML reads as alpha, blue, green, red. So
        /// 0xFF0000FF becomes ff0000ff, an opaque red; 0xFFFF0000 becomes ffff0000, an opaque blue;
        /// and 0xFF00FF00 is opaque green.
        /// </summary>
        private void WriteMarkerStyle(StreamWriter sw, String styleId, uint argbColor)
        {
            sw.WriteLine(string.Format("<Style id=\"{0}\">", styleId));
            sw.WriteLine("<IconStyle>");
            sw.WriteLine(string.Format("<color>{0:x8}</color>", argbColor));
            sw.WriteLine("<scale>0.8</scale>");
            sw.WriteLine("<Icon>");
            sw.WriteLine("<href>http://maps.google.com/mapfiles/kml/shapes/placemark_circle.png</href>");
            sw.WriteLine("</Icon>");
            sw.WriteLine("</IconStyle>");
            sw.WriteLine("</Style>");
        }
    }
}
