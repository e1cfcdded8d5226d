using System;
using System.Runtime.InteropServices;

namespace Zennotia.CalApp.Common.Shapefile
{
    [ComVisible(true)]
    [Guid("F0AFE264-6498-4291-84DE-0A240469DB4F")]
    [InterfaceType(ComInterfaceType.InterfaceIsDual)]
    public interface ILayer
    {

        // Summary:
        //     The name of the layer to be saved.
        string Name { get; set; }
        //
        // Summary:
        //     The type of shapes (points, lines, polygons etc.) that the layer contains.
        ShapeType Type { get; set; }
        //
        // Summary:
        //     Object containing attributes; used to set the DBF file attributes.
        IAttributes Attributes { set; }


        // Summary:
        //     Add a new shape to the layer.
        bool AddShape();
        //
        // Summary:
        //     Add a new column to the database file (dbf)
        //
        // Parameters:
        //   columnName:
        //     name of the column to be added
        //
        //   type:
        //     data type of the column to be added
        //
        // Returns:
        //     Success/Failure
        bool AddAttributeColumn(string columnName, DBFDataType type);
        //
        // Summary:
        //     Add a new database (dbf) row
        //
        // Returns:
        //     Success/Failure
        bool AddAttributeRow();
        //
        // Summary:
        //     Set the current database (dbf) row, columnName attribute to the given string
        //     value
        //
        // Parameters:
        //   columnName:
        //     Target column
        //
        //   value:
        //     string value to be set in the column
        //
        // Returns:
        //     Success/Failure
        bool SetAttributeString(string columnName, string value);
        //
        // Summary:
        //     Set the current database (dbf) row, columnName attribute to the given boolean
        //     value
        //
        // Parameters:
        //   columnName:
        //     Target column
        //
        //   value:
        //     Boolean value to be set in the column
        //
        // Returns:
        //     Success/Failure
        bool SetAttributeBool(string columnName, bool value);
        //
        // Summary:
        //     Set the current database (dbf) row, columnName attribute to the given date
        //     value
        //
        // Parameters:
        //   columnName:
        //     Target column
        //
        //   value:
        //     Date value to be set in the column
        //
        // Returns:
        //     Success/Failure
        bool SetAttributeDate(string columnName, DateTime value);
        //
        // Summary:
        //     Set the current database (dbf) row, columnName attribute to the given integer
        //     value
        //
        // Parameters:
        //   columnName:
        //     Target column
        //
        //   value:
        //     Integer value to be set in the column
        //
        // Returns:
        //     Success/Failure
        bool SetAttributeInt(string columnName, int value);
        //
        // Summary:
        //     Add a new point to the current shape
        //
        // Parameters:
        //   x:
        //     x (longitude) value to add to the point
        //
        //   y:
        //     y (latitude) value to add to the point
        //
        // Returns:
        //     Success/Failure
        bool AddPoint(double x, double y);
        //
        // Summary:
        //     Save the layer to the given directory
        //
        // Parameters:
        //   directory:
        //     directory to save the shapefile(s) in
        //
        // Returns:
        //     Success/Failure
        bool Save(string directory); 
    }
}
