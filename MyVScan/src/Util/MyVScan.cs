/*
 * Checks a hardware protection key through a native call, checks for and downloads application and
 * locator firmware updates from a configured server, and holds a scanner configuration whose
 * per-frequency settings are packed into bit fields. The key check fills a DRIS, passes it to
 * DDProtCheck and returns the algorithm answer only when the returned serial and product code
 * match. Downloader is one shared instance. CreateWebClient wires the completion handlers, a check
 * loads an XML document list into a DataTable, and WebUpdateCompleteChecking compares versions and
 * raises events. WebDownloadFileStart then fetches the chosen record, and updateType decides which
 * record, size check and event apply throughout. vScanCfgData groups the configuration sections
 * and copies them field by field, while FrequencyItem exposes bits of one status word as bindable
 * properties.
 */
using Microsoft.Win32;
using System;
using System.ComponentModel;
using System.Data;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Text;
using System.Windows;

namespace MyVScan.Util
{
	/// <summary>
	/// Runs one protection-key query: DinkeyDongleLevel fills a DRIS, calls DDProtCheck and reduces
	/// the result to an int, with 0 standing for any failure or mismatch.
	/// </summary>
	internal class Dinkey
	{
		/// <summary>
		/// Sequential layout with Pack = 1 gives a byte image with no padding, so Marshal.SizeOf
		/// matches what is written into size, and the field order must stay as declared because the
		/// native call reads the block by position.
		/// </summary>
		[StructLayout(LayoutKind.Sequential, Pack = 1)]
		public class DRIS
		{
			public byte header1;

			public byte header2;

			public byte header3;

			public byte header4;

			public int size;

			public int seed1;

			public int seed2;

			public int function;

			public int flags;

			public uint execs_decrement;

			public int data_crypt_key_num;

			public int rw_offset;

			public int rw_length;

			public IntPtr DoNotUse;

			[MarshalAs(UnmanagedType.ByValArray, SizeConst = 256)]
			private byte[] _alt_prog_name;

			public int var_a;

			public int var_b;

			public int var_c;

			public int var_d;

			public int var_e;

			public int var_f;

			public int var_g;

			public int var_h;

			public int alg_number;

			public int ret_code;

			public int ext_err;

			public int type;

			public int model;

			public int sdsn;

			[MarshalAs(UnmanagedType.ByValArray, SizeConst = 12)]
			private byte[] _prodcode;

			public uint dongle_number;

			public int update_number;

			public uint data_area_size;

			public int max_alg_num;

			public int execs;

			public int exp_day;

			public int exp_month;

			public int exp_year;

			public uint features;

			public int net_users;

			public int alg_answer;

			public uint fd_capacity;

			[MarshalAs(UnmanagedType.ByValArray, SizeConst = 128)]
			private byte[] _fd_drive;

			/// <summary>
			/// Reads bytes up to the first zero and casts each one to a char, so bytes 65, 66, 0
			/// give "AB"; with no zero byte all 12 bytes are used.
			/// </summary>
			public string prodcode
			{
				get
				{
					StringBuilder stringBuilder = new StringBuilder(12);
					byte[] prodcode = _prodcode;
					foreach (byte b in prodcode)
					{
						if (b == 0)
						{
							break;
						}
						stringBuilder.Append((char)b);
					}
					return stringBuilder.ToString();
				}
			}

			/// <summary>
			/// Same zero-terminated decoding as prodcode, over the 128-byte _fd_drive buffer.
			/// </summary>
			public string fd_drive
			{
				get
				{
					StringBuilder stringBuilder = new StringBuilder(128);
					byte[] fd_drive = _fd_drive;
					foreach (byte b in fd_drive)
					{
						if (b == 0)
						{
							break;
						}
						stringBuilder.Append((char)b);
					}
					return stringBuilder.ToString();
				}
			}

			/// <summary>
			/// Writes the low byte of each character followed by one zero terminator, so "ab"
			/// becomes 97, 98, 0 and later bytes are left unchanged. The value needs fewer than 256
			/// characters, because index value.Length receives the terminator.
			/// </summary>
			public string alt_prog_name
			{
				set
				{
					int i;
					StringBuilder stringBuilder = new StringBuilder(value, 256);
					for (i = 0; i < stringBuilder.Length; i++)
					{
						_alt_prog_name[i] = (byte)stringBuilder[i];
					}
					_alt_prog_name[i] = 0;
				}
			}

			/// <summary>
			/// Stores value in little-endian order: 0x01020304 at offset 0 gives data[0] = 0x04,
			/// data[1] = 0x03, data[2] = 0x02, data[3] = 0x01.
			/// </summary>
			public void Set4Bytes(byte[] data, int offset, int value)
			{
				data[offset] = (byte)(value & 0xFF);
				data[offset + 1] = (byte)((value >> 8) & 0xFF);
				data[offset + 2] = (byte)((value >> 16) & 0xFF);
				data[offset + 3] = (byte)((value >> 24) & 0xFF);
			}

			/// <summary>
			/// Pins data so StructureToPtr can write the marshaled image straight into it; data
			/// must hold at least Marshal.SizeOf(DRIS) bytes, and the pin is released right after
			/// the copy.
			/// </summary>
			public void DrisToByteArray(DRIS dris, byte[] data)
			{
				GCHandle gCHandle = GCHandle.Alloc(data, GCHandleType.Pinned);
				Marshal.StructureToPtr(dris, gCHandle.AddrOfPinnedObject(), fDeleteOld: false);
				gCHandle.Free();
			}

			/// <summary>
			/// Reverse of DrisToByteArray: pins data and fills the existing dris object from it,
			/// including its three fixed-size byte arrays.
			/// </summary>
			public void ByteArrayToDris(byte[] data, DRIS dris)
			{
				GCHandle gCHandle = GCHandle.Alloc(data, GCHandleType.Pinned);
				Marshal.PtrToStructure(gCHandle.AddrOfPinnedObject(), dris);
				gCHandle.Free();
			}

