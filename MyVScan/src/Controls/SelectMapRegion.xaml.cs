/*
 * Dialog hosting a map control, whose content the constructor builds from its XAML.
 */
using GMap.NET;
using GMap.NET.MapProviders;

using System.Windows;
using System.Windows.Controls;

namespace MyVScan.Controls
{
    /// <summary>
    /// Interaction logic for SelectMapRegion.xaml
    /// </summary>
    public partial class SelectMapRegion : DialogBase
    {
        public bool isBusy;
        GMap.NET.RectLatLng lastRect = GMap.NET.RectLatLng.Empty;
        public SelectMapRegion()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Handler shape for receiving a selected map rectangle in latitude and longitude.
        /// </summary>
        public delegate void SelectionChange(GMap.NET.RectLatLng Selection);
    }
}
