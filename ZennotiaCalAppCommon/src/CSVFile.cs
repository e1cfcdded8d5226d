/*
 * Formats values for comma-separated files. A field holding a comma, a double quote or a line
 * break is put in double quotes with each inner quote doubled, so a,"b" becomes "a,""b""". Any
 * other field is returned as it is.
 */

namespace Zennotia.CalApp.Common
{
    public class CSVFile
    {
        public string ToCSVElement(string element)
        {
            if (element.IndexOfAny(new char[] { ',', '"', '\r', '\n' }) < 0)
            {
                return element;
            }
            return "\"" + element.Replace("\"", "\"\"") + "\"";
        }
    }
}
