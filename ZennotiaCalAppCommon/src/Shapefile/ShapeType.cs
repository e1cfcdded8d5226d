/*
 * Lists shapefile geometry codes, exposed to COM. Z forms add 10 to the base code and M forms add
 * 20, for example Point 1, PointZ 11, PointM 21.
 */
using System;
using System.Runtime.InteropServices;

namespace Zennotia.CalApp.Common.Shapefile
{
    [ComVisible(true)]
    [Guid("85535558-C04A-4b6a-820C-79F7C7AA9BE2")]

    public enum ShapeType
    {
        NullShape = 0,
        Point = 1,
        PolyLine = 3,
        Polygon = 5,
        MultiPoint = 8,
        PointZ = 11,
        PolyLineZ = 13,
        PolygonZ = 15,
        MultiPointZ = 18,
        PointM = 21,
        PolyLineM = 23,
        PolygonM = 25,
        MultiPointM = 28,
        /// <summary>
        /// MultiPatch, 31, follows neither pattern.
        /// </summary>
        MultiPatch = 31,
    }
}
