/*
 * Shows the running application's file version and build date, reacts to the shared Downloader
 * singleton's check and download events for the application, the latest firmware and the previous
 * firmware, and flashes firmware onto the connected device. Downloader.updateType is the busy
 * flag: each flow sets it before starting a download (a disk install sets Ldr before its upload),
 * and the finish handlers and UploadFirmware put it back to None, so a second request is refused
 * with TryLater while one is running. Firmware
 * installation runs on a separate thread in UploadFirmware, which reports progress through
 * FileTransferProgressCallback and UpdateProgBar and sends every UI change back with
 * Dispatcher.Invoke. The options expander's Tag is set whenever either update is on offer and
 * cleared only once both the firmware and the application button tags are empty.
 */
using MyVScan.Properties;
using MyVScan.Util;
using System;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Reflection;
using System.Threading;
using System.Windows;
using System.Windows.Controls;

namespace MyVScan.Controls
{
    /// <summary>
    /// AboutCtrl.xaml 的互動邏輯
    /// </summary>
    public partial class AboutCtrl : UserControl
    {
        /// <summary>
        /// Only one upload thread is kept; a new install aborts the previous one before replacing
        /// this reference.
        /// </summary>
        public Thread threadUpdateFirmware;
        MainWindow _main;
        /// <summary>
        /// Set by the disk-update path so that UploadFirmware re-enables the disk button instead of
        /// a download button; UploadFirmware clears it whenever it ends.
        /// </summary>
        internal bool fromDisk;
        public UpdateProgress progUpdate;
        /// <summary>
        /// Written on the upload thread and read by UpdateProgBar on the UI thread;
        /// Dispatcher.Invoke waits for the UI update, so each value is shown before the next one is
        /// written.
        /// </summary>
        int lastFileTransferPercent;

        public delegate void UpdateProgress();

        public AboutCtrl()
        {
            InitializeComponent();
            // _main supplies the device connection, the options expander and the dongle view used
            // throughout this control.
            _main = Application.Current.MainWindow as MainWindow;

            //App version information
            AppRevTextbox.Text = FileVersionInfo.GetVersionInfo(Assembly.GetExecutingAssembly().Location).FileVersion;
            // The executable's last write date is shown as the last update date, with the time
            // part dropped.
            AppLastUpdateTextbox.Text = File.GetLastWriteTime(Assembly.GetExecutingAssembly().Location).Date.ToShortDateString();
            // Firmware from disk is for dongle level 3, as UploadFirmware re-enables it.
            updateFromDiskBtn.IsEnabled = _main.dongleView.IsLevel3;

            // All three check events share one handler signature: a status, plus a message that is
            // shown only when it is non-empty.
            Downloader.GetInstance().OnCheckAppUpdatedFinnished += new Downloader.CheckUpdatedFinnished(this.AboutCtrl_OnCheckAppUpdatedFinnished);
            Downloader.GetInstance().OnCheckLdrUpdatedFinnished += new Downloader.CheckUpdatedFinnished(this.AboutCtrl_OnCheckLdrUpdatedFinnished);
            Downloader.GetInstance().OnCheckOldLdrFinnished += new Downloader.CheckUpdatedFinnished(this.AboutCtrl_OnCheckOldLdrFinnished);
            Downloader.GetInstance().webClient.DownloadProgressChanged += webClient_DownloadProgressChanged;
        }

