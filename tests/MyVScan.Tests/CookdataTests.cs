/*
 * Cookdata (004) queries, as the main window makes a report from a data file: a small .db3 in the
 * schema Rawdata writes, then the time span, the depth filter, the area of interest, the event
 * filter, the mode summary and the header's self-test status. Cookdata's XML cache goes to a
 * temp folder (XDG_DATA_HOME). Cookdata is internal to MyVScan, and Mono cannot read MyVScan's
 * friend assemblies (among its assembly attributes are WPF's AssemblyAssociatedContentFile, from
 * PresentationCore, which Mono lacks), so the tests reach it by reflection.
 */
using System;
using System.Data.SQLite;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using MyVScan.Data;
using Xunit;

namespace MyVScan.Tests
{
    /// <summary>
    /// Each test builds a fresh .db3 in its own temp folder, fills it through small SQL helpers,
    /// and calls Cookdata by reflection; Open sets the report's time span, Submit takes a selector
    /// made of Cookdata's bit constants plus SQL filter fragments and returns the report as XML,
    /// and Rtcs reduces that XML to the RTC list the tests compare.
    /// </summary>
    public class CookdataTests : IDisposable
    {
        readonly string dir = Path.Combine(Path.GetTempPath(), "cook-" + Guid.NewGuid().ToString("N"));
        readonly string db;

        public CookdataTests()
        {
            Directory.CreateDirectory(dir);
            // The environment variable is set before any Cookdata is made, so its XML cache goes
            // into this test's folder and is deleted with it.
            Environment.SetEnvironmentVariable("XDG_DATA_HOME", dir);
            db = Path.Combine(dir, "VS01.db3");
            SQLiteConnection.CreateFile(db);
            // Rawdata.InitDatabase's tables that the report queries read.
            Exec("create table tab_info (rowid integer primary key, tabid integer, rtc integer, freqvalue integer, freqstatus integer, press integer, depth real, current real, tilt integer, compass integer, sensitivity real, strength real, batlevel real, poi integer);");
            Exec("create table tab_alerts (rowid integer primary key, tabid integer, rtc integer, vibration_warn integer, audio_warn integer, display_warn integer, uploadoverdue integer, lowbattery integer, proximity integer, servicedue integer, testfail integer, overhead integer, swing integer, overload integer, status integer, poi integer);");
            Exec("create table tab_gps (rowid integer primary key, tabid integer, rtc integer, latitude integer, longitude integer, altitude integer, gpstime integer, hdop integer);");
        }

        public void Dispose()
        {
            // Deleting recursively removes the database and the cache files together.
            Directory.Delete(dir, true);
        }

        void Exec(string sql, params object[] values)
        {
            using (var con = new SQLiteConnection("Data Source=" + db + ";Version=3;"))
            using (var cmd = new SQLiteCommand(sql, con))
            {
                con.Open();
                // Values bind in order to the parameters @p0, @p1 and onward named in the SQL
                // text.
                for (int i = 0; i < values.Length; i++)
                    cmd.Parameters.AddWithValue("@p" + i, values[i]);
                cmd.ExecuteNonQuery();
            }
        }

        void Info(int rtc, double depth, int press = 0, uint status = 0x05004000)
        {
            // Unless given otherwise, a row has press 0 and frequency status 0x05004000; only rtc,
            // status, press and depth vary between rows.
            Exec("insert into tab_info (rtc, freqvalue, freqstatus, press, depth, current, poi) values (@p0, 32768, @p1, @p2, @p3, 10, 0);", rtc, status, press, depth);
        }

        /// <summary>
        /// Taken from the assembly that holds ConfigDataVM, because Cookdata is not reachable by
        /// name from here.
        /// </summary>
        static readonly Type Cookdata = typeof(ConfigDataVM).Assembly.GetType("MyVScan.Util.Cookdata");

        /// <summary>The selector bits of the named Cookdata constants.</summary>
        static uint Bits(params string[] names)
        {
            // A sum gives the same result as an OR only while the named constants have no bits in
            // common.
            return (uint)names.Sum(n => (int)Cookdata.GetField(n).GetValue(null));
        }

        /// <summary>The data file with the time span from..to (seconds since 1970), as the report sets it.</summary>
        object Open(int from, int to)
        {
            // Cookdata is made with the database path as its only argument.
            object cook = Activator.CreateInstance(Cookdata, db);
            Set(cook, "start_datetime", new DateTime(1970, 1, 1).AddSeconds(from));
            Set(cook, "end_datetime", new DateTime(1970, 1, 1).AddSeconds(to));
            return cook;
        }

        static void Set(object cook, string property, object value)
        {
            Cookdata.GetProperty(property).SetValue(cook, value);
        }

        static XElement Submit(object cook, uint selector, string current, string depth, string fields, bool modeData = false)
        {
            // The arguments go in the order Submit declares them: the selector, the current and
            // depth filter texts, the field list, and the mode-summary switch.
            return (XElement)Cookdata.GetMethod("Submit").Invoke(cook, new object[] { selector, current, depth, fields, modeData });
        }

