/*
 * Plots GPS points on a GMap.NET map and reports a dragged rectangle as integer latitude and
 * longitude bounds on the main window. Either ShowMap overload turns XML rows of raw coordinates
 * into a list of points with text, keeps that list for recentring, and hands it to the shared
 * background worker. That worker adds one marker per point by calling back onto the UI thread. The
 * file-based overload first queries the selected data file on a second worker, so its UI reads and
 * updates go through the Dispatcher. Mouse-up raises the selection event, whose handler writes the
 * bounds, while the zoom buttons, the slider and the provider combo box drive the map directly.
 */
using GMap.NET;
using GMap.NET.WindowsPresentation;
using MyVScan;
using MyVScan.Util;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Xml.Linq;

namespace MyVScan.Controls
{
    /// <summary>
    /// Interaction logic for MapCtrl.xaml
    /// </summary>
    public partial class MapCtrl : UserControl
    {
        /// <summary>
        /// Shared worker that turns a point list into markers; callers cancel it when it is busy
        /// and leave the new list in pendingList, which it starts with once the cancelled run ends.
        /// </summary>
        public BackgroundWorker work = null;
        private List<PointLatLngEx> pendingList;
        public bool isBusy = false;
        private MainWindow _main;

        public delegate void SelectionChange(RectLatLng Selection);
        public event SelectionChange OnSelectionChange;

        /// <summary>
        /// Last area passed to the selection handler, so releasing the mouse again over the same
        /// area does not raise the event twice.
        /// </summary>
        private RectLatLng lastRect = RectLatLng.Empty;
        private List<GMap.NET.MapProviders.GMapProvider> mapList = new List<GMap.NET.MapProviders.GMapProvider>();
        /// <summary>
        /// Points from the latest ShowMap call; it is replaced, not cleared, on each call, and the
        /// mouse-wheel handler reads it to recentre.
        /// </summary>
        private List<PointLatLngEx> oGeocodeList;

        #region MapInitialize

        public MapCtrl()
        {
            InitializeComponent();

            #region check if we have internet connection

            // Resolving a public host name is the connectivity test; if it throws, tiles are taken
            // only from the cache.
            try
            {
                System.Net.Dns.GetHostEntry("www.google.com");
                map.Manager.Mode = GMap.NET.AccessMode.ServerAndCache;
            }
            catch
            {
                map.Manager.Mode = GMap.NET.AccessMode.CacheOnly;
                MessageBox.Show("No internet connection avaible, going to CacheOnly mode.", "MyvScan", MessageBoxButton.OK, MessageBoxImage.Warning);
            }

            #endregion

            #region set up map providers

            this.mapList.Add(GMap.NET.MapProviders.GMapProviders.GoogleMap);
            this.mapList.Add(GMap.NET.MapProviders.GMapProviders.GoogleHybridMap);
            this.mapList.Add(GMap.NET.MapProviders.GMapProviders.BingSatelliteMap);
            this.mapList.Add(GMap.NET.MapProviders.GMapProviders.BingMap);

            map.MapProvider = GMap.NET.MapProviders.GMapProviders.GoogleMap;

            this.mapComboBox.ItemsSource = mapList;
            this.mapComboBox.DisplayMemberPath = "Name";
            this.mapComboBox.SelectedItem = map.MapProvider;

            // The slider range is copied from these limits, so they are set before the slider and
            // before the first zoom of 10.
            map.MinZoom = 2;
            map.MaxZoom = 25;

            sliderZoom.Maximum = map.MaxZoom;
            sliderZoom.Minimum = map.MinZoom;

            map.Zoom = 10;

            #endregion

            map.DragButton = MouseButton.Left;

            this._main = Application.Current.MainWindow as MainWindow;

            work = new BackgroundWorker();
            work.DoWork += work_DoWork;
            work.WorkerSupportsCancellation = true;
            work.RunWorkerCompleted += (o, ea) =>
            {
                if (pendingList != null)
                {
                    var next = pendingList;
                    pendingList = null;
                    work.RunWorkerAsync(next);
                }
            };

            // The control subscribes its own handler to the selection event, so every raised
            // selection also writes the main window bounds.
            OnSelectionChange += SelectMapRegion_OnSelectionChange;
            map.MouseWheel += map_MouseWheel;
            map.OnMapTypeChanged += new MapTypeChanged(map_OnMapTypeChanged);
        }

