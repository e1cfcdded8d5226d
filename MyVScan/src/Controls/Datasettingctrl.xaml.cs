/*
 * Copies the log files from a connected locator into a local database and then loads the resulting
 * time span into the data-selection and filter pages. The upload click checks the device, asks how
 * many logs it holds and asks for a database name. It then starts a BackgroundWorker that pulls
 * files one at a time and reports a percentage and a "current/end" label to the progress bar. The
 * completion handler finishes the device session and, if the database it wrote exists, reads
 * its start and end times on a second worker. One Rawdata instance links these steps and must be
 * open before the worker starts.
 */
using System;
using System.ComponentModel;
using System.IO;
using System.Windows;
using System.Windows.Controls;
using MyVScan.Util;

namespace MyVScan.Controls
{
    /// <summary>
    /// Interaction logic for DataSettingCtrl.xaml
    /// </summary>
    public partial class DataSettingCtrl : UserControl
    {
        /// <summary>
        /// Main window taken at construction, used to reach the other pages and as the owner of
        /// message boxes.
        /// </summary>
        MainWindow _main;
        /// <summary>
        /// A new worker is created for each upload, and its three handlers are attached before it
        /// starts.
        /// </summary>
        BackgroundWorker bgWorker;
        /// <summary>
        /// Device and database session for the current upload, shared by the click handler, DoWork
        /// and the completion handler.
        /// </summary>
        Rawdata rawdat;
        public DataSettingCtrl()
        {
            InitializeComponent();
            _main = Application.Current.MainWindow as MainWindow;
        }

        private void UploadFiles_Click(object sender, RoutedEventArgs e)
        {
            // Disabled so a second upload cannot start while this one runs; every early exit
            // below, and the completion handler, enable it again.
            btnUploadFile.IsEnabled = false;
            // A new session is built for each upload from the raw data folder shown on the
            // default-location page.
            rawdat = new Rawdata(_main._SetDefaultLocation.RawDataPath.Text, _main._SetDefaultLocation.RawDataPath.Text, string.Empty, _main._SetDefaultLocation.RawDataPath.Text);
            if (!rawdat.DetectvScan_bin())
            {
                MessageBox.Show(_main, "No vScan is connected or vScan hangs", "Warning");
                btnUploadFile.IsEnabled = true;
                return;
            }
            // A result of 0 means no logs and -1 means the query failed; any other value goes on
            // to the save dialog. Both failure exits and a cancelled dialog close the device
            // connection.
            int ret = rawdat.QueryvScan_bin();
            if (ret == 0)
            {
                MessageBox.Show(_main, "No log data available in vScan", "Warning");
                rawdat.ClosevScan_bin();
                btnUploadFile.IsEnabled = true;
                return;
            }
            else if (ret == -1)
            {
                MessageBox.Show(_main, "Get log data failed in vScan", "Warning");
                rawdat.ClosevScan_bin();
                btnUploadFile.IsEnabled = true;
                return;
            }
            Microsoft.Win32.SaveFileDialog saveFileDlg = new Microsoft.Win32.SaveFileDialog();
            saveFileDlg.AddExtension = true;
            saveFileDlg.DefaultExt = MainWindow.cfgFilter;
            saveFileDlg.Filter = MainWindow.dbFilter;
            saveFileDlg.FileName = rawdat.serialno;
            // Choosing an existing database gives no overwrite warning.
            saveFileDlg.OverwritePrompt = false;  // hide overwrite prompt when save file
            // Starts in the saved raw data folder, or in the user's Documents folder when that
            // setting is empty.
            if (!string.IsNullOrEmpty(MyVScan.Properties.Settings.Default.RawDataPath))
            {
                saveFileDlg.InitialDirectory = MyVScan.Properties.Settings.Default.RawDataPath;
            }
            else saveFileDlg.InitialDirectory = System.Environment.GetFolderPath(System.Environment.SpecialFolder.Personal);


            if (saveFileDlg.ShowDialog() == true)
            {
                // Only the name without its extension is kept, e.g. "VS01.db3" becomes "VS01", and
                // a name with no dot is used as it is.
                string fn = saveFileDlg.SafeFileName;
                int extension = fn.LastIndexOf('.');
                if (extension < 0)
                {
                    rawdat.databaseName = fn;
                }
                else
                {
                    rawdat.databaseName = fn.Substring(0, extension);
                }
                bgWorker = new BackgroundWorker();
                bgWorker.WorkerReportsProgress = true;
                bgWorker.WorkerSupportsCancellation = true;
                bgWorker.DoWork += new DoWorkEventHandler(bgWorker_DoWork);
                bgWorker.ProgressChanged += new ProgressChangedEventHandler(bgWorker_ProgressChanged);
                bgWorker.RunWorkerCompleted += new RunWorkerCompletedEventHandler(bgWorker_RunWorkerCompleted);
                bgWorker.RunWorkerAsync();
                // ProgressChanged is posted to the UI thread, so this reset runs before any
                // progress report from the worker can show.
                progressBar._image.ProgressValue = 0;
                progressBar.Value = 0;
                progressText.Text = "";
            }
            else
            {
                rawdat.ClosevScan_bin();
                btnUploadFile.IsEnabled = true;
            }
        }

