/*
 * The busy picture beside a ProgressBarBase: a ring drawn in code, whose blue arc grows with
 * ProgressValue and turns while the animation runs, in place of an animated GIF file.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Animation;

namespace MyVScan.Controls
{
    public class GifImage : Image
    {
        private readonly RotateTransform _rotate = new RotateTransform();
        private readonly GeometryDrawing _arc = new GeometryDrawing(null, new Pen(Brushes.SteelBlue, 3), null);

        public GifImage()
        {
            var group = new DrawingGroup();
            group.Children.Add(new GeometryDrawing(null, new Pen(Brushes.LightGray, 3), new EllipseGeometry(new Point(10, 10), 8, 8)));
            group.Children.Add(_arc);
            Source = new DrawingImage(group);
            RenderTransformOrigin = new Point(0.5, 0.5);
            RenderTransform = _rotate;
            ProgressValue = 0;
        }

        /// <summary>
        /// Percentage done: the arc runs from a quarter of the ring at 0 to almost all of it at 100.
        /// </summary>
        public int ProgressValue
        {
            set
            {
                double angle = (90 + 2.7 * Math.Max(0, Math.Min(100, value))) * Math.PI / 180;
                var end = new Point(10 + 8 * Math.Sin(Math.Min(angle, 6.27)), 10 - 8 * Math.Cos(Math.Min(angle, 6.27)));
                var figure = new PathFigure { StartPoint = new Point(10, 2) };
                figure.Segments.Add(new ArcSegment(end, new Size(8, 8), 0, angle > Math.PI, SweepDirection.Clockwise, true));
                _arc.Geometry = new PathGeometry(new[] { figure });
            }
        }

        public void StartAnimation()
        {
            _rotate.BeginAnimation(RotateTransform.AngleProperty,
                new DoubleAnimation(0, 360, TimeSpan.FromSeconds(1)) { RepeatBehavior = RepeatBehavior.Forever });
        }

        public void StopAnimation()
        {
            _rotate.BeginAnimation(RotateTransform.AngleProperty, null);
        }
    }
}