        /// <summary>
        /// Providers can carry their own zoom limits, so the slider range follows them after a
        /// provider change.
        /// </summary>
        void map_OnMapTypeChanged(GMap.NET.MapProviders.GMapProvider type)
        {
            sliderZoom.Minimum = map.MinZoom;
            sliderZoom.Maximum = map.MaxZoom;
        }
        #endregion
        /// <summary>
        /// Each wheel step moves the centre back to the middle point of the list, so zooming stays
        /// on the data; with 5 points, index 5/2 = 2 (the third) is used.
        /// </summary>
        void map_MouseWheel(object sender, MouseWheelEventArgs e)
        {
            if(oGeocodeList != null && oGeocodeList.Count > 0)
                map.Position = oGeocodeList[oGeocodeList.Count / 2].pt;
        }

        /// <summary>
        /// Loads points from the file named on the select-data page, using that page's start and
        /// end dates, then starts the marker worker. The busy indicator stays on from this call
        /// until the loading worker ends.
        /// </summary>
        public void ShowMap()
        {
            oGeocodeList = new List<PointLatLngEx>();
            // Zooms fully out while loading; the zoom is set back to 10 once points are found.
            map.Zoom = map.MinZoom;

            BackgroundWorker bw = new BackgroundWorker();
            // The text box is read on the UI thread here, before the worker starts.
            string filepath = _main._SelectDataFilePage.FilePathTextbox.Text;

            bw.RunWorkerCompleted += (o, ea) =>
            {
                _main.busyIndicator.IsBusy = false;
                if (ea.Error != null)
                    MessageBox.Show(_main, ea.Error.Message);
            };
            bw.DoWork += (o, ea) =>
            {
                Cookdata data = new Cookdata(filepath);

                // Date text goes through Convert.ToDateTime, so an unparsable date throws inside
                // the worker, which still ends by clearing the busy indicator and shows the error.
                Dispatcher.Invoke(() =>
                {
                    if (!string.IsNullOrEmpty(_main._SelectDataFilePage.StartDateTextbox.Text))
                        data.start_datetime = Convert.ToDateTime(_main._SelectDataFilePage.StartDateTextbox.Text);
                    if (!string.IsNullOrEmpty(_main._SelectDataFilePage.EndDateTextbox.Text))
                        data.end_datetime = Convert.ToDateTime(_main._SelectDataFilePage.EndDateTextbox.Text);
                });

                string query = "select tab_gps.longitude,tab_gps.latitude from tab_gps";
                XElement root = data.uniExecQuery(query);

                // When root is null the user is told, and the loop below builds no points.
                Dispatcher.Invoke(() =>
                {
                    if (root == null)
                    {
                        MessageBox.Show(_main, "No GPS data in the selected file");
                        return;
                    }
                });

                int j = 0;
                if (root != null)
                {
                    foreach (XElement element in root.Elements())
                    {
                        PointLatLngEx oPointEx = new PointLatLngEx();
                        double temp = 0;
                        // Raw values are divided by 3600000 to get degrees, so 432000000 becomes
                        // 120. An unparsable value leaves temp at 0.
                        double.TryParse(element.Element("LongitudeValue").Value.ToString(), out temp);
                        oPointEx.pt.Lng = temp / 3600000;
                        // Rounds to 7 decimals by formatting and reparsing in the current culture,
                        // so 120.123456789 becomes 120.1234568.
                        oPointEx.pt.Lng = double.Parse(oPointEx.pt.Lng.ToString("#0.0000000"));

                        temp = 0;
                        double.TryParse(element.Element("LatitudeValue").Value.ToString(), out temp);
                        oPointEx.pt.Lat = temp / 3600000;
                        oPointEx.pt.Lat = double.Parse(oPointEx.pt.Lat.ToString("#0.0000000"));

                        // A point is dropped only when both coordinates are 0. A row with a single
                        // zero coordinate is kept.
                        if (oPointEx.pt.Lat != 0.0 || oPointEx.pt.Lng != 0.0)
                        {
                            oGeocodeList.Add(oPointEx);
                            j++;
                        }
                    }
                }
                // Centring and starting the marker worker run on the UI thread, where the map and
                // the shared worker are touched.
                this.Dispatcher.Invoke(() =>
                {
                    if (oGeocodeList.Count > 0)
                    {
                        map.Position = oGeocodeList[oGeocodeList.Count / 2].pt;
                        map.Zoom = 10;
                    }

                    StartMarkers(oGeocodeList);
                });
            };

            _main.busyIndicator.IsBusy = true;
            bw.RunWorkerAsync();
        }

