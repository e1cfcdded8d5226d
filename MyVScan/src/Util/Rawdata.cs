/*
 * Downloads a handheld locator's numbered log files and loads their binary records into a
 * per-device SQLite file, talking to the device either through a native serial-port library or
 * through the MMSInterop connection held by the main window. A session opens the device, queries
 * the log range and serial number, calls InitDatabase, then calls TransferNextFile until it
 * returns false. File downloads always go through the serial command path, whichever open method
 * was used. Each saved file is walked record by record by put_file_database, checksum-checked, and
 * dispatched on its record id to a parse_ method that inserts one row. The toplog value in
 * tab_scalar, mirrored in topfile, holds the next file to fetch, so a later session resumes where
 * the last one stopped.
 */
using System;
using System.Globalization;
using System.Runtime.InteropServices;
using System.Threading;
using System.Windows;
using System.Text;
using System.IO;
using MMSInterop;
using MyVScan;
using MyVScan.Properties;
using System.Data.SQLite;

namespace MyVScan.Util
{
    internal class Rawdata
    {
        /// <summary>
        /// Record type ids, each a single bit; they are the ids accepted by is_good_record and
        /// dispatched in put_file_database.
        /// </summary>
        private const int idINFO0 = 1;
        private const int idINFO1 = 2;
        private const int idLOC = 4;
        private const int idALERTS = 8;
        private const int idGPS = 16; // 0x00000010
        private const int idTICKET = 32; // 0x00000020
        private const int idSELFTE = 64; // 0x00000040
        private const int idSTATUS = 128; // 0x00000080
        private const int idSELFEX = 256; // 0x00000100
        private const int idINFO2 = 512; // 0x00000200
        /// <summary>
        /// Point-of-interest marker that STATUS records set or clear and later INFO and ALERTS rows
        /// copy into their poi column; put_file_database resets it to 0 at the start of every file.
        /// </summary>
        private int flag_poi;
        private MainWindow _main;
        /// <summary>
        /// Defaults to the empty no_progress, so it holds a callable value until a caller replaces it.
        /// </summary>
        private IMTCConnection.FileTransferProgress call_back_f;
        /// <summary>
        /// One connection is shared by every insert and update, and command and reader are reused
        /// scratch objects, so these methods must not run at the same time on one instance.
        /// </summary>
        private SQLiteConnection m_dbConnection;
        private SQLiteCommand command;
        private SQLiteDataReader reader;
        /// <summary>
        /// Number of the next log file to download, loaded from tab_scalar.toplog; a negative value
        /// means the database did not open.
        /// </summary>
        private int topfile;
        private int startfile;
        /// <summary>
        /// Exclusive upper bound: TransferNextFile stops once topfile reaches it.
        /// </summary>
        private int endfile;
        private string raw_data_bank = Settings.Default.RawDataPath;
        private string cal_data_bank = Settings.Default.TestAndCalPath;
        private string tmp_data_bank = Settings.Default.TemplatePath;
        private string sql_data_bank = Settings.Default.RawDataPath;
        /// <summary>
        /// Filled by QueryvScan or QueryvScan_bin, and written into tab_scalar only when a new
        /// database file is created.
        /// </summary>
        public string serialno = "0";
        /// <summary>
        /// Base name for both the .db3 file and each downloaded log file; must be set before
        /// InitDatabase.
        /// </summary>
        public string databaseName = string.Empty;
        /// <summary>
        /// Forces '.' as the decimal separator, so floats concatenated into SQL text stay valid
        /// numbers on machines whose culture uses a comma.
        /// </summary>
        private NumberFormatInfo floatFormat;

