/*
 * Numbers the ESRI shapefile multipatch part kinds, 0 through 5, and exposes them to COM.
 */
using System;
using System.Runtime.InteropServices;

namespace Zennotia.CalApp.Common.Shapefile
{
    [ComVisible(true)]
    [Guid("70A5D551-3AED-4c6e-8AD5-DA0F4966D6AB")]

    public enum PartType
    {
        TriangleStrip = 0,
        TriangleFan = 1,
        OuterRing = 2,
        InnerRing = 3,
        FirstRing = 4,
        Ring = 5
    }
}