        /// <summary>
        /// Builds points from rows already queried, with popup text listing the coordinates, the
        /// RTC time and the first num key/value pairs of list, where each Value names a child
        /// element of the row. Every row is kept, including 0,0, and num must not exceed
        /// list.Count.
        /// </summary>
        public void ShowMap(XElement root, List<KeyValuePair<string, string>> list, int num)
        {
            if(work.IsBusy)
                work.CancelAsync();
            oGeocodeList = new List<PointLatLngEx>();

            int j = 0;

            foreach (XElement element in root.Elements())
            {
                PointLatLngEx oPointEx = new PointLatLngEx();
                double temp = 0;
                double.TryParse(element.Element("LongitudeValue").Value.ToString(), out temp);
                // Same scaling as the file overload, but without rounding; the 7 decimals appear
                // only in the text.
                oPointEx.pt.Lng = temp / 3600000;

                temp = 0;
                double.TryParse(element.Element("LatitudeValue").Value.ToString(), out temp);
                oPointEx.pt.Lat = temp / 3600000;

                oPointEx.ptInfo += "Longitude = " + string.Format("{0:F7}", oPointEx.pt.Lng) + ",";
                oPointEx.ptInfo += " Latitude = " + string.Format("{0:F7}", oPointEx.pt.Lat) + ",\r\n";

                UInt64 result;
                
                // RTC is read as seconds from 1970-01-01 UTC, so 86400 gives 1970-01-02 00:00:00.
                // A missing RTC element throws, while an unparsable one only leaves the time out.
                if (UInt64.TryParse(element.Element("RTC").Value, out result))
                {
                    DateTime dtDateTime = new DateTime(1970, 1, 1, 0, 0, 0, 0, System.DateTimeKind.Utc);
                    dtDateTime = dtDateTime.AddSeconds(result);
                    // The round trip through a string gives date and time text in the current
                    // culture, with no conversion to local time.
                    string str = dtDateTime.ToString();
                    oPointEx.ptInfo += "RTC = " + DateTime.Parse(str).ToShortDateString() + " " + DateTime.Parse(str).ToLongTimeString() + ",";
                }

                // With num = 3 the text reads "A = 1,\r\nB = 2, C = 3": a line break after the
                // first pair, commas between the rest, and nothing after the last.
                for (int _id = 0; _id < num; _id++)
                {
                    oPointEx.ptInfo += list[_id].Key;
                    oPointEx.ptInfo += " = ";
                    oPointEx.ptInfo += element.Element(list[_id].Value).Value.ToString();
                    if (_id != num - 1)
                    {
                        if (_id == 0)
                            oPointEx.ptInfo += ",\r\n";
                        else
                            oPointEx.ptInfo += ", ";
                    }
                }

                oGeocodeList.Add(oPointEx);
                j++;
            }

            // Only recentres; the zoom is left as it is.
            if (oGeocodeList.Count > 0)
                map.Position = oGeocodeList[oGeocodeList.Count / 2].pt;

            StartMarkers(oGeocodeList);
        }

        public void SetMarks(List<PointLatLng> pointLst)
        {
            StartMarkers(pointLst.ConvertAll(p => new PointLatLngEx { pt = p }));
        }

        /// <summary>
        /// Hands the list to the marker worker, or, while it is busy, cancels its run and leaves the
        /// list in pendingList for the completion handler to start.
        /// </summary>
        private void StartMarkers(List<PointLatLngEx> list)
        {
            if (work.IsBusy)
            {
                pendingList = list;
                work.CancelAsync();
            }
            else
                work.RunWorkerAsync(list);
        }

        #region MapControl Function

