/*
 * Stand-in for the libxl .NET wrapper (not served by any registry), with only the members the
 * report page's Excel export calls. The work is handed to ClosedXML: a book holds one sheet, rows
 * and columns are 0-based, setCol gives a column its width in characters, a format's alignH centres
 * the cells written with it, and save writes the workbook as .xlsx.
 */
using ClosedXML.Excel;

namespace libxl
{
    public enum AlignH { ALIGNH_CENTER = 2 }

    public class Format
    {
        public AlignH alignH { get; set; }
    }

    public class Sheet
    {
        readonly IXLWorksheet ws;

        internal Sheet(IXLWorksheet ws) { this.ws = ws; }

        public void setCol(int col, double width) { ws.Column(col + 1).Width = width; }

        public void writeStr(int row, int col, string value, Format format) { Write(row, col, value, format); }

        public void writeNum(int row, int col, double value, Format format) { Write(row, col, value, format); }

        void Write(int row, int col, XLCellValue value, Format format)
        {
            IXLCell cell = ws.Cell(row + 1, col + 1);
            cell.Value = value;
            if (format != null && format.alignH == AlignH.ALIGNH_CENTER)
                cell.Style.Alignment.Horizontal = XLAlignmentHorizontalValues.Center;
        }
    }

    public abstract class Book
    {
        readonly XLWorkbook wb = new XLWorkbook();

        /// <summary>Licence registration of the library; nothing to register here.</summary>
        public void setKey(string name, string key) { }

        public Sheet addSheet(string name) { return new Sheet(wb.AddWorksheet(name)); }

        public Format addFormat() { return new Format(); }

        public void save(string fileName) { wb.SaveAs(fileName); }
    }

    /// <summary>A book saved as .xlsx.</summary>
    public class XmlBook : Book { }
}
