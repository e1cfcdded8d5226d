/*
 * Reads a device log stored as an SQLite database and turns query results into XML, saving each
 * result as a file in a cache folder under the user's local application data. The database
 * constructor opens the file once to record the time range, GPS bounds, self-test calibration
 * state, last vcal date and serial number. Later query methods each open their own connection on
 * the stored path. They build SQL from a bit-flag selector plus the stored rtc window and GPS
 * bounds, read the rows into Record elements and close the connection. Callers narrow a query by
 * setting start_datetime, end_datetime and the GPS bound properties before calling Submit or
 * another query, while CalReport works from Rawdata command replies instead of the database.
 */
using System;
using System.Linq;
using MMSInterop;
using System.Xml.Linq;
using System.Data;
using System.Data.SQLite;
using System.Windows;

namespace MyVScan.Util
{
    /// <summary>
    /// Holds one database path plus the query window (rtc_start/rtc_end) and GPS bounds, and
    /// exposes query methods over them. The connection, command and reader fields are not kept open
    /// between calls: each query method assigns them anew on entry.
    /// </summary>
    class Cookdata
    {
        /// <summary>
        /// Selector bit flags. Bits 0 to 7 line up with col_name_table indices, so idFREQVAL (bit
        /// 0) selects freqvalue and idMAG (bit 7) selects strength. idRTC, idLONG, idLAT and
        /// idBATLEVEL (bits 8 to 11) are appended to the select list by separate code. Changing a
        /// value here changes which SQL column Submit selects and where the reader loops expect it.
        /// </summary>
        public const int idFREQVAL = 0x00000001;    // wndatalog Item: Frequency Value
        public const int idFREQSTA = 0x00000002;    // Not used by Wndatalog. Maintained for Mco Database structure integrity.
        public const int idDEPTH = 0x00000004;      // wndatalog Item: Depth Value                   
        public const int idCURRENT = 0x00000008;    // wndatalog Item: Current Threshold
        public const int idTILT = 0x00000010;       // wndatalog Item: Swing Angle
        public const int idCOMPASS = 0x00000020;    // wndatalog Item: Compass Angle
        public const int idSENSITIVITY = 0x00000040;// wndatalog Item: Sensitivity
        public const int idMAG = 0x00000080;        // wndatalog Item: Strength
        public const int idRTC = 0x00000100;        // wndatalog Item: N/A
        public const int idLONG = 0x00000200;       // wndatalog Item: Longitude Value
        public const int idLAT = 0x00000400;        // wndatalog Item: Latitude Value   
        public const int idBATLEVEL = 0x00000800;   // wndatalog Item: Battery Level  

        /// <summary>
        /// Tested against freqstatus to split sonde names from active names within mode 5; 0x4000
        /// equals 1 &lt;&lt; 14, the same bit QueryModeSummary_old tests in SQL as (freqstatus
        /// &amp; (1&lt;&lt;14)).
        /// </summary>
        public const int noneSONDE = 0x4000;

        // Alerts
        public const int wnOVERLOAD = 0x10000;      // wndatalog Item: Overload Warning 
        public const int wnTILT = 0x20000;          // wndatalog Item: Swing Warning 
        public const int wnUPSIDEDOWN = 0x40000;    // wndatalog Item: Overhead Warning 
        public const int wnFAILED = 0x80000;        // wndatalog Item: SelfTest Failed 
        public const int wnSERVICEDUE = 0x100000;   // wndatalog Item: Service Due 
        public const int wnPROXIMITY = 0x200000;    // wndatalog Item: Proximity Warning 
        public const int wnBATTERYLOW = 0x400000;   // wndatalog Item: Low Battery 
        public const int wnUPLOADDUE = 0x800000;    // wndatalog Item: Upload Overdue 
        /// <summary>
        /// wnOVERLOAD through wnAll occupy bits 16 to 24, and Submit and QueryAlarm map bit i to
        /// wrn_name_table[i - 16], so wnAll (bit 24) selects tab_alerts.status, the ninth entry.
        /// </summary>
        public const int wnAll = 0x1000000;         // wndatalog Item: All Warning 

        /// <summary>
        /// Flags above bit 24 never add a column; they change the where clause or the join.
        /// isINFOPRESS and isINFOCONFIRM together choose a press filter, isPOI adds a poi test, and
        /// isGPSINSENSITIVE (bit 30) switches Submit to a left join on tab_gps with no spatial
        /// filter.
        /// </summary>
        public const int isINFOPRESS = 0x4000000;       // wndatalog Press!
        public const int isINFOCONFIRM = 0x8000000;     // wndatalog Confirm!
        public const int isPOI = 0x10000000;            // wndatalog Is POI
        // Diagnostic Mouse Click only
        public const int isGPSINSENSITIVE = 0x40000000;          // wndatalog GPS Insensitive


        /// <summary>
        /// Indexed by selector bit position 0 to 7, so this order must match the bit values of
        /// idFREQVAL through idMAG.
        /// </summary>
        private string[] col_name_table = new string[] { 
            "freqvalue", "freqstatus", "depth", "current", "tilt", "compass", "sensitivity", "strength" };

        /// <summary>
        /// Indexed by selector bit minus 16; the names are qualified with tab_alerts because Submit
        /// reads them through a left join onto tab_info.
        /// </summary>
        private string[] wrn_name_table = new string[] {             
            "tab_alerts.overload", "tab_alerts.swing", "tab_alerts.overhead",
            "tab_alerts.testfail", "tab_alerts.servicedue", "tab_alerts.proximity",
            "tab_alerts.lowbattery","tab_alerts.uploadoverdue", "tab_alerts.status" };

        /// <summary>
        /// Seconds since dt_origin. rtc_start and rtc_end bound the time-filtered queries as
        /// exclusive limits, and the date properties keep them in step with dt_start and dt_end.
        /// </summary>
        private uint rtc_start;
        private uint rtc_end;
        /// <summary>
        /// Self-test state filled by the database constructor: rtc_last_cal is the newest
        /// tab_selfte rtc, rtc_cal_interval the gap back to the one before it, and cal_status is
        /// Pass, Fail or indeterminate from the newest status.
        /// </summary>
        private uint rtc_last_cal;
        private uint rtc_cal_interval;
        private uint rtc_last_vcal;
        private string cal_status;
        /// <summary>
        /// Serial number read from tab_scalar by the database constructor; an empty string when
        /// that read throws.
        /// </summary>
        private string serialno_db3;

        /// <summary>
        /// Integer GPS bounds in the units stored in tab_gps. valid_GPS requires min &lt; max on
        /// both axes before Submit uses any GPS column, join or filter.
        /// </summary>
        private int minLatitude;
        private int maxLatitude;
        private int minLongitude;
        private int maxLongitude;

        /// <summary>
        /// Path given to the constructor; each query method checks it for null and for an existing
        /// file before connecting.
        /// </summary>
        private string sql_database;
        /// <summary>
        /// The plain fields serve most queries; the _selfte connection, command and reader serve
        /// only the two self-test queries.
        /// </summary>
        private SQLiteConnection dbConnection;
        private SQLiteConnection dbConnection_selfte;
        private SQLiteCommand command;
        private SQLiteCommand command_selfte;
        private SQLiteDataReader reader;
        private SQLiteDataReader reader_selfte;
        /// <summary>
        /// Last SQL text built by Submit or QueryAlarm, readable and writable through comamnd_line.
        /// </summary>
        private string sql_cmdline;

        /// <summary>
        /// Epoch for every rtc conversion: a DateTime is dt_origin plus rtc seconds, and an rtc is
        /// the seconds from dt_origin to a DateTime.
        /// </summary>
        private DateTime dt_origin = new DateTime(1970, 1, 1, 0, 0, 0);
        private DateTime dt_start = new DateTime(1970, 1, 1, 0, 0, 0);
        /// <summary>
        /// Field initializers run before either constructor, so dt_end starts at the current UTC
        /// time unless the database constructor overwrites it.
        /// </summary>
        private DateTime dt_end = System.DateTime.UtcNow;

        /// <summary>
        /// Creates an instance with no database path, so the database query methods return null, -1
        /// or 0. The window runs from the epoch up to now, and calibration is left with no last
        /// date and an 86400 interval.
        /// </summary>
        public Cookdata()
        {
            rtc_start = 0;
            // dt_start still equals the epoch here, so this yields the current seconds since the
            // epoch; the cast drops the fractional part.
            rtc_end = (UInt32)( DateTime.UtcNow - dt_start).TotalSeconds;

            minLatitude = maxLatitude = minLongitude = maxLongitude = 0;
            
            // With rtc_last_cal 0, next_cal_date then reports just this interval, 86400.
            rtc_cal_interval = 86400;
            rtc_last_cal = 0;
            rtc_last_vcal = 0;
            cal_status = "indeterminate";
        }

        /// <summary>
        /// Opens the database once to seed the window, GPS bounds and summary values, then closes
        /// it. A null or missing path returns early with rtc_start 0, rtc_end at now, GPS bounds 0,
        /// and the calibration fields at their type defaults: 0 numbers and a null status and
        /// serial. The path is still stored, so later queries check it again.
        /// </summary>
        public Cookdata(string database)
        {
            sql_database = database;
            rtc_start = 0;
            rtc_end = (UInt32)(DateTime.UtcNow - dt_start).TotalSeconds;

            minLatitude = maxLatitude = minLongitude = maxLongitude = 0;

            if (sql_database == null)
                return;

            if (!System.IO.File.Exists(sql_database))
                return;

            dbConnection = new SQLiteConnection("Data Source=" + sql_database + ";Version=3;");
            if (dbConnection == null)
                return;

            dbConnection.Open();

            // min and max over an empty table return one NULL row, which the IsDBNull test skips,
            // so rtc_start keeps 0 and rtc_end keeps the current time.
            command = new SQLiteCommand("select min(rtc) from tab_info;", dbConnection);
            object result = command.ExecuteScalar();
            if (!Convert.IsDBNull(result))
                rtc_start = Convert.ToUInt32(result);

            command.CommandText = "select max(rtc) from tab_info;";
            result = command.ExecuteScalar();
            if (!Convert.IsDBNull(result))
                rtc_end = Convert.ToUInt32(result);
            // Keeps dt_start and dt_end in step with the rtc bounds, so start_datetime and
            // end_datetime report the span of the data. Example: rtc_start 86400 gives dt_start
            // one day after dt_origin.
            dt_start = dt_origin.AddSeconds(rtc_start);
            dt_end = dt_origin.AddSeconds(rtc_end);

            // The four GPS bounds take the extremes of tab_gps, so with valid data the spatial
            // filter in Submit starts out covering nearly every stored point. The bounds are
            // exclusive, so points that lie exactly on an extreme are left out.
            command.CommandText = "select min(longitude) from tab_gps;";
            result = command.ExecuteScalar();
            if (!Convert.IsDBNull( result))
                minLongitude = Convert.ToInt32(result);

            command.CommandText = "select max(longitude) from tab_gps;";
            result = command.ExecuteScalar();
            if (!Convert.IsDBNull(result))
                maxLongitude = Convert.ToInt32(result);

            command.CommandText = "select min(latitude) from tab_gps;";
            result = command.ExecuteScalar();
            if (!Convert.IsDBNull(result))
                minLatitude = Convert.ToInt32(result);

            command.CommandText = "select max(latitude) from tab_gps;";
            result = command.ExecuteScalar();
            if (!Convert.IsDBNull(result))
                maxLatitude = Convert.ToInt32(result);

            // Convert.ToUInt32 throws on DBNull, and a missing table makes the query throw, so
            // both an empty and an absent tab_selfte land in the catch and record 0.
            command.CommandText = "select max(rtc) from tab_selfte;";
            try
            {
                rtc_last_cal = Convert.ToUInt32(command.ExecuteScalar());
            }
            catch
            {
                rtc_last_cal = 0;
            }

            // Takes the two newest rtc values and returns the older of them. With a single row the
            // subquery holds just that row, so rtc_last2 equals rtc_last_cal and the interval
            // computed below becomes 0.
            command.CommandText = "select min(rtc) from (select rtc from tab_selfte order by rtc desc limit 2);";
            UInt32 rtc_last2;
            try
            {
                rtc_last2 = Convert.ToUInt32(command.ExecuteScalar());
            }
            catch
            {
                rtc_last2 = 0;
            }

            // Either value being 0 means there is no usable self-test history, so the status stays
            // indeterminate and next_cal_date collapses to last_cal_date.
            if (rtc_last_cal == 0 || rtc_last2 == 0)
            {
                cal_status = "indeterminate";
                rtc_cal_interval = 0;
            }
            else
            {
                // Only the newest row's status matters: 0 reads as Pass and any other number as
                // Fail, while a NULL or a failing query falls into the catch as indeterminate.
                command.CommandText = "select status from tab_selfte order by rtc desc limit 1;";
                try
                {
                    Int64 status = Convert.ToInt64(command.ExecuteScalar());
                    if (status == 0)
                        cal_status = "Pass";
                    else
                        cal_status = "Fail";
                    // Example: newest rtc 1000000 and previous 913600 give an interval of 86400,
                    // so next_cal_date reports 1086400.
                    rtc_cal_interval = rtc_last_cal - rtc_last2;
                }
                catch
                {
                    cal_status = "indeterminate";
                    rtc_cal_interval = 0;
                }
            }

            // Read separately from the self-test values, so a tab_scalar failure affects only
            // last_vcal_date and leaves the calibration status intact.
            command.CommandText = "select lastvcal from tab_scalar;";
            try
            {
                rtc_last_vcal = Convert.ToUInt32(command.ExecuteScalar());
            }
            catch
            {
                rtc_last_vcal = 0;
            }

            // Convert.ToString turns a DBNull into an empty string; only an exception from the
            // query itself reaches the catch.
            command.CommandText = "select serialno from tab_scalar;";
            
            try
            {
                serialno_db3 = Convert.ToString(command.ExecuteScalar());
                
            }
            catch
            {
                serialno_db3 = "";
            }

            // The connection is closed after the constructor; every later query opens its own.
            command.Dispose();
            dbConnection.Close();
        }

