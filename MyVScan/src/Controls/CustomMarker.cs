/*
 * The shape of a point marker on the map: a small dot centred on the point, showing its title as
 * a tooltip.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Shapes;
using GMap.NET.WindowsPresentation;

namespace MyVScan.Controls
{
    public class CustomMarker : UserControl
    {
        public CustomMarker(GMapControl map, GMapMarker marker, string title)
        {
            Content = new Ellipse { Width = 10, Height = 10, Fill = Brushes.Red, Stroke = Brushes.White, StrokeThickness = 1.5 };
            Margin = new Thickness(-5, -5, 0, 0);
            ToolTip = title;
            Cursor = Cursors.Hand;
        }
    }
}