			/// <summary>
			/// Fills the whole marshaled image with random bytes and loads it into this object, so
			/// the private byte arrays exist and every field not assigned later carries random
			/// content. Only the four header bytes are then fixed.
			/// </summary>
			public DRIS()
			{
				Random random = new Random();
				byte[] array = new byte[Marshal.SizeOf(this)];
				random.NextBytes(array);
				ByteArrayToDris(array, this);
				header1 = 68;
				header2 = 82;
				header3 = 73;
				header4 = 83;
			}
		}

		/// <summary>
		/// Same value that DinkeyDongleLevel writes as the literal 2 into function.
		/// </summary>
		public const int EXECUTE_ALGORITHM = 2;

		/// <summary>
		/// DinkeyDongleLevel compares sdsn against 11917 as a literal, so that comparison and this
		/// constant have to change together.
		/// </summary>
		public const int CALLATO_DINKEY_SDSN = 11917;

		private MainWindow _main;

		/// <summary>
		/// The DRIS is marshaled in and out, so after the call ret_code, sdsn, prodcode and
		/// alg_answer are read back from the same object; DinkeyDongleLevel treats a return of 0 as
		/// success.
		/// </summary>
		[DllImport("dpwin32.dll", CharSet = CharSet.Ansi)]
		public static extern int DDProtCheck([In][Out][MarshalAs(UnmanagedType.LPStruct)] DRIS dris, byte[] data);

		[DllImport("kernel32")]
		private static extern uint GetTickCount();

		public Dinkey()
		{
			_main = Application.Current.MainWindow as MainWindow;
		}

		/// <summary>
		/// Returns alg_answer from algorithm 1 run on inputs 4, 3, 2, 1, 0, 0, 0, 0, but only when
		/// the call returns 0 and both the serial and the product code match; otherwise it returns
		/// 0.
		/// </summary>
		public int DinkeyDongleLevel()
		{
			int result = 0;
			DRIS dRIS = new DRIS();
			// size must equal the marshaled size of the block being passed, so it is taken from
			// the object itself.
			int num = Marshal.SizeOf(dRIS);
			dRIS.size = num;
			dRIS.function = 2;
			dRIS.flags = 0;
			// Fields from alg_number onward that are not set here keep the random bytes written by
			// the constructor.
			dRIS.alg_number = 1;
			dRIS.var_a = 4;
			dRIS.var_b = 3;
			dRIS.var_c = 2;
			dRIS.var_d = 1;
			dRIS.var_e = 0;
			dRIS.var_f = 0;
			dRIS.var_g = 0;
			dRIS.var_h = 0;
			try
			{
				// && stops at the first failed test, so sdsn and prodcode are only read after a
				// zero return.
				if (DDProtCheck(dRIS, null) == 0 && dRIS.sdsn == 11917 && dRIS.prodcode == "CALLATO1")
				{
					result = dRIS.alg_answer;
				}
			}
			catch (Exception ex)
			{
				// Any exception, for example a missing native library raising
				// DllNotFoundException, is shown to the user and the method still returns 0.
				MessageBox.Show(ex.ToString());
			}
			return result;
		}
	}
}
namespace MyVScan.Util
{
	/// <summary>
	/// Singleton update client. The order of calls is GetInstance, CreateWebClient, SetLocatorProp,
	/// then a check, then WebDownloadFileStart with updateType set. All results arrive through the
	/// three events.
	/// </summary>
	public class Downloader
	{
		public delegate void CheckUpdatedFinnished(WebCheckingAndUpdatingStatus status, string msg);

		/// <summary>
		/// Passed to the event handlers together with a localized message.
		/// </summary>
		public enum WebCheckingAndUpdatingStatus
		{
			NoUpdate,
			UpdateAvaliable,
			DownloadFinished,
			DownloadFailed
		}

		public enum UpdateStatus
		{
			Idle,
			Checking,
			Saving,
			Complete,
			Failed
		}

		/// <summary>
		/// Selects the record, target path, size check and event used by a download. None, the
		/// default, makes WebDownloadFileStart do nothing and WebUpdateNotify raise no event.
		/// </summary>
		public enum UpdateType
		{
			App,
			Ldr,
			OldLdr,
			None
		}

		public WebClient webClient;

		/// <summary>
		/// Used as a prefix with relative paths appended directly, such as "documents.xml", so it
		/// must end with a path separator; if the key is missing it is null and building the Uri
		/// throws.
		/// </summary>
		private readonly string MyLocatorUri = System.Configuration.ConfigurationManager.AppSettings["UpdateServer"];

		private readonly string DownloadUser = System.Configuration.ConfigurationManager.AppSettings["DownloadUser"];

		private readonly string DownloadPassword = System.Configuration.ConfigurationManager.AppSettings["DownloadPassword"];

		private bool authorizationRequired;

		private static Downloader downloader;

		public UpdateType updateType = UpdateType.None;

		public UpdateStatus updateState;

		private string appName;

		private string appExt;

		private string ldrName;

		private string ldrExt;

		/// <summary>
		/// Cached document list; once it has rows, WebUpdateStartChecking reuses it instead of
		/// downloading again.
		/// </summary>
		private DataTable documentList;

		/// <summary>
		/// Filled only when getOldLdr is true at the time a download completes.
		/// </summary>
		private DataTable documentOldList;

		private DataRow documentRecord;

		private DataRow documentBinRecord;

		private DataRow documentOldBinRecord;

		private Version currentVersion;

		/// <summary>
		/// Set only through SetLocatorProp and may be null, in which case the firmware event is not
		/// raised.
		/// </summary>
		private Version ldrVersion;

		public string lastestFirmwareVersion;

		public string previousFirmwareVersion;

		public string lastestAppVersion;

		public string ldrID;

		public string updateNote = string.Empty;

		public string filePath;

		private bool locatorConnected;

		/// <summary>
		/// Decides which table a completed string download is parsed into, and enables the
		/// older-firmware search.
		/// </summary>
		public bool getOldLdr;

		public event CheckUpdatedFinnished OnCheckAppUpdatedFinnished;

