/*
 * Utilities.cs of 001: GPS time conversions and binary files written and loaded again.
 */
using System;
using System.IO;
using Zennotia.CalApp.Common;
using Xunit;

namespace MyVScan.Tests
{
    /// <summary>
    /// Tests of GPS week time converted to and from UTC, and of a binary file written to the temp
    /// folder and loaded back.
    /// </summary>
    public class CommonUtilitiesTests
    {
        /// <summary>
        /// Each row gives a UTC instant, the leap seconds in force then, and its GPS week and
        /// seconds of week; week 1024 in the 1999 row shows the week count is not wrapped.
        /// </summary>
        [Theory]
        [InlineData("1980-01-06T00:00:00", 0, 0, 0)]
        [InlineData("1999-08-21T23:59:47", 13, 1024, 0)]          // week rollover, 13 leap seconds
        [InlineData("2006-01-01T00:00:00", 14, 1356, 14)]         // just after the 2005 leap second
        [InlineData("2017-01-01T00:00:00", 18, 1930, 18)]         // just after the 2016 leap second
        public void GPSTimeRoundTripsBetweenUtcAndWeekTime(string utc, int leapSeconds, int week, int tow)
        {
            // DateTime.Parse leaves the kind unspecified, so the instant is marked as UTC before
            // GPSTime reads it.
            DateTime time = DateTime.SpecifyKind(DateTime.Parse(utc), DateTimeKind.Utc);
            GPSTime fromUtc = new GPSTime(time);

            Assert.Equal(leapSeconds, GPSTime.GetLeapSecondsCount(time));
            Assert.Equal(week, fromUtc.GPSWeeks);
            Assert.Equal(tow, fromUtc.TOWSec);
            // Going back from week and seconds must give the same instant; in the 2017 row,
            // midnight UTC on a Sunday opens week 1930 and GPS time runs 18 seconds ahead, so the
            // seconds of week are 18.
            Assert.Equal(time, new GPSTime(week, tow).TimeUTC);
        }

        [Fact]
        public void GPSTimeBeforeTheEpochThrows()
        {
            // One day before the 1980-01-06 epoch is refused with an ArgumentException.
            Assert.Throws<ArgumentException>(() => new GPSTime(new DateTime(1980, 1, 5)));
        }

        [Fact]
        public void BinaryFileWritesAndLoadsItsContent()
        {
            string dir = Path.GetTempPath();
            // A fresh GUID in the name keeps runs from reading each other's files in the shared
            // temp folder.
            string name = "binfile-" + Guid.NewGuid().ToString("N") + ".bin";
            BinaryFile file = new BinaryFile(name);
            file.AppendData(new byte[] { 1, 2 });
            // A null chunk between two real ones must add nothing to the content.
            file.AppendData(null);
            file.AppendData(new byte[] { 255 });
            file.WriteFile(dir);

            BinaryFile loaded = new BinaryFile();
            loaded.LoadFile(dir, name);
            // The file is removed before the asserts, so a failing assert does not leave it in the
            // temp folder.
            File.Delete(Path.Combine(dir, name));
            Assert.Equal(name, loaded.FileName);
            // The loaded content is the appended chunks in order: 1, 2, then 255.
            Assert.Equal(new byte[] { 1, 2, 255 }, loaded.Content);
        }
    }
}
