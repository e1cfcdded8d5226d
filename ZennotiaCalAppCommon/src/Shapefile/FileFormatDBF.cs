/*
 * Writes a DataTable as an XBase table file. Assigning Data turns each DataColumn into a Field
 * whose DBF type and width come from the column's .NET type. BinarySerialize then writes a header
 * made of a 32-byte general block, 32 bytes per field and a terminator, followed by one
 * fixed-width ASCII record per row. Field holds the layout of one column and writes both its
 * descriptor and its values, including the filler used for nulls and for numbers too wide for the
 * field. Data must be assigned before BinarySerialize, because that assignment is what builds
 * Columns.
 */
using System;
using System.Data;
using System.IO;
using System.Text.RegularExpressions;

namespace Zennotia.CalApp.Common.Shapefile
{
	public class FileFormatDBF: FileFormat
	{
		private Field[] columns;
		private DataTable data;

		public override string Extension
		{
			get { return "dbf"; }
		}

		public override string Description
		{
			get { return "XBase Data File"; }
		}

		public override string MIMEType
		{
			get { return "application/dbf"; }
		}

		public Field[] Columns
		{
			get { return columns; }
		}

		/// <summary>
		/// Setting Data rebuilds Columns from the table's columns at that moment; columns added to
		/// the table later are not picked up until Data is assigned again.
		/// </summary>
		public DataTable Data
		{
			get { return data; }
			set { data = value; UpdateFields(); }
		}

		public enum Error
		{
			[Description(LongDescription="Length of record must be > 1")]
			RecordLengthUnder,
			[Description(LongDescription="Length of record must not exceed max length")]
			RecrodLengthOver,
			[Description(LongDescription="Must have at least one field")]
			TooFewFields,
			[Description(LongDescription="Number of fields must not exceed max")]
			TooManyFields,
			[Description(LongDescription="File size reported by the OS must match logical length")]
			FileSizeMismatch
		}

		/// <summary>
		/// Layout of one column as it appears in the file: name, DBF type, the fixed byte width of
		/// every value, and the decimal count used for Number fields.
		/// </summary>
		public class Field
		{
			public const int MAX_NAME_LENGTH = 10;

			private string name;
			private DBFDataType dataType;
			private byte length;
			private byte decimalCount;

			public string Name
			{
				get { return name; }
				set { name = value; }
			}

			public DBFDataType DataType
			{
				get { return dataType; }
				set { dataType = value; }
			}
            /// <summary>
            /// Write-only mapping from a .NET type to a DBF type and width. Byte through
            /// Int32/UInt32 get the length of their widest decimal text, e.g. Int32 gets 11 for
            /// -2147483648. DateTime, Double and Single are stored as String text, and any other
            /// type throws.
            /// </summary>
            public System.Type DotNetDataType
            {
                set
                {
                    if (value == typeof(bool))
                    {
                        dataType = DBFDataType.Boolean;
                        length = 1;
                        decimalCount = 0;
                    }

                    else if (value == typeof(System.Byte))
                    {
                        dataType = DBFDataType.Number;
                        length = 3;
                        decimalCount = 0;
                    }

                    else if (value == typeof(System.Char))
                    {
                        dataType = DBFDataType.String;
                        length = 1;
                    }

                    else if (value == typeof(System.DateTime))
                    {
                        // 19 is the length of the sortable "s" text (yyyy-MM-ddTHH:mm:ss) that
                        // WriteFieldValue writes for DateTime values.
                        dataType = DBFDataType.String;
                        length = 19;
                        decimalCount = 0;
                    }

                    else if (value == typeof(System.Double))
                    {
                        // Stored as round-trip "R" text in a 40-byte String field; WriteFieldValue
                        // cuts longer text to 40 characters.
                        dataType = DBFDataType.String;
                        length = 40;
                        decimalCount = 0;
                    }

                    else if (value == typeof(System.Single))
                    {
                        dataType = DBFDataType.String;
                        length = 40;
                        decimalCount = 0;
                    }

                    else if (value == typeof(System.Int16))
                    {
                        dataType = DBFDataType.Number;
                        length = 6;
                        decimalCount = 0;
                    }

                    else if (value == typeof(System.Int32)) 
                    {
                        dataType = DBFDataType.Number;
                        length = 11;
                        decimalCount = 0;
                    }

                    else if (value == typeof(System.Int64))
                    {
                        dataType = DBFDataType.Number;
                        length = 17;
                        decimalCount = 0;
                    }

                    else if (value == typeof(System.SByte))
                    {
                        dataType = DBFDataType.Number;
                        length = 4;
                        decimalCount = 0;
                    }

                    else if (value == typeof(System.String))
                    {
                        // Length is a byte, so a width can never exceed 255; text longer than 253
                        // characters is truncated on write.
                        dataType = DBFDataType.String;
                        length = 253;
                        decimalCount = 0;
                    }

                    else if (value == typeof(System.UInt16))
                    {
                        dataType = DBFDataType.Number;
                        length = 5;
                        decimalCount = 0;
                    }

                    else if (value == typeof(System.UInt32))
                    {
                        dataType = DBFDataType.Number;
                        length = 10;
                        decimalCount = 0;
                    }

                    else if (value == typeof(System.UInt64))
                    {
                        dataType = DBFDataType.Number;
                        length = 17;
                        decimalCount = 0;
                    }

                    else throw new NotImplementedException("DBF support for data type: " + value.ToString() + " is not implemented yet.");
                }
            }