		public event CheckUpdatedFinnished OnCheckLdrUpdatedFinnished;

		public event CheckUpdatedFinnished OnCheckOldLdrFinnished;

		private Downloader()
		{
			webClient = new WebClient();
			webClient.Encoding = Encoding.UTF8;
			authorizationRequired = false;
			updateState = UpdateStatus.Idle;
			// new Version throws if the assembly file version cannot be parsed, so construction
			// fails on a malformed version.
			FileVersionInfo versionInfo = FileVersionInfo.GetVersionInfo(Assembly.GetExecutingAssembly().Location);
			currentVersion = new Version(versionInfo.FileVersion);
			appName = "MyvScan_Setup";
			appExt = "zip";
			ldrExt = "bin";
			// The table names must match the XML element names for ReadXml to load rows, and the
			// columns are added without a type, so every value is a string.
			documentList = new DataTable("document");
			string[] columnNames = new string[8] { "name", "version-label", "download-name", "id", "category-id", "file-size", "discription", "updated-at" };
			for (int i = 0; i < columnNames.Length; i++)
			{
				documentList.Columns.Add(columnNames[i]);
			}
			documentOldList = new DataTable("document-version");
			string[] oldColumnNames = new string[8] { "name", "version-label", "download-name", "id", "category-id", "file-size", "discription", "updated-at" };
			for (int j = 0; j < oldColumnNames.Length; j++)
			{
				documentOldList.Columns.Add(oldColumnNames[j]);
			}
		}

		/// <summary>
		/// Must be called before a check for the firmware part of WebUpdateCompleteChecking to run,
		/// since it supplies the name, the installed version and the connected flag.
		/// </summary>
		public void SetLocatorProp(string name, Version version, bool status)
		{
			ldrName = name;
			ldrVersion = version;
			locatorConnected = status;
		}

		/// <summary>
		/// Creates the instance on first call and returns that same instance afterwards.
		/// </summary>
		public static Downloader GetInstance()
		{
			if (downloader == null)
			{
				downloader = new Downloader();
			}
			return downloader;
		}

		/// <summary>
		/// Each call adds the two completion handlers again, so calling it twice makes every
		/// completion run twice.
		/// </summary>
		public void CreateWebClient()
		{
			// Basic authentication header built from the configured user and password joined by a
			// colon and Base64-encoded.
			webClient.Headers.Add("Authorization", "Basic " + Convert.ToBase64String(Encoding.ASCII.GetBytes(DownloadUser + ":" + DownloadPassword)));
			webClient.DownloadStringCompleted += webClient_DownloadStringCompleted;
			webClient.DownloadFileCompleted += webClient_DownloadFileCompleted;
			// GetProxy returns the server URI itself when no proxy applies, so a different string
			// means a proxy is in use and is probed.
			string proxy = WebRequest.DefaultWebProxy.GetProxy(new Uri(MyLocatorUri)).ToString();
			authorizationRequired = false;
			if (proxy != MyLocatorUri)
			{
				CheckProxyAuthorization();
			}
			if (authorizationRequired)
			{
				WebRequest.DefaultWebProxy.Credentials = CredentialCache.DefaultCredentials;
			}
		}

		/// <summary>
		/// Makes one synchronous request; only an HTTP 407 response sets the flag, while success or
		/// any other error leaves it false.
		/// </summary>
		public void CheckProxyAuthorization()
		{
			authorizationRequired = false;
			try
			{
				webClient.OpenRead(MyLocatorUri + "session/new/");
			}
			catch (WebException ex)
			{
				HttpWebResponse response = ex.Response as HttpWebResponse;
				if (response != null && response.StatusCode == HttpStatusCode.ProxyAuthenticationRequired)
				{
					authorizationRequired = true;
				}
			}
		}

		/// <summary>
		/// Skips the request while an async operation is running, because WebClient rejects a
		/// second concurrent one.
		/// </summary>
		public void WebLdrUpdateStart()
		{
			if (!webClient.IsBusy)
			{
				WebUpdateStartChecking();
			}
		}

		/// <summary>
		/// Downloads documents.xml only when nothing is cached; otherwise it evaluates the cached
		/// rows at once, with no network call.
		/// </summary>
		public void WebUpdateStartChecking()
		{
			updateState = UpdateStatus.Checking;
			if (documentList.Rows.Count == 0)
			{
				webClient.DownloadStringAsync(new Uri(MyLocatorUri + "documents.xml"));
			}
			else
			{
				WebUpdateCompleteChecking();
			}
		}

		/// <summary>
		/// ldrID must already be set by an earlier WebUpdateCompleteChecking, and getOldLdr must be
		/// true so the reply lands in documentOldList.
		/// </summary>
		public void WebOldVersionStartChecking()
		{
			updateState = UpdateStatus.Checking;
			webClient.DownloadStringAsync(new Uri(MyLocatorUri + "documents/" + ldrID + "/old_versions.xml"));
		}