        /// <summary>
        /// Each marker is created in its own Invoke at SystemIdle priority, so input and rendering
        /// run between markers and the loop waits for each one. Markers are added to those already
        /// on the map; none are removed here. A cancel stops the loop before the next marker.
        /// </summary>
        private void work_DoWork(object sender, DoWorkEventArgs e)
        {
            if (e.Argument is List<PointLatLngEx>)
            {
                List<PointLatLngEx> pointlist = e.Argument as List<PointLatLngEx>;

                List<GMapMarker> markerlist = new List<GMapMarker>();

                try
                {
                    foreach (PointLatLngEx point in pointlist)
                    {
                        if (work.CancellationPending)
                            break;
                        Dispatcher.Invoke(System.Windows.Threading.DispatcherPriority.SystemIdle, new Action(() =>
                            {
                                if (work.CancellationPending)
                                    return;
                                var pmarker = new GMapMarker(point.pt);

                                // Without text, the marker shows the string form of its position.
                                if (string.IsNullOrEmpty(point.ptInfo))
                                    pmarker.Shape = new CustomMarker(map, pmarker, pmarker.Position.ToString());
                                else
                                    pmarker.Shape = new CustomMarker(map, pmarker, point.ptInfo);

                                pmarker.ZIndex = 65;
                                map.Markers.Add(pmarker);
                            }));
                    }
                }
                catch (Exception ex)
                {
                    this.Dispatcher.Invoke(new Action(() =>
                    {
                        MessageBox.Show(_main, ex.ToString());
                    }));
                }
            }
        }

        /// <summary>
        /// Shows the selected corners, then stores them on the main window as filter bounds, scaled
        /// by 3600000 and truncated to int. The top-left corner gives max latitude and min
        /// longitude, and the bottom-right gives min latitude and max longitude. A top-left
        /// latitude of 35.5 gives a max latitude of 127800000.
        /// </summary>
        private void SelectMapRegion_OnSelectionChange(RectLatLng Selection)
        {     

            string Repr = 
                "Top range(" + Selection.LocationTopLeft.Lng + " ," + Selection.LocationTopLeft.Lat +  ") \n" 
                + "Bottom range(" +Selection.LocationRightBottom.Lng +" ," + Selection.LocationRightBottom.Lat  +")";
            MessageBox.Show(_main, Repr, "Selected area");
            
            // Even 180 degrees scales to 648000000, which is within int range.
            _main.maxLatitude = (int)(Selection.LocationTopLeft.Lat * 3600000);

            _main.maxLongitude = (int)(Selection.LocationRightBottom.Lng * 3600000);

            _main.minLatitude = (int)(Selection.LocationRightBottom.Lat * 3600000);
            _main.minLongitude = (int)(Selection.LocationTopLeft.Lng * 3600000);

            // Recorded so that OnMouseUp ignores the same area next time.
            lastRect = Selection;

            GMapPolygon polygon = new GMapPolygon(new List<PointLatLng>() {Selection.LocationTopLeft, Selection.LocationRightBottom});
            polygon.RegenerateShape(map);
        }

        #endregion

        /// <summary>
        /// The event is raised only when an area is selected and it differs from the last one
        /// handled; the base handler still runs afterwards.
        /// </summary>
        protected override void OnMouseUp(MouseButtonEventArgs e)
        {
            if (!map.SelectedArea.IsEmpty && lastRect != map.SelectedArea)
            {
                RectLatLng area = map.SelectedArea;

                if (OnSelectionChange != null)
                    OnSelectionChange(area);
            }

            base.OnMouseUp(e);
        }

        private void sliderZoom_ValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            map.Zoom = sliderZoom.Value;
        }

        private void zoomInButton_Click(object sender, RoutedEventArgs e)
        {
            // Drops any fraction before stepping, so 10.4 becomes 11.
            map.Zoom = (int)map.Zoom + 1;
        }

        private void zoomOutBtn_Click(object sender, RoutedEventArgs e)
        {
            // Adding 0.99 before truncating rounds fractions of 0.01 or more up, then steps down
            // one, so 10.4 becomes 10 and 10 becomes 9.
            map.Zoom = (int)(map.Zoom + 0.99) - 1;
        }
    }


    /// <summary>
    /// Point with popup text; empty text makes the marker show its position instead.
    /// </summary>
    public class PointLatLngEx
    {
        public PointLatLng pt;
        public string ptInfo;
    }
}