        /// <summary>
        /// Runs on a thread-pool thread, so it touches UI elements only through the Dispatcher.
        /// </summary>
        private void bgWorker_DoWork(object sender, DoWorkEventArgs e)
        {
            int endIdx, i, num_to_load;
            // The returned value is compared with the device's last log index, so it marks how far
            // the database already reaches.
            int lastvcal = rawdat.InitDatabase();
            endIdx = rawdat.vScanEndLogFile;
            // Setting Cancel makes the completion handler see Cancelled and report that the
            // database already matches the device.
            if (endIdx < 1 || lastvcal >= endIdx)
            {
                e.Cancel = true;
                bgWorker.CancelAsync();
                return;
            }

            // Counting starts at whichever is later, the database position or the device's first
            // log. For example, lastvcal 10, start 5 and end 30 give tmpIdx 10 and 20 files to
            // load.
            int tmpIdx = lastvcal;
            if (rawdat.vScanStartLogFile > tmpIdx)
            {
                tmpIdx = rawdat.vScanStartLogFile;
            }

            num_to_load = endIdx - tmpIdx;
            i = 0;
            // The animation belongs to a UI element, so it is started synchronously on the UI
            // thread.
            this.Dispatcher.Invoke(new Action(() => { 
                progressBar._image.StartAnimation(); 
            }));
            // TransferNextFile returns false when no file is left. Clamping i keeps the rate at or
            // below 100; with 20 files to load, the fifth transfer reports 25 and "15/30" in the
            // example above.
            while (rawdat.TransferNextFile())
            {
                i++;
                if (i >= num_to_load)
                    i = num_to_load;
                int rate = i * 100 / num_to_load;
                bgWorker.ReportProgress(rate, ((tmpIdx + i).ToString() + "/" + endIdx.ToString()));
            }
            // Forces a final 100 and "end/end", even when the loop stopped early or ran no
            // iteration.
            bgWorker.ReportProgress(100, (endIdx.ToString() + "/" + endIdx.ToString()));
        }

        /// <summary>
        /// Runs on the UI thread with the rate and the "current/end" label reported by DoWork.
        /// </summary>
        private void bgWorker_ProgressChanged(object sender, ProgressChangedEventArgs e)
        {
            progressBar._image.ProgressValue = e.ProgressPercentage;
            progressBar.Value = e.ProgressPercentage;
            progressText.Text = Convert.ToString(e.UserState);
        }