		/// <summary>
		/// Evaluates the application, the current firmware and, if requested, older firmware in
		/// turn, and raises at most one event for each.
		/// </summary>
		public void WebUpdateCompleteChecking()
		{
			// With the fixed names this gives "name = 'MyvScan_Setup' AND [download-name] LIKE
			// '*.zip'"; the brackets are needed because the column name contains a hyphen.
			string filterExpression = "name = '" + appName + "' AND [download-name] LIKE '*." + appExt + "'";
			DataRow[] rows = documentList.Select(filterExpression);
			DataRow[] oldRows;
			// Requires exactly one match; no match or duplicate rows raise no application event.
			if (rows.Length == 1)
			{
				documentRecord = rows[0];
				string appVersionLabel = documentRecord["version-label"].ToString();
				Version appVersion = new Version(appVersionLabel);
				if (this.OnCheckAppUpdatedFinnished != null)
				{
					// Uses inequality, so a server version lower than the running one also counts
					// as an update.
					if (appVersion != currentVersion)
					{
						lastestAppVersion = appVersionLabel;
						this.OnCheckAppUpdatedFinnished(WebCheckingAndUpdatingStatus.UpdateAvaliable, MyVScan.Properties.Resources.FoundUpdate);
					}
					else
					{
						this.OnCheckAppUpdatedFinnished(WebCheckingAndUpdatingStatus.NoUpdate, MyVScan.Properties.Resources.SoftwareUpToDate);
					}
				}
			}
			if (locatorConnected)
			{
				filterExpression = "name = '" + ldrName + "' AND [download-name] LIKE '*." + ldrExt + "'";
				rows = documentList.Select(filterExpression);
				if (rows.Length == 1)
				{
					documentBinRecord = rows[0];
					string ldrVersionLabel = documentBinRecord["version-label"].ToString();
					ldrID = documentBinRecord["id"].ToString();
					// An empty version label skips the firmware event, since new Version would
					// throw on it.
					if (!string.IsNullOrEmpty(ldrVersionLabel))
					{
						Version latestLdrVersion = new Version(ldrVersionLabel);
						if (ldrVersion != null && this.OnCheckLdrUpdatedFinnished != null)
						{
							if (latestLdrVersion != ldrVersion)
							{
								lastestFirmwareVersion = ldrVersionLabel;
								updateNote = documentBinRecord["discription"].ToString();
								this.OnCheckLdrUpdatedFinnished(WebCheckingAndUpdatingStatus.UpdateAvaliable, MyVScan.Properties.Resources.FoundUpdate);
							}
							else
							{
								this.OnCheckLdrUpdatedFinnished(WebCheckingAndUpdatingStatus.NoUpdate, MyVScan.Properties.Resources.SoftwareUpToDate);
							}
						}
					}
				}
			}
			if (getOldLdr && locatorConnected)
			{
				filterExpression = "name = '" + ldrName + "'";
				oldRows = documentOldList.Select(filterExpression);
				if (oldRows.Length >= 1)
				{
					bool foundOld = false;
					// Takes the first row in table order whose version is below the installed one,
					// not necessarily the highest of those. For example, with installed 2.1 and
					// rows 2.1 then 2.0, the 2.0 row is chosen.
					foreach (DataRow dataRow in oldRows)
					{
						string oldVersionLabel = dataRow["version-label"].ToString();
						if (string.IsNullOrEmpty(oldVersionLabel))
						{
							continue;
						}
						Version oldVersion = new Version(oldVersionLabel);
						if (!(ldrVersion > oldVersion))
						{
							continue;
						}
						documentOldBinRecord = dataRow;
						if (!string.IsNullOrEmpty(documentOldBinRecord["version-label"].ToString()))
						{
							foundOld = true;
							previousFirmwareVersion = oldVersionLabel;
							this.OnCheckOldLdrFinnished(WebCheckingAndUpdatingStatus.UpdateAvaliable, MyVScan.Properties.Resources.FoundUpdate);
							break;
						}
					}
					// When rows exist but none is lower, NoOldVersion is reported; when no row
					// matches the name at all, no event is raised.
					if (!foundOld)
					{
						this.OnCheckOldLdrFinnished(WebCheckingAndUpdatingStatus.NoUpdate, MyVScan.Properties.Resources.NoOldVersion);
					}
				}
			}
		}

		/// <summary>
		/// Clears the target table before ReadXml so repeated checks do not pile up rows, then
		/// reruns the comparison on the fresh data.
		/// </summary>
		public void webClient_DownloadStringCompleted(object sender, DownloadStringCompletedEventArgs e)
		{
			if (e.Error != null)
			{
				WebUpdateServerInfoFail(e.Error.Message);
				return;
			}
			if (getOldLdr)
			{
				StringReader input = new StringReader(e.Result);
				documentOldList.Clear();
				documentOldList.ReadXml(input);
			}
			else
			{
				StringReader input2 = new StringReader(e.Result);
				documentList.Clear();
				documentList.ReadXml(input2);
			}
			WebUpdateCompleteChecking();
		}

		public void WebUpdateServerInfoFail(string msg)
		{
			WebUpdateFailed(msg);
		}

		/// <summary>
		/// Builds the target path and document id for the current updateType, then starts an async
		/// file download unless the user cancels or a valid file is already present.
		/// </summary>
		public void WebDownloadFileStart()
		{
			string downloadName = string.Empty;
			bool startDownload = false;
			string documentsUri = MyLocatorUri + "documents/";
			string documentId = string.Empty;
			switch (updateType)
			{
			case UpdateType.App:
			{
				downloadName = documentRecord["download-name"].ToString();
				SaveFileDialog saveFileDialog = new SaveFileDialog();
				saveFileDialog.FileName = downloadName;
				documentId = documentRecord["id"].ToString();
				// ShowDialog returns a nullable bool, so comparing with true treats both closing
				// and cancelling as a cancel.
				if (saveFileDialog.ShowDialog() == true)
				{
					filePath = saveFileDialog.FileName;
					startDownload = true;
				}
				else
				{
					WebUpdateFailed(MyVScan.Properties.Resources.CancelledByUser);
				}
				break;
			}
			case UpdateType.Ldr:
				downloadName = documentBinRecord["download-name"].ToString();
				filePath = Path.Combine(LdrLibraryFolder(), downloadName);
				documentId = documentBinRecord["id"].ToString();
				// A file already at the path with the expected size is reused and reported as
				// complete, with no download.
				if (ValidateDownloadFile())
				{
					updateState = UpdateStatus.Saving;
					WebUpdateComplete(MyVScan.Properties.Resources.FoundUpdateFile);
				}
				else
				{
					startDownload = true;
				}
				break;
			case UpdateType.OldLdr:
				// Name and version form the file name, for example name "X" and version "1.2" give
				// "X_1.2.bin".
				downloadName = documentOldBinRecord["name"].ToString() + "_" + documentOldBinRecord["version-label"].ToString() + ".bin";
				documentId = documentOldBinRecord["id"].ToString();
				filePath = Path.Combine(LdrLibraryFolder(), downloadName);
				if (ValidateDownloadFile())
				{
					updateState = UpdateStatus.Saving;
					WebUpdateComplete(MyVScan.Properties.Resources.FoundUpdateFile);
				}
				else
				{
					startDownload = true;
				}
				break;
			}
			if (startDownload)
			{
				string url = documentsUri + documentId + "/download";
				if (updateType == UpdateType.OldLdr)
				{
					// Older versions are fetched from document_versions and not from documents,
					// using the id of the old-version row.
					url = MyLocatorUri + "document_versions/" + documentId + "/download";
				}
				updateState = UpdateStatus.Saving;
				webClient.DownloadFileAsync(new Uri(url), filePath);
			}
		}