			/// <summary>
			/// The one-character type code is the first character of the ShortDescription on the
			/// data type's enum description attribute.
			/// </summary>
			public char DataTypeAbbr
			{
				get { return EnumDescription.GetDescriptionAttribute(dataType).ShortDescription[0]; }
			}


			public byte Length
			{
				get { return length; }
				set { length = value; }
			}

			public byte DecimalCount
			{
				get { return decimalCount; }
				set { decimalCount = value; }
			}

			public Field()
			{
			}

            /// <summary>
            /// Keeps the full column name; the shortened DBF name is derived only when the
            /// descriptor is written, and WriteRecord still looks values up by this full name.
            /// </summary>
            public Field(DataColumn dataColumn)
            {
                Name = dataColumn.ColumnName;
                DotNetDataType = dataColumn.DataType;
            }

			/// <summary>
			/// Writes a 32-byte descriptor: an 11-byte name, a 1-byte type code, 4 zero bytes, the
			/// width, the decimal count and 14 zero bytes. GetHeaderLength relies on this exact
			/// size.
			/// </summary>
			public void WriteFieldDescriptor(BinaryWriter bw)
			{
				byte[] pad = new byte[50];

				// initialize padding to 0
				for (int i = 0; i < 50; i++)
					pad[i] = 0;

				Utilities.WriteASCIIString(bw, 11, CreateDBFFieldName(Name),true);
				bw.Write(DataTypeAbbr);
				bw.Write(pad, 0, 4); // field memory address
				bw.Write(Length);
				if (DataType == DBFDataType.Number)
					bw.Write(DecimalCount);
				else
					bw.Write((byte)0);
				bw.Write(pad, 0, 14);
			}

