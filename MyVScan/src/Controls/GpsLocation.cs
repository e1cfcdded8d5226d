/*
 * Holds one GPS position as two settable doubles, longitude and latitude, with no range checks or
 * conversion.
 */
using System.Windows;
using System.Windows.Controls;

using GMap.NET;

using Xceed.Wpf.Toolkit;

using MyVScan;
using System.Windows.Controls.Primitives;
using GMap.NET.WindowsPresentation;
using GMap.NET.MapProviders;

namespace MyVScan.Controls
{
    public class GpsLocation
    {
        public double longitude { get; set; }
        public double latitude { get; set; }
    }
}