		/// <summary>
		/// Returns a fixed subfolder of the user's local application data, creating it the first
		/// time.
		/// </summary>
		private string LdrLibraryFolder()
		{
			string folder = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "PELRAVAN\\MyvScan");
			if (!Directory.Exists(folder))
			{
				Directory.CreateDirectory(folder);
			}
			return folder;
		}

		/// <summary>
		/// A finished download counts only when it has no error and its size matches the record. A
		/// failed file is deleted, and failure is reported while the state is still Saving.
		/// </summary>
		public void webClient_DownloadFileCompleted(object sender, AsyncCompletedEventArgs e)
		{
			bool valid = false;
			if (e.Error == null)
			{
				valid = ValidateDownloadFile();
			}
			else
			{
				System.Windows.Forms.MessageBox.Show(e.Error.ToString());
			}
			if (valid)
			{
				WebUpdateComplete(MyVScan.Properties.Resources.SavingComplete);
				if (updateType == UpdateType.App)
				{
					string setupName = string.Empty;
					// Takes the text after the last backslash and swaps ".zip" for ".exe", so a
					// path ending in "MyvScan_Setup.zip" gives "MyvScan_Setup.exe" for the prompt.
					if (filePath.LastIndexOf("\\") >= 0)
					{
						setupName = filePath.Substring(filePath.LastIndexOf("\\") + 1);
						if (setupName.Contains(".zip"))
						{
							setupName = setupName.Replace(".zip", ".exe");
						}
					}
					// The second button, No, is the default, so the application only shuts down on
					// an explicit Yes.
					if (System.Windows.Forms.MessageBox.Show(string.Format(MyVScan.Properties.Resources.QuitApplicationWarning, setupName), MyVScan.Properties.Resources.DownloadComplete, System.Windows.Forms.MessageBoxButtons.YesNo, System.Windows.Forms.MessageBoxIcon.Asterisk, System.Windows.Forms.MessageBoxDefaultButton.Button2) == System.Windows.Forms.DialogResult.Yes)
					{
						System.Windows.Application.Current.Shutdown();
					}
					else
					{
						// Resetting to None stops later notifications from being routed to the
						// application handler.
						updateType = UpdateType.None;
					}
				}
			}
			else
			{
				// File.Delete does nothing when the file does not exist, so this also covers a
				// download that never created it.
				File.Delete(filePath);
				if (updateState == UpdateStatus.Saving)
				{
					WebUpdateFailed(MyVScan.Properties.Resources.SavingFailed);
				}
			}
		}

		public void WebUpdateFailed(string msg)
		{
			updateState = UpdateStatus.Failed;
			WebUpdateNotify(WebCheckingAndUpdatingStatus.DownloadFailed, msg);
		}

		public void WebUpdateComplete(string msg)
		{
			updateState = UpdateStatus.Complete;
			WebUpdateNotify(WebCheckingAndUpdatingStatus.DownloadFinished, msg);
		}

		/// <summary>
		/// Routes the result to the event matching updateType; None raises nothing.
		/// </summary>
		public void WebUpdateNotify(WebCheckingAndUpdatingStatus status, string msg)
		{
			switch (updateType)
			{
			case UpdateType.App:
				if (this.OnCheckAppUpdatedFinnished != null)
				{
					this.OnCheckAppUpdatedFinnished(status, msg);
				}
				break;
			case UpdateType.Ldr:
				if (this.OnCheckLdrUpdatedFinnished != null)
				{
					this.OnCheckLdrUpdatedFinnished(status, msg);
				}
				break;
			case UpdateType.OldLdr:
				if (this.OnCheckOldLdrFinnished != null)
				{
					this.OnCheckOldLdrFinnished(status, msg);
				}
				break;
			}
		}

		/// <summary>
		/// Checks only existence and byte count against the record's file-size value, not the
		/// content.
		/// </summary>
		public bool ValidateDownloadFile()
		{
			if (!File.Exists(filePath))
			{
				return false;
			}
			FileInfo fileInfo = new FileInfo(filePath);
			long length = fileInfo.Length;
			// Stays 0 for None, so only an empty file would pass then.
			long expectedLength = 0L;
			switch (updateType)
			{
			case UpdateType.App:
				expectedLength = Convert.ToInt64(documentRecord["file-size"]);
				break;
			case UpdateType.Ldr:
				expectedLength = Convert.ToInt64(documentBinRecord["file-size"]);
				break;
			case UpdateType.OldLdr:
				expectedLength = Convert.ToInt64(documentOldBinRecord["file-size"]);
				break;
			}
			return length == expectedLength;
		}
	}
}
namespace MyVScan.Data
{
	/// <summary>
	/// Serializable root of the configuration sections; every section is created in the
	/// constructor, so none is null on a new instance.
	/// </summary>
	[Serializable]
	public class vScanCfgData
	{
		public HardwareConfig hardwareConfig;

		public ushort frequencyNum;

		public System.Collections.ObjectModel.ObservableCollection<FrequencyItem> frequencyConfig;

		public MaintenanceConfig maintenanceConfig;

		public DisplayConfig displayConfig;

		public FeaturesConfig featuresConfig;

		public WarningConfig warningConfig;

		public LockdownConfig lockdownConfig;