        /// <summary>
        /// Drives the rollback. The check started by btnRollback_Click ends here with
        /// UpdateAvaliable, the user confirms, the download starts under updateType OldLdr, and
        /// DownloadFinished hands the file to InstallFirmware.
        /// </summary>
        private void AboutCtrl_OnCheckOldLdrFinnished(Downloader.WebCheckingAndUpdatingStatus status, string msg)
        {
            switch (status)
            {
                case Downloader.WebCheckingAndUpdatingStatus.NoUpdate:
                    if (msg != "")
                    {
                        MessageBox.Show(_main, msg);
                    }
                    btnRollback.IsEnabled = false;
                    progressPanel.Visibility = Visibility.Hidden;
                    break;

                case Downloader.WebCheckingAndUpdatingStatus.UpdateAvaliable:
                    // The button comes back unless the user confirms, so a refused or declined
                    // rollback can be tried again.
                    btnRollback.IsEnabled = true;
                    // Another download or install is running, so the rollback is refused rather
                    // than overwriting updateType.
                    if (Downloader.GetInstance().updateType != Downloader.UpdateType.None)
                    {
                        MessageBox.Show(_main, Properties.Resources.TryLater);
                        break;
                    }
                    if (MessageBoxResult.Yes == MessageBox.Show(_main, "Would you like to rollback to v" + Downloader.GetInstance().previousFirmwareVersion, "Warning", MessageBoxButton.YesNo))
                    {
                        btnRollback.IsEnabled = false;
                        progressPanel.Visibility = Visibility.Visible;
                        progressBar.Value = 0;
                        progressText.Text = "";
                        Downloader.GetInstance().updateType = Downloader.UpdateType.OldLdr;
                        Downloader.GetInstance().WebDownloadFileStart();
                    }
                    break;

                case Downloader.WebCheckingAndUpdatingStatus.DownloadFinished:
                    // updateType is set again before InstallFirmware so that UploadFirmware's
                    // completion step re-enables the rollback button.
                    Downloader.GetInstance().updateType = Downloader.UpdateType.OldLdr;
                    btnRollback.IsEnabled = false;
                    InstallFirmware();
                    break;

                case Downloader.WebCheckingAndUpdatingStatus.DownloadFailed:
                    if (msg != "")
                    {
                        MessageBox.Show(_main, msg);
                    }
                    btnRollback.IsEnabled = true;
                    progressPanel.Visibility = Visibility.Hidden;
                    Downloader.GetInstance().updateType = Downloader.UpdateType.None;
                    break;
            }
        }

        /// <summary>
        /// Handles the latest-firmware check. UpdateAvaliable only enables the button and shows the
        /// version; the download starts through UpdateFireware, and DownloadFinished installs the
        /// file with updateType Ldr.
        /// </summary>
        private void AboutCtrl_OnCheckLdrUpdatedFinnished(Downloader.WebCheckingAndUpdatingStatus status, string msg)
        {
            switch (status)
            {
                case Downloader.WebCheckingAndUpdatingStatus.UpdateAvaliable:
                    UpdateFirmwareBtn.Tag = Properties.Resources.UpdateText;
                    _main.OptionsExpander.Tag = Properties.Resources.UpdateText;
                    UpdateFirmwareBtn.IsEnabled = true;
                    UpdateFirmwareText.Text = Properties.Resources.NewSoftwareAvaliable + " : " + Downloader.GetInstance().lastestFirmwareVersion;
                    break;

                case Downloader.WebCheckingAndUpdatingStatus.NoUpdate:
                    UpdateFirmwareBtn.Tag = "";
                    // The expander marker is cleared only when the application has no pending
                    // update either.
                    if (UpdateApp.Tag.ToString() == "")
                    {
                        _main.OptionsExpander.Tag = "";
                    }
                    UpdateFirmwareBtn.IsEnabled = false;
                    break;

                case Downloader.WebCheckingAndUpdatingStatus.DownloadFinished:
                    Downloader.GetInstance().updateType = Downloader.UpdateType.Ldr;
                    UpdateFirmwareBtn.IsEnabled = false;
                    InstallFirmware();
                    break;

                case Downloader.WebCheckingAndUpdatingStatus.DownloadFailed:
                    if (msg != "")
                    {
                        MessageBox.Show(_main, msg);
                    }
                    if ((UpdateFirmwareBtn.Tag.ToString() == "") && (UpdateApp.Tag.ToString() == ""))
                    {
                        _main.OptionsExpander.Tag = "";
                    }
                    UpdateFirmwareBtn.IsEnabled = true;
                    progressPanel.Visibility = Visibility.Hidden;
                    // Clearing the busy flag lets the user retry or start another operation.
                    Downloader.GetInstance().updateType = Downloader.UpdateType.None;
                    break;
            }
        }

        /// <summary>
        /// Receives progress from the shared WebClient for every Downloader transfer, including the
        /// version-check downloads.
        /// </summary>
        private void webClient_DownloadProgressChanged(object sender, DownloadProgressChangedEventArgs e)
        {
            progressBar.Value = e.ProgressPercentage;
            progressText.Text = "Downloading: " + e.ProgressPercentage.ToString() + "%";
            // When a check download (state Checking) reaches 100%, the bar is reset so that a
            // finished check does not leave a full bar behind.
            if ((e.ProgressPercentage == 100) && (Downloader.GetInstance().updateState == Downloader.UpdateStatus.Checking))
            {
                progressBar.Value = 0;
                progressText.Text = "";
            }
        }

