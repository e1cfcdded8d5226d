/*
 * Builds a DataTable one row at a time through the COM-visible IAttributes interface: AddColumn
 * defines typed columns, AddRow appends a new row and makes it the current one, and each Set
 * method writes a value into that current row. AddRow must therefore be called before any Set
 * call, and a column must exist before a value is set in it.
 */
using System;
using System.Data;
using System.Runtime.InteropServices;

namespace Zennotia.CalApp.Common.Shapefile
{
	[ComVisible(true)]
	[Guid("E6E54D47-DEF4-4989-B6B2-D43B12711AFA")]
    [ProgId("Zennotia.Shapefile.Attributes")]
    public class Attributes: IAttributes
	{
		public DataTable Data;

		private DataRow currentRow;

		public Attributes()
		{
			Data = new DataTable();
		}

		public Attributes(DataTable table)
		{
			Data = table;
		}

		bool IAttributes.AddColumn(string columnName, DBFDataType type)
		{
			Type dataType = null;
			// Number maps to int, so fractional values cannot be stored; an unsupported type
			// throws rather than returning false.
			if (type == DBFDataType.Boolean)
				dataType = typeof(bool);
			else if (type == DBFDataType.Date)
				dataType = typeof(DateTime);
			else if (type == DBFDataType.Number)
				dataType = typeof(int);
			else if (type == DBFDataType.String)
				dataType = typeof(string);
			else
				throw new ArgumentException("DBF data type: " + type.ToString() + " is not supported.");
			Data.Columns.Add(columnName, dataType);
			return true;
		}

		bool IAttributes.AddRow()
		{
			currentRow = Data.NewRow();
			Data.Rows.Add(currentRow);
			return true;
		}

		bool IAttributes.SetString(string columnName, string value)
		{
			currentRow[columnName] = value;
			return true;
		}

		bool IAttributes.SetBool(string columnName, bool value)
		{
			currentRow[columnName] = value;
			return true;
		}

		bool IAttributes.SetDate(string columnName, DateTime value)
		{
			currentRow[columnName] = value;
			return true;
		}

		bool IAttributes.SetInt(string columnName, int value)
		{
			currentRow[columnName] = value;
			return true;
		}
	}
}