        /// <summary>
        /// Cancelled is set only by the early exit in DoWork, and Error by an exception thrown there.
        /// </summary>
        private void bgWorker_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            bool told_to_go = false;
            if ((e.Cancelled == true))
            {
                MessageBox.Show(_main, "Your database is same with the data log in vScan");
            }
            else if (e.Error != null)
            {
                MessageBox.Show(_main, e.Error.Message, "Error");
            }
            else
            {
                // Only a completed transfer records the upload time on the device.
                rawdat.SetUploadTime_bin();
                MessageBox.Show(_main, "DONE!", "Message");
                told_to_go = true;
            }
            this.Dispatcher.Invoke(new Action(() => { 
                progressBar._image.StopAnimation(); 
            }));
            // Runs for every outcome, before the device connection is closed.
            rawdat.update_lastvcal_rtc();
            rawdat.ClosevScan_bin();
            btnUploadFile.IsEnabled = true;
            if (told_to_go)
            {
                // The database looked for is the one just written: the name typed in the dialog
                // (the serial number by default), e.g. "VS01.db3", in the raw data folder.
                string fn1 = Path.Combine(_main._SetDefaultLocation.RawDataPath.Text, rawdat.databaseName + ".db3");
                if (File.Exists(fn1))
                {
                    _main._SelectDataFilePage.FilePathTextbox.Text = fn1;
                    _main._SelectDataFilePage.PreviewBtn.IsEnabled = true;
                    // Reading the database runs off the UI thread while the busy indicator shows,
                    // and its completion handler clears the indicator.
                    BackgroundWorker bgWorker2 = new BackgroundWorker();
                    bgWorker2.RunWorkerCompleted += (object o, RunWorkerCompletedEventArgs ea) =>
                    {
                        _main.busyIndicator.IsBusy = false;
                    };
                    bgWorker2.DoWork += (object o, DoWorkEventArgs ea) =>
                    {
                        Cookdata cookdata = new Cookdata(fn1);

                        // Each time is written as a short date plus zero-padded hours, minutes and
                        // seconds, e.g. 9:05:03 becomes "09:05:03". The filter page then gets the
                        // same two strings.
                        this.Dispatcher.Invoke(new Action(() => {
                            _main._SelectDataFilePage.StartDateTextbox.Text = cookdata.start_datetime.ToShortDateString() + " " +
                                cookdata.start_datetime.Hour.ToString("00") + ":" +
                                cookdata.start_datetime.Minute.ToString("00") + ":" +
                                cookdata.start_datetime.Second.ToString("00");
                            _main._SelectDataFilePage.EndDateTextbox.Text = cookdata.end_datetime.ToShortDateString() + " " +
                                cookdata.end_datetime.Hour.ToString("00") + ":" +
                                cookdata.end_datetime.Minute.ToString("00") + ":" +
                                cookdata.end_datetime.Second.ToString("00");
                            _main._SetFilterPage.StartTextbox.Text = _main._SelectDataFilePage.StartDateTextbox.Text;
                            _main._SetFilterPage.EndTextbox.Text = _main._SelectDataFilePage.EndDateTextbox.Text;
                        }));
                    };
                    _main.busyIndicator.IsBusy = true;
                    bgWorker2.RunWorkerAsync();

                }
                else
                {
                    // When that file is missing, an already selected database is
                    // re-read synchronously on the UI thread.
                    if (!string.IsNullOrEmpty(_main._SelectDataFilePage.FilePathTextbox.Text))
                    {
                        Cookdata cookdata = new Cookdata(_main._SelectDataFilePage.FilePathTextbox.Text);

                        _main._SelectDataFilePage.StartDateTextbox.Text = cookdata.start_datetime.ToShortDateString() + " " +
                                    cookdata.start_datetime.Hour.ToString("00") + ":" +
                                    cookdata.start_datetime.Minute.ToString("00") + ":" +
                                    cookdata.start_datetime.Second.ToString("00");
                        _main._SelectDataFilePage.EndDateTextbox.Text = cookdata.end_datetime.ToShortDateString() + " " +
                            cookdata.end_datetime.Hour.ToString("00") + ":" +
                            cookdata.end_datetime.Minute.ToString("00") + ":" +
                            cookdata.end_datetime.Second.ToString("00");
                        _main._SetFilterPage.StartTextbox.Text = _main._SelectDataFilePage.StartDateTextbox.Text;
                        _main._SetFilterPage.EndTextbox.Text = _main._SelectDataFilePage.EndDateTextbox.Text;
                    }
                }
            }
        }

        private void btnClearLog_Click(object sender, RoutedEventArgs e)
        {
            btnClearLog.IsEnabled = false;

            // Sets up the shared message box as a yes/no question: only the third text line and
            // the Yes and No buttons show, and Enter picks Yes.
            vScanMessageBoxEx win = new vScanMessageBoxEx();
            win.noButton.Visibility = Visibility.Visible;
            win.YesButton.Visibility = Visibility.Visible;
            win.textBlock3.Visibility = Visibility.Visible;
            win.textBlock2.Visibility = Visibility.Collapsed;
            win.textBlock1.Visibility = Visibility.Collapsed;
            win.OKButton.Visibility = Visibility.Collapsed;
            win.OKButton.IsDefault = false;
            win.YesButton.IsDefault = true;
            win.ShowDialog();
        }
    }
}