        /// <summary>
        /// Handles the application update results. A finished download installs nothing here: the
        /// button is re-enabled, the update marker is kept and the progress panel is hidden.
        /// </summary>
        private void AboutCtrl_OnCheckAppUpdatedFinnished(Downloader.WebCheckingAndUpdatingStatus status, string msg)
        {
            switch (status)
            {
                case Downloader.WebCheckingAndUpdatingStatus.UpdateAvaliable:
                    UpdateApp.Tag = Properties.Resources.UpdateText;
                    _main.OptionsExpander.Tag = Properties.Resources.UpdateText;
                    UpdateApp.IsEnabled = true;
                    AppUpdateText.Text = Properties.Resources.NewSoftwareAvaliable + " : " + Downloader.GetInstance().lastestAppVersion;
                    break;

                case Downloader.WebCheckingAndUpdatingStatus.NoUpdate:
                    UpdateApp.Tag = "";
                    if (UpdateFirmwareBtn.Tag.ToString() == "")
                    {
                        _main.OptionsExpander.Tag = "";
                    }
                    UpdateApp.IsEnabled = false;
                    break;

                case Downloader.WebCheckingAndUpdatingStatus.DownloadFinished:
                    UpdateApp.Tag = Properties.Resources.UpdateText;
                    _main.OptionsExpander.Tag = Properties.Resources.UpdateText;
                    UpdateApp.IsEnabled = true;
                    progressPanel.Visibility = Visibility.Hidden;
                    break;

                case Downloader.WebCheckingAndUpdatingStatus.DownloadFailed:
                    if (msg != "")
                    {
                        MessageBox.Show(_main, msg);
                    }
                    if ((UpdateApp.Tag.ToString() == "") && (UpdateFirmwareBtn.Tag.ToString() == ""))
                    {
                        _main.OptionsExpander.Tag = "";
                    }
                    UpdateApp.IsEnabled = true;
                    progressPanel.Visibility = Visibility.Hidden;
                    Downloader.GetInstance().updateType = Downloader.UpdateType.None;
                    break;
            }
        }

        /// <summary>
        /// Starts the application download, refused with TryLater while another operation holds
        /// updateType; its results come back through AboutCtrl_OnCheckAppUpdatedFinnished.
        /// </summary>
        private void UpdateApp_Click(object sender, RoutedEventArgs e)
        {
            if (Downloader.GetInstance().updateType != Downloader.UpdateType.None)
            {
                System.Windows.MessageBox.Show(_main, Properties.Resources.TryLater);
                return;
            }
            UpdateApp.IsEnabled = false;
            progressPanel.Visibility = Visibility.Visible;
            progressBar.Value = 0;
            progressText.Text = "";
            Downloader.GetInstance().updateType = Downloader.UpdateType.App;
            Downloader.GetInstance().WebDownloadFileStart();
        }

        /// <summary>
        /// Passed to the device's UploadFirmware, and also called directly after a successful
        /// upload. For example, totalBytes 2000 and currentByteCount 500 give (500*100)/2000 = 25%.
        /// A zero or negative total is skipped, which also avoids dividing by zero.
        /// </summary>
        protected void FileTransferProgressCallback(int totalBytes, int currentByteCount)
        {
            if (totalBytes > 0)
            {
                int transferPercent = (currentByteCount * 100) / totalBytes;
                lastFileTransferPercent = transferPercent;

                // Invoke blocks until progUpdate has run on the UI thread. progUpdate must already
                // be set, which UploadFirmware does before anything else.
                this.Dispatcher.Invoke(progUpdate);
            }
        }

        private void UpdateProgBar()
        {
            // Treats -1 as no progress yet, so the bar never shows a negative value.
            if (lastFileTransferPercent == -1)
            {
                lastFileTransferPercent = 0;
            }
            progressBar._image.ProgressValue = lastFileTransferPercent;
            progressBar.Value = lastFileTransferPercent;
            progressText.Text = Properties.Resources.UpdatingText + " " + lastFileTransferPercent.ToString() + "%";
        }