        /// <summary>
        /// Setting the date also moves rtc_start, which the window filters read. Example: a value
        /// one day after dt_origin gives rtc_start 86400; any fractional seconds are dropped by the
        /// cast.
        /// </summary>
        public DateTime start_datetime
        {
            get
            {
                return dt_start;
            }
            set
            {
                dt_start = value;
                rtc_start = (UInt32)(dt_start - dt_origin).TotalSeconds;
            }
        }

        /// <summary>
        /// Setting the date moves rtc_end, the exclusive upper bound of every window filter.
        /// </summary>
        public DateTime end_datetime
        {
            get
            {
                return dt_end;
            }
            set
            {
                dt_end = value;
                rtc_end = (UInt32)(dt_end - dt_origin).TotalSeconds;
            }
        }

        /// <summary>
        /// Exposes sql_cmdline; a value set here is replaced by the next Submit or QueryAlarm,
        /// which rebuild the text from "select ".
        /// </summary>
        public string comamnd_line
        {
            get
            {
                return sql_cmdline;
            }
            set
            {
                 sql_cmdline = value;
            }
        }

        /// <summary>
        /// Plain accessors over the GPS bounds. spatial_condition reads them through these
        /// properties, so values set here limit the next Submit when valid_GPS holds.
        /// </summary>
        public int min_latitude
        {
            get { return minLatitude; }
            set { minLatitude = value;  }
        }
        public int max_latitude
        {
            get { return maxLatitude; }
            set { maxLatitude = value; }
        }
        public int min_longitude
        {
            get { return minLongitude; }
            set { minLongitude = value; }
        }
        public int max_longitude
        {
            get { return maxLongitude; }
            set { maxLongitude = value; }
        }

        /// <summary>
        /// Seconds since dt_origin of the newest self-test, or 0 when the constructor found none.
        /// </summary>
        public UInt32 last_cal_date
        {
            get { return rtc_last_cal; }
        }

        /// <summary>
        /// Sum of the last date and the interval, so with an interval of 0 it equals last_cal_date.
        /// </summary>
        public UInt32 next_cal_date
        {
            get { return rtc_last_cal + rtc_cal_interval; }
        }

        /// <summary>
        /// One of Pass, Fail or indeterminate after the database constructor; null if that
        /// constructor returned early.
        /// </summary>
        public string last_cal_staus
        {
            get { return cal_status; }
        }

        /// <summary>
        /// Seconds since dt_origin read from tab_scalar.lastvcal, or 0 when the read fails.
        /// </summary>
        public UInt32 last_vcal_date
        {
            get { return rtc_last_vcal; }
        }

        /// <summary>
        /// Serial number read from tab_scalar by the database constructor.
        /// </summary>
        public string SeriaNo
        {
            get { return serialno_db3; }
        }

        /// <summary>
        /// Zeroing all four bounds makes valid_GPS false, which removes the GPS columns, the
        /// tab_gps join and the spatial filter from the next Submit.
        /// </summary>
        public void reset_GPS()
        {
            minLatitude = maxLatitude = minLongitude = maxLongitude = 0;
        }

        /// <summary>
        /// Comparisons are strict, so a single fixed coordinate (min == max) counts as invalid.
        /// Example: latitude 10 to 20 with longitude 5 to 5 returns false.
        /// </summary>
        public bool valid_GPS()
        {
            if (minLatitude < maxLatitude && minLongitude < maxLongitude)
                return true;
            else
                return false; 
        }

        /// <summary>
        /// Builds one select over tab_info, with optional joins on tab_gps and tab_alerts, taking
        /// its columns from the selector bits. Its filters come from the press flags, cond_current,
        /// cond_depth, the rtc window, the GPS bounds and the POI flag. Rows become Record
        /// elements, and fieldText decides which selected columns are written out. With isModeData
        /// it returns a per-mode summary instead of raw records. Returns null when the database is
        /// absent, no column is selected or no row matches.
        /// </summary>
        public XElement Submit(uint selector, string cond_current, 
            string cond_depth, string fieldText, bool isModeData=false)
        {
            int n = 0, i=0;
            int freqStatus=0;
            
            // Clears the static battery filter so averaging restarts with the first row of this
            // query.
            reset_moving_average();

            // Status decoding names sonde and active modes from the frequency value, so asking for
            // status also pulls in freqvalue, which lands in the column just before it.
            if ((selector & Cookdata.idFREQSTA) != 0)
                selector |= Cookdata.idFREQVAL;

            if (sql_database == null)
                return null;

            if (!System.IO.File.Exists(sql_database))
                return null;

            // Each call opens its own connection on the stored path, and the return paths below
            // close it.
            dbConnection = new SQLiteConnection("Data Source=" + sql_database + ";Version=3;");
            if (dbConnection == null)
                return null;
                        
            dbConnection.Open();

            // Turns off synchronous writes for this connection only; the command is disposed at
            // once and the field is reassigned later.
            command = new SQLiteCommand("PRAGMA synchronous=OFF", dbConnection);
            command.ExecuteNonQuery();
            command.Dispose();

            // n counts the selected columns: first to decide whether a comma is needed, and later
            // to detect that no column was chosen at all.
            n = 0;
            sql_cmdline = "select ";

            // Attributes in tab_info
            for (i = 0; i < 8; i++)
            {
                // Example: selector 0x5 (idFREQVAL | idDEPTH) adds "freqvalue, depth", while bit 1
                // clear leaves freqstatus out.
                if ((selector & (1 << i)) != 0)
                {
                    if (n == 0)
                        sql_cmdline += col_name_table[i];
                    else
                        sql_cmdline += ", " + col_name_table[i];
                    n++;
                }
            }

            // Attributes in tab_batlog
            if ((selector & idBATLEVEL) != 0)
            {
                // Battery level sits after the eight tab_info columns and before the alerts, the
                // same place the log-data reader expects it.
                if (n == 0)
                    sql_cmdline += "batlevel";
                else
                    sql_cmdline += ", batlevel";
                n++;
            }

            // Warning Alerts
            for (i = 16; i <= 24; i++ )
            {
                // Bit i from 16 to 24 maps to wrn_name_table[i - 16]; for example wnPROXIMITY (bit
                // 21) adds tab_alerts.proximity.
                if ((selector & (1 << i)) != 0)
                {
                    if (n == 0)
                        sql_cmdline += wrn_name_table[i - 16];
                    else
                        sql_cmdline += ", " + wrn_name_table[i - 16];
                    n++;
                }
            }

            // Attributes in tab_info
            if ((selector & idRTC) != 0)
            {
                // rtc, longitude and latitude are appended last, each with a leading comma, and
                // the reader loops consume them in this same order.
                sql_cmdline += ", tab_info.rtc";
                n++;
            }

            // Attributes in tab_gps
            if (valid_GPS())
            {
                // GPS columns are selected only when valid_GPS holds, matching the join added
                // below; the reader loops test valid_GPS again before reading them.
                if ((selector & idLONG) != 0)
                {
                    sql_cmdline += ", tab_gps.longitude";
                    n++;
                }

                if ((selector & idLAT) != 0)
                {
                    sql_cmdline += ", tab_gps.latitude";
                    n++;
                }
            }

            // No selected column means there is no query to run, so the connection is closed and
            // null returned.
            if (n == 0)
            {
                command.Dispose();
                dbConnection.Close();
                return null;
            }

            sql_cmdline += " from tab_info";

            // isGPSINSENSITIVE keeps tab_info rows that lack a tab_gps row with the same rtc,
            // through a left join; otherwise the inner join drops them.
            if (valid_GPS())
            {
                if ((selector & Cookdata.isGPSINSENSITIVE) != 0)
                    sql_cmdline += " left join tab_gps on tab_info.rtc == tab_gps.rtc ";
                else
                    sql_cmdline += " inner join tab_gps on tab_info.rtc == tab_gps.rtc ";
            }
            // Alerts are always left-joined, so rows without an alert entry survive with NULL
            // alert columns.
            sql_cmdline += " left join tab_alerts on tab_info.rtc == tab_alerts.rtc ";
             
            // Each filter below is chained with " and ", so every clause must be a complete
            // expression; placeholders such as (0==0) stand in when a filter is off.
            sql_cmdline += " where";

            // Press filter from two flags. Neither or both set leave the rows unfiltered,
            // isINFOPRESS alone keeps press == 0, and isINFOCONFIRM alone keeps press == 1.
            if (((selector & (  Cookdata.isINFOPRESS)) == 0)  &&
                ((selector & (  Cookdata.isINFOCONFIRM)) == 0) )
                sql_cmdline += " (0==0)";
            else if (((selector & ( Cookdata.isINFOPRESS)) != 0)  &&
                ((selector & (Cookdata.isINFOCONFIRM)) != 0))
                sql_cmdline += " (1==1)";
            else if (((selector & ( Cookdata.isINFOPRESS)) != 0)  &&
                ((selector & ( Cookdata.isINFOCONFIRM)) == 0))
                sql_cmdline += " (tab_info.press == 0)";
            else if (((selector & ( Cookdata.isINFOPRESS)) == 0) &&
                ((selector & (Cookdata.isINFOCONFIRM)) != 0))
                sql_cmdline += " (tab_info.press == 1)";
                                    
            // cond_current and cond_depth are inserted as raw SQL expressions; a null or empty
            // value becomes an always-true placeholder.
            if (cond_current == null || cond_current.Length == 0)
                sql_cmdline += " and (2==2)";
            else
                sql_cmdline += " and " + cond_current;

            if (cond_depth == null || cond_depth.Length == 0)
                sql_cmdline += " and (3==3)";
            else
                sql_cmdline += " and " + cond_depth;

            // Applies the rtc window, exclusive on both ends, from the stored rtc_start and
            // rtc_end.
            sql_cmdline += " and " + temporal_condition();

            // Spatial bounds apply only when they are valid and the query is not GPS-insensitive,
            // since the NULL coordinates of a left-joined row would fail every comparison.
            if (valid_GPS() && ((selector & Cookdata.isGPSINSENSITIVE) == 0))
                sql_cmdline += " and " + spatial_condition();

            // Keeps only rows whose poi equals 1.
            if ((selector & Cookdata.isPOI) != 0)
            {
                sql_cmdline += " and (tab_info.poi == 1)";
            }

            sql_cmdline += ";";

            // The reader is kept in the field, and each exit path below closes it along with the
            // command and the connection.
            command = new SQLiteCommand(sql_cmdline, dbConnection);
            reader = command.ExecuteReader();
            if (!reader.HasRows)
            {
                reader.Close();
                command.Dispose();
                dbConnection.Close();
                return null;
            }

            XElement xeRoot;

            // Mode-data path: counts records per frequency mode, saves the raw per-record list and
            // a share summary to the cache folder, and returns the summary.
            if (isModeData)
            {
                XElement xeData;
                // Per-mode counters; each matching record adds 5, and the shares at the end are
                // computed from these sums.
                ulong time_132k = 0;
                ulong time_33k = 0;
                ulong time_100 = 0;
                ulong time_120 = 0;
                ulong time_radio = 0;
                ulong time_50 = 0;
                ulong time_60 = 0;
                ulong time_met = 0;
                ulong time_s131 = 0;
                ulong time_s33 = 0;
                ulong time_s512 = 0;
                ulong time_dual = 0;
                ulong time_s640 = 0;


                xeRoot = new XElement("ModeSummary");
                // Raw records go to ModeSummaryRawData.xml, while only the summary built on xeRoot
                // is returned.
                XElement xeTop = new XElement("ModeSummaryRawData");   //array of mode summary data for modal-bar-chart
                while (reader.Read())
                {
                    xeData = new XElement("Record");
                    n = 0;
                    
                    int feqValue = 0;
                    // The frequency is read first because the sonde and active modes are told
                    // apart by it below. Since idFREQSTA forces idFREQVAL, it is always read
                    // whenever a status is decoded.
                    if ((selector & Cookdata.idFREQVAL) != 0)
                    {
                        Int32.TryParse(reader[n].ToString(), out feqValue);
                        XElement XeElementMember = new XElement("FrequencyValue", feqValue);
                        xeData.Add(XeElementMember);

                        n++;
                    }
                    if ((selector & Cookdata.idFREQSTA) != 0)
                    {
                        // Without "Frequency Mode" in fieldText nothing is decoded or counted, but
                        // n still moves past the status column.
                        if (fieldText.Contains("Frequency Mode"))
                        {
                            string mode = "Error";
                            if (Int32.TryParse(reader[n].ToString(), out freqStatus))
                            {
                                // The mode id is bits 24 to 30 of freqstatus. Example: 0x05004000
                                // gives modeId 5 with the noneSONDE bit set, so at feqValue 131072
                                // the record is named Active-131k and time_132k grows by 5.
                                int modeId = (freqStatus >> 24) & 0x7F;

                                if (modeId == 1)
                                {
                                    mode = "Power50";
                                    time_50 += 5;
                                }
                                if (modeId == 2)
                                {
                                    mode = "Power60";
                                    time_60 += 5;
                                }
                                if (modeId == 3)
                                {
                                    mode = "Radio";
                                    time_radio += 5;
                                }
                                if (modeId == 4)
                                {
                                    mode = "Metal";
                                    time_met += 5;
                                }
                                if (modeId == 9) {
                                    mode = "Dual Active";
                                    time_dual += 5;
                                }
                                // Mode 5 is split by the noneSONDE bit: clear picks a Sonde name
                                // and set picks an Active or CP name, each keyed by exact
                                // frequency. A frequency with no match keeps the name Error and
                                // adds to no counter.
                                if (modeId == 5)
                                {
                                    if ((freqStatus & noneSONDE) == 0)
                                    {
                                        if (feqValue == 131072)
                                        {
                                            mode = "Sonde-131k";
                                            time_s131 += 5;
                                        }
                                        else if (feqValue == 32768)
                                        {
                                            mode = "Sonde-33k";
                                            time_s33 += 5;
                                        }
                                        else if (feqValue == 512)
                                        {
                                            mode = "Sonde-512";
                                            time_s512 +=5;
                                        }
                                        else if (feqValue == 640)
                                        {
                                            mode = "Sonde-640";
                                            time_s640+=5;
                                        }

                                    }
                                    else
                                    {
                                        if (feqValue == 131072)
                                        {
                                            mode = "Active-131k";
                                            time_132k += 5;
                                        }
                                        else if (feqValue == 32768)
                                        {
                                            mode = "Active-33k";
                                            time_33k += 5;
                                        }
                                        else if (feqValue == 100)
                                        {
                                            mode = "CP100";
                                            time_100 += 5;
                                        }
                                        else if (feqValue == 120)
                                        {
                                            mode = "CP120";
                                            time_120 += 5;
                                        }
                                    }
                                }
                            }

                            XElement XeElementMember = new XElement("FrequencyMode", mode);
                            xeData.Add(XeElementMember);
                        }

                        n++;
                    }

                    // This loop reads only the frequency, RTC and GPS columns, taking them in
                    // select-list order.
                    if ((selector & Cookdata.idRTC) != 0)
                    {
                        XElement XeElementMember = new XElement("RTC", reader[n++]);
                        xeData.Add(XeElementMember);
                    }

                    // When GPS is invalid or not selected, an empty LongitudeValue keeps every
                    // record the same shape.
                    if (valid_GPS() && (selector & Cookdata.idLONG) != 0)
                    {
                        XElement XeElementMember = new XElement("LongitudeValue", reader[n++]);
                        xeData.Add(XeElementMember);
                    }
                    else
                    {
                        XElement XeElementMember = new XElement("LongitudeValue", "");
                        xeData.Add(XeElementMember);
                    }

                    // Latitude is the last selected column, so n is not advanced after it.
                    if (valid_GPS() && (selector & Cookdata.idLAT) != 0)
                    {
                        XElement XeElementMember = new XElement("LatitudeValue", reader[n]);
                        xeData.Add(XeElementMember);
                    }
                    else
                    {
                        XElement XeElementMember = new XElement("LatitudeValue", "");
                        xeData.Add(XeElementMember);
                    }

                    xeTop.Add(xeData);
                }
                // Cache folder under LocalApplicationData: Path.Combine gets a single string that
                // is already joined, so the backslash concatenation alone forms the path. The
                // folder is created on demand before saving.
                String appCache = System.IO.Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData) + @"\PELRAVAN\MyvScan");
                if (!System.IO.Directory.Exists(appCache))
                {
                    System.IO.Directory.CreateDirectory(appCache);
                }
                xeTop.Save(appCache + @"/ModeSummaryRawData.xml");