		public vScanCfgData()
		{
			hardwareConfig = new HardwareConfig();
			frequencyNum = 0;
			frequencyConfig = new System.Collections.ObjectModel.ObservableCollection<FrequencyItem>();
			// frequencyNum is 0 at this point, so the list starts empty.
			for (int i = 0; i < frequencyNum; i++)
			{
				frequencyConfig.Add(new FrequencyItem());
			}
			maintenanceConfig = new MaintenanceConfig();
			displayConfig = new DisplayConfig();
			featuresConfig = new FeaturesConfig();
			warningConfig = new WarningConfig();
			lockdownConfig = new LockdownConfig();
		}

		/// <summary>
		/// Builds a fresh instance and copies the listed fields one at a time, so a field added to
		/// a section is only copied if it is added here too.
		/// </summary>
		public vScanCfgData Clone()
		{
			vScanCfgData vScanCfgData = new vScanCfgData();
			vScanCfgData.hardwareConfig.electronicID = hardwareConfig.electronicID;
			vScanCfgData.displayConfig.displayLayout = displayConfig.displayLayout;
			vScanCfgData.displayConfig.splashSource = displayConfig.splashSource;
			vScanCfgData.displayConfig.displayCal = displayConfig.displayCal;
			vScanCfgData.featuresConfig.time = featuresConfig.time;
			vScanCfgData.featuresConfig.GPSSync = featuresConfig.GPSSync;
			vScanCfgData.featuresConfig.language = featuresConfig.language;
			vScanCfgData.featuresConfig.measurementUnits = featuresConfig.measurementUnits;
			vScanCfgData.featuresConfig.userSelectable = featuresConfig.userSelectable;
			vScanCfgData.featuresConfig.soundOption = featuresConfig.soundOption;
			vScanCfgData.featuresConfig.GPSStandbyTime = featuresConfig.GPSStandbyTime;
			vScanCfgData.featuresConfig.autoPowerDown = featuresConfig.autoPowerDown;
			vScanCfgData.featuresConfig.startLocatorModeIndex = featuresConfig.startLocatorModeIndex;
			vScanCfgData.warningConfig.proximityWarning = warningConfig.proximityWarning;
			vScanCfgData.warningConfig.overloadWarning = warningConfig.overloadWarning;
			vScanCfgData.warningConfig.swingWarning = warningConfig.swingWarning;
			vScanCfgData.warningConfig.overheadWarning = warningConfig.overheadWarning;
			vScanCfgData.warningConfig.lowBattery = warningConfig.lowBattery;
			vScanCfgData.warningConfig.dataUploadRemind = warningConfig.dataUploadRemind;
			vScanCfgData.warningConfig.selfTextCalFailed = warningConfig.selfTextCalFailed;
			vScanCfgData.warningConfig.daysToCal = warningConfig.daysToCal;
			vScanCfgData.warningConfig.calWarning = warningConfig.calWarning;
			vScanCfgData.warningConfig.firstDaysToServiceRental = warningConfig.firstDaysToServiceRental;
			vScanCfgData.warningConfig.firstWarning = warningConfig.firstWarning;
			vScanCfgData.warningConfig.secondDaysToServiceRental = warningConfig.secondDaysToServiceRental;
			vScanCfgData.warningConfig.secondWarning = warningConfig.secondWarning;
			vScanCfgData.warningConfig.thirdDaysToServiceRental = warningConfig.thirdDaysToServiceRental;
			vScanCfgData.warningConfig.thirdWarning = warningConfig.thirdWarning;
			vScanCfgData.warningConfig.daysExpired0 = warningConfig.daysExpired0;
			vScanCfgData.warningConfig.expiredWarning = warningConfig.expiredWarning;
			vScanCfgData.warningConfig.daysExpired = warningConfig.daysExpired;
			vScanCfgData.warningConfig.daysExpiredWarning = warningConfig.daysExpiredWarning;
			vScanCfgData.hardwareConfig.hardwareData = hardwareConfig.hardwareData;
			vScanCfgData.frequencyNum = frequencyNum;
			// Reads frequencyConfig by index up to frequencyNum, so the source list must hold at
			// least that many items.
			for (int i = 0; i < frequencyNum; i++)
			{
				vScanCfgData.frequencyConfig.Add(new FrequencyItem());
				// Only bit 0 of the selection byte travels through IsSelected; the new item's
				// other bits stay at their constructor value.
				vScanCfgData.frequencyConfig[i].IsSelected = frequencyConfig[i].IsSelected;
				vScanCfgData.frequencyConfig[i].StatusData = frequencyConfig[i].StatusData;
				vScanCfgData.frequencyConfig[i].OnLocator = frequencyConfig[i].OnLocator;
				vScanCfgData.frequencyConfig[i].ShowDepthCurrent = frequencyConfig[i].ShowDepthCurrent;
				vScanCfgData.frequencyConfig[i].Sonde = frequencyConfig[i].Sonde;
				vScanCfgData.frequencyConfig[i].Mode = frequencyConfig[i].Mode;
				vScanCfgData.frequencyConfig[i].Label = frequencyConfig[i].Label;
				vScanCfgData.frequencyConfig[i].FrequencyValue = frequencyConfig[i].FrequencyValue;
			}
			vScanCfgData.maintenanceConfig.rentalStatusEnable = maintenanceConfig.rentalStatusEnable;
			vScanCfgData.maintenanceConfig.rentalEndPeriod = maintenanceConfig.rentalEndPeriod;
			vScanCfgData.maintenanceConfig.shutdownAfterRentalExpired = maintenanceConfig.shutdownAfterRentalExpired;
			vScanCfgData.maintenanceConfig.rentalExpiredDays = maintenanceConfig.rentalExpiredDays;
			vScanCfgData.maintenanceConfig.serviceExpiredDays = maintenanceConfig.serviceExpiredDays;
			vScanCfgData.maintenanceConfig.shutdownAfterServiceExpired = maintenanceConfig.shutdownAfterServiceExpired;
			vScanCfgData.maintenanceConfig.serviceStatusEnable = maintenanceConfig.serviceStatusEnable;
			vScanCfgData.maintenanceConfig.serviceEndPeriod = maintenanceConfig.serviceEndPeriod;
			vScanCfgData.maintenanceConfig.calCheckEnable = maintenanceConfig.calCheckEnable;
			vScanCfgData.maintenanceConfig.forceRetestAfterCalCheckFailed = maintenanceConfig.forceRetestAfterCalCheckFailed;
			vScanCfgData.maintenanceConfig.forceTestAfterExpired = maintenanceConfig.forceTestAfterExpired;
			vScanCfgData.maintenanceConfig.dataUploadEnable = maintenanceConfig.dataUploadEnable;
			vScanCfgData.maintenanceConfig.calCheckIndex = maintenanceConfig.calCheckIndex;
			vScanCfgData.maintenanceConfig.dataUploadIndex = maintenanceConfig.dataUploadIndex;
			vScanCfgData.maintenanceConfig.user = maintenanceConfig.user;
			vScanCfgData.maintenanceConfig.userTel = maintenanceConfig.userTel;
			vScanCfgData.maintenanceConfig.owner = maintenanceConfig.owner;
			vScanCfgData.maintenanceConfig.ownerTel = maintenanceConfig.ownerTel;
			vScanCfgData.maintenanceConfig.PlantID = maintenanceConfig.PlantID;
			vScanCfgData.maintenanceConfig.selfTestSchedule = maintenanceConfig.selfTestSchedule;
			vScanCfgData.maintenanceConfig.dataUploadSchedule = maintenanceConfig.dataUploadSchedule;
			vScanCfgData.lockdownConfig.configurationLock = lockdownConfig.configurationLock;
			return vScanCfgData;
		}
	}