        [DllImport("serial_comm.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern bool PortOpen(string szportname, int baudrate);

        [DllImport("serial_comm.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern bool PortClose();

        [DllImport("serial_comm.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern int read_block(byte[] buf, int size);

        [DllImport("serial_comm.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern int write_block(byte[] buf, int size);

        /// <summary>
        /// Callers treat the result as the number of bytes placed in buf and compare it with the
        /// token length to tell whether the expected line arrived.
        /// </summary>
        [DllImport("serial_comm.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern int read_line_withtoken(byte[] buf, string tok);

        /// <summary>
        /// Callers loop on it to empty pending input and treat true as data having been available.
        /// </summary>
        [DllImport("serial_comm.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern bool PortRead(byte[] buf);

        /// <summary>
        /// Drains stale input, sends a ping command, waits one second, samples one read, then
        /// drains again; returns whether that sampled read got anything.
        /// </summary>
        private bool test_vscan_alive()
        {
            byte[] buf = new byte[1024];
            // Empties leftover bytes so the sampled read below sees only the reply to this ping.
            do
            {
            }
            while (PortRead(buf));
            command_vscan_1way("$MTC,1000,0*00\r\n");
            Thread.Sleep(1000);
            bool alive = PortRead(buf);
            // Discards the rest of the reply so the next command starts on empty input.
            do
            {
            }
            while (PortRead(buf));
            return alive;
        }

        /// <summary>
        /// Works only while the main window reports a connection; both open attempts use 38400
        /// baud.
        /// </summary>
        public bool DetectvScan_bin()
        {
            if (_main.m_bConnected)
            {
                if (!PortOpen(_main.comVM100, 38400))
                {
                    // Retries with the \\.\ device prefix, which Windows requires for port names
                    // above COM9.
                    if (!PortOpen("\\\\.\\" + _main.comVM100, 38400))
                        return false;
                    return test_vscan_alive();
                }
                return test_vscan_alive();
            }
            return false;
        }

        public bool ClosevScan_bin()
        {
            PortClose();
            exit_database();
            return true;
        }

        /// <summary>
        /// Reads the log range and serial number over the serial link and returns endfile, or -1 on
        /// a malformed reply. Replies split on commas and '*': "$MTR,4100,0,5,20*00" gives six
        /// fields, so startfile is 5 and endfile is 5 + 20 = 25; "$MTR,4100,5,25*00" gives five
        /// fields and sets 5 and 25 directly.
        /// </summary>
        public int QueryvScan_bin()
        {
            string s = string.Empty;
            s = command_vscan_2way("$MTC,4100*00\r\n", "$MTR,4100");
            if (s == null)
                return -1;
            string[] fields = s.Split(',', '*');
            if (fields[0] == "$MTR" && fields.Length >= 6)
            {
                int.TryParse(fields[3], out startfile);
                int.TryParse(fields[4], out endfile);
                endfile += startfile;
            }
            else if (fields[0] == "$MTR" && fields.Length >= 5)
            {
                int.TryParse(fields[2], out startfile);
                int.TryParse(fields[3], out endfile);
            }
            else
                return -1;
            serialno = string.Empty;
            s = command_vscan_2way("$MTC,1005*00\r\n", "$MTR,1005");
            if (s == null)
                return -1;
            string[] snFields = s.Split(',', '*');
            // The serial number is field 3 of the 1005 reply; no reply or a shorter one returns -1.
            if (snFields.Length < 4)
                return -1;
            serialno = snFields[3];
            return endfile;
        }

        /// <summary>
        /// Sends the seconds elapsed since 1970 UTC plus one, truncated to uint; 100.7 elapsed
        /// seconds becomes 101.7 and is sent as 101.
        /// </summary>
        public void SetUploadTime_bin()
        {
            DateTime utcNow = DateTime.UtcNow;
            DateTime dateTime = Convert.ToDateTime(new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc));
            TimeSpan timeSpan = utcNow.Subtract(dateTime);
            uint totalSeconds = (uint)(timeSpan.TotalSeconds + 1.0);
            command_vscan_1way("$MTC,4104,1," + totalSeconds.ToString() + "*00\r\n");
        }

        /// <summary>
        /// Fire-and-forget: sends the ASCII command and returns write_block's result without
        /// waiting for a reply.
        /// </summary>
        public int command_vscan_1way(string mtc)
        {
            byte[] bytes = Encoding.ASCII.GetBytes(mtc);
            return write_block(bytes, bytes.Length);
        }

        /// <summary>
        /// Writes the command, then returns the first reply line that read_line_withtoken matches
        /// against tok, decoded as ASCII.
        /// </summary>
        public string command_vscan_2way(string mtc, string tok)
        {
            byte[] bytes = Encoding.ASCII.GetBytes(mtc);
            byte[] buf = new byte[1024];
            write_block(bytes, bytes.Length);
            int count = read_line_withtoken(buf, tok);
            return Encoding.ASCII.GetString(buf, 0, count);
        }

        /// <summary>
        /// Fetches one log file into pc_path and returns its byte length; 0 means the 4101 header
        /// was unusable and -1 means the transfer failed, with no file written in either case.
        /// </summary>
        private int get_logdata_bin(string pc_path, string fileno)
        {
            string mtc = "$MTC,4101," + fileno + "*00\r\n";
            byte[] buf = new byte[1024];
            string tok = ">>>>>>>>>>>>>>";
            string[] fields = command_vscan_2way(mtc, "$MTR,4101").Split(',', '*');
            // The 4101 reply must split into exactly eight fields, and field 4 gives the file size
            // in bytes.
            if (fields.Length != 8)
                return 0;
            int size;
            if (!int.TryParse(fields[4], out size))
                return 0;
            byte[] data = new byte[size];
            command_vscan_1way("$MTC,4103," + fileno + "*00\r\n");
            // Raw data follows only after the marker line of '>' characters and is read as one
            // block of the announced size; a short read returns -1.
            if (read_line_withtoken(buf, tok) >= tok.Length)
            {
                int read = read_block(data, size);
                if (read != size)
                    return -1;
            }
            else
                return -1;
            // The closing 4103 reply must arrive before anything is written, so a cut-off transfer
            // leaves no file behind.
            if (read_line_withtoken(buf, "$MTR,4103") >= 14)
            {
                File.WriteAllBytes(pc_path, data);
                return size;
            }
            return -1;
        }

        /// <summary>
        /// Empty default progress callback.
        /// </summary>
        private void no_progress(int totalBytes, int currentByteCount)
        {
        }

        /// <summary>
        /// Closes the database if it is still open when the object is finalized.
        /// </summary>
        ~Rawdata() => exit_database();

        public Rawdata()
        {
            // Reads the main window through the Dispatcher, because WPF throws when another thread
            // touches Application.Current.MainWindow; this lets the object be built on a worker
            // thread.
            Application.Current.Dispatcher.Invoke((Action)(() => _main = Application.Current.MainWindow as MainWindow));
            call_back_f = no_progress;
            floatFormat = new NumberFormatInfo();
            floatFormat.NumberDecimalSeparator = ".";
        }

        public Rawdata(string raw, string cal, string tmp, string sql)
        {
            raw_data_bank = raw;
            cal_data_bank = cal;
            tmp_data_bank = tmp;
            sql_data_bank = sql;
            // Reads MainWindow directly, so this constructor must run on the UI thread.
            _main = Application.Current.MainWindow as MainWindow;
            call_back_f = no_progress;
            floatFormat = new NumberFormatInfo();
            floatFormat.NumberDecimalSeparator = ".";
        }

        public string raw_bank
        {
            get => raw_data_bank;
            set => raw_data_bank = value;
        }

        public string cal_bank
        {
            get => cal_data_bank;
            set => cal_data_bank = value;
        }

        public string tmp_bank
        {
            get => tmp_data_bank;
            set => tmp_data_bank = value;
        }

        public string sql_bank
        {
            get => sql_data_bank;
            set => sql_data_bank = value;
        }

        public IMTCConnection.FileTransferProgress call_back
        {
            get => call_back_f;
            set => call_back_f = value;
        }

        /// <summary>
        /// Opens the library connection; on code 0 it stores the command object in _main.mtc, which
        /// SetUploadTime and QueryvScan need. Any other code shows the code with its system message
        /// and returns false.
        /// </summary>
        public bool DetectvScan()
        {
            if (_main.m_bConnected)
            {
                int result = _main.MtCon.vScan_Open();
                if (result == 0)
                {
                    _main.mtc = _main.MtCon.CreateCommandVM100();
                    return true;
                }
                MessageBox.Show(string.Format("Error Message(Error Code = {0}): {1}", result, MainWindow.GetSysErrMsg((uint)result)));
            }
            return false;
        }

        public bool ClosevScan()
        {
            _main.MtCon.vScan_Close();
            exit_database();
            return true;
        }

        /// <summary>
        /// Same timestamp as SetUploadTime_bin, sent as config 4104 with a "1," prefix through the
        /// library command object.
        /// </summary>
        public void SetUploadTime()
        {
            DateTime utcNow = DateTime.UtcNow;
            DateTime dateTime = Convert.ToDateTime(new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc));
            TimeSpan timeSpan = utcNow.Subtract(dateTime);
            uint totalSeconds = (uint)(timeSpan.TotalSeconds + 1.0);
            string cfg = totalSeconds.ToString();
            _main.mtc.vScan_SendCfgToLocator((ushort)4104, "1," + cfg);
        }

        /// <summary>
        /// Library counterpart of QueryvScan_bin. Requires DetectvScan to have succeeded, and
        /// returns endfile or -1.
        /// </summary>
        public int QueryvScan()
        {
            string cfgresult = string.Empty;
            // The reply to config 1000 is ignored; only the call itself matters here.
            _main.mtc.vScan_GetCfgFromLocator((ushort)1000, "0", out cfgresult);
            if (_main.mtc.vScan_GetCfgFromLocator((ushort)4100, "", out cfgresult) == 0U)
            {
                string[] fields = cfgresult.Split(',');
                // A single value is the end with start 0, so "20" gives 0..20; two values are
                // start and count, so "5,20" gives startfile 5 and endfile 25.
                if (fields.Length <= 1)
                {
                    startfile = 0;
                    int.TryParse(fields[0], out endfile);
                }
                else
                {
                    int.TryParse(fields[0], out startfile);
                    int.TryParse(fields[1], out endfile);
                    endfile += startfile;
                }
            }
            else if (string.IsNullOrEmpty(cfgresult))
                return -1;
            serialno = string.Empty;
            // The serial number is read straight into serialno; a non-zero status returns -1.
            if (_main.mtc.vScan_GetCfgFromLocator((ushort)1005, "0", out serialno) != 0U)
                return -1;
            return endfile;
        }
        
        /// <summary>
        /// Opens or creates databaseName.db3 under raw_data_bank and loads topfile from toplog; a
        /// negative result means no usable start position.
        /// </summary>
        public int InitDatabase()
        {
            topfile = initialize_database(databaseName + ".db3");
            if (topfile < 0)
                MessageBox.Show("Database can not establish connection", "Error");
            return topfile;
        }

        /// <summary>
        /// Downloads, stores and parses the single file numbered topfile, returning false when the
        /// database is not ready or every file up to endfile has been handled. With topfile 5 and
        /// endfile 8, three calls handle files 5, 6 and 7, and the fourth returns false.
        /// </summary>
        public bool TransferNextFile()
        {
            if (topfile < 0)
                return false;
            if (topfile >= endfile)
                return false;
            string fileName = databaseName + "_" + topfile.ToString() + ".txt";
            // Files are always saved first under the user's local application data folder.
            string path = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData) + "\\PELRAVAN\\MyvScan");
            if (!Directory.Exists(path))
                Directory.CreateDirectory(path);
            // Only a positive length counts as success; 0 or -1 skip both parsing and the copy.
            if (get_logdata_bin(Path.Combine(path, fileName), topfile.ToString()) > 0)
            {
                put_file_database(Path.Combine(path, fileName));
                // Copies with overwrite only when the raw bank exists and its path string differs
                // from the local folder.
                if (Directory.Exists(raw_data_bank) && path != raw_data_bank)
                    System.IO.File.Copy(Path.Combine(path, fileName), Path.Combine(raw_data_bank, fileName), true);
            }
            // Advances and persists toplog even when the download failed, so a failed file is
            // skipped rather than retried in later sessions.
            ++topfile;
            update_toplog_prt(topfile);
            return true;
        }

        /// <summary>
        /// Reads a value from device reply 2013 (field 3) and stores it in tab_scalar.lastvcal. A
        /// failed exchange or parse returns silently, and nothing is written while no database is
        /// open.
        /// </summary>
        public void update_lastvcal_rtc()
        {
            uint lastVcal;
            try
            {
                string[] fields = command_vscan_2way("$MTC,2013,0*00\r\n", "$MTR,2013").Split(',', '*');
                lastVcal = Convert.ToUInt32(fields[3]);
            }
            catch
            {
                return;
            }
            if (m_dbConnection == null)
                return;
            command = new SQLiteCommand(m_dbConnection);
            command.CommandText = "update tab_scalar set lastvcal=" + lastVcal.ToString() + ";";
            command.ExecuteNonQuery();
            command.Dispose();
        }

        public string vScanSN => serialno;

        public int vScanEndLogFile => endfile;

        public int vScanStartLogFile => startfile;

        /// <summary>
        /// Can be called repeatedly; it closes and drops the connection only once.
        /// </summary>
        private void exit_database()
        {
            if (m_dbConnection == null)
                return;
            m_dbConnection.Close();
            m_dbConnection = null;
        }

        /// <summary>
        /// Runs probe s1 against sqlite_master, runs drop statement s2 if the probe returns a row,
        /// then always runs create statement s3.
        /// </summary>
        private void create_mytab(string s1, string s2, string s3)
        {
            command = new SQLiteCommand(s1, m_dbConnection);
            reader = command.ExecuteReader();
            if (reader.Read())
            {
                reader.Close();
                command.Dispose();
                command = new SQLiteCommand(s2, m_dbConnection);
                command.ExecuteNonQuery();
            }
            reader.Close();
            command.Dispose();
            command = new SQLiteCommand(s3, m_dbConnection);
            command.ExecuteNonQuery();
            command.Dispose();
        }

        /// <summary>
        /// Returns toplog from the named database, creating the folder, file and schema first when
        /// the file is missing; an existing file keeps its rows and its toplog.
        /// </summary>
        public int initialize_database(string dbname)
        {
            int topLog = -1;
            string path = Path.Combine(raw_data_bank, dbname);
            if (!Directory.Exists(raw_data_bank))
                Directory.CreateDirectory(raw_data_bank);
            if (!System.IO.File.Exists(path))
            {
                SQLiteConnection.CreateFile(path);
                m_dbConnection = new SQLiteConnection("Data Source=" + path + ";Version=3;");
                if (m_dbConnection == null)
                {
                    System.Windows.Forms.MessageBox.Show("CreateDB error");
                    System.IO.File.Delete(path);
                    return topLog;
                }
                else
                {
                    topLog = 0;
                    m_dbConnection.Open();
                    // tab_scalar starts with toplog 0 and lastvcal 0; single quotes in the serial
                    // number are doubled so it stays a valid SQL literal.
                    create_mytab("select name from sqlite_master where name = 'tab_scalar';", "drop table tab_scalar;", "create table tab_scalar (toplog integer, serialno char(255), lastvcal integer); insert into tab_scalar (toplog, serialno, lastvcal) values (0,'" + (serialno ?? string.Empty).Replace("'", "''") + "',0);");
                    create_mytab("select name from sqlite_master where name = 'tab_info';", "drop table tab_info;", "create table tab_info (rowid integer primary key, tabid integer, rtc integer, freqvalue integer, freqstatus integer, press integer, depth real, current real, tilt integer, compass integer, sensitivity real, strength real, batlevel real, poi integer);");
                    create_mytab("select name from sqlite_master where name = 'tab_loc';", "drop table tab_loc;", "create table tab_loc (rowid integer primary key, tabid integer, rtc integer, freqvalue integer, freqstatus integer, bmag real, tmag real, cmag real, bphi integer, tphi integer, cphi integer, bsd real, tsd real, dbmag real);");
                    create_mytab("select name from sqlite_master where name = 'tab_alerts';", "drop table tab_alerts;", "create table tab_alerts (rowid integer primary key, tabid integer, rtc integer, vibration_warn integer, audio_warn integer, display_warn integer, uploadoverdue integer, lowbattery integer, proximity integer, servicedue integer, testfail integer, overhead integer, swing integer, overload integer, status integer, poi integer);");
                    create_mytab("select name from sqlite_master where name = 'tab_gps';", "drop table tab_gps;", "create table tab_gps (rowid integer primary key, tabid integer, rtc integer, latitude integer, longitude integer, altitude integer, gpstime integer, hdop integer);");
                    create_mytab("select name from sqlite_master where name = 'tab_ticket';", "drop table tab_ticket;", "create table tab_ticket (rowid integer primary key, tabid integer, rtc integer, status integer, desc char(255));");
                    create_mytab("select name from sqlite_master where name = 'tab_selfte';", "drop table tab_selfte;", "create table tab_selfte (rowid integer primary key, tabid integer, rtc integer, powerbe integer, radiobe integer, gennybe integer, status integer);");
                    create_mytab("select name from sqlite_master where name = 'tab_status';", "drop table tab_status;", "create table tab_status (rowid integer primary key, tabid integer, rtc integer, freqvalue integer, freqstatus integer, eventmarker integer);");
                    create_mytab("select name from sqlite_master where name = 'tab_selfex';", "drop table tab_selfex;", "create table tab_selfex (rowid integer primary key, tabid integer, rtc integer, freqid integer, dtop_low real, dbot_low real, dphase_low real, dtop_high real, dbot_high real, dphase_high real);");
                    m_dbConnection.Close();
                }
            }
            // Reopens on every call, whether the file was just created or already existed.
            m_dbConnection = new SQLiteConnection("Data Source=" + path + ";Version=3;");
            m_dbConnection.Open();
            // Turns off syncing and journaling so the many single-row inserts run without flushing
            // or journaling each write.
            command = new SQLiteCommand("PRAGMA synchronous=OFF; PRAGMA journal_mode = OFF;", m_dbConnection);
            command.ExecuteNonQuery();
            command.Dispose();
            command = new SQLiteCommand("select toplog from tab_scalar;", m_dbConnection);
            reader = command.ExecuteReader();
            // Leaves -1 when tab_scalar has no row.
            if (reader.Read())
                topLog = Convert.ToInt32(reader[0]);
            reader.Close();
            command.Dispose();
            return topLog;
        }
 
        /// <summary>
        /// Walks the file as a chain of length-prefixed records. Each 16-byte header holds the
        /// length, an unnamed word, the rtc and the record id. Records with a bad
        /// header or checksum are skipped by their length, good ones are parsed into one row each,
        /// and it always returns 0.
        /// </summary>
        private int put_file_database(string path)
        {
            BinaryReader binaryReader = new BinaryReader(System.IO.File.Open(path, FileMode.Open));
            if (binaryReader == null)
                return 0;
            uint offset = 0;
            uint length = (uint)binaryReader.BaseStream.Length;
            flag_poi = 0;
            // A record needs more than its 16-byte header, so scanning stops once fewer bytes
            // remain.
            while ((int)offset + 16 < (int)length)
            {
                binaryReader.BaseStream.Seek(offset, SeekOrigin.Begin);
                // The first word counts 4-byte words, so shifting by 2 gives bytes: 12 becomes 48.
                uint len = binaryReader.ReadUInt32() << 2;
                uint num = binaryReader.ReadUInt32();
                uint rtc = binaryReader.ReadUInt32();
                uint id = binaryReader.ReadUInt32();
                // Stops on a record that would run past the end of the file, or on a zero length,
                // which would never advance the offset.
                if ((int)offset + (int)len > (int)length || len == 0U)
                    break;
                if (!is_good_record(rtc, id))
                {
                    offset += len;
                }
                else
                {
                    // Rewinds so the checksum covers the whole record, header included.
                    binaryReader.BaseStream.Seek(offset, SeekOrigin.Begin);
                    if (!is_good_crc(binaryReader, len))
                    {
                        offset += len;
                    }
                    else
                    {
                        // Skips the header so each parser starts at its first payload field.
                        binaryReader.BaseStream.Seek(offset + 16L, SeekOrigin.Begin);
                        // A record whose parsing throws is skipped by its length, like a bad one.
                        try
                        {
                            switch (id)
                            {
                                case idINFO0:
                                    parse_INFO(binaryReader, 0, rtc, len);
                                    offset += len;
                                    break;
                                case idINFO1:
                                    parse_INFO(binaryReader, 1, rtc, len);
                                    offset += len;
                                    break;
                                case idLOC:
                                    parse_LOC(binaryReader, rtc);
                                    offset += len;
                                    break;
                                case idALERTS:
                                    parse_ALERTS(binaryReader, rtc);
                                    offset += len;
                                    break;
                                case idGPS:
                                    parse_GPS(binaryReader, rtc);
                                    offset += len;
                                    break;
                                case idTICKET:
                                    parse_TICKET(binaryReader, rtc);
                                    offset += len;
                                    break;
                                case idSELFTE:
                                    parse_SELFTE(binaryReader, rtc);
                                    offset += len;
                                    break;
                                case idSTATUS:
                                    parse_STATUS(binaryReader, rtc);
                                    offset += len;
                                    break;
                                case idSELFEX:
                                    parse_SELFEX(binaryReader, rtc);
                                    offset += len;
                                    break;
                                case idINFO2:
                                    parse_INFO(binaryReader, 2, rtc, len);
                                    offset += len;
                                    break;
                                default:
                                    MessageBox.Show("sz=" + len.ToString() + " num= " + num.ToString() + " rtc=" + rtc.ToString() + " id=" + id.ToString(), "file parsing error: " + path);
                                    offset += len;
                                    break;
                            }
                        }
                        catch
                        {
                            offset += len;
                            continue;
                        }
                        binaryReader.ReadUInt32();
                    }
                }
            }
            binaryReader.Close();
            return 0;
        }

        /// <summary>
        /// Stores the next file number, so the position survives a restart.
        /// </summary>
        private void update_toplog_prt(int prt)
        {
            command = new SQLiteCommand(m_dbConnection);
            command.CommandText = "update tab_scalar set toplog=" + prt.ToString() + ";";
            command.ExecuteNonQuery();
            command.Dispose();
        }

        /// <summary>
        /// The header and seven fields fill 44 bytes. A record length len of 48 adds no more
        /// fields, and strength and batlevel are stored as 0.0. Each further 4 bytes adds one
        /// field: 52 reads a float for strength, and 56 also reads an unsigned word for batlevel.
        /// press records which INFO variant this was (0, 1 or 2).
        /// </summary>
        private void parse_INFO(BinaryReader f, int press, uint rtc, uint len)
        {
            string commandText = "insert into tab_info (tabid, rtc, freqvalue, freqstatus, press, depth, current, tilt, compass, sensitivity, strength, batlevel, poi) ";
            string str1 = commandText + "values (" + idINFO0.ToString() + "," + rtc.ToString() + "," + f.ReadInt32().ToString() + "," + f.ReadInt32().ToString() + "," + press.ToString() + "," + f.ReadSingle().ToString(floatFormat) + "," + f.ReadSingle().ToString(floatFormat) + "," + f.ReadInt32().ToString() + "," + f.ReadInt32().ToString() + "," + f.ReadSingle().ToString(floatFormat) + ",";
            if (len == 48U)
            {
                str1 = str1 + "0.0, 0.0, " + flag_poi.ToString() + ");";
            }
            else if (len == 52U)
            {
                str1 = str1 + f.ReadSingle().ToString(floatFormat) + ", 0.0, " + flag_poi.ToString() + ");";
            }
            else if (len == 56U)
            {
                str1 = str1 + f.ReadSingle().ToString(floatFormat) + "," + f.ReadUInt32().ToString() + "," + flag_poi.ToString() + ");";
            }
            else
            {
                str1 = str1 + "0.0, 0.0, " + flag_poi.ToString() + ");";
            }
            command = new SQLiteCommand(m_dbConnection);
            command.CommandText = str1;
            command.ExecuteNonQuery();
            command.Dispose();
        }

        /// <summary>
        /// Payload order is two ints, three floats, three ints and three floats, inserted under
        /// tabid 4.
        /// </summary>
        private void parse_LOC(BinaryReader f, uint rtc)
        {
            string commandText = "insert into tab_loc (tabid, rtc, freqvalue, freqstatus, bmag, tmag, cmag, bphi, tphi, cphi, bsd, tsd, dbmag) ";
            string str = commandText + "values (" + idLOC.ToString() + "," + rtc.ToString() + "," + f.ReadInt32().ToString() + "," + f.ReadInt32().ToString() + "," + f.ReadSingle().ToString(floatFormat) + "," + f.ReadSingle().ToString(floatFormat) + "," + f.ReadSingle().ToString(floatFormat) + "," + f.ReadInt32().ToString() + "," + f.ReadInt32().ToString() + "," + f.ReadInt32().ToString() + "," + f.ReadSingle().ToString(floatFormat) + "," + f.ReadSingle().ToString(floatFormat) + "," + f.ReadSingle().ToString(floatFormat) + ");";
            command = new SQLiteCommand(m_dbConnection);
            command.CommandText = str;
            command.ExecuteNonQuery();
            command.Dispose();
        }

        /// <summary>
        /// Unpacks one word: the top three bytes become the vibration, audio and display levels,
        /// and bits 7 down to 0 become the eight flags from uploadoverdue to overload. The word
        /// itself is stored as status. For 0x01020380 that gives levels 1, 2 and 3 with only
        /// uploadoverdue set. Masking with 255 keeps each level in 0..255 even when the word is
        /// negative.
        /// </summary>
        private void parse_ALERTS(BinaryReader f, uint rtc)
        {
            int status = f.ReadInt32();
            int vibrationWarn = status >> 24 & byte.MaxValue;
            int audioWarn = status >> 16 & byte.MaxValue;
            int displayWarn = status >> 8 & byte.MaxValue;
            int uploadOverdue = (status & 128) == 0 ? 0 : 1;
            int lowBattery = (status & 64) == 0 ? 0 : 1;
            int proximity = (status & 32) == 0 ? 0 : 1;
            int serviceDue = (status & 16) == 0 ? 0 : 1;
            int testFail = (status & 8) == 0 ? 0 : 1;
            int overhead = (status & 4) == 0 ? 0 : 1;
            int swing = (status & 2) == 0 ? 0 : 1;
            int overload = (status & 1) == 0 ? 0 : 1;
            string commandText = "insert into tab_alerts (tabid, rtc, vibration_warn, audio_warn,  display_warn,  uploadoverdue, lowbattery, proximity, servicedue, testfail, overhead, swing, overload, status, poi) ";
            string str = commandText + "values (" + idALERTS.ToString() + "," + rtc.ToString() + "," + vibrationWarn.ToString() + "," + audioWarn.ToString() + "," + displayWarn.ToString() + "," + uploadOverdue.ToString() + "," + lowBattery.ToString() + "," + proximity.ToString() + "," + serviceDue.ToString() + "," + testFail.ToString() + "," + overhead.ToString() + "," + swing.ToString() + "," + overload.ToString() + "," + status.ToString() + "," + flag_poi.ToString() + ");";
            command = new SQLiteCommand(m_dbConnection);
            command.CommandText = str;
            command.ExecuteNonQuery();
            command.Dispose();
        }

        /// <summary>
        /// Five ints stored exactly as read, with no scaling.
        /// </summary>
        private void parse_GPS(BinaryReader f, uint rtc)
        {
            string commandText = "insert into tab_gps (tabid, rtc, latitude, longitude, altitude, gpstime, hdop) ";
            string str = commandText + "values (" + idGPS.ToString() + "," + rtc.ToString() + "," + f.ReadInt32().ToString() + "," + f.ReadInt32().ToString() + "," + f.ReadInt32().ToString() + "," + f.ReadInt32().ToString() + "," + f.ReadInt32().ToString() + ");";
            command = new SQLiteCommand(m_dbConnection);
            command.CommandText = str;
            command.ExecuteNonQuery();
            command.Dispose();
        }

        /// <summary>
        /// Reads a status int and then a fixed 128-byte ASCII text with trailing NUL characters
        /// removed. The text is passed as a parameter, so quotes in it cannot break the statement.
        /// </summary>
        private void parse_TICKET(BinaryReader f, uint rtc)
        {
            string commandText = "insert into tab_ticket (tabid, rtc, status, desc) ";
            string str = commandText + "values (" + idTICKET.ToString() + "," + rtc.ToString() + "," + f.ReadInt32().ToString() + ",@desc);";
            string desc = Encoding.ASCII.GetString(f.ReadBytes(128)).TrimEnd(new char[1]);
            command = new SQLiteCommand(m_dbConnection);
            command.CommandText = str;
            command.Parameters.AddWithValue("@desc", desc);
            command.ExecuteNonQuery();
            command.Dispose();
        }

        /// <summary>
        /// status is the bitwise OR of the three results, so it is non-zero exactly when any result
        /// is non-zero; 0, 2 and 0 give 2.
        /// </summary>
        private void parse_SELFTE(BinaryReader f, uint rtc)
        {
            string commandText = "insert into tab_selfte (tabid, rtc, powerbe, radiobe, gennybe, status) ";
            int powerbe = f.ReadInt32();
            int radiobe = f.ReadInt32();
            int gennybe = f.ReadInt32();
            int status = powerbe | radiobe | gennybe;
            string str = commandText + "values (" + idSELFTE.ToString() + "," + rtc.ToString() + "," + powerbe.ToString() + "," + radiobe.ToString() + "," + gennybe.ToString() + "," + status.ToString() + ");";
            command = new SQLiteCommand(m_dbConnection);
            command.CommandText = str;
            command.ExecuteNonQuery();
            command.Dispose();
        }

        /// <summary>
        /// eventmarker bit 8 sets flag_poi and bit 16 clears it, with bit 8 winning when both are
        /// present. The new value applies to INFO and ALERTS records that follow in the same file.
        /// </summary>
        private void parse_STATUS(BinaryReader f, uint rtc)
        {
            int eventMarker = 0;
            string commandText = "insert into tab_status (tabid, rtc, freqvalue, freqstatus, eventmarker) ";
            string str = commandText + "values (" + idSTATUS.ToString() + "," + rtc.ToString() + "," + f.ReadInt32().ToString() + "," + f.ReadInt32().ToString() + ",";
            eventMarker = f.ReadInt32();
            if ((eventMarker & 8) != 0)
                flag_poi = 1;
            else if ((eventMarker & 16) != 0)
                flag_poi = 0;
            string str2 = str + eventMarker.ToString() + ");";
            command = new SQLiteCommand(m_dbConnection);
            command.CommandText = str2;
            command.ExecuteNonQuery();
            command.Dispose();
        }

        /// <summary>
        /// One int frequency id followed by six floats, low set first.
        /// </summary>
        private void parse_SELFEX(BinaryReader f, uint rtc)
        {
            string commandText = "insert into tab_selfex (tabid, rtc, freqid, dtop_low, dbot_low, dphase_low, dtop_high, dbot_high, dphase_high) ";
            string str = commandText + "values (" + idSELFEX.ToString() + "," + rtc.ToString() + "," + f.ReadInt32().ToString() + "," + f.ReadSingle().ToString(floatFormat) + "," + f.ReadSingle().ToString(floatFormat) + "," + f.ReadSingle().ToString(floatFormat) + "," + f.ReadSingle().ToString(floatFormat) + "," + f.ReadSingle().ToString(floatFormat) + "," + f.ReadSingle().ToString(floatFormat) + ");";
            command = new SQLiteCommand(m_dbConnection);
            command.CommandText = str;
            command.ExecuteNonQuery();
            command.Dispose();
        }

        /// <summary>
        /// Accepts a record only when rtc is at least a fixed minimum and the id is exactly one of
        /// the ten single-bit ids.
        /// </summary>
        private bool is_good_record(uint rtc, uint id)
        {
            return rtc >= 1262304001U && (id == idINFO0 || id == idINFO1 || id == idLOC || id == idALERTS || id == idGPS || id == idTICKET || id == idSELFTE || id == idSTATUS || id == idSELFEX || id == idINFO2);
        }

        /// <summary>
        /// Runs an MSB-first table-driven CRC starting from zero over the sz bytes from the current
        /// position. A record is good when the remainder ends at zero. The 256-entry table is
        /// rebuilt on every call.
        /// </summary>
        private bool is_good_crc(BinaryReader bin, uint sz)
        {
            uint[] crcTable = new uint[256];
            for (uint index1 = 0; index1 < 256U; ++index1)
            {
                uint entry = index1 << 24;
                for (uint index2 = 0; index2 < 8U; ++index2)
                {
                    entry = (entry & 2147483648U) != 0U ? (entry << 1 ^ 79764919U) : entry << 1;
                }
                crcTable[index1] = entry;
            }
            uint crc = 0;
            // Consumes exactly sz bytes, so the caller must seek back before reading the payload.
            for (uint index = 0; index < sz; ++index)
            {
                byte b = bin.ReadByte();
                crc = crc << 8 ^ crcTable[((int)(crc >> 24) ^ (int)b) & byte.MaxValue];
            }
            return crc == 0U;
        }
    }
}