        /// <summary>
        /// Thread entry for both the downloaded and the disk installs; filename is the image path
        /// passed to Thread.Start. The upload needs a connected device, and once the device is
        /// opened, the finally block closes it again whatever the outcome.
        /// </summary>
        public void UploadFirmware(object filename)
        {
            progUpdate = new UpdateProgress(UpdateProgBar);
            MMSInterop.IMTCConnection.FileTransferProgress progressCallback = new MMSInterop.IMTCConnection.FileTransferProgress(FileTransferProgressCallback);

            if (_main.m_bConnected)
            {
                try
                {
                    int ret = _main.MtCon.vScan_Open();
                    // vScan_Open returns 0 on success; any other value is an error code, turned
                    // into text through MainWindow.GetSysErrMsg.
                    if (ret == 0)
                    {
                        _main.mtc = _main.MtCon.CreateCommandVM100();
                        this.Dispatcher.Invoke(new Action(() => progressBar._image.StartAnimation()));
                        _main.mtc.UploadFirmware(filename as string, progressCallback, false);

                        this.Dispatcher.Invoke(new Action(() => System.Windows.MessageBox.Show(_main, Properties.Resources.FirmwareUpdatedSucc)));
                        progressCallback(100, 100);

                        // Restores the button that started this install: the disk button (enabled
                        // according to dongleView.IsLevel3), the firmware button for Ldr, or the
                        // rollback button for OldLdr.
                        this.Dispatcher.Invoke(new Action(() =>
                        {
                            progressBar._image.StopAnimation();
                            if (fromDisk)
                            {
                                updateFromDiskBtn.IsEnabled = _main.dongleView.IsLevel3;
                            }
                            else
                            {
                                if (Downloader.GetInstance().updateType == Downloader.UpdateType.Ldr)
                                {
                                    UpdateFirmwareBtn.IsEnabled = true;
                                    UpdateFirmwareBtn.Tag = "";
                                }
                                else if (Downloader.GetInstance().updateType == Downloader.UpdateType.OldLdr)
                                {
                                    btnRollback.IsEnabled = true;
                                }
                            }
                            Downloader.GetInstance().updateType = Downloader.UpdateType.None;
                            if (UpdateApp.Tag.ToString() == "")
                            {
                                _main.OptionsExpander.Tag = "";
                            }
                            progressPanel.Visibility = Visibility.Hidden;
                            Downloader.GetInstance().updateType = Downloader.UpdateType.None;
                        }));
                        // Returning skips the failure clean-up below; the finally block still runs
                        // first and closes the device.
                        return;
                    }
                    else
                    {
                        this.Dispatcher.Invoke(new Action(() =>
                        {
                            System.Windows.MessageBox.Show(_main, string.Format("Error Message(Error Code = {0}): {1}", ret, MainWindow.GetSysErrMsg((uint)ret)));
                        }));
                    }
                }
                catch (MMSInterop.MMSInteropException me)
                {
                    this.Dispatcher.Invoke(new Action(() =>
                    {
                        System.Windows.MessageBox.Show(_main, me.ErrorMessage);
                    }));
                }
                finally
                {
                    fromDisk = false;
                    _main.MtCon.vScan_Close();
                }
            }

            // Reached after an open failure, an interop exception or when no device is connected.
            // It resets the busy flag and hides progress, gives the disk and rollback buttons back,
            // and re-enables the firmware button only while a firmware update is on offer and the
            // device is still connected.
            fromDisk = false;
            this.Dispatcher.Invoke(new Action(() =>
            {
                UpdateFirmwareBtn.IsEnabled = _main.m_bConnected && (UpdateFirmwareBtn.Tag.ToString() != "");
                updateFromDiskBtn.IsEnabled = _main.dongleView.IsLevel3;
                if (Downloader.GetInstance().updateType == Downloader.UpdateType.OldLdr)
                {
                    btnRollback.IsEnabled = true;
                }
                Downloader.GetInstance().updateType = Downloader.UpdateType.None;
                if (UpdateApp.Tag.ToString() == "")
                {
                    _main.OptionsExpander.Tag = "";
                }
                progressPanel.Visibility = Visibility.Hidden;
            }));
        }