	[Serializable]
	public class HardwareConfig
	{
		public uint hardwareData;

		/// <summary>
		/// The marshaling attribute only matters when the object is marshaled to native memory; it
		/// does not limit the string otherwise.
		/// </summary>
		[MarshalAs(UnmanagedType.ByValTStr, SizeConst = 16)]
		public string electronicID;

		public HardwareConfig()
		{
			hardwareData = 4038571136u;
			electronicID = string.Empty;
		}
	}

	/// <summary>
	/// One frequency slot whose properties are views over statusData: bit 31 is OnLocator, bits 24
	/// to 30 hold the mode, bit 14 is the inverted Sonde flag, bit 8 is ShowDepthCurrent, and bits
	/// 4 to 7 hold the bandwidth index.
	/// </summary>
	[Serializable]
	public class FrequencyItem : System.ComponentModel.INotifyPropertyChanged
	{
		private string label;

		private ulong frequencyValue;

		private uint statusData;

		private byte isSelectedOrEnabled;

		/// <summary>
		/// Excluded from serialization, so subscribers such as bound views are not serialized with
		/// the item.
		/// </summary>
		[field: System.NonSerialized]
		public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;

		public void NotifyChanged(string propertyName)
		{
			if (PropertyChanged != null)
			{
				PropertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs(propertyName));
			}
		}

		/// <summary>
		/// With every bit of the selection byte set, a new item reports IsSelected false, and its
		/// frequency shows as empty text.
		/// </summary>
		public FrequencyItem()
		{
			label = string.Empty;
			frequencyValue = uint.MaxValue;
			isSelectedOrEnabled = byte.MaxValue;
			statusData = 4278222847u;
		}

		/// <summary>
		/// Raises notifications for the properties derived from statusData, so bindings refresh
		/// after a raw write.
		/// </summary>
		public uint StatusData
		{
			get
			{
				return statusData;
			}
			set
			{
				statusData = value;
				NotifyChanged("StatusData");
				NotifyChanged("Sonde");
				NotifyChanged("BandwidthSelectedIndex");
				NotifyChanged("Mode");
			}
		}

		/// <summary>
		/// Maps the masked mode bits to an index 0 to 6, where 0x9000000 gives 6; any other pattern
		/// gives -1.
		/// </summary>
		public int Mode
		{
			get
			{
				int result = -1;
				switch (statusData & 0x7F000000u)
				{
				case 0u:
					result = 0;
					break;
				case 16777216u:
					result = 1;
					break;
				case 33554432u:
					result = 2;
					break;
				case 50331648u:
					result = 3;
					break;
				case 67108864u:
					result = 4;
					break;
				case 83886080u:
					result = 5;
					break;
				case 150994944u:
					result = 6;
					break;
				}
				return result;
			}
			set
			{
				// Keeps bit 31 and bits 0 to 14, clears bits 15 to 23 and writes the mode; Mode =
				// 2 on 0x80004123 gives 0x82004123. Values outside 0 to 6 change nothing but still
				// raise notifications.
				switch (value)
				{
				case 0:
					StatusData = 0u | (StatusData & 0x80007FFFu);
					break;
				case 1:
					StatusData = 0x1000000u | (StatusData & 0x80007FFFu);
					break;
				case 2:
					StatusData = 0x2000000u | (StatusData & 0x80007FFFu);
					break;
				case 3:
					StatusData = 0x3000000u | (StatusData & 0x80007FFFu);
					break;
				case 4:
					StatusData = 0x4000000u | (StatusData & 0x80007FFFu);
					break;
				case 5:
					StatusData = 0x5000000u | (StatusData & 0x80007FFFu);
					break;
				case 6:
					StatusData = 0x9000000u | (StatusData & 0x80007FFFu);
					break;
				}
				NotifyChanged("StatusData");
				NotifyChanged("Sonde");
				NotifyChanged("BandwidthSelectedIndex");
				NotifyChanged("Mode");
				NotifyChanged("ModeText");
			}
		}

		/// <summary>
		/// Gives a localized label for the same mode bits, or an empty string for an unknown
		/// pattern. The setter ignores its value, so the text follows statusData only.
		/// </summary>
		public string ModeText
		{
			get
			{
				string result = string.Empty;
				switch (statusData & 0x3F000000u)
				{
				case 0u:
					result = "Idle";
					break;
				case 16777216u:
					result = MyVScan.Properties.Resources.EnumModePower50;
					break;
				case 33554432u:
					result = MyVScan.Properties.Resources.EnumModePower60;
					break;
				case 50331648u:
					result = MyVScan.Properties.Resources.EnumModeRadio;
					break;
				case 67108864u:
					result = MyVScan.Properties.Resources.EnumModeMetal;
					break;
				case 83886080u:
					result = MyVScan.Properties.Resources.EnumModeActive;
					break;
				case 150994944u:
					result = MyVScan.Properties.Resources.EnumModeDual4F;
					break;
				}
				return result;
			}
			set
			{
			}
		}

