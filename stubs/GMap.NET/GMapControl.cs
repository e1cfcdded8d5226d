/*
 * Stand-in for the GMap.NET map control (not served by any registry); map tiles are not drawn.
 * GMapControl is a plain WPF panel on a blank background. It keeps the centre Position, the Zoom
 * (held within MinZoom..MaxZoom), the provider, the access mode and its Markers, and places each
 * marker's Shape with its top-left corner on the marker's Position, projected in Web Mercator
 * (256 * 2^Zoom pixels round the world) around the centre, until the marker leaves Markers.
 * Dragging with DragButton pans, the wheel zooms by one level, and dragging with another button
 * draws a band whose corners become SelectedArea. ToImageSource renders the control as it is shown.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using System.Windows.Shapes;
using GMap.NET.MapProviders;

namespace GMap.NET.WindowsPresentation
{
    public delegate void MapTypeChanged(GMapProvider type);

    public class GMapMarker
    {
        public GMapMarker(PointLatLng pos) { Position = pos; }

        public PointLatLng Position { get; set; }
        public UIElement Shape { get; set; }
        public int ZIndex { get; set; }
    }

    /// <summary>Polygon through the given points; RegenerateShape draws it in map pixels from the first one.</summary>
    public class GMapPolygon : GMapMarker
    {
        readonly List<PointLatLng> points;

        public GMapPolygon(List<PointLatLng> points) : base(points[0]) { this.points = points; }

        public void RegenerateShape(GMapControl map)
        {
            var polygon = new Polygon { Stroke = Brushes.Navy, StrokeThickness = 2 };
            Point origin = map.ToPixel(Position);
            foreach (PointLatLng p in points)
                polygon.Points.Add(new Point(map.ToPixel(p).X - origin.X, map.ToPixel(p).Y - origin.Y));
            Shape = polygon;
        }
    }

    public class GMapControl : Canvas
    {
        readonly Rectangle band = new Rectangle { Stroke = Brushes.Navy, Fill = new SolidColorBrush(Color.FromArgb(0x30, 0, 0, 0x80)), Visibility = Visibility.Collapsed };
        PointLatLng position;
        double zoom;
        GMapProvider provider;
        Point? dragFrom;
        bool selecting;

        public GMapControl()
        {
            Background = Brushes.WhiteSmoke;
            ClipToBounds = true;
            Children.Add(band);
            SetZIndex(band, int.MaxValue);
            Markers.CollectionChanged += (s, e) =>
            {
                // A marker that leaves Markers takes its Shape off the map; Clear (a Reset) takes all but the band.
                if (e.Action == NotifyCollectionChangedAction.Reset)
                    Children.RemoveRange(1, Children.Count - 1);
                if (e.OldItems != null)
                    foreach (GMapMarker m in e.OldItems)
                        if (m.Shape != null)
                            Children.Remove(m.Shape);
                if (e.NewItems != null)
                    foreach (GMapMarker m in e.NewItems)
                        if (m.Shape != null)
                        {
                            SetZIndex(m.Shape, m.ZIndex);
                            Children.Add(m.Shape);
                        }
            };
        }

        public event MapTypeChanged OnMapTypeChanged;

        public GMaps Manager { get; } = new GMaps();
        public ObservableCollection<GMapMarker> Markers { get; } = new ObservableCollection<GMapMarker>();
        public MouseButton DragButton { get; set; }
        public int MinZoom { get; set; } = 2;
        public int MaxZoom { get; set; } = 24;
        public RectLatLng SelectedArea { get; private set; }

        public PointLatLng Position
        {
            get { return position; }
            set { position = value; InvalidateArrange(); }
        }

        public double Zoom
        {
            get { return zoom; }
            set { zoom = Math.Max(MinZoom, Math.Min(MaxZoom, value)); InvalidateArrange(); }
        }

        public GMapProvider MapProvider
        {
            get { return provider; }
            set
            {
                if (provider == value) return;
                provider = value;
                OnMapTypeChanged?.Invoke(value);
            }
        }

        /// <summary>A snapshot of the control as shown (at least 1 x 1 pixel).</summary>
        public ImageSource ToImageSource()
        {
            int w = Math.Max(1, (int)Math.Ceiling(ActualWidth)), h = Math.Max(1, (int)Math.Ceiling(ActualHeight));
            var dv = new DrawingVisual();
            using (var dc = dv.RenderOpen())
                dc.DrawRectangle(new VisualBrush(this) { Viewbox = new Rect(0, 0, w, h), ViewboxUnits = BrushMappingMode.Absolute, Stretch = Stretch.None }, null, new Rect(0, 0, w, h));
            var bmp = new RenderTargetBitmap(w, h, 96, 96, PixelFormats.Pbgra32);
            bmp.Render(dv);
            bmp.Freeze();
            return bmp;
        }

        static Point World(PointLatLng p, double zoom)
        {
            double size = 256 * Math.Pow(2, zoom), s = Math.Sin(Math.Max(-85.05112878, Math.Min(85.05112878, p.Lat)) * Math.PI / 180);
            return new Point((p.Lng + 180) / 360 * size, (0.5 - Math.Log((1 + s) / (1 - s)) / (4 * Math.PI)) * size);
        }

        internal Point ToPixel(PointLatLng p)
        {
            Point w = World(p, zoom), c = World(position, zoom);
            return new Point(w.X - c.X + RenderSize.Width / 2, w.Y - c.Y + RenderSize.Height / 2);
        }

        PointLatLng FromPixel(Point pt)
        {
            double size = 256 * Math.Pow(2, zoom);
            Point c = World(position, zoom);
            double x = c.X + pt.X - RenderSize.Width / 2, y = c.Y + pt.Y - RenderSize.Height / 2;
            return new PointLatLng(90 - 360 * Math.Atan(Math.Exp((y / size - 0.5) * 2 * Math.PI)) / Math.PI, x / size * 360 - 180);
        }

        protected override Size ArrangeOverride(Size arrangeSize)
        {
            foreach (GMapMarker m in Markers)
                if (m.Shape != null)
                    m.Shape.Arrange(new Rect(ToPixel(m.Position), m.Shape.DesiredSize));
            if (!SelectedArea.IsEmpty)
                band.Arrange(new Rect(ToPixel(SelectedArea.LocationTopLeft), ToPixel(SelectedArea.LocationRightBottom)));
            return arrangeSize;
        }

        protected override void OnRenderSizeChanged(SizeChangedInfo sizeInfo)
        {
            base.OnRenderSizeChanged(sizeInfo);
            InvalidateArrange();
        }

        protected override void OnMouseDown(MouseButtonEventArgs e)
        {
            base.OnMouseDown(e);
            dragFrom = e.GetPosition(this);
            selecting = e.ChangedButton != DragButton;
            CaptureMouse();
        }

        protected override void OnMouseMove(MouseEventArgs e)
        {
            base.OnMouseMove(e);
            if (dragFrom == null) return;
            Point a = dragFrom.Value, b = e.GetPosition(this);
            if (selecting)
            {
                if (a.X == b.X || a.Y == b.Y) return;
                SelectedArea = new RectLatLng(FromPixel(new Point(Math.Min(a.X, b.X), Math.Min(a.Y, b.Y))), FromPixel(new Point(Math.Max(a.X, b.X), Math.Max(a.Y, b.Y))));
                band.Visibility = Visibility.Visible;
                InvalidateArrange();
            }
            else
            {
                Position = FromPixel(new Point(RenderSize.Width / 2 + a.X - b.X, RenderSize.Height / 2 + a.Y - b.Y));
                dragFrom = b;
            }
        }

        protected override void OnMouseUp(MouseButtonEventArgs e)
        {
            dragFrom = null;
            ReleaseMouseCapture();
            base.OnMouseUp(e);
        }

        protected override void OnMouseWheel(MouseWheelEventArgs e)
        {
            Zoom = (int)Zoom + Math.Sign(e.Delta);
            base.OnMouseWheel(e);
        }
    }
}