			/// <summary>
			/// Fits a column name into at most 9 characters. Non-word characters become underscores
			/// and leading digits are dropped. A name still longer than 9 characters then has its
			/// underscores removed and each word capitalized before truncation. E.g. "road surface
			/// type" becomes "road_surface_type", then "RoadSurfaceType", then "RoadSurfa".
			/// </summary>
			public string CreateDBFFieldName(string fullName)
			{
				Regex rgxUnderScore=new Regex(@"[^\w_]");
				string result=rgxUnderScore.Replace(fullName,"_");
				Regex rgxFirstDigit = new Regex(@"^[0-9]+");
				// Only digits at the very start are removed, e.g. "12_count" becomes "_count",
				// which is short enough to be kept as is.
				result = rgxFirstDigit.Replace(result, "");
				if (result.Length > 9)
				{
					Regex rgxCapitalize = new Regex(@"[_]+");
					string[] words = rgxCapitalize.Split(result);
					result = "";
					for (int i = 0; i < words.Length; ++i)
					{
						// A leading or trailing underscore produces empty pieces from Split; these
						// are skipped.
						if (!string.IsNullOrEmpty(words[i]))
						{
							result += words[i].Substring(0, 1).ToUpper();
							if (words[i].Length >= 2)
								result += words[i].Substring(1);
						}
					}
				}
				if (result.Length > 9)
					result = result.Substring(0, 9);
				return result;
			}

			/// <summary>
			/// Writes the filler for a null value at the field width: "?" for Boolean, "00000000"
			/// for Date, all '*' for Number (e.g. eleven '*' for width 11), and an empty string for
			/// String.
			/// </summary>
			public void WriteNullValue(BinaryWriter writer)
			{
				string valueString = "";
				if (dataType == DBFDataType.Boolean)
					valueString = "?";
				else if (dataType == DBFDataType.Date)
					valueString = "00000000";
				else if (dataType == DBFDataType.Number)
					// fill up datatype length with * chars per DBF file spec
					valueString = valueString.PadLeft(length, '*');
				else if (dataType == DBFDataType.String)
					valueString = "";
				else
					throw new NotImplementedException("Writing NULL for DBF DataType: " + dataType.ToString() + " is not implemented yet.");
				Utilities.WriteASCIIString(writer, length, valueString,false);
			}

			/// <summary>
			/// Converts one cell to its text form and writes it at exactly Length characters;
			/// DBNull and null go to WriteNullValue instead.
			/// </summary>
			public void WriteFieldValue(BinaryWriter writer, object value)
			{
				string valueString = "";
				if (value == System.DBNull.Value || value==null)
				{
					WriteNullValue(writer);
					return;
				}
				if (dataType == DBFDataType.Boolean)
				{
					valueString = Convert.ToBoolean(value) ? "T" : "F";
				}
				else if (dataType == DBFDataType.Date)
				{
					// DotNetDataType maps DateTime to String, so this branch applies only to
					// fields whose DataType was set to Date directly.
					DateTime dt = Convert.ToDateTime(value);
                    valueString = dt.ToString("yyyyMMdd");
				}
				else if (dataType == DBFDataType.Number)
				{
					// With DecimalCount 0 the format is "f0", so 42 becomes "42" and is then
					// right-aligned to the width, giving nine spaces before "42" for width 11.
					string format = "f" + DecimalCount.ToString();
					valueString = (value as IFormattable).ToString(format, null);
					// Text wider than the field, such as an Int64 value that needs 20 characters
					// in a 17-wide field, is written as the '*' filler rather than cut.
					if (valueString.Length > Length)
					{
						WriteNullValue(writer);
						return;
					}
					valueString = valueString.PadLeft(Length);
				}
				else if (dataType == DBFDataType.String)
				{
                    // Double and Single use "R" so the text parses back to the same value;
                    // DateTime uses the 19-character "s" form, which matches the width
                    // DotNetDataType assigns.
                    if (value is Double)
                    {
                        valueString = ((Double)value).ToString("R");
                    }
                    else if (value is Single)
                    {
                        valueString = ((Single)value).ToString("R");
                    }
                    else if (value is DateTime)
                    {
                        valueString = ((DateTime)value).ToString("s");
                    }
                    else
					{
                        valueString = value.ToString();
					}
					valueString = valueString.PadRight(Length);
                    if (valueString.Length > Length)
                    {
                        valueString = valueString.Substring(0, Length);
                    }
				}
				else
					throw new NotImplementedException("Writing DBF DataType: " + dataType.ToString() + " is not implemented yet.");
				Utilities.WriteASCIIString(writer, Length, valueString,false);
			}
		}