		public string Label
		{
			get
			{
				return label;
			}
			set
			{
				label = value;
				NotifyChanged("Label");
			}
		}

		public ulong FrequencyValue
		{
			get
			{
				return frequencyValue;
			}
			set
			{
				frequencyValue = value;
				NotifyChanged("FrequencyValue");
				NotifyChanged("FrequencyValueText");
			}
		}

		/// <summary>
		/// Shows the number with an "Hz" suffix, so 8192 gives "8192Hz"; uint.MaxValue, the
		/// constructor default, and int.MaxValue give an empty string.
		/// </summary>
		public string FrequencyValueText
		{
			get
			{
				if (frequencyValue == uint.MaxValue || frequencyValue == int.MaxValue)
				{
					return string.Empty;
				}
				return frequencyValue + "Hz";
			}
			set
			{
			}
		}

		/// <summary>
		/// Raw byte without notifications; IsSelected is the notifying way to change bit 0.
		/// </summary>
		public byte IsSelectedOrEnabled
		{
			get
			{
				return isSelectedOrEnabled;
			}
			set
			{
				isSelectedOrEnabled = value;
			}
		}

		/// <summary>
		/// Bit 0 is inverted: clear means selected, so setting true clears it and setting false
		/// sets it.
		/// </summary>
		public bool IsSelected
		{
			get
			{
				if ((IsSelectedOrEnabled & 1) == 0)
				{
					return true;
				}
				return false;
			}
			set
			{
				if (value)
				{
					IsSelectedOrEnabled &= 254;
				}
				else
				{
					IsSelectedOrEnabled |= 1;
				}
				NotifyChanged("IsSelected");
				NotifyChanged("IsSelectedOrEnabled");
				NotifyChanged("OnLocator");
			}
		}

		/// <summary>
		/// Bit 31 of statusData; writes go through StatusData, so its notifications also fire.
		/// </summary>
		public bool OnLocator
		{
			get
			{
				return (StatusData & 0x80000000u) != 0;
			}
			set
			{
				if (value)
				{
					StatusData |= 2147483648u;
				}
				else
				{
					StatusData &= 2147483647u;
				}
				NotifyChanged("OnLocator");
				NotifyChanged("StatusData");
			}
		}

		/// <summary>
		/// True while bit 14 is clear. Setting true clears bits 14 to 23; setting false sets bit 14
		/// and clears bits 15 to 23, so 0x01000010 becomes 0x01004010.
		/// </summary>
		public bool Sonde
		{
			get
			{
				return (StatusData & 0x4000) != 16384;
			}
			set
			{
				if (value)
				{
					StatusData = 0xFF003FFFu & StatusData;
				}
				else
				{
					StatusData = (StatusData | 0x4000) & 0xFF007FFFu;
				}
				NotifyChanged("StatusData");
				NotifyChanged("Sonde");
				NotifyChanged("BandwidthSelectedIndex");
				NotifyChanged("Mode");
			}
		}

		/// <summary>
		/// Bit 8 of statusData; clearing it uses the mask with only bit 8 unset.
		/// </summary>
		public bool ShowDepthCurrent
		{
			get
			{
				return (StatusData & 0x100) != 0;
			}
			set
			{
				if (value)
				{
					StatusData = 0x100u | StatusData;
				}
				else
				{
					StatusData &= 4294967039u;
				}
				NotifyChanged("StatusData");
				NotifyChanged("ShowDepthCurrent");
			}
		}

		/// <summary>
		/// ORing with 0xFFFFFF0F forces every bit except 4 to 7 to one, so only those bits decide.
		/// A value of 0, 1 or 2 gives the same index, and anything else gives -1.
		/// </summary>
		public int BandwidthSelectedIndex
		{
			get
			{
				if ((StatusData | 0xFFFFFF0Fu) == 4294967055u)
				{
					return 0;
				}
				if ((StatusData | 0xFFFFFF0Fu) == 4294967071u)
				{
					return 1;
				}
				if ((StatusData | 0xFFFFFF0Fu) == 4294967087u)
				{
					return 2;
				}
				return -1;
			}
			// Clears bits 4 to 7 and 15 to 23 before writing 0x10 or 0x20; values outside 0 to 2
			// leave statusData unchanged.
			set
			{
				if (value == 0)
				{
					StatusData = (StatusData & 0xFF007F0Fu) | 0u;
				}
				else if (value == 1)
				{
					StatusData = (StatusData & 0xFF007F0Fu) | 0x10u;
				}
				else if (value == 2)
				{
					StatusData = (StatusData & 0xFF007F0Fu) | 0x20u;
				}
				NotifyChanged("StatusData");
				NotifyChanged("Sonde");
				NotifyChanged("BandwidthText");
				NotifyChanged("BandwidthSelectedIndex");
				NotifyChanged("Mode");
			}
		}

		/// <summary>
		/// Uses the same bit test as BandwidthSelectedIndex and returns the wide, medium or narrow
		/// label, or an empty string for other patterns.
		/// </summary>
		public string BandwidthText
		{
			get
			{
				string result = string.Empty;
				if ((StatusData | 0xFFFFFF0Fu) == 4294967087u)
				{
					result = MyVScan.Properties.Resources.WideText;
				}
				else if ((StatusData | 0xFFFFFF0Fu) == 4294967071u)
				{
					result = MyVScan.Properties.Resources.MediumText;
				}
				else if ((StatusData | 0xFFFFFF0Fu) == 4294967055u)
				{
					result = MyVScan.Properties.Resources.NarrowText;
				}
				return result;
			}
			set
			{
			}
		}
	}
}
