/*
 * Holds binary files in memory and converts GPS time. BinaryFile keeps a file's bytes in memory:
 * it loads them whole from disk, grows them by copying in appended data, and writes them out
 * through Utilities.WriteBinaryFiles. GPSTime stores one count of seconds since the GPS epoch. It
 * exposes that count as a UTC DateTime, as raw seconds, or as week plus time-of-week, and every
 * property reads or rewrites the same field. A static constructor fills a table of leap-second
 * instants in both UTC and GPS seconds. The conversion methods consult that table before any
 * instance is used. Utilities holds the static helpers the shapefile writers and the stored
 * procedure adapter share: fixed-width ASCII and big-endian writes, writing BinaryFile objects
 * out, spotting SQL Server busy errors and marking DateTime columns with a DateTimeMode.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.IO;
using System.Linq;
using System.Net.NetworkInformation;
using System.Security.Cryptography;
using System.Text;
using System.Web;
using System.Xml.Serialization;

namespace Zennotia.CalApp.Common
{
    public class BinaryFile
    {
        public string FileName;
        public byte[] Content;

        /// <summary>
        /// Constructor.
        /// </summary>
        public BinaryFile()
        {
            // Starts empty rather than null, so AppendData and WriteFile work before anything is
            // loaded.
            this.Content = new byte[0];
        }

        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="fileName">Name of the file that this file is associated with.</param>
        public BinaryFile(string fileName)
        {
            this.FileName = fileName;
            this.Content = new byte[0];
        }

        /// <summary>
        /// Loads a binary file into the Content.
        /// </summary>
        /// <param name="sourceDirectory">The directory to load the file from.</param>
        public void LoadFile(string sourceDirectory, string baseFileName)
        {
            this.FileName = baseFileName;
            // The path is joined by plain concatenation, so sourceDirectory must already end with
            // a separator. FileMode.Open throws if the file does not exist.
            using (BinaryReader inFile = new BinaryReader(new FileStream(sourceDirectory + baseFileName, FileMode.Open, FileAccess.Read)))
            {
                // The whole stream is read in one call, so Content ends up with exactly the file's
                // length.
                Content = inFile.ReadBytes((int)inFile.BaseStream.Length);
            }
        }

        /// <summary>
        /// Saves a binary file into the specified directory.
        /// </summary>
        /// <param name="directory">Directory to save the file to</param>
        public void WriteFile(string directory)
        {
            // Wraps this instance in a one-element list so the same multi-file routine handles a
            // single file.
            List<BinaryFile> toWrite = new List<BinaryFile>();
            toWrite.Add(this);
            Utilities.WriteBinaryFiles(directory, toWrite);
        }

        /// <summary>
        /// Appends the supplied data to the end of the Content of this file.
        /// </summary>
        /// <param name="data">Data to append to the end of the byte array.</param>
        public void AppendData(byte[] data)
        {
            // Null or empty data leaves Content untouched, including its array reference.
            if (data == null || data.Length == 0)
            {
                return;
            }

            // A new array replaces Content. Any reference held to the old array still sees the
            // bytes from before the append.
            byte[] result = new byte[this.Content.Length + data.Length];
            Array.Copy(this.Content, 0, result, 0, this.Content.Length);
            Array.Copy(data, 0, result, this.Content.Length, data.Length);
            Content = result;
        }
    }

    [Serializable]
    public class GPSTime
    {
        [XmlIgnore]
        public const int SECONDS_PER_WEEK = 604800;
        [XmlIgnore]
        public static readonly DateTime GPS_EPOCH = new DateTime(1980, 1, 6, 0, 0, 0, 0);
        [XmlIgnore]
        private static List<DateTime> leapSecondsUTC;
        [XmlIgnore]
        private static List<uint> leapSecondsGPS;

        /// <summary>
        /// The only instance state. TimeUTC, GPSWeeks and TOWSec are all computed from it on each
        /// access.
        /// </summary>
        private uint gpsSeconds;

        static GPSTime()
        {
            leapSecondsUTC = new List<DateTime>();
            leapSecondsUTC.Add(new DateTime(1981, 6, 30, 23, 59, 59, 0, DateTimeKind.Utc));
            leapSecondsUTC.Add(new DateTime(1982, 6, 30, 23, 59, 59, 0, DateTimeKind.Utc));
            leapSecondsUTC.Add(new DateTime(1983, 6, 30, 23, 59, 59, 0, DateTimeKind.Utc));
            leapSecondsUTC.Add(new DateTime(1985, 6, 30, 23, 59, 59, 0, DateTimeKind.Utc));
            leapSecondsUTC.Add(new DateTime(1987, 12, 31, 23, 59, 59, 0, DateTimeKind.Utc));
            leapSecondsUTC.Add(new DateTime(1989, 12, 31, 23, 59, 59, 0, DateTimeKind.Utc));
            leapSecondsUTC.Add(new DateTime(1990, 12, 31, 23, 59, 59, 0, DateTimeKind.Utc));
            leapSecondsUTC.Add(new DateTime(1992, 6, 30, 23, 59, 59, 0, DateTimeKind.Utc));
            leapSecondsUTC.Add(new DateTime(1993, 6, 30, 23, 59, 59, 0, DateTimeKind.Utc));
            leapSecondsUTC.Add(new DateTime(1994, 6, 30, 23, 59, 59, 0, DateTimeKind.Utc));
            leapSecondsUTC.Add(new DateTime(1995, 12, 31, 23, 59, 59, 0, DateTimeKind.Utc));
            leapSecondsUTC.Add(new DateTime(1997, 6, 30, 23, 59, 59, 0, DateTimeKind.Utc));
            leapSecondsUTC.Add(new DateTime(1998, 12, 31, 23, 59, 59, 0, DateTimeKind.Utc));
            leapSecondsUTC.Add(new DateTime(2005, 12, 31, 23, 59, 59, 0, DateTimeKind.Utc));
            leapSecondsUTC.Add(new DateTime(2008, 12, 31, 23, 59, 59, 0, DateTimeKind.Utc));
            leapSecondsUTC.Add(new DateTime(2012, 6, 30, 23, 59, 59, 0, DateTimeKind.Utc));
            leapSecondsUTC.Add(new DateTime(2015, 6, 30, 23, 59, 59, 0, DateTimeKind.Utc));
            leapSecondsUTC.Add(new DateTime(2016, 12, 31, 23, 59, 59, 0, DateTimeKind.Utc));

            leapSecondsGPS = new List<uint>();
            // Entry i gets i extra seconds, because i earlier leap seconds have already been
            // inserted into GPS time by then. The first entry keeps its plain offset from the
            // epoch, and the third is shifted by 2.
            for (int i = 0; i < leapSecondsUTC.Count; i++)
            {
                TimeSpan span = leapSecondsUTC[i] - GPS_EPOCH;
                leapSecondsGPS.Add(Convert.ToUInt32(span.TotalSeconds) + (uint)i);
            }
        }

        public GPSTime()
        {
        }

        public GPSTime(DateTime utcTime)
        {
            this.TimeUTC = utcTime;
        }

        public GPSTime(uint gpsSeconds)
        {
            this.gpsSeconds = gpsSeconds;
        }

        public GPSTime(int gpsWeek, int towSeconds)
        {
            this.SetTime(gpsWeek, towSeconds);
        }

        /// <summary>
        /// Each read and each write goes through the leap-second table, so a round trip adjusts by
        /// the number of leap seconds before that instant.
        /// </summary>
        public DateTime TimeUTC
        {
            get
            {
                return GPSToUtc(gpsSeconds);
            }
            set
            {
                gpsSeconds = UtcToGPS(value);
            }
        }

        public uint GPSSeconds
        {
            get
            {
                return gpsSeconds;
            }
            set
            {
                gpsSeconds = value;
            }
        }

        public int GPSWeeks
        {
            get
            {
                return GetGPSWeeks(gpsSeconds);
            }
            // Reads the current time-of-week first, then keeps it while replacing the week.
            set
            {
                this.SetTime(value, this.TOWSec);
            }
        }

        public int TOWSec
        {
            get
            {
                return GetTOWSeconds(gpsSeconds);
            }
            // Keeps the current week and replaces only the time-of-week.
            set
            {
                this.SetTime(this.GPSWeeks, value);
            }
        }

        /// <summary>
        /// Time-of-week is not range-checked, so a value above SECONDS_PER_WEEK spills into later
        /// weeks. For example, week 1500 with 100 s gives 907,200,100.
        /// </summary>
        public void SetTime(int gpsWeek, int towSeconds)
        {
            gpsSeconds = (uint)(gpsWeek * SECONDS_PER_WEEK + towSeconds);
        }

        /// <summary>
        /// Counts the table entries strictly earlier than utcTime, scanning from the newest entry.
        /// A time after the second entry but not after the third returns 2. A time exactly at an
        /// entry instant does not count that entry.
        /// </summary>
        public static int GetLeapSecondsCount(DateTime utcTime)
        {
            if (utcTime < GPS_EPOCH)
            {
                throw new ArgumentException("Calculation of leap seconds before GPS Epoch is not implemented.", "utcTime");
            }

            int leapSecs = leapSecondsUTC.Count;

            for (int i = leapSecondsUTC.Count - 1; i >= 0; i--)
            {
                if (utcTime > leapSecondsUTC[i])
                {
                    return leapSecs;
                }

                leapSecs--;
            }

            return 0;
        }

        /// <summary>
        /// Same scan as the UTC overload, against the GPS-second form of the table.
        /// </summary>
        public static int GetLeapSecondsCount(uint gpsTime)
        {
            if (gpsTime < 0)
            {
                throw new ArgumentException("Calculation of leap seconds before GPS Epoch is not implemented.", "gpsTime");
            }

            int leapSecs = leapSecondsGPS.Count;

            for (int i = leapSecondsGPS.Count - 1; i >= 0; i--)
            {
                if (gpsTime > leapSecondsGPS[i])
                {
                    return leapSecs;
                }

                leapSecs--;
            }

            return 0;
        }

        public static DateTime GPSToUtc(uint gpsTime)
        {
            int leapSecs = GetLeapSecondsCount(gpsTime);
            // Subtracting an int from a uint is done in long arithmetic. The count is 0 for small
            // inputs, so the seconds passed to AddSeconds do not go below zero.
            return GPS_EPOCH.AddSeconds(gpsTime - leapSecs);
        }

        public static uint UtcToGPS(DateTime utcTime)
        {
            int leapSecs = GetLeapSecondsCount(utcTime);
            // A UTC time before the epoch throws in GetLeapSecondsCount before this subtraction.
            // The cast to uint drops any fractional second.
            return (uint)(utcTime.Subtract(GPS_EPOCH).TotalSeconds + leapSecs);
        }

        public static int GetGPSWeeks(uint gpsSeconds)
        {
            // Integer division. For example, 1,000,000 seconds is week 1.
            return Convert.ToInt32(gpsSeconds / GPSTime.SECONDS_PER_WEEK);
        }

        public static int GetTOWSeconds(uint gpsSeconds)
        {
            // The remainder within the week. For example, 1,000,000 seconds gives 1,000,000 -
            // 604,800 = 395,200.
            return Convert.ToInt32(gpsSeconds % GPSTime.SECONDS_PER_WEEK);
        }
    }

    public static class Utilities
    {
        /// <summary>
        /// Writes exactly length ASCII bytes: the value is cut to length or padded with NULs
        /// (padWithNull) or spaces. For example (11, "NAME", true) gives NAME and seven NULs.
        /// </summary>
        public static void WriteASCIIString(BinaryWriter writer, int length, string value, bool padWithNull)
        {
            if (value.Length > length)
            {
                value = value.Substring(0, length);
            }
            writer.Write(Encoding.ASCII.GetBytes(value.PadRight(length, padWithNull ? '\0' : ' ')));
        }

        /// <summary>
        /// Writes the four bytes of value most significant first: 9994 gives 00 00 27 0A.
        /// </summary>
        public static void WriteBigEndian(BinaryWriter writer, int value)
        {
            writer.Write((byte)(value >> 24));
            writer.Write((byte)(value >> 16));
            writer.Write((byte)(value >> 8));
            writer.Write((byte)value);
        }

        /// <summary>
        /// Writes each file's Content to directory/FileName, replacing a file already there.
        /// </summary>
        public static void WriteBinaryFiles(string directory, List<BinaryFile> files)
        {
            foreach (BinaryFile file in files)
            {
                File.WriteAllBytes(Path.Combine(directory, file.FileName), file.Content);
            }
        }

        /// <summary>
        /// True for a SQL Server error worth retrying: a deadlock victim (1205) or a timeout (-2).
        /// </summary>
        public static bool IsSqlBusyError(Exception e)
        {
            SqlException sqlException = e as SqlException;
            return sqlException != null && (sqlException.Number == 1205 || sqlException.Number == -2);
        }

        public static void SetDateTimeMode(DataSet dataSet, DataSetDateTime mode)
        {
            foreach (DataTable table in dataSet.Tables)
            {
                SetDateTimeMode(table, mode);
            }
        }

        /// <summary>
        /// Sets the mode of every DateTime column; call it before the table gets rows.
        /// </summary>
        public static void SetDateTimeMode(DataTable dataTable, DataSetDateTime mode)
        {
            foreach (DataColumn column in dataTable.Columns)
            {
                if (column.DataType == typeof(DateTime))
                {
                    column.DateTimeMode = mode;
                }
            }
        }
    }
}