        /// <summary>
        /// Shows the release note dialog only when Downloader has a note; this handler does not
        /// start a download.
        /// </summary>
        private void UpdateFirmwareClick(object sender, RoutedEventArgs e)
        {
            if (!string.IsNullOrEmpty(Downloader.GetInstance().updateNote))
            {
                new vScanMessageBox
                {
                    releaseNote =
                    {
                        Text = Downloader.GetInstance().updateNote
                    }
                }.ShowDialog();
            }
        }

        /// <summary>
        /// Starts the latest-firmware download; it is refused with TryLater while another operation
        /// holds updateType.
        /// </summary>
        public void UpdateFireware()
        {
            if (Downloader.GetInstance().updateType != Downloader.UpdateType.None)
            {
                System.Windows.MessageBox.Show(_main, Properties.Resources.TryLater);
                return;
            }
            UpdateFirmwareBtn.IsEnabled = false;
            progressPanel.Visibility = Visibility.Visible;
            progressBar.Value = 0;
            progressText.Text = "";
            Downloader.GetInstance().updateType = Downloader.UpdateType.Ldr;
            Downloader.GetInstance().WebDownloadFileStart();
        }

        /// <summary>
        /// Installs the file that Downloader last fetched and does nothing if that file is missing.
        /// Any earlier upload thread is aborted before the new one starts.
        /// </summary>
        private void InstallFirmware()
        {
            string filepath = Downloader.GetInstance().filePath;
            if (File.Exists(filepath))
            {
                if (threadUpdateFirmware != null)
                {
                    threadUpdateFirmware.Abort();
                }

                this.progressPanel.Visibility = Visibility.Visible;

                ParameterizedThreadStart thread = new ParameterizedThreadStart(this.UploadFirmware);
                threadUpdateFirmware = new Thread(thread);
                threadUpdateFirmware.Start(filepath);
            }
        }

        /// <summary>
        /// Installs a firmware image the user picks, under the same busy check as the download
        /// paths; the upload itself runs on a worker thread.
        /// </summary>
        private void updateFromDiskBtn_Click(object sender, RoutedEventArgs e)
        {
            if (Downloader.GetInstance().updateType != Downloader.UpdateType.None)
            {
                System.Windows.MessageBox.Show(_main, Properties.Resources.TryLater);
                return;
            }
            Microsoft.Win32.OpenFileDialog dlg = new Microsoft.Win32.OpenFileDialog();
            dlg.Title = MyVScan.Properties.Resources.FirmwareImage;
            dlg.Filter = MyVScan.Properties.Resources.FirmwareFilter;

            if (true == dlg.ShowDialog())
            {
                string filepath = dlg.FileName;
                if (File.Exists(filepath))
                {
                    if (threadUpdateFirmware != null)
                    {
                        threadUpdateFirmware.Abort();
                    }

                    this.progressPanel.Visibility = Visibility.Visible;
                    // Must be set before the thread starts, because UploadFirmware reads it when
                    // it finishes.
                    fromDisk = true;
                    // Holds the busy flag during the upload, which UploadFirmware puts back to None.
                    Downloader.GetInstance().updateType = Downloader.UpdateType.Ldr;
                    ParameterizedThreadStart thread = new ParameterizedThreadStart(this.UploadFirmware);
                    threadUpdateFirmware = new Thread(thread);
                    threadUpdateFirmware.Start(filepath);
                    updateFromDiskBtn.IsEnabled = false;
                }
            }
        }

        /// <summary>
        /// Starts a check for the previous firmware release, but only when Downloader has a
        /// non-empty ldrID. getOldLdr is set before the check starts, and the result arrives in
        /// AboutCtrl_OnCheckOldLdrFinnished.
        /// </summary>
        private void btnRollback_Click(object sender, RoutedEventArgs e)
        {
            // Refused while another operation holds updateType: the check would share the WebClient
            // of a running download, which throws on a second transfer.
            if (Downloader.GetInstance().updateType != Downloader.UpdateType.None)
            {
                System.Windows.MessageBox.Show(_main, Properties.Resources.TryLater);
                return;
            }
            if (!string.IsNullOrEmpty(Downloader.GetInstance().ldrID))
            {
                btnRollback.IsEnabled = false;
                Downloader.GetInstance().getOldLdr = true;
                Downloader.GetInstance().WebOldVersionStartChecking();
            }
        }
    }
}
