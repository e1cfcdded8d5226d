/*
 * Helper functions for XSLT stylesheets. GetExtension registers a new instance as an extension
 * object under a fixed namespace URI, so a transform run with that argument list can call these
 * methods. Each formatter returns an empty string for empty input. When a value cannot be parsed,
 * it logs a low-priority developer message and returns the input text unchanged, so the bad value
 * appears in the output instead of stopping the transform.
 */
using System;
using System.Xml.Xsl;
using System.Drawing;

namespace Zennotia.CalApp.Common
{
    public class XSLTExtension
    {
        

        public static XsltArgumentList GetExtension()
        {
            XSLTExtension extension = new XSLTExtension();
            XsltArgumentList argmentlist = new XsltArgumentList();
            argmentlist.AddExtensionObject("http://MyLocator.Zennotia.com/", extension);

            return argmentlist;
        }

        public static string GetUTCNow(string formatString)
        {
            return DateTime.UtcNow.ToString(formatString);
        }

        public static string FormatDateTime(string inDateTime, string formatStr)
        {
            if (string.IsNullOrEmpty(inDateTime))
            {
                return "";
            }
            DateTime result;
            // Parsing follows the current culture, so which date forms are accepted depends on the
            // machine that runs the transform.
            if (!DateTime.TryParse(inDateTime, out result))
            {
                MessageLog.LogMessage(
                    string.Format("XSLTExtension.FormatDateTime, cannot parse as DateTime: parameter: inDateTime, value: {0}.",
                     inDateTime),
                               MessageLog.LogEntryType.DeveloperInterest, MessageLog.LogEntryPriority.Low);
                return inDateTime;
            }
            return result.ToString(formatStr);
        }

        /// <summary>
        /// The offset is in minutes and is applied to the UTC form of the time. E.g. "10:00" read
        /// as local time in a UTC+1 zone becomes 09:00 UTC, and an offset of "-300" then gives
        /// 04:00. A parsed value with no zone information is treated as local by ToUniversalTime.
        /// </summary>
        public static string FormatDateTime(string inDateTime, string formatStr,string timeZoneOffset)
        {
            if (string.IsNullOrEmpty(inDateTime))
            {
                return "";
            }
            double timeOffSet;
            // The offset is checked before the date, so a bad offset returns the date text
            // unformatted even when the date itself is valid.
            if (!double.TryParse(timeZoneOffset, out timeOffSet))
            {
                MessageLog.LogMessage(
                    string.Format("XSLTExtension.FormatDateTime, cannot parse as double: parameter: timeZoneOffSet, value: {0}.",
                     timeZoneOffset),
                               MessageLog.LogEntryType.DeveloperInterest, MessageLog.LogEntryPriority.Low);
                return inDateTime;
            }
            DateTime result;
            if (!DateTime.TryParse(inDateTime, out result))
            {
                MessageLog.LogMessage(
                    string.Format("XSLTExtension.FormatDateTime, cannot parse as DateTime: parameter: inDateTime, value: {0}.",
                     inDateTime),
                               MessageLog.LogEntryType.DeveloperInterest, MessageLog.LogEntryPriority.Low);
                return inDateTime;
            }
            DateTime utcResult = result.ToUniversalTime();
            utcResult = utcResult.AddMinutes(timeOffSet);
            return utcResult.ToString(formatStr);
        }

        public static string EscapeCSVString(string input)
        {
            CSVFile csv = new CSVFile();
            return csv.ToCSVElement(input);
        }

        public static string FormatNumber(string number, string formatStr)
        {
            if (string.IsNullOrEmpty(number))
            {
                return "";
            }
            double result;
            if (!double.TryParse(number,out result))
            {
                MessageLog.LogMessage(
                     string.Format("XSLTExtension.FormatNumber, cannot parse as double: parameter: number, value: {0}.",
                     number),
                               MessageLog.LogEntryType.DeveloperInterest, MessageLog.LogEntryPriority.Low);
                return number;
            }
            else
            {
                return result.ToString(formatStr);
            }
            
        }

        /// <summary>
        /// Reorders a packed colour from A,R,G,B to A,B,G,R as eight lowercase hex digits. The
        /// input must be decimal text for a signed 32-bit value, e.g. "255" is 0x000000FF, blue
        /// only, and becomes "00ff0000".
        /// </summary>
        public static string ARGB2ABGR(string intARGB)
        {
            int intNum;
            if (!int.TryParse(intARGB, out intNum))
            {
                MessageLog.LogMessage(
                    string.Format("XSLTExtension.ARGB2ABGR, cannot parse as int32: parameter: intARGB, value: {0}.",
                     intARGB),
                               MessageLog.LogEntryType.DeveloperInterest, MessageLog.LogEntryPriority.Low);
                return intARGB;
            }
            Color col = Color.FromArgb(intNum);

            return string.Format("{0:x2}{1:x2}{2:x2}{3:x2}", col.A, col.B, col.G, col.R);
        }

        public static string ToUpperString(string aString)
        {
            return aString.ToUpper();
        }
    }
}