                // Sum of all counters. It is forced to 1 when empty so the divisions stay defined;
                // no mode record is added then.
                ulong total = time_132k + time_33k + time_100 + time_120 + time_radio + time_50 + time_60 + time_met + time_s131 + time_s33 + time_dual
                    + time_s640 + time_s512;
                if (total == 0)
                    total = 1;
                XElement mRecord;
                XElement mName;
                XElement mValue;
                XElement mTime;
                // Only modes seen at least once get a record. Example: time_50 = 15 and time_radio
                // = 5 give a total of 20, so Power50's value is 0.7500 and Radio's 0.2500, each
                // with its raw sum in time.
                if (time_132k >= 1)
                {
                    mRecord = new XElement("Record");
                    mName = new XElement("name", "Active-131k");
                    mValue = new XElement("value", ((float)time_132k / (float)total).ToString("F4"));
                    mTime = new XElement("time", time_132k);

                    mRecord.Add(mName);
                    mRecord.Add(mValue);
                    mRecord.Add(mTime);
                    xeRoot.Add(mRecord);
                }
                
                if (time_33k >= 1)
                {
                    mRecord = new XElement("Record");
                    mName = new XElement("name", "Active-33k");
                    mValue = new XElement("value", ((float)time_33k / (float)total).ToString("F4"));
                    mTime = new XElement("time", time_33k);

                    mRecord.Add(mName);
                    mRecord.Add(mValue);
                    mRecord.Add(mTime);
                    xeRoot.Add(mRecord);
                }
                
                if (time_100 >= 1)
                {
                    mRecord = new XElement("Record");
                    mName = new XElement("name", "CP100");
                    mValue = new XElement("value", ((float)time_100 / (float)total).ToString("F4"));
                    mTime = new XElement("time", time_100);

                    mRecord.Add(mName);
                    mRecord.Add(mValue);
                    mRecord.Add(mTime);
                    xeRoot.Add(mRecord);
                }

                if (time_120 >= 1)
                {
                    mRecord = new XElement("Record");
                    mName = new XElement("name", "CP120");
                    mValue = new XElement("value", ((float)time_120 / (float)total).ToString("F4"));
                    mTime = new XElement("time", time_120);

                    mRecord.Add(mName);
                    mRecord.Add(mValue);
                    mRecord.Add(mTime);
                    xeRoot.Add(mRecord);
                }
                
                if (time_radio >= 1)
                {
                    mRecord = new XElement("Record");
                    mName = new XElement("name", "Radio");
                    mValue = new XElement("value", ((float)time_radio / (float)total).ToString("F4"));
                    mTime = new XElement("time", time_radio);

                    mRecord.Add(mName);
                    mRecord.Add(mValue);
                    mRecord.Add(mTime);
                    xeRoot.Add(mRecord);
                }
                
                if (time_50 >= 1)
                {
                    mRecord = new XElement("Record");
                    mName = new XElement("name", "Power50");
                    mValue = new XElement("value", ((float)time_50 / (float)total).ToString("F4"));
                    mTime = new XElement("time", time_50);

                    mRecord.Add(mName);
                    mRecord.Add(mValue);
                    mRecord.Add(mTime);
                    xeRoot.Add(mRecord);
                }
                
                if (time_60 >= 1)
                {
                    mRecord = new XElement("Record");
                    mName = new XElement("name", "Power60");
                    mValue = new XElement("value", ((float)time_60 / (float)total).ToString("F4"));
                    mTime = new XElement("time", time_60);

                    mRecord.Add(mName);
                    mRecord.Add(mValue);
                    mRecord.Add(mTime);
                    xeRoot.Add(mRecord);
                }
                
                if (time_met >= 1)
                {
                    mRecord = new XElement("Record");
                    mName = new XElement("name", "Metal");
                    mValue = new XElement("value", ((float)time_met / (float)total).ToString("F4"));
                    mTime = new XElement("time", time_met);

                    mRecord.Add(mName);
                    mRecord.Add(mValue);
                    mRecord.Add(mTime);
                    xeRoot.Add(mRecord);
                }
                if (time_dual >= 1)
                {
                    mRecord = new XElement("Record");
                    mName = new XElement("name", "Dual Active");
                    mValue = new XElement("value", ((float)time_dual / (float)total).ToString("F4"));
                    mTime = new XElement("time", time_dual);

                    mRecord.Add(mName);
                    mRecord.Add(mValue);
                    mRecord.Add(mTime);
                    xeRoot.Add(mRecord);
                }
                if (time_s131 >= 1)
                {
                    mRecord = new XElement("Record");
                    mName = new XElement("name", "Sonde-131k");
                    mValue = new XElement("value", ((float)time_s131 / (float)total).ToString("F4"));
                    mTime = new XElement("time", time_s131);

                    mRecord.Add(mName);
                    mRecord.Add(mValue);
                    mRecord.Add(mTime);
                    xeRoot.Add(mRecord);
                }
                if (time_s33 >= 1)
                {
                    mRecord = new XElement("Record");
                    mName = new XElement("name", "Sonde-33k");
                    mValue = new XElement("value", ((float)time_s33 / (float)total).ToString("F4"));
                    mTime = new XElement("time", time_s33);

                    mRecord.Add(mName);
                    mRecord.Add(mValue);
                    mRecord.Add(mTime);
                    xeRoot.Add(mRecord);
                }
                if (time_s512 >= 1)
                {
                    mRecord = new XElement("Record");
                    mName = new XElement("name", "Sonde-512");
                    mValue = new XElement("value", ((float)time_s512 / (float)total).ToString("F4"));
                    mTime = new XElement("time", time_s512);

                    mRecord.Add(mName);
                    mRecord.Add(mValue);
                    mRecord.Add(mTime);
                    xeRoot.Add(mRecord);
                }
                if (time_s640 >= 1)
                {
                    mRecord = new XElement("Record");
                    mName = new XElement("name", "Sonde-640");
                    mValue = new XElement("value", ((float)time_s640 / (float)total).ToString("F4"));
                    mTime = new XElement("time", time_s640);

                    mRecord.Add(mName);
                    mRecord.Add(mValue);
                    mRecord.Add(mTime);
                    xeRoot.Add(mRecord);
                }
                // Closing record carries the total; when no mode was counted it reads 1 because of
                // the adjustment above.
                mRecord = new XElement("Record");
                mName = new XElement("name", "total-time");
                mValue = new XElement("value", total.ToString());
                mTime = new XElement("time", total);

                mRecord.Add(mName);
                mRecord.Add(mValue);
                mRecord.Add(mTime);
                xeRoot.Add(mRecord);

