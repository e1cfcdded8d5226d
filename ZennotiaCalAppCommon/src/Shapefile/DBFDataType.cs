/*
 * Enumerates DBF attribute column data types and exposes them to COM; each typed member carries
 * its one-letter DBF field code as a short description.
 */
using System;
using System.ComponentModel;
using System.Runtime.InteropServices;

namespace Zennotia.CalApp.Common.Shapefile
{
    [ComVisible(true)]
    [Guid("FEA6D70B-68EE-4804-BD53-20FF6E251E34")]

    public enum DBFDataType
    {
        [Description(ShortDescription = "C")]
        String = 1,   // ASCII
        [Description(ShortDescription = "N")]
        Number = 2,   // Numeric
        [Description(ShortDescription = "L")]
        Boolean = 4,  // Logical
        [Description(ShortDescription = "D")]
        Date = 5,     // Date
        /// <summary>
        /// Other is -1 and has no field code.
        /// </summary>
        Other =-1
    }
}