        static string Rtcs(XElement root)
        {
            // A null report counts as no rows, so an empty result compares as an empty string.
            return root == null ? "" : string.Join(",", root.Elements().Select(r => r.Element("RTC").Value));
        }

        [Fact]
        public void A_time_span_and_a_depth_filter_pick_the_rows_of_a_report()
        {
            Info(1000, 0.3);
            Info(2000, 0.4);
            Info(3000, 0.8);
            Info(4000, 0.2);
            // The span 1500 to 3500 keeps RTCs 2000 and 3000, and the depth filter drops 3000 with
            // 0.8, leaving only 2000.
            XElement root = Submit(Open(1500, 3500), Bits("idRTC", "idDEPTH"), "", "(tab_info.depth > 0) and (tab_info.depth < 0.5)", "Depth");

            Assert.Equal("2000", Rtcs(root));
            // Depth comes out with two decimals, so 0.4 prints as "0.40".
            Assert.Equal("0.40", root.Element("Record").Element("Depth").Value);
        }

        [Fact]
        public void An_area_of_interest_excludes_a_point_outside_it()
        {
            foreach (int rtc in new[] { 1000, 2000, 3000, 4000 })
            {
                Info(rtc, 1.0);
                // Latitude and longitude are both rtc / 10, so the four points lie at 100, 200,
                // 300 and 400.
                Exec("insert into tab_gps (rtc, latitude, longitude) values (@p0, @p1, @p1);", rtc, rtc / 10);
            }
            var cook = Open(0, 5000);
            foreach (string bound in new[] { "min_latitude", "min_longitude" })
                Set(cook, bound, 50);
            foreach (string bound in new[] { "max_latitude", "max_longitude" })
                Set(cook, bound, 350);

            // The area is 50 to 350 on both axes, so the point at 400 (RTC 4000) falls outside it.
            XElement root = Submit(cook, Bits("idRTC", "idDEPTH", "idLONG", "idLAT"), "", "", "Depth");

            Assert.Equal("1000,2000,3000", Rtcs(root));
            Assert.Equal("300", root.Elements().Last().Element("LatitudeValue").Value);
        }

        [Theory]
        [InlineData(null, "1000,2000,3000")]
        [InlineData("isINFOPRESS", "1000")]
        [InlineData("isINFOCONFIRM", "2000")]
        public void The_event_filter_picks_info_presses_or_confirmed_ones(string events, string rtcs)
        {
            // The three rows differ only in press: 0, 1 and 2.
            Info(1000, 1.0, 0);
            Info(2000, 1.0, 1);
            Info(3000, 1.0, 2);

            // Without an event bit all three rows come back; isINFOPRESS picks the press 0 row,
            // isINFOCONFIRM the press 1 row, and the press 2 row is in neither.
            uint selector = Bits("idRTC", "idDEPTH") | (events == null ? 0 : Bits(events));
            XElement root = Submit(Open(0, 5000), selector, "", "", "Depth");

            Assert.Equal(rtcs, Rtcs(root));
        }

        [Fact]
        public void The_mode_summary_counts_five_seconds_per_record_of_each_mode()
        {
            // The records are 5 seconds apart inside the span 1000 to 1020.
            Info(1005, 1.0, 0, 0x01000000);
            Info(1010, 1.0, 0, 0x03000000);
            Info(1015, 1.0, 0, 0x03000000);

            XElement root = Submit(Open(1000, 1020), Bits("idFREQSTA"), "", "", "Frequency Mode", true);

            Func<string, string> time = name => root.Elements().Single(r => r.Element("name").Value == name).Element("time").Value;
            // The two 0x03000000 records count as Radio (2 × 5 = 10 seconds), the one 0x01000000
            // record as Power50 (5 seconds), and the total is 15.
            Assert.Equal("10", time("Radio"));
            Assert.Equal("5", time("Power50"));
            Assert.Equal("15", time("total-time"));
        }

        [Theory]
        [InlineData(0, "Pass")]
        [InlineData(-1, "Fail")]
        public void The_last_two_self_tests_give_the_header_s_test_status_and_next_test_date(int status, string text)
        {
            Info(1000, 1.0);
            // The self-test table exists only in this test; Rawdata's other three tables are made
            // in the constructor.
            Exec("create table tab_selfte (rowid integer primary key, tabid integer, rtc integer, powerbe integer, radiobe integer, gennybe integer, status integer);");
            Exec("insert into tab_selfte (rtc, status) values (1000, 2), (1600, @p0);", status);

            object cook = Activator.CreateInstance(Cookdata, db);

            Assert.Equal(text, Cookdata.GetProperty("last_cal_staus").GetValue(cook));
            // The expected 2200 is the last test at 1600 plus the 600 seconds between the two
            // tests.
            Assert.Equal(2200u, Cookdata.GetProperty("next_cal_date").GetValue(cook));
        }

        [Fact]
        public void A_data_file_without_records_opens_from_1970()
        {
            object cook = Activator.CreateInstance(Cookdata, db);

            // With no rows, the start of the span is the 1970-01-01 epoch.
            Assert.Equal(new DateTime(1970, 1, 1), Cookdata.GetProperty("start_datetime").GetValue(cook));
        }
    }
}