		/// <summary>
		/// Writes the header first, then one record per row in table order; Data must already be
		/// assigned so that columns exists.
		/// </summary>
		public override void BinarySerialize(BinaryWriter writer)
		{
			WriteHeader(writer);
			int numRows = data.Rows.Count;
			for (int i = 0; i < numRows; i++)
			{
				WriteRecord(writer, data.Rows[i]);
			}
		}

		public override void BinaryDeserialize(BinaryReader reader)
		{
			throw new Exception("The method or operation is not implemented.");
		}

		private bool Check()
		{
			return true;
		}

		/// <summary>
		/// Writes the 32-byte general block, then every field descriptor, then 0x0D, for 33 + 32 *
		/// field count bytes in all, as GetHeaderLength reports.
		/// </summary>
		private void WriteHeader(BinaryWriter bw)
		{
			byte[] pad = new byte[50];
			for (int i = 0; i < 50; i++)
				pad[i] = 0;

			// Write out the version code, 0x03.
			bw.Write((byte)0x03);

			// Write out the date.
			DateTime now = DateTime.Now;
			// The year is stored as an offset from 1900 in a single byte, which covers years up to
			// 1900 + 255.
			byte year = (byte)(now.Year - 1900);
			bw.Write(year);
			byte month = (byte)(now.Month);
			bw.Write(month);
			byte day = (byte)(now.Day);
			bw.Write(day);

			// # of records in data file
			uint recordCount = (uint)data.Rows.Count;
			// BinaryWriter writes these integers little-endian, which is the byte order the DBF
			// header uses.
			bw.Write(recordCount);

			// length of header structure.
			ushort headerLength = GetHeaderLength();
			bw.Write(headerLength);

			// length of each record
			ushort recordLength = GetRecordLength();
			bw.Write(recordLength);

			// Pad the end of the DBF header with 20 blank bytes.
			bw.Write(pad, 0, 20);

			// Write all of the fields.
			int numFields = columns.Length;
			for (int i = 0; i < numFields; i++)
			{
				columns[i].WriteFieldDescriptor(bw);
			}

			// Write the end of the field definitions marker.
			bw.Write((byte)0x0D);
		}

		/// <summary>
		/// Each record is the space deletion flag followed by the fixed-width text of every field,
		/// GetRecordLength bytes in total.
		/// </summary>
		private void WriteRecord(BinaryWriter writer, DataRow row)
		{
			// Write out the record deletion flag.
			writer.Write((byte)0x20);

			int numFields = this.columns.Length;
			for (int i = 0; i < numFields; i++)
			{
				Field field = columns[i];
				object value = row[field.Name];
				field.WriteFieldValue(writer, value);
			}
		}

		/// <summary>
		/// E.g. three fields give 33 + 96 = 129 bytes.
		/// </summary>
		private ushort GetHeaderLength()
		{
			// For each field, there's a 32-byte field description.
			// There's also one 32-byte general header 
			//	and one 1-byte field termination flag.
            //
            // For a total of 33+32*n
            //
			return (ushort)(33 + Columns.Length * 32);
		}

		/// <summary>
		/// E.g. an Int32 field (11) and a String field (253) give 11 + 253 + 1 = 265 bytes.
		/// </summary>
		private ushort GetRecordLength()
		{
			ushort length = 0;
			foreach (Field column in Columns)
			{
				length += column.Length;
			}
			// One extra byte for the 'deleted' flag.
			length += 1;
			return length;
		}

		/// <summary>
		/// Builds one Field per DataColumn in column order; a column of an unmapped type makes
		/// DotNetDataType throw, so assigning such a table to Data fails.
		/// </summary>
		private void UpdateFields()
		{
			int numColumns = data.Columns.Count;
			columns = new Field[numColumns]; ;
			for (int i = 0; i < numColumns; i++)
			{
				this.columns[i] = new FileFormatDBF.Field(data.Columns[i]);
			}
		}


	}
}