                // Same cache folder; this save replaces any earlier ModeSummary.xml, including one
                // written by QueryModeSummary.
                String cache = System.IO.Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData) + @"\PELRAVAN\MyvScan");
                if (!System.IO.Directory.Exists(cache))
                {
                    System.IO.Directory.CreateDirectory(cache);
                }
                xeRoot.Save(cache + @"/ModeSummary.xml");
                reader.Close();
                command.Dispose();
                dbConnection.Close();



            }
            else
            {
                // Log-data path: one Record per row, holding the columns that are both selected
                // and named in fieldText, saved as Datalog.xml.
                xeRoot = new XElement("LogData");
                while (reader.Read() )
                {
                    XElement xeRecord = new XElement("Record");
                    // n must advance for every selected column, in the order the select list was
                    // built, whether or not fieldText asks for that column to be shown.
                    n = 0;  // n: used to indicated the cloumn. 
                    i = 0;

                    if ((selector & Cookdata.idFREQVAL) != 0)
                    {
                        // The loop variable i is reused here to hold the parsed frequency for the
                        // mode naming below; TryParse leaves it 0 on failure.
                        Int32.TryParse(reader[n].ToString(), out i); 
                        XElement xeData = new XElement("FrequencyValue", i);
                        xeRecord.Add(xeData);
                        
                        n++;
                    }
                    if ((selector & Cookdata.idFREQSTA) != 0)
                    {
                        if (fieldText.Contains("Frequency Mode"))
                        {
                            string mode = "Error";
                            // Same decoding as in the mode-data path, but without counting time.
                            if (Int32.TryParse(reader[n].ToString(), out freqStatus))
                            {
                                int modeId = (freqStatus >> 24) & 0x7F;

                                if (modeId == 1)
                                  mode = "Power50";
                                if (modeId == 2)
                                    mode = "Power60";
                                if (modeId == 3)
                                    mode = "Radio";
                                if (modeId == 4)
                                    mode = "Metal";

                                if (modeId == 9)
                                    mode = "Dual Active";

                                if (modeId == 5)
                                {
                                    if ((freqStatus & noneSONDE) == 0)
                                    {
                                        if (i == 131072)
                                            mode = "Sonde-131k";
                                        else if (i == 32768)
                                            mode = "Sonde-33k";
                                        else if (i == 512)
                                            mode = "Sonde-512";
                                        else if (i == 640)
                                            mode = "Sonde-640";

                                    }
                                    else
                                    {
                                        if (i == 131072)
                                            mode = "Active-131k";
                                        else if (i == 32768)
                                            mode = "Active-33k";
                                        else if (i == 100)
                                            mode = "CP100";
                                        else if (i == 120)
                                            mode = "CP120";
                                    }
                                }

                            }

                            XElement xeData = new XElement("FrequencyMode", mode);
                            xeRecord.Add(xeData);
                        }

                        n++;
                    }
                    if ((selector & Cookdata.idDEPTH) != 0)
                    {
                        if (fieldText.Contains("Depth"))
                        {
                            // On a failed parse TryParse leaves tempFloat at 0, so a NULL depth is
                            // written as 0 without two-decimal formatting, while a parsed 1.5 is
                            // written as 1.50.
                            float tempFloat;
                            if (float.TryParse(reader[n].ToString(), out tempFloat))
                            {
                                XElement xeData = new XElement("Depth", tempFloat.ToString("F2"));
                                xeRecord.Add(xeData);
                            }
                            else
                            {
                                XElement xeData = new XElement("Depth", tempFloat);
                                xeRecord.Add(xeData);
                            }

                        }
                        n++;
                    }
                    if ((selector & Cookdata.idCURRENT) != 0)
                    {
                        if (fieldText.Contains("Current"))
                        {
                            float tempFloat;
                            if (float.TryParse( reader[n].ToString(), out tempFloat))
                            {
                                XElement xeData = new XElement("Current", tempFloat.ToString("F2"));
                                xeRecord.Add(xeData);
                            }
                            else
                            {
                                XElement xeData = new XElement("Current", tempFloat);
                                xeRecord.Add(xeData);
                            }

                        }
                        n++;
                    }
                    if ((selector & Cookdata.idTILT) != 0)
                    {
                        if (fieldText.Contains("Swing Angle"))
                        {
                            double tempDouble = 0.0;
                            double.TryParse(reader[n].ToString(), out tempDouble);
                            // Raw angles scale so that 2^30 equals 90. Example: raw 536870912
                            // (2^29) becomes 45.000, and a failed parse yields 0.000.
                            tempDouble = tempDouble / (Math.Pow(2, 30) / 90);
                            XElement xeData = new XElement("Swing", tempDouble.ToString("F3"));
                            xeRecord.Add(xeData);
                        }
                        n++;
                    }
                    if ((selector & Cookdata.idCOMPASS) != 0)
                    {
                        if (fieldText.Contains("Compass Angle"))
                        {
                            double tempDouble = 0.0;
                            double.TryParse(reader[n].ToString(), out tempDouble);
                            tempDouble = tempDouble / (Math.Pow(2, 30) / 90);
                            XElement xeData = new XElement("Compass", tempDouble.ToString("F3"));
                            xeRecord.Add(xeData);
                        }
                        n++;
                    }
                    // Sensitivity and strength are copied as stored, without parsing or
                    // formatting.
                    if ((selector & Cookdata.idSENSITIVITY) != 0)
                    {
                        if (fieldText.Contains("Sensitivity Setting"))
                        {
                            XElement xeData = new XElement("Sensitivity", reader[n]);
                            xeRecord.Add(xeData);
                        }
                        n++;
                    }

                    if ((selector & Cookdata.idMAG) != 0)
                    {
                        if (fieldText.Contains("Strength"))
                        {
                            XElement xeData = new XElement("Strength", reader[n]);
                            xeRecord.Add(xeData);
                        }
                        n++;
                    }

                    if ((selector & Cookdata.idBATLEVEL) != 0)
                    {
                        if (fieldText.Contains("Battery Level"))
                        {
                            // Readings are clamped to 0 to 255, smoothed over the last five rows,
                            // then scaled to a percentage of 256. Example: readings 200 and 56
                            // average 128 and are written as 50. A failed parse feeds 0 into the
                            // average.
                            double r = 0;
                            if (double.TryParse(reader[n].ToString(), out r))
                            {
                                if (r >= 255.0)
                                    r = 255.0;
                                else if (r <= 0)
                                    r = 0;
                            }
                            add_moving_average(r);
                            r = get_moving_average();
                            XElement xeData = new XElement("Battery", r.ToString("F0"));
                            xeRecord.Add(xeData);
                        }
                        n++;
                    }
                    // Alert columns follow battery in bit order 16 to 24, matching the select
                    // list, and are written as stored.
                    if ((selector & Cookdata.wnOVERLOAD) != 0)
                    {
                        if (fieldText.Contains("Overload Warning"))
                        {
                            XElement xeData = new XElement("OverloadWarning", reader[n]);
                            xeRecord.Add(xeData);
                        }
                        n++;
                    }
                    if ((selector & Cookdata.wnTILT) != 0)
                    {
                        if (fieldText.Contains("Swing Warning"))
                        {
                            XElement xeData = new XElement("SwingWarning", reader[n]);
                            xeRecord.Add(xeData);
                        }
                        n++;
                    }
                    if ((selector & Cookdata.wnUPSIDEDOWN) != 0)
                    {
                        if (fieldText.Contains("Overhead Warning"))
                        {
                            XElement xeData = new XElement("OverheadWarning", reader[n]);
                            xeRecord.Add(xeData);
                        }
                        n++;
                    }
                    if ((selector & Cookdata.wnFAILED) != 0)
                    {
                        if (fieldText.Contains("SelfTest Failed"))
                        {
                            XElement xeData = new XElement("Selftestfail", reader[n]);
                            xeRecord.Add(xeData);
                        }
                        n++;
                    }
                    if ((selector & Cookdata.wnSERVICEDUE) != 0)
                    {
                        if (fieldText.Contains("Service Due"))
                        {
                            XElement xeData = new XElement("Servicedue", reader[n]);
                            xeRecord.Add(xeData);
                        }
                        n++;
                    }
                    if ((selector & Cookdata.wnPROXIMITY) != 0)
                    {
                        if (fieldText.Contains("Proximity Warning"))
                        {
                            XElement xeData = new XElement("ProximityWarning", reader[n]);
                            xeRecord.Add(xeData);
                        }
                        n++;
                    }
                    if ((selector & Cookdata.wnBATTERYLOW) != 0)
                    {
                        if (fieldText.Contains("Low Battery"))
                        {
                            XElement xeData = new XElement("LowBattery", reader[n]);
                            xeRecord.Add(xeData);
                        }
                        n++;
                    }
                    if ((selector & Cookdata.wnUPLOADDUE) != 0)
                    {
                        if (fieldText.Contains("Upload Overdue"))
                        {
                            XElement xeData = new XElement("UploadOverdue", reader[n]);
                            xeRecord.Add(xeData);
                        }
                        n++;
                    }    
                    if ((selector & Cookdata.wnAll) != 0)
                    {
                        if (fieldText.Contains("All Warning"))
                        {
                            XElement xeData = new XElement("AllWarning", reader[n]);
                            xeRecord.Add(xeData);
                        }
                        n++;
                    }                    
                    // RTC comes after all alert columns, then longitude and latitude, the same
                    // order as the select list.
                    if ((selector & Cookdata.idRTC) != 0)
                    {
                        XElement xeData = new XElement("RTC", reader[n++]);
                        xeRecord.Add(xeData);
                    }

                    if (valid_GPS() && (selector & Cookdata.idLONG) != 0)
                    {
                        XElement xeData = new XElement("LongitudeValue", reader[n++]);
                        xeRecord.Add(xeData);
                    }
                    else
                    {
                        XElement xeData = new XElement("LongitudeValue", "");
                        xeRecord.Add(xeData);
                    }

                    if (valid_GPS() && (selector & Cookdata.idLAT) != 0)
                    {
                        XElement xeData = new XElement("LatitudeValue", reader[n]);
                        xeRecord.Add(xeData);
                    }
                    else
                    {
                        XElement xeData = new XElement("LatitudeValue", "");
                        xeRecord.Add(xeData);
                    }

                    xeRoot.Add(xeRecord);
                }

                // Saves the full log as Datalog.xml in the cache folder before closing the reader,
                // the command and the connection.
                String appCache = System.IO.Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData) + @"\PELRAVAN\MyvScan");
                if (!System.IO.Directory.Exists(appCache))
                {
                    System.IO.Directory.CreateDirectory(appCache);
                }
                xeRoot.Save(appCache + @"/Datalog.xml");
                reader.Close();
                command.Dispose();
                dbConnection.Close();
            }
            return xeRoot;
        }

        /// <summary>
        /// Reads only tab_alerts within the exclusive rtc window, for the selected alert bits plus
        /// rtc when idRTC is set, and saves AlarmTimeLine.xml. Returns null with no database, with
        /// no alert bit selected, or when no row matches.
        /// </summary>
        public XElement QueryAlarm(uint selector, string fieldText)
        {
            int n = 0, i = 0;

            if (sql_database == null)
                return null;

            if (!System.IO.File.Exists(sql_database))
                return null;

            dbConnection = new SQLiteConnection("Data Source=" + sql_database + ";Version=3;");

            if (dbConnection == null)
                return null;
            dbConnection.Open();

            command = new SQLiteCommand("PRAGMA synchronous=OFF", dbConnection);
            command.ExecuteNonQuery();
            command.Dispose();

            n = 0;
            sql_cmdline = "select ";

            // Alerts
            for (i = 16; i <= 24; i++)
            {
                // Same bit-to-name mapping as in Submit: bit i selects wrn_name_table[i - 16].
                if ((selector & (1 << i)) != 0)
                {
                    if (n == 0)
                        sql_cmdline += wrn_name_table[i - 16];
                    else
                        sql_cmdline += ", " + wrn_name_table[i - 16];
                    n++;
                }
            }

            // Unlike Submit, only alert bits count here, so idRTC alone does not produce a query.
            if (n == 0)
            {
                command.Dispose();
                dbConnection.Close();
                return null;
            }

            // RTC
            if ((selector & idRTC) != 0)
            {
                sql_cmdline += ", tab_alerts.rtc";
            }

            sql_cmdline += " from tab_alerts where ";
            // POI here keeps any nonzero poi, while Submit and QueryCompass test poi == 1.
            if ((selector & Cookdata.isPOI)!=0)
            {
                sql_cmdline += "(tab_alerts.poi != 0) and ";
                sql_cmdline += String.Format(" (({0} < tab_alerts.rtc) and (tab_alerts.rtc < {1})); ", rtc_start, rtc_end);
            }
            else
            {
                sql_cmdline += String.Format(" (({0} < tab_alerts.rtc) and (tab_alerts.rtc < {1})); ", rtc_start, rtc_end);
            }

            command = new SQLiteCommand(sql_cmdline, dbConnection);
            reader = command.ExecuteReader();
            if (!reader.HasRows)
            {
                reader.Close();
                command.Dispose();
                dbConnection.Close();
                return null;
            }

            XElement xeRoot = new XElement("Alarm");
            XElement xeData;
            while (reader.Read())
            {
                XElement xeRecord = new XElement("Record");
                // Columns are consumed in bit order 16 to 24 with rtc last; n moves past each
                // selected column even when fieldText leaves it out.
                n = 0;
                
                // Warning Alerts
                if ((selector & Cookdata.wnOVERLOAD) != 0)
                {
                    if (fieldText.Contains("Overload Warning"))
                    {
                        xeData = new XElement("OverloadWarning", reader[n]);
                        xeRecord.Add(xeData);
                    }
                    n++;
                }
                if ((selector & Cookdata.wnTILT) != 0)
                {
                    if (fieldText.Contains("Swing Warning"))
                    {
                        xeData = new XElement("SwingWarning", reader[n]);
                        xeRecord.Add(xeData);
                    }
                    n++;
                }
                if ((selector & Cookdata.wnUPSIDEDOWN) != 0)
                {
                    if (fieldText.Contains("Overhead Warning"))
                    {
                        xeData = new XElement("OverheadWarning", reader[n]);
                        xeRecord.Add(xeData);
                    }
                    n++;
                }
                if ((selector & Cookdata.wnFAILED) != 0)
                {
                    if (fieldText.Contains("SelfTest Failed"))
                    {
                        xeData = new XElement("Selftestfail", reader[n]);
                        xeRecord.Add(xeData);
                    }
                    n++;
                }
                if ((selector & Cookdata.wnSERVICEDUE) != 0)
                {
                    if (fieldText.Contains("Service Due"))
                    {
                        xeData = new XElement("Servicedue", reader[n]);
                        xeRecord.Add(xeData);
                    }
                    n++;
                }
                if ((selector & Cookdata.wnPROXIMITY) != 0)
                {
                    if (fieldText.Contains("Proximity Warning"))
                    {
                        xeData = new XElement("ProximityWarning", reader[n]);
                        xeRecord.Add(xeData);
                    }
                    n++;
                }
                if ((selector & Cookdata.wnBATTERYLOW) != 0)
                {
                    if (fieldText.Contains("Low Battery"))
                    {
                        xeData = new XElement("LowBattery", reader[n]);
                        xeRecord.Add(xeData);
                    }
                    n++;
                }
                if ((selector & Cookdata.wnUPLOADDUE) != 0)
                {
                    if (fieldText.Contains("Upload Overdue"))
                    {
                        xeData = new XElement("UploadOverdue", reader[n]);
                        xeRecord.Add(xeData);
                    }
                    n++;
                }
                if ((selector & Cookdata.wnAll) != 0)
                {
                    if (fieldText.Contains("All Warning"))
                    {
                        xeData = new XElement("AllWarning", reader[n]);
                        xeRecord.Add(xeData);
                    }
                    n++;
                }

                if ((selector & Cookdata.idRTC) != 0)
                {
                    xeData = new XElement("RTC", reader[n++]);
                    xeRecord.Add(xeData);
                }
                xeRoot.Add(xeRecord);
            }

            // Saved as AlarmTimeLine.xml in the cache folder before closing.
            String appCache = System.IO.Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData) + @"\PELRAVAN\MyvScan");
            if (!System.IO.Directory.Exists(appCache))
            {
                System.IO.Directory.CreateDirectory(appCache);
            }
            xeRoot.Save(appCache + @"/AlarmTimeLine.xml");
            reader.Close();
            command.Dispose();
            dbConnection.Close();

            return xeRoot;
        }

        /// <summary>
        /// Exclusive window on tab_info.rtc, so rows stamped exactly at rtc_start or rtc_end are
        /// excluded. Example: start 100 and end 200 keep 101 to 199.
        /// </summary>
        private string temporal_condition()
        {

            return String.Format( " (({0} < tab_info.rtc) and (tab_info.rtc < {1})) ", rtc_start, rtc_end);
        }
        /// <summary>
        /// Exclusive on all four sides using the property values, so a point lying exactly on a
        /// bound is dropped.
        /// </summary>
        private string spatial_condition()
        {
            return string.Format(" (({0} < tab_gps.latitude) and (tab_gps.latitude < {1}) and ({2} < tab_gps.longitude) and (tab_gps.longitude < {3})) ", 
                min_latitude, max_latitude, min_longitude, max_longitude);
        }
        /// <summary>
        /// These are static, so the five-sample battery filter is shared by every Cookdata
        /// instance; Submit resets it at the start of each call.
        /// </summary>
        static int avg_filter_ptr = 0;
        static int avg_filter_run = 0;
        static double[] avg_filter_sample = new double[5];
        private void reset_moving_average()
        {
            for (int i = 0; i < 5; i++)
                avg_filter_sample[i] = 0;
            avg_filter_ptr = 0;
            avg_filter_run = 0;
        }
        /// <summary>
        /// Circular write: ptr wraps from 4 back to 0 and run stops at 5. After six samples, slot 0
        /// holds the sixth and the first is gone.
        /// </summary>
        private void add_moving_average(double e)
        {
            avg_filter_sample[avg_filter_ptr] = e;
            avg_filter_ptr++;
            avg_filter_run++;
            if (avg_filter_ptr >= 5)
                avg_filter_ptr = 0;
            if (avg_filter_run >= 5)
                avg_filter_run = 5;
        }
        /// <summary>
        /// Averages the first run slots. Before the buffer fills, run equals the number of samples,
        /// which sit in slots 0 to run-1; once it is full, all five slots are used. Returns 0
        /// before any sample.
        /// </summary>
        private double get_moving_average()
        {
            double sum = 0;
            if (avg_filter_run == 0)
                return 0;
            for (int i = 0; i < avg_filter_run; i++)
                sum += avg_filter_sample[i];
            // The divide by 256 and multiply by 100 turn the 0 to 255 range into a percentage; for
            // example an average of 255 gives 99.6, written as 100 with F0.
            return sum / avg_filter_run / 256 * 100;
        }

        /// <summary>
        /// Runs the caller's SQL as given and returns ExecuteNonQuery's result, or -1 when there is
        /// no database path or file.
        /// </summary>
        public int uniExecNonQuery(string sql_cmd)
        {
            if (sql_database == null)
                return -1;

            if (!System.IO.File.Exists(sql_database))
                return -1;

            dbConnection = new SQLiteConnection("Data Source=" + sql_database + ";Version=3;");

            if (dbConnection == null)
                return -1;

            dbConnection.Open();

            command = new SQLiteCommand(sql_cmd, dbConnection);
            int r = command.ExecuteNonQuery();
            command.Dispose();
            dbConnection.Close();
            return r;
        }


        /// <summary>
        /// Runs the caller's SQL and reads the first two columns of each row as longitude then
        /// latitude, so the query must select them in that order. Saves GPSData.xml and returns
        /// null when there is no database or no row.
        /// </summary>
        public XElement uniExecQuery(string sql_cmd)
        {
            if (sql_database == null)
                return null;

            if (!System.IO.File.Exists(sql_database))
                return null;

            dbConnection = new SQLiteConnection("Data Source=" + sql_database + ";Version=3;");

            if (dbConnection == null)
                return null;

            dbConnection.Open();

            command = new SQLiteCommand(sql_cmd, dbConnection);
            reader = command.ExecuteReader();
            if (!reader.HasRows)
            {
                reader.Close();
                command.Dispose();
                dbConnection.Close();
                return null;
            }

            XElement xeRoot = new XElement("GPSData");

            while (reader.Read())
            {
                XElement xeData = new XElement("Record");

                // Values are copied as stored; a NULL column becomes an empty element.
                XElement xeElementMember = new XElement("LongitudeValue", reader[0]);
                xeData.Add(xeElementMember);

                xeElementMember = new XElement("LatitudeValue", reader[1]);
                xeData.Add(xeElementMember);

                xeRoot.Add(xeData);
            }


            String appCache = System.IO.Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData) + @"\PELRAVAN\MyvScan");
            if (!System.IO.Directory.Exists(appCache))
            {
                System.IO.Directory.CreateDirectory(appCache);
            }
            xeRoot.Save(appCache + @"/GPSData.xml");
            reader.Close();
            command.Dispose();
            dbConnection.Close();           

            return xeRoot;
        }

        /// <summary>
        /// Reads tab_selfex rows in the exclusive rtc window, keeps at most 1000 records, and saves
        /// SelfTestData.xml. Returns null when there is no database or no matching row.
        /// </summary>
        public XElement QuerySelfTestData()
        {
            if (sql_database == null)
                return null;

            if (!System.IO.File.Exists(sql_database))
                return null;

            // Uses the separate _selfte connection, command and reader fields rather than the
            // shared ones.
            dbConnection_selfte = new SQLiteConnection("Data Source=" + sql_database + ";Version=3;");

            if (dbConnection_selfte == null)
                return null;

            dbConnection_selfte.Open();

            // Raw data

            command_selfte = new SQLiteCommand(
                    string.Format("select rtc, freqid, dtop_low, dbot_low, dphase_low, dtop_high, dbot_high, dphase_high from " +
                        " tab_selfex where rtc > {0} and rtc < {1};", rtc_start, rtc_end),
                    dbConnection_selfte);
            reader_selfte = command_selfte.ExecuteReader();

            if (!reader_selfte.HasRows)
            {
                dbConnection_selfte.Close();
                return null;
            }

            XElement xeRoot = new XElement("SelfTestData");
            XElement xeData;

            int count = 0; // limit maximal xml element count to 1000

            // Read runs before the counter test, and count++ compares the old value, so counts 0
            // to 999 pass and the loop stops after 1000 records.
            while (reader_selfte.Read() && (count++ < 1000))
            {
                XElement xeRecord = new XElement("Record");

                xeData = new XElement("RTC", reader_selfte[0]);
                xeRecord.Add(xeData);

                xeData = new XElement("freqid", reader_selfte[1]);
                xeRecord.Add(xeData);

                xeData = new XElement("dtop_low", reader_selfte[2]);
                xeRecord.Add(xeData);

                xeData = new XElement("dbot_low", reader_selfte[3]);
                xeRecord.Add(xeData);

                xeData = new XElement("dphase_low", reader_selfte[4]);
                xeRecord.Add(xeData);

                xeData = new XElement("dtop_high", reader_selfte[5]);
                xeRecord.Add(xeData);

                xeData = new XElement("dbot_high", reader_selfte[6]);
                xeRecord.Add(xeData);

                xeData = new XElement("dphase_high", reader_selfte[7]);
                xeRecord.Add(xeData);

                xeRoot.Add(xeRecord);
            }

            String appCache = System.IO.Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData) + @"\PELRAVAN\MyvScan");
            if (!System.IO.Directory.Exists(appCache))
            {
                System.IO.Directory.CreateDirectory(appCache);
            }
            xeRoot.Save(appCache + @"/SelfTestData.xml");
            command_selfte.Dispose();
            dbConnection_selfte.Close();

            return xeRoot;
        }

        /// <summary>
        /// Reads the tab_selfte summary rows in the exclusive rtc window, capped at 1000 records
        /// like the raw data, and saves SelfTestSummary.xml.
        /// </summary>
        public XElement QuerySelfTestSummary()
        {
            if (sql_database == null)
                return null;

            if (!System.IO.File.Exists(sql_database))
                return null;

            dbConnection_selfte = new SQLiteConnection("Data Source=" + sql_database + ";Version=3;");

            if (dbConnection_selfte == null)
                return null;

            dbConnection_selfte.Open();

            // Summary data:

            command_selfte = new SQLiteCommand(
                    string.Format("select rtc, powerbe, radiobe, gennybe, status from " +
                        " tab_selfte where rtc > {0} and rtc < {1};", rtc_start, rtc_end),
                    dbConnection_selfte);
            reader_selfte = command_selfte.ExecuteReader();

            if (!reader_selfte.HasRows)
            {
                dbConnection_selfte.Close();
                return null;
            }

            XElement xeRoot = new XElement("SelfTestSummary");
            XElement xeData;

            int count = 0; // limit maximal xml element count to 1000
            while (reader_selfte.Read() && (count++ < 1000))
            {
                XElement xeRecord = new XElement("Record");

                xeData = new XElement("RTC", reader_selfte[0]);
                xeRecord.Add(xeData);

                xeData = new XElement("powerbe", reader_selfte[1]);
                xeRecord.Add(xeData);

                xeData = new XElement("radiobe", reader_selfte[2]);
                xeRecord.Add(xeData);

                // The gennybe column is written under the element name activebe.
                xeData = new XElement("activebe", reader_selfte[3]);
                xeRecord.Add(xeData);

                // A status of 0 is Pass, while any other number, and anything that does not parse,
                // NULL included, is Fail.
                int status = 0;
                if (Int32.TryParse(reader_selfte[4].ToString(), out status))
                {
                    if (status == 0)
                        xeData = new XElement("Status", "Pass");
                    else
                        xeData = new XElement("Status", "Fail");
                }
                else
                    xeData = new XElement("Status", "Fail");

                xeRecord.Add(xeData);

                xeRoot.Add(xeRecord);
            }

            String appCache = System.IO.Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData) + @"\PELRAVAN\MyvScan");
            if (!System.IO.Directory.Exists(appCache))
            {
                System.IO.Directory.CreateDirectory(appCache);
            }
            xeRoot.Save(appCache + @"/SelfTestSummary.xml");
            command_selfte.Dispose();
            dbConnection_selfte.Close();

            return xeRoot;
        }

        /// <summary>
        /// Reads tab_status rows in the exclusive rtc window and reduces each event bit field to
        /// one marker value, passing the frequency value and status through as text.
        /// QueryModeSummary builds its intervals from this result, and it is also saved as
        /// TimeLineEvent.xml.
        /// </summary>
        public XElement QueryTimeLineEvent()
        {
            uint Status = 0;

            if (sql_database == null)
                return null;

            if (!System.IO.File.Exists(sql_database))
                return null;

            dbConnection = new SQLiteConnection("Data Source=" + sql_database + ";Version=3;");

            if (dbConnection == null)
                return null;

            dbConnection.Open();

            command = new SQLiteCommand(
                    string.Format("select rtc, eventmarker, freqvalue, freqstatus from " +
                        " tab_status where rtc > {0} and rtc < {1};", rtc_start, rtc_end),
                    dbConnection);
            reader = command.ExecuteReader();

            if (!reader.HasRows)
            {
                dbConnection.Close();
                return null;
            }

            XElement xeRoot = new XElement("TimeLineEvent");


            while (reader.Read())
            {
                XElement xeRecord = new XElement("Record");

                XElement xeData = new XElement("RTC", reader[0]);
                xeRecord.Add(xeData);

                // Rows whose eventmarker does not parse as an unsigned number are skipped entirely
                // rather than written with a default.
                if (UInt32.TryParse(reader[1].ToString(), out Status))
                {
                    // Bits are tested lowest first, so the lowest set bit among 0 to 4 decides.
                    // Example: 0x14 (bits 2 and 4) yields 1, while 0 or only higher bits yield 0.
                    if ((Status & (1 << 0)) != 0)
                    {
                        xeData = new XElement("Eventmarker", 3);  //calibrate == 3
                    }
                    else if ((Status & (1 << 1)) != 0)
                    {
                        xeData = new XElement("Eventmarker", -3); //memoryfull == -3
                    }
                    else if ((Status & (1 << 2)) != 0)
                    {
                        xeData = new XElement("Eventmarker", 1);  //power50 == 1
                    }
                    else if ((Status & (1 << 3)) != 0)
                    {
                        xeData = new XElement("Eventmarker", 2);  //power60 == 2
                    }
                    else if ((Status & (1 << 4)) != 0)
                    {
                        xeData = new XElement("Eventmarker", -2); //batteryswitch == -2
                    }
                    else
                    {
                        xeData = new XElement("Eventmarker", 0);  //feqchanged == 0
                    }
                    xeRecord.Add(xeData);

                    // Frequency value and status are kept as text; QueryModeSummary compares the
                    // value as a string and parses the status itself.
                    xeData = new XElement("FreqValue", reader[2].ToString());
                    xeRecord.Add(xeData);

                    xeData = new XElement("FreqStatus", reader[3].ToString());
                    xeRecord.Add(xeData);

                    xeRoot.Add(xeRecord);
                }


            }

            String appCache = System.IO.Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData) + @"\PELRAVAN\MyvScan");
            if (!System.IO.Directory.Exists(appCache))
            {
                System.IO.Directory.CreateDirectory(appCache);
            }
            xeRoot.Save(appCache + @"/TimeLineEvent.xml");
            command.Dispose();
            dbConnection.Close();

            return xeRoot;
        }


        // Quality Check Query

        public int QueryLQQ(out float lqq1, out float lqq2, out float lqq3, out float lqq4)
        {
            // Computes four ratios over the whole database, ignoring the rtc window: rows with
            // press == 1, compass and tilt values outside a fixed range, and self-test days per
            // day with data. Returns 1 with the ratios set, or 0 with all four left at 0.
            UInt32 data_count, press_count, onetilt_count, onecompass_count;
            UInt32 cali_days = 0;
            UInt32 test_days = 0;
            UInt32 temp_rtc;
            UInt32 temp_date = 0;

            lqq1 = 0;
            lqq2 = 0;
            lqq3 = 0;
            lqq4 = 0;
            if (sql_database == null)
                return 0;

            if (!System.IO.File.Exists(sql_database))
                return 0;

            dbConnection = new SQLiteConnection("Data Source=" + sql_database + ";Version=3;");

            if (dbConnection == null)
                return 0;

            dbConnection.Open();
            command = new SQLiteCommand("select count() from tab_info;", dbConnection);
            data_count = Convert.ToUInt32(command.ExecuteScalar());

            command.CommandText = "select count() from tab_info where press == 1;";
            press_count = Convert.ToUInt32(command.ExecuteScalar());

            // Counts rows whose compass lies below the low bound or above the high bound; the tilt
            // query uses the same two bounds.
            command.CommandText = "select count() from tab_info where (compass < 119304647) or (compass > 4175662648);";
            onecompass_count = Convert.ToUInt32(command.ExecuteScalar());

            command.CommandText = "select count() from tab_info where (tilt < 119304647) or (tilt > 4175662648);";
            onetilt_count = Convert.ToUInt32(command.ExecuteScalar());

            // No self-test rows end the method with 0, even when tab_info has data.
            command.CommandText = "select rtc from tab_selfte;";
            reader = command.ExecuteReader();
            if (!reader.HasRows)
            {
                reader.Close();
                command.Dispose();
                dbConnection.Close();
                return 0;
            }

            temp_date = 0;                 
            while (reader.Read())
            {
                // rtc / 86400 gives a whole-day index, and a day is counted each time it differs
                // from the previous row's. Example: rtc 90000, 100000 and 180000 give days 1, 1
                // and 2, a count of 2. The tracker starts at 0, and the count depends on row order
                // because only changes between neighbours are counted.
                temp_rtc = Convert.ToUInt32(reader[0]) / 86400;
                if (temp_rtc != temp_date)
                    cali_days++;
                temp_date = temp_rtc;
            }

            reader.Close();

            // The day tracker is reset so the tab_info pass counts its own days from scratch.
            temp_date = 0;
            command.CommandText = "select rtc from tab_info;";
            reader = command.ExecuteReader();
            if (!reader.HasRows)
            {
                reader.Close();
                command.Dispose();
                dbConnection.Close();
                return 0;
            }
            while (reader.Read())
            {
                temp_rtc = Convert.ToUInt32(reader[0]) / 86400;
                if (temp_rtc != temp_date)
                    test_days++;
                temp_date = temp_rtc;
            }

            reader.Close();
            command.Dispose();
            dbConnection.Close();

            // Both denominators must be nonzero. Example: 3 self-test days over 10 data days give
            // lqq4 0.3.
            if (data_count < 1 || test_days < 1)
                return 0;
            else
            {

                // 1.0F forces float division; integer division would turn every ratio below 1 into
                // 0.
                lqq1 = 1.0F *press_count / data_count;
                lqq2 = 1.0F * onecompass_count / data_count;
                lqq3 = 1.0F * onetilt_count / data_count;
                lqq4 = 1.0F * cali_days / test_days;
                return 1;
            }
        }

        /// <summary>
        /// Counts tab_info rows per mode with one SQL count each, limited to the rtc window and
        /// press = 2, and saves the shares to ModeSummary.xml. It counts rows rather than time
        /// between events, and its records carry no time element.
        /// </summary>
        public XElement QueryModeSummary_old()
        {
            int time_132k = 0;
            int time_33k = 0;
            int time_100 = 0;
            int time_120 = 0;
            int time_radio = 0;
            int time_50 = 0;
            int time_60 = 0;
            int time_met = 0;
            int time_s131 = 0;
            int time_s33 = 0;
            int time_s640 = 0;
            int time_s512 = 0;

            int time_dual = 0;

            if (sql_database == null)
                return null;

            if (!System.IO.File.Exists(sql_database))
                return null;

            dbConnection = new SQLiteConnection("Data Source=" + sql_database + ";Version=3;");

            if (dbConnection == null)
                return null;

            dbConnection.Open();
            // Active 131k means frequency 131072 with bit 14 (noneSONDE) set, excluding mode 9;
            // the sonde counts further down require that bit to be clear instead.
            command = new SQLiteCommand(
                    string.Format("select count(freqvalue) from tab_info where rtc > {0} and rtc < {1} and freqvalue = 131072 and ((freqstatus & (1<<14))!=0) and ((freqstatus>>24)&127) != 9 and press=2;", rtc_start, rtc_end),
                    dbConnection);
            {
                object result;
                result = command.ExecuteScalar();
                if (result != null)
                    time_132k = Convert.ToInt32(result);
            }
            command.CommandText = string.Format("select count(freqvalue) from tab_info where rtc > {0} and rtc < {1} and freqvalue = 32768 and ((freqstatus & (1<<14))!=0) and ((freqstatus>>24)&127) != 9 and press=2;", rtc_start, rtc_end);
            {
                object result;
                result = command.ExecuteScalar();
                if (result != null)
                    time_33k = Convert.ToInt32(result);
            }

            command.CommandText = string.Format("select count(freqvalue) from tab_info where rtc > {0} and rtc < {1} and freqvalue = 100 and press=2;", rtc_start, rtc_end);
            {
                object result;
                result = command.ExecuteScalar();
                if (result != null)
                    time_100 = Convert.ToInt32(result);
            }
            command.CommandText = string.Format("select count(freqvalue) from tab_info where rtc > {0} and rtc < {1} and freqvalue = 120 and press=2;", rtc_start, rtc_end);
            {
                object result;
                result = command.ExecuteScalar();
                if (result != null)
                    time_120 = Convert.ToInt32(result);
            }
            // Mode ids 3, 1, 2, 4 and 9 come from bits 24 to 30 as in Submit, with no frequency
            // test.
            command.CommandText = string.Format("select count(freqvalue) from tab_info where rtc > {0} and rtc < {1} and ((freqstatus>>24)&127) = 3 and press=2;", rtc_start, rtc_end);
            {
                object result;
                result = command.ExecuteScalar();
                if (result != null)
                    time_radio = Convert.ToInt32(result);
            }
            command.CommandText = string.Format("select count(freqvalue) from tab_info where rtc > {0} and rtc < {1} and ((freqstatus>>24)&127) = 1 and press=2;", rtc_start, rtc_end);
            {
                object result;
                result = command.ExecuteScalar();
                if (result != null)
                    time_50 = Convert.ToInt32(result);
            }
            command.CommandText = string.Format("select count(freqvalue) from tab_info where rtc > {0} and rtc < {1} and ((freqstatus>>24)&127) = 2 and press=2;", rtc_start, rtc_end);
            {
                object result;
                result = command.ExecuteScalar();
                if (result != null)
                    time_60 = Convert.ToInt32(result);
            }
            command.CommandText = string.Format("select count(freqvalue) from tab_info where rtc > {0} and rtc < {1} and ((freqstatus>>24)&127) = 4 and press=2;", rtc_start, rtc_end);
            {
                object result;
                result = command.ExecuteScalar();
                if (result != null)
                    time_met = Convert.ToInt32(result);
            }
            command.CommandText = string.Format("select count(freqvalue) from tab_info where rtc > {0} and rtc < {1} and ((freqstatus>>24)&127) = 9 and press=2;", rtc_start, rtc_end);
            {
                object result;
                result = command.ExecuteScalar();
                if (result != null)
                    time_dual = Convert.ToInt32(result);
            }
            command.CommandText = string.Format("select count(freqvalue) from tab_info where rtc > {0} and rtc < {1} and freqvalue = 131072 and ((freqstatus & (1<<14))==0) and press=2;", rtc_start, rtc_end);
            {
                object result;
                result = command.ExecuteScalar();
                if (result != null)
                    time_s131 = Convert.ToInt32(result);
            }
            command.CommandText = string.Format("select count(freqvalue) from tab_info where rtc > {0} and rtc < {1} and freqvalue = 32768 and ((freqstatus & (1<<14))==0) and press=2;", rtc_start, rtc_end);
            {
                object result;
                result = command.ExecuteScalar();
                if (result != null)
                    time_s33 = Convert.ToInt32(result);
            }

            command.CommandText = string.Format("select count(freqvalue) from tab_info where rtc > {0} and rtc < {1} and freqvalue = 512 and ((freqstatus & (1<<14))==0) and press=2;", rtc_start, rtc_end);
            {
                object result;
                result = command.ExecuteScalar();
                if (result != null)
                    time_s512 = Convert.ToInt32(result);
            }
            command.CommandText = string.Format("select count(freqvalue) from tab_info where rtc > {0} and rtc < {1} and freqvalue = 640 and ((freqstatus & (1<<14))==0) and press=2;", rtc_start, rtc_end);
            {
                object result;
                result = command.ExecuteScalar();
                if (result != null)
                    time_s640 = Convert.ToInt32(result);
            }
            command.Dispose();
            dbConnection.Close();

            XElement xeRoot = new XElement("ModeSummary");


            // Forced to 1 when empty, in which case only the total-time record is written, with
            // value 1.
            int total = time_132k + time_33k + time_100 + time_120 + time_radio + time_50 + time_60 + time_met + time_s131 + time_s33
                + time_s512 + time_s640 + time_dual;
            if (total == 0)
                total = 1;


            if (time_132k >= 1)
            {
                XElement xeData = new XElement("Record");
                XElement xeName = new XElement("name", "Active-131k");
                XElement xeValue = new XElement("value", ((float)time_132k / (float)total).ToString("F4"));

                xeData.Add(xeName);
                xeData.Add(xeValue);
                xeRoot.Add(xeData);
            }
            if (time_33k >= 1)
            {
                XElement xeData = new XElement("Record");
                XElement xeName = new XElement("name", "Active-33k");
                XElement xeValue = new XElement("value", ((float)time_33k / (float)total).ToString("F4"));

                xeData.Add(xeName);
                xeData.Add(xeValue);
                xeRoot.Add(xeData);
            }
            if (time_100 >= 1)
            {
                XElement xeData = new XElement("Record");
                XElement xeName = new XElement("name", "CP100");
                XElement xeValue = new XElement("value", ((float)time_100 / (float)total).ToString("F4"));

                xeData.Add(xeName);
                xeData.Add(xeValue);
                xeRoot.Add(xeData);
            }
            if (time_120 >= 1)
            {
                XElement xeData = new XElement("Record");
                XElement xeName = new XElement("name", "CP120");
                XElement xeValue = new XElement("value", ((float)time_120 / (float)total).ToString("F4"));

                xeData.Add(xeName);
                xeData.Add(xeValue);
                xeRoot.Add(xeData);
            }
            if (time_radio >= 1)
            {
                XElement xeData = new XElement("Record");
                XElement xeName = new XElement("name", "Radio");
                XElement xeValue = new XElement("value", ((float)time_radio / (float)total).ToString("F4"));

                xeData.Add(xeName);
                xeData.Add(xeValue);
                xeRoot.Add(xeData);
            }
            if (time_50 >= 1)
            {
                XElement xeData = new XElement("Record");
                XElement xeName = new XElement("name", "Power50");
                XElement xeValue = new XElement("value", ((float)time_50 / (float)total).ToString("F4"));

                xeData.Add(xeName);
                xeData.Add(xeValue);
                xeRoot.Add(xeData);
            }
            if (time_60 >= 1)
            {
                XElement xeData = new XElement("Record");
                XElement xeName = new XElement("name", "Power60");
                XElement xeValue = new XElement("value", ((float)time_60 / (float)total).ToString("F4"));

                xeData.Add(xeName);
                xeData.Add(xeValue);
                xeRoot.Add(xeData);
            }
            if (time_met >= 1)
            {
                XElement xeData = new XElement("Record");
                XElement xeName = new XElement("name", "Metal");
                XElement xeValue = new XElement("value", ((float)time_met / (float)total).ToString("F4"));

                xeData.Add(xeName);
                xeData.Add(xeValue);
                xeRoot.Add(xeData);
            }
            if (time_dual >= 1)
            {
                XElement xeData = new XElement("Record");
                XElement xeName = new XElement("name", "Dual Active");
                XElement xeValue = new XElement("value", ((float)time_dual / (float)total).ToString("F4"));

                xeData.Add(xeName);
                xeData.Add(xeValue);
                xeRoot.Add(xeData);
            }
            if (time_s131 >= 1)
            {
                XElement xeData = new XElement("Record");
                XElement xeName = new XElement("name", "Sonde-131k");
                XElement xeValue = new XElement("value", ((float)time_s131 / (float)total).ToString("F4"));

                xeData.Add(xeName);
                xeData.Add(xeValue);
                xeRoot.Add(xeData);
            }
            if (time_s33 >= 1)
            {
                XElement xeData = new XElement("Record");
                XElement xeName = new XElement("name", "Sonde-33k");
                XElement xeValue = new XElement("value", ((float)time_s33 / (float)total).ToString("F4"));

                xeData.Add(xeName);
                xeData.Add(xeValue);
                xeRoot.Add(xeData);
            }
            if (time_s512 >= 1)
            {
                XElement xeData = new XElement("Record");
                XElement xeName = new XElement("name", "Sonde-512");
                XElement xeValue = new XElement("value", ((float)time_s512 / (float)total).ToString("F4"));

                xeData.Add(xeName);
                xeData.Add(xeValue);
                xeRoot.Add(xeData);
            }
            if (time_s640 >= 1)
            {
                XElement xeData = new XElement("Record");
                XElement xeName = new XElement("name", "Sonde-640");
                XElement xeValue = new XElement("value", ((float)time_s640 / (float)total).ToString("F4"));

                xeData.Add(xeName);
                xeData.Add(xeValue);
                xeRoot.Add(xeData);
            }

            XElement xeTotal = new XElement("Record");
            XElement xeTotalName = new XElement("name", "total-time");
            XElement xeTotalValue = new XElement("value", (total).ToString());

            xeTotal.Add(xeTotalName);
            xeTotal.Add(xeTotalValue);
            xeRoot.Add(xeTotal);

            String appCache = System.IO.Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData) + @"\PELRAVAN\MyvScan");
            if (!System.IO.Directory.Exists(appCache))
            {
                System.IO.Directory.CreateDirectory(appCache);
            }
            xeRoot.Save(appCache + @"/ModeSummary.xml");

            return xeRoot;
        }

        /// <summary>
        /// Measures time per mode from the event timeline: each pair of consecutive events forms an
        /// interval, and its length is added to the mode and frequency active at its start. Shares
        /// of the total are saved to ModeSummary.xml and returned. The rtc window applies through
        /// QueryTimeLineEvent.
        /// </summary>
        public XElement QueryModeSummary()
        {
            ulong time_132k = 0;
            ulong time_33k = 0;
            ulong time_100 = 0;
            ulong time_120 = 0;
            ulong time_radio = 0;
            ulong time_50 = 0;
            ulong time_60 = 0;
            ulong time_met = 0;
            ulong time_s131 = 0;
            ulong time_s33 = 0;
            ulong time_s512 = 0;
            ulong time_s640 = 0;
            ulong time_dual = 0;


            
            // A start time of 0 means no interval is open; the end time is set only at the moment
            // an interval closes and is cleared right after.
            ulong temp_start_time = 0;
            ulong temp_end_time = 0;
            
            long temp_freqSta = 0;
            
            string temp_freqVal = String.Empty;

            
            // A null timeline, from no database or no rows, becomes an empty sequence, giving a
            // summary with only the total record.
            XElement timeLine = QueryTimeLineEvent();

            foreach (XElement xeEvent in (timeLine != null ? timeLine.Elements() : Enumerable.Empty<XElement>()))
            {
                string freqValueText = xeEvent.Element("FreqValue").Value;
                string freqStatusText = xeEvent.Element("FreqStatus").Value;
                string eventMarkerText = xeEvent.Element("Eventmarker").Value;

                // A status that fails to parse becomes 0, which matches no mode id and has no
                // noneSONDE bit.
                long.TryParse(freqStatusText, out long tempFreqSta);

                int tempEventMarker;
                ulong tempTime;
                
                // Events whose marker or RTC does not parse are ignored, and neither open nor
                // close an interval.
                if (int.TryParse(eventMarkerText, out tempEventMarker) && ulong.TryParse(xeEvent.Element("RTC").Value, out tempTime))
                {
                    
                    // Marker 3 always restarts the interval at this event, dropping the time since
                    // the previous start without counting it.
                    if (temp_start_time == 0 || tempEventMarker == 3)
                    {
                        temp_start_time = tempTime;
                        temp_freqSta = tempFreqSta;

                        temp_freqVal = freqValueText;
                    }
                    else if (temp_end_time == 0)
                    {
                        temp_end_time = tempTime;
                
                        // A span that is not positive counts as 0 rather than wrapping in the
                        // unsigned subtraction. Example: a start at 1000 in mode 1 and this event
                        // at 1060 add 60 to time_50.
                        ulong time_length = temp_end_time>temp_start_time ? temp_end_time - temp_start_time : 0;

                        // The mode-id buckets and the frequency switch below are independent, so
                        // one interval can add to both; for example mode 9 at 32768 adds to
                        // time_dual and time_s33.
                        if (((temp_freqSta >> 24) & 0x7f) == 3)
                            time_radio += time_length;
                        if (((temp_freqSta >> 24) & 0x7f) == 1)
                            time_50 += time_length;
                        if (((temp_freqSta >> 24) & 0x7f) == 2)
                            time_60 += time_length;
                        if (((temp_freqSta >> 24) & 0x7f) == 4)
                            time_met += time_length;
                        if (((temp_freqSta >> 24) & 0x7f) == 9)
                            time_dual += time_length;


                        // The frequency is compared as the text stored in the event. At 32768 or
                        // 131072 the Active bucket needs noneSONDE set and a mode other than 9;
                        // otherwise the time goes to the Sonde bucket.
                        switch (temp_freqVal)
                        {
                            case "32768":
                                if (((temp_freqSta >> 24) & 0x7f) != 9 && (temp_freqSta & noneSONDE) != 0)
                                    time_33k += time_length;
                                else
                                    time_s33 += time_length;
                                break;
                            case "131072":
                                if (((temp_freqSta >> 24) & 0x7f) != 9 && (temp_freqSta & noneSONDE) != 0)
                                    time_132k += time_length;
                                else
                                    time_s131 += time_length;
                                break;
                            case "100":
                                time_100 += time_length;
                                break;
                            case "120":
                                time_120 += time_length;
                                break;
                            case "512":
                                time_s512 += time_length;
                                break;
                            case "640":
                                time_s640 += time_length;
                                break;
                        }
                        // This event's time becomes the start of the next interval, carrying its
                        // frequency and status forward.
                        temp_start_time = temp_end_time;
                        temp_end_time = 0;
                        temp_freqVal = freqValueText;
                        temp_freqSta = tempFreqSta;


                    }
                    
                // Marker -3 clears all interval state after any counting above, so the next event
                // opens a fresh interval and the time up to it is not counted.
                if (tempEventMarker == -3)
                    {
                        temp_end_time = 0;
                        temp_start_time = 0;
                        temp_freqSta = 0;
                        temp_freqVal = string.Empty;

                    }

                }
            }


            XElement xeRoot = new XElement("ModeSummary");

            // Forced to 1 when empty, so the shares stay defined and the total record then reads
            // 1.
            ulong total = time_132k + time_33k + time_100 + time_120 + time_radio + time_50 + time_60 + time_met + time_s131 + time_s33
                + time_dual + time_s512 + time_s640;
            if (total == 0)
                total = 1;

            if (time_132k >= 1)
            {
                XElement xeData = new XElement("Record");
                XElement xeName = new XElement("name", "Active-131k");
                XElement xeValue = new XElement("value", ((float)time_132k / (float)total).ToString("F4"));

                xeData.Add(xeName);
                xeData.Add(xeValue);
                xeRoot.Add(xeData);
            }
            if (time_33k >= 1)
            {
                XElement xeData = new XElement("Record");
                XElement xeName = new XElement("name", "Active-33k");
                XElement xeValue = new XElement("value", ((float)time_33k / (float)total).ToString("F4"));

                xeData.Add(xeName);
                xeData.Add(xeValue);
                xeRoot.Add(xeData);
            }
            if (time_100 >= 1)
            {
                XElement xeData = new XElement("Record");
                XElement xeName = new XElement("name", "CP100");
                XElement xeValue = new XElement("value", ((float)time_100 / (float)total).ToString("F4"));

                xeData.Add(xeName);
                xeData.Add(xeValue);
                xeRoot.Add(xeData);
            }
            if (time_120 >= 1)
            {
                XElement xeData = new XElement("Record");
                XElement xeName = new XElement("name", "CP120");
                XElement xeValue = new XElement("value", ((float)time_120 / (float)total).ToString("F4"));

                xeData.Add(xeName);
                xeData.Add(xeValue);
                xeRoot.Add(xeData);
            }
            if (time_radio >= 1)
            {
                XElement xeData = new XElement("Record");
                XElement xeName = new XElement("name", "Radio");
                XElement xeValue = new XElement("value", ((float)time_radio / (float)total).ToString("F4"));

                xeData.Add(xeName);
                xeData.Add(xeValue);
                xeRoot.Add(xeData);
            }
            if (time_50 >= 1)
            {
                XElement xeData = new XElement("Record");
                XElement xeName = new XElement("name", "Power50");
                XElement xeValue = new XElement("value", ((float)time_50 / (float)total).ToString("F4"));

                xeData.Add(xeName);
                xeData.Add(xeValue);
                xeRoot.Add(xeData);
            }
            if (time_60 >= 1)
            {
                XElement xeData = new XElement("Record");
                XElement xeName = new XElement("name", "Power60");
                XElement xeValue = new XElement("value", ((float)time_60 / (float)total).ToString("F4"));

                xeData.Add(xeName);
                xeData.Add(xeValue);
                xeRoot.Add(xeData);
            }
            if (time_met >= 1)
            {
                XElement xeData = new XElement("Record");
                XElement xeName = new XElement("name", "Metal");
                XElement xeValue = new XElement("value", ((float)time_met / (float)total).ToString("F4"));

                xeData.Add(xeName);
                xeData.Add(xeValue);
                xeRoot.Add(xeData);
            }
            if (time_dual >= 1)
            {
                XElement xeData = new XElement("Record");
                XElement xeName = new XElement("name", "Dual Active");
                XElement xeValue = new XElement("value", ((float)time_dual / (float)total).ToString("F4"));

                xeData.Add(xeName);
                xeData.Add(xeValue);
                xeRoot.Add(xeData);
            }
            if (time_s131 >= 1)
            {
                XElement xeData = new XElement("Record");
                XElement xeName = new XElement("name", "Sonde-131k");
                XElement xeValue = new XElement("value", ((float)time_s131 / (float)total).ToString("F4"));

                xeData.Add(xeName);
                xeData.Add(xeValue);
                xeRoot.Add(xeData);
            }
            if (time_s33 >= 1)
            {
                XElement xeData = new XElement("Record");
                XElement xeName = new XElement("name", "Sonde-33k");
                XElement xeValue = new XElement("value", ((float)time_s33 / (float)total).ToString("F4"));

                xeData.Add(xeName);
                xeData.Add(xeValue);
                xeRoot.Add(xeData);
            }
            if (time_s512 >= 1)
            {
                XElement xeData = new XElement("Record");
                XElement xeName = new XElement("name", "Sonde-512");
                XElement xeValue = new XElement("value", ((float)time_s512 / (float)total).ToString("F4"));

                xeData.Add(xeName);
                xeData.Add(xeValue);
                xeRoot.Add(xeData);
            }
            if (time_s640 >= 1)
            {
                XElement xeData = new XElement("Record");
                XElement xeName = new XElement("name", "Sonde-640");
                XElement xeValue = new XElement("value", ((float)time_s640 / (float)total).ToString("F4"));

                xeData.Add(xeName);
                xeData.Add(xeValue);
                xeRoot.Add(xeData);
            }

            XElement xeTotal = new XElement("Record");
            XElement xeTotalName = new XElement("name", "total-time");
            XElement xeTotalValue = new XElement("value", (total).ToString());

            xeTotal.Add(xeTotalName);
            xeTotal.Add(xeTotalValue);
            xeRoot.Add(xeTotal);

            String appCache = System.IO.Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData) + @"\PELRAVAN\MyvScan");
            if (!System.IO.Directory.Exists(appCache))
            {
                System.IO.Directory.CreateDirectory(appCache);
            }
            xeRoot.Save(appCache + @"/ModeSummary.xml");

            return xeRoot;
        }

        /// <summary>
        /// Builds a calibration report from replies to Rawdata commands rather than from the
        /// database, and saves CalReport.xml. It reads a serial number, a record count and a date
        /// and time, then for each index the frequency, the current and four top and bottom values.
        /// Returns null if detection fails or the first reply is null.
        /// </summary>
        public XElement CalReport()
        {
            String result;
            String[] pieces;
            int count;
            Rawdata rd = new Rawdata();
            if (rd.DetectvScan_bin() == false)
                return null;

            String serial_no = string.Empty;
            result = rd.command_vscan_2way("$MTC,1005*00\r\n", "$MTR,1005");
            if (result == null)
                return null;


            // Splitting on both ',' and '*' makes the text after '*' its own piece, so indices
            // count comma fields from the start of the reply.
            pieces = result.Split(new char[] { ',', '*' });
            serial_no = pieces[3];

            XElement xeRoot = new XElement("CalReport");

            // pieces[3] gives the number of records to fetch; if it does not parse, count is 0 and
            // the loop below adds none.
            result = rd.command_vscan_2way("$MTC,2003,0*00\r\n", "$MTR,2003");
            pieces = result.Split(new char[] { ',', '*' });
            int.TryParse(pieces[3], out count);

            // pieces[4] and pieces[5] become the report's date and time elements, placed before
            // any record.
            result = rd.command_vscan_2way("$MTC,2013,0*00\r\n", "$MTR,2013");
            pieces = result.Split(new char[] { ',', '*' });
            XElement xeData = new XElement("date", pieces[4]);
            XElement xeElementMember = new XElement("time", pieces[5]);
            xeRoot.Add(xeData);
            xeRoot.Add(xeElementMember);


            // Each index needs two commands: 2004 supplies the frequency and current, and 2007 the
            // bottom and top high and low values. All six values go into one record.
            for (int i = 0; i < count; i++)
            {
                result = rd.command_vscan_2way("$MTC,2004,0," + i.ToString() + "*00\r\n", "$MTR,2004");
                pieces = result.Split(new char[] { ',', '*' });
                xeData = new XElement("frequency", pieces[4]);
                xeElementMember = new XElement("current", pieces[5]);

                result = rd.command_vscan_2way("$MTC,2007,0," + i.ToString() + "*00\r\n", "$MTR,2007");
                pieces = result.Split(new char[] { ',', '*' });
                XElement xeBottomHigh = new XElement("bottom_high", pieces[4]);
                XElement xeBottomLow = new XElement("bottom_low", pieces[5]);

                XElement xeTopHigh = new XElement("top_high", pieces[6]);
                XElement xeTopLow = new XElement("top_low", pieces[7]);
                XElement xeRecord = new XElement("record");
                xeRecord.Add(xeData);
                xeRecord.Add(xeElementMember);
                xeRecord.Add(xeBottomHigh);
                xeRecord.Add(xeBottomLow);
                xeRecord.Add(xeTopHigh);
                xeRecord.Add(xeTopLow);
                xeRoot.Add(xeRecord);


            }

            // Closes the Rawdata session once every index has been read, before the report is
            // saved.
            rd.ClosevScan_bin();

            String appCache = System.IO.Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData) + @"\PELRAVAN\MyvScan");
            if (!System.IO.Directory.Exists(appCache))
            {
                System.IO.Directory.CreateDirectory(appCache);
            }
            xeRoot.Save(appCache + @"/CalReport.xml");

            return xeRoot;
        }

        /// <summary>
        /// Returns rtc and the scaled compass angle for tab_info rows in the exclusive rtc window,
        /// using the same press and POI filters as Submit plus the given current and depth
        /// conditions. Saves Compass.xml and returns null when there is no database or no row.
        /// </summary>
        public XElement QueryCompass(uint selector, string cond_current, string cond_depth)
        {
            if (sql_database == null)
                return null;

            if (!System.IO.File.Exists(sql_database))
                return null;

            dbConnection = new SQLiteConnection("Data Source=" + sql_database + ";Version=3;");

            if (dbConnection == null)
                return null;
            dbConnection.Open();

            string str;

            // Same press mapping as Submit: neither or both flags mean no filter, isINFOPRESS
            // alone gives press == 0 and isINFOCONFIRM alone gives press == 1.
            if (((selector & (Cookdata.isINFOPRESS)) == 0) &&
                ((selector & (Cookdata.isINFOCONFIRM)) == 0))
                str = "(0==0)";
            else if (((selector & (Cookdata.isINFOPRESS)) != 0) &&
                ((selector & (Cookdata.isINFOCONFIRM)) != 0))
                str = "(1==1)";
            else if (((selector & (Cookdata.isINFOPRESS)) != 0) &&
                ((selector & (Cookdata.isINFOCONFIRM)) == 0))
                str = "(tab_info.press == 0)";
            else if (((selector & (Cookdata.isINFOPRESS)) == 0) &&
                ((selector & (Cookdata.isINFOCONFIRM)) != 0))
                str = "(tab_info.press == 1)";
            else
                str = String.Empty;

            if ((selector & Cookdata.isPOI)!=0)
                    str +=" and (tab_info.poi == 1)";

            // Empty conditions become always-true placeholders so the chain of "and" clauses stays
            // valid; other strings are inserted as SQL.
            command = new SQLiteCommand(
                    string.Format("select rtc, compass from tab_info where rtc > {0} and rtc < {1} and {2} and {3} and {4};", 
                    rtc_start, rtc_end, cond_current==string.Empty? "(2==2)":cond_current, cond_depth == string.Empty? "(3==3)":cond_depth, str), 
                    dbConnection);
            reader = command.ExecuteReader();
            if (!reader.HasRows)
            {
                command.Dispose();
                dbConnection.Close();
                return null;
            }

            XElement xeRoot = new XElement("Compass");
            XElement xeData;

            while (reader.Read())
            {
                XElement xeRecord = new XElement("Record");

                xeData = new XElement("RTC", reader[0]);
                xeRecord.Add(xeData);

                double val = 0.0;
                double.TryParse(reader[1].ToString(), out val);
                // Same scale as in Submit: 2^30 raw equals 90.000, so raw 2^29 gives 45.000, and a
                // failed parse gives 0.000.
                val /= (Math.Pow(2, 30) / 90);

                xeData = new XElement("Compass", val.ToString("F3"));
                xeRecord.Add(xeData);

                xeRoot.Add(xeRecord);
            }

            String appCache = System.IO.Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData) + @"\PELRAVAN\MyvScan");
            if (!System.IO.Directory.Exists(appCache))
            {
                System.IO.Directory.CreateDirectory(appCache);
            }
            // Saved as Compass.xml in the cache folder, then the command and the connection are
            // released.
            xeRoot.Save(appCache + @"/Compass.xml");
            command.Dispose();
            dbConnection.Close();

            return xeRoot;
        }
    }
}
