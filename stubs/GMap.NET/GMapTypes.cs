/*
 * Stand-in for the GMap.NET map control (not served by any registry); map tiles are not drawn.
 * The value types and settings that MyVScan's map code reads and writes: a latitude/longitude
 * point, a rectangle given by its north-west and south-east corners, the tile access mode kept by
 * the control's Manager, and the four named map providers the map combo box lists.
 */

namespace GMap.NET
{
    public struct PointLatLng
    {
        public PointLatLng(double lat, double lng) { Lat = lat; Lng = lng; }

        public double Lat { get; set; }
        public double Lng { get; set; }

        public override string ToString()
        {
            return "{Lat=" + Lat + ", Lng=" + Lng + "}";
        }
    }

    /// <summary>Area between a north-west (top-left) and a south-east (right-bottom) corner.</summary>
    public struct RectLatLng
    {
        public static readonly RectLatLng Empty = new RectLatLng();

        public RectLatLng(PointLatLng topLeft, PointLatLng rightBottom)
        {
            LocationTopLeft = topLeft;
            LocationRightBottom = rightBottom;
        }

        public PointLatLng LocationTopLeft { get; }
        public PointLatLng LocationRightBottom { get; }

        /// <summary>True when the area has no width or no height.</summary>
        public bool IsEmpty
        {
            get { return LocationTopLeft.Lat == LocationRightBottom.Lat || LocationTopLeft.Lng == LocationRightBottom.Lng; }
        }

        public static bool operator ==(RectLatLng a, RectLatLng b)
        {
            return a.LocationTopLeft.Equals(b.LocationTopLeft) && a.LocationRightBottom.Equals(b.LocationRightBottom);
        }

        public static bool operator !=(RectLatLng a, RectLatLng b) { return !(a == b); }

        public override bool Equals(object obj) { return obj is RectLatLng r && r == this; }

        public override int GetHashCode() { return LocationTopLeft.GetHashCode() ^ LocationRightBottom.GetHashCode(); }
    }

    public enum AccessMode
    {
        ServerAndCache,
        CacheOnly
    }

    /// <summary>Tile access settings of a map control (GMapControl.Manager).</summary>
    public class GMaps
    {
        public AccessMode Mode { get; set; }
    }
}

namespace GMap.NET.MapProviders
{
    public class GMapProvider
    {
        internal GMapProvider(string name) { Name = name; }

        public string Name { get; }

        public override string ToString() { return Name; }
    }

    public static class GMapProviders
    {
        public static readonly GMapProvider GoogleMap = new GMapProvider("GoogleMap");
        public static readonly GMapProvider GoogleHybridMap = new GMapProvider("GoogleHybridMap");
        public static readonly GMapProvider BingSatelliteMap = new GMapProvider("BingSatelliteMap");
        public static readonly GMapProvider BingMap = new GMapProvider("BingMap");
    }
}
