/*
 * Defines a COM-visible dual interface for building a DBF attribute table: add columns with a
 * DBFDataType, add rows, then set typed values by column name.
 */
using System;
using System.Runtime.InteropServices;

namespace Zennotia.CalApp.Common.Shapefile
{
    [ComVisible(true)]
    [Guid("DF02CA3D-2260-488d-AE4E-F5552220482E")]
    [InterfaceType(ComInterfaceType.InterfaceIsDual)]
    public interface IAttributes
    {
        bool AddColumn(string columnName, DBFDataType type);
        bool AddRow();
        bool SetString(string columnName, string value);
        bool SetBool(string columnName, bool value);
        bool SetDate(string column, DateTime value);
        bool SetInt(string column, int value);
    }
}
