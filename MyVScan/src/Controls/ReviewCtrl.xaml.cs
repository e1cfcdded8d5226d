/*
 * Turns the main window's shared configuration into a saved file, a printout or preview, and a
 * series of commands sent to a connected vScan locator. Every handler works on state owned by
 * MainWindow through _main: configView.CfgData is the live configuration, configFileData receives
 * a Clone of it after a save or a completed send, and MtCon and mtc carry the device connection.
 * Device work runs on the UI dispatcher: the hardware write waits for it with Invoke so that its
 * result reaches the caller, and the other sends are queued with BeginInvoke. Each device operation
 * opens the connection, creates the command object, sends SET commands with their payloads,
 * commits each group with a WRITE command, and closes the connection. The two send paths refuse to
 * run while the lock toggle is checked, and the full send moves progressBar in fixed steps, with
 * the splash upload reporting finer progress through FileTransferProgressCallback.
 */
using System;
using System.Windows;
using System.Drawing;

using System.Runtime.Serialization.Formatters.Binary;
using Microsoft.Win32;
using MMSInterop;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Collections.ObjectModel;
using MyVScan.Data;

namespace MyVScan.Controls
{
    public partial class ReviewCtrl : System.Windows.Controls.UserControl
    {
        #region Global variable
        /// <summary>
        /// Main window that owns the configuration, the connection objects and the other pages. It
        /// is set once in the constructor and read by every handler, so the control assumes the
        /// application's main window is a MainWindow by then.
        /// </summary>
        private MainWindow _main;
        /// <summary>
        /// Delegate type that FileTransferProgressCallback dispatches to the UI thread; progUpdate
        /// is assigned just before a splash upload starts, so the callback must not fire before
        /// that point.
        /// </summary>
        public delegate void UpdateProgress();
        public UpdateProgress progUpdate;
        /// <summary>
        /// Last percentage computed by FileTransferProgressCallback and read by UpdateProgBar,
        /// which treats -1 as 0.
        /// </summary>
        private int lastFileTransferPercent;
        #endregion

        #region Command IDs
        /// <summary>
        /// Command IDs passed as the first argument of vScan_SendCfgToLocator. Every payload sent
        /// here begins with "1". The SET_CONFIGURE commands carry values, and each group is then
        /// committed by a WRITE command with payload "1,1". The lockdown value is committed through
        /// the features write rather than a lockdown write of its own.
        /// </summary>
        private const ushort CMD_SET_CONFIGURE_SN = 1005;
        private const ushort CMD_SET_UTC_TIME = 1109;
        private const ushort CMD_SET_CONFIGURE_HARDWARE = 1401;
        private const ushort CMD_SET_CONFIGURE_FREQUENCY_NUMBER = 1403;
        private const ushort CMD_SET_CONFIGURE_FREQUENCY = 1404;
        private const ushort CMD_SET_CONFIGURE_MAINTENANCE_OWNER = 1405;
        private const ushort CMD_SET_CONFIGURE_MAINTENANCE_USER = 1407;
        private const ushort CMD_SET_CONFIGURE_MAINTENANCE_JOB = 1409;
        private const ushort CMD_SET_CONFIGURE_MAINTENANCE_SCHEDULE = 1410;
        private const ushort CMD_SET_CONFIGURE_MAINTENANCE_DATA = 1411;
        private const ushort CMD_SET_CONFIGURE_FEATURES = 1414;
        private const ushort CMD_SET_CONFIGURE_WARN = 1415;
        private const ushort CMD_SET_CONFIGURE_LOCKDOWN = 1417;
        private const ushort CMD_RESTORE_CONFIGURE = 1490;
        private const ushort CMD_WRITE_HARDWARE_CONFIGURATION = 1502;
        private const ushort CMD_WRITE_FREQUENCY_CONFIGURATION = 1503;
        private const ushort CMD_WRITE_MAINTENANCE_CONFIGURATION = 1504;
        private const ushort CMD_WRITE_FEATURES_CONFIGURATION = 1505;
        private const ushort CMD_WRITE_WARNING_CONFIGURATION = 1506;
        private const ushort CMD_WRITE_DISPLAY_CONFIGURATION = 1508;
        private const ushort CMD_WRITE_DEFAULT_CONFIGURATION = 1509;
        #endregion

        #region Constructor
        public ReviewCtrl()
        {
            InitializeComponent();
            // The as cast gives null if the main window is not yet a MainWindow, so the control
            // must be created after the main window is in place.
            _main = Application.Current.MainWindow as MainWindow;
        }
        #endregion
        
        #region Save button handler
        private void saveBtn_Click(object sender, RoutedEventArgs e)
        {
            // The same cfgFilter string feeds both the filter and the default extension, so the
            // dialog offers only the configuration file type.
            SaveFileDialog sd = new SaveFileDialog();
            sd.AddExtension = true;
            sd.DefaultExt = MainWindow.cfgFilter;
            sd.Filter = MainWindow.cfgFilter;                
            // ShowDialog returns true only when the user confirms a path; cancel leaves the file
            // system and configFileData untouched.
            if (sd.ShowDialog() == true)
            {
                //save splash
                SaveConfigData(sd.FileName);
                // Display save config success notice.
                MessageBox.Show(_main, Properties.Resources.SaveConfigSucceeded);
            }
        }

        /// <summary>
        /// Writes the whole configuration object to fileName with BinaryFormatter. It first embeds
        /// the current splash image bytes into displayConfig, or clears them when no splash is
        /// selected, so the file carries the splash along with the settings. Afterwards
        /// configFileData is set from CfgData to match what was written.
        /// </summary>
        private void SaveConfigData(string fileName)
        {
            // Save splash to configuration data
            if (_main._DisplayPage.selectSplash == true)
            {
                // Renders the current splash design to the temporary bitmap before reading it
                // back, so the bytes stored are from the present design. StartTextChk is unchecked
                // and SetUI called in the same order the send path uses.
                _main._DisplayPage.SaveSplashToBitmap(_main._DisplayPage.tempSplashFileName);
                _main._DisplayPage.StartTextChk.IsChecked = false;
                _main._DisplayPage.SetUI();
                // The memory stream collects the re-encoded image. ToArray returns a new array
                // holding the stream contents, so splashSource stays valid after the stream is
                // closed.
                using (System.IO.MemoryStream ms = new System.IO.MemoryStream())
                {
                    // CreateDirectory also creates any missing parent folders and does nothing if
                    // the folder already exists.
                    if (!System.IO.Directory.Exists(_main._DisplayPage.tempSplashPath))
                    {
                        System.IO.Directory.CreateDirectory(_main._DisplayPage.tempSplashPath);
                    }

                    // When the bitmap file is absent, splashSource keeps whatever value it already
                    // had.
                    if (System.IO.File.Exists(_main._DisplayPage.tempSplashFileName) == true)
                    {
                        System.Drawing.Image im = System.Drawing.Image.FromFile(_main._DisplayPage.tempSplashFileName);
                        // Saving with RawFormat keeps the image's own encoding, so a PNG stays a
                        // PNG instead of being converted.
                        im.Save(ms, im.RawFormat);
                        // Disposing frees the file, which the next save rewrites.
                        im.Dispose();
                        _main.configView.CfgData.displayConfig.splashSource = ms.ToArray();
                        ms.Close();
                    }
                }
            }
            else
            {
                // With no splash selected, null is stored so a saved file never carries an image
                // from an earlier selection.
                _main.configView.CfgData.displayConfig.splashSource = null;
            }
            // BinaryFormatter writes the full object graph of CfgData. Every type reachable from
            // it must be marked serializable, or Serialize throws SerializationException.
            System.IO.FileStream fs = new System.IO.FileStream(fileName, System.IO.FileMode.Create);
            BinaryFormatter bf = new BinaryFormatter();
            bf.Serialize(fs, _main.configView.CfgData);
            fs.Close();

            // Reached only after Serialize returns without throwing, so configFileData reflects
            // the configuration just written.
            _main.configFileData = _main.configView.CfgData.Clone();
        }

        #endregion

        #region Print button handler
        /// <summary>
        /// Prints the same document that the preview shows, built from the same template and
        /// inputs.
        /// </summary>
        private void printBtn_Click(object sender, RoutedEventArgs e)
        {
            System.Windows.Controls.PrintDialog pd = new System.Windows.Controls.PrintDialog();
            if (pd.ShowDialog() == true)
            {
                // The ID text from the About page goes into the document only while a locator is
                // connected; otherwise an empty string is passed.
                System.Windows.Documents.FlowDocument fd =
                    PrintPreviewWindow.LoadDocumentAndRender("Controls\\vScanConfiguration.xaml",
                    _main.configView, _main.m_bConnected ? _main._AboutPage.IDTextbox.Text : string.Empty);

                // FlowDocument implements IDocumentPaginatorSource, and its paginator is what
                // PrintDocument consumes; the second argument is the job description shown in the
                // print queue.
                pd.PrintDocument(((System.Windows.Documents.IDocumentPaginatorSource)fd).DocumentPaginator, "vScan Configuration Data");
            }
        }
        #endregion

        #region Preview button handler
        private void previewBtn_Click(object sender, RoutedEventArgs e)
        {
            // The template path and arguments match printBtn_Click, so preview and printout show
            // the same content.
            PrintPreviewWindow dlg = new PrintPreviewWindow("Controls\\vScanConfiguration.xaml",
                _main.configView, _main.m_bConnected ? _main._AboutPage.IDTextbox.Text : string.Empty);
            
            // Owner keeps the preview above the main window, and ShowInTaskbar false keeps it off
            // the taskbar.
            dlg.Owner = Application.Current.MainWindow as MainWindow;

            dlg.ShowInTaskbar = false;
            // ShowDialog blocks input to the main window until the preview closes.
            dlg.ShowDialog();
        }
        #endregion

        #region LockDown button handler
        /// <summary>
        /// Send lockdown configure data to vScan locator.
        /// </summary>
        private void SetLockDownStatus()
        {
            // Nothing is sent when no locator is connected.
            if (_main.m_bConnected)
            {
                // The device calls are queued on the UI dispatcher and run only after this method
                // has returned, so lockBtn_Click updates its labels without waiting for the
                // locator's answer.
                this.Dispatcher.BeginInvoke(new System.Action(() =>
                {
                    UInt32 rt = 0;
                    // vScan_Open returns 0 on success; any other value is shown as an error code
                    // through GetSysErrMsg.
                    int openResult = _main.MtCon.vScan_Open();
                    if (openResult == 0)
                    {
                        _main.mtc = _main.MtCon.CreateCommandVM100();
                        // The payload is "1," followed by the ToString text of configurationLock
                        // from CfgData, which lockBtn_Click has set from the toggle.
                        rt = _main.mtc.vScan_SendCfgToLocator(CMD_SET_CONFIGURE_LOCKDOWN, "1" + "," + _main.configView.CfgData.lockdownConfig.configurationLock.ToString());
                        if (rt != 1)
                        {
                            System.Windows.MessageBox.Show(_main, "Send Lockdown Config to vScan Failed." + String.Format(" Error Message(Error Code = {0}): {1}", rt, MainWindow.GetSysErrMsg(rt)));
                            _main.MtCon.vScan_Close();
                            return;
                        }

                        // The lockdown value is committed with the features write command; a
                        // result other than 1 closes the connection and stops before the snapshot.
                        rt = _main.mtc.vScan_SendCfgToLocator(CMD_WRITE_FEATURES_CONFIGURATION, "1,1");
                        if (rt != 1)
                        {
                            System.Windows.MessageBox.Show(_main, "Write Lockdown Config to vScan Failed." + String.Format(" Error Message(Error Code = {0}): {1}", rt, MainWindow.GetSysErrMsg(rt)));
                            _main.MtCon.vScan_Close();
                            return;
                        }
                    }
                    else
                    {
                        System.Windows.MessageBox.Show(_main, String.Format("Error Message(Error Code = {0}): {1}", openResult, MainWindow.GetSysErrMsg((UInt32)openResult)));
                    }                   

                    _main.configFileData = _main.configView.CfgData.Clone();
                    _main.MtCon.vScan_Close();
                }));
            }
        }
        #endregion

        #region Send to locator button
        /// <summary>
        /// Send the configuration to locator. Only vScan100.
        /// </summary>
        private void SendToLocator_Click(object sender, RoutedEventArgs e)
        {
            // Passing false skips the restore and default-write steps at the end of the send
            // sequence.
            SetConfigToLocator(false);
        }

        /// <summary>
        /// Set vScan hardware to locator. Only vScan100.
        /// </summary>
        /// <returns></returns>
        public bool SetHardwareToLocator()
        {
            // bRet starts true and is set to false on a lock refusal or on a failure inside the
            // dispatched action.
            bool bRet = true;
            if (_main.m_bConnected)
            {
                // While the toggle shows the locator as locked, the user is told to unlock first
                // and false is returned without opening the connection.
                if (lockBtn.IsChecked == true)
                {
                    MessageBox.Show(_main, Properties.Resources.UnlockvScan);
                    bRet = false;
                    return bRet;
                }

                // The sends run on the UI dispatcher and Invoke waits for them, so bRet holds their
                // result when it is returned; vScan_Open is called inside the action.
                this.Dispatcher.Invoke(new System.Action(() =>
                {
                    int openResult = _main.MtCon.vScan_Open();
                    if (openResult == 0)
                    {
                        try
                        {
                            _main.mtc = _main.MtCon.CreateCommandVM100();

                            // The progress bar starts at 10 once the command object exists and
                            // reaches 16 after the hardware write.
                            progressBar.Value = 10;

                            UInt32 rt = 0;
                            // Write vScan configuration.
                            if (_main.dongleView.IsLevel3 && _main.m_bConnected)
                            {
                                // Send SN to locator
                                rt = _main.mtc.vScan_SendCfgToLocator(CMD_SET_CONFIGURE_SN, "1" + "," + _main._HardwarePage.snTextbox.Text);
                                // Throughout this file 1 is the only success result. Any other
                                // value shows the code with its GetSysErrMsg text and skips the
                                // remaining commands, while finally still closes the connection.
                                if (rt != 1)
                                {
                                    bRet = false;
                                    System.Windows.MessageBox.Show(_main, "Send SN to vScan Failed." + String.Format(" Error Message(Error Code = {0}): {1}", rt, MainWindow.GetSysErrMsg(rt)));
                                    return;
                                }

                                // hardwareData is formatted as four lowercase hex digits, so 255
                                // is sent as "1,00ff" and 4660 as "1,1234".
                                rt = _main.mtc.vScan_SendCfgToLocator(CMD_SET_CONFIGURE_HARDWARE, "1" + "," + String.Format("{0:x4}", _main.configView.CfgData.hardwareConfig.hardwareData));
                                if (rt != 1)
                                {
                                    bRet = false;
                                    System.Windows.MessageBox.Show(_main, "Send Hardware Config to vScan Failed." + String.Format(" Error Message(Error Code = {0}): {1}", rt, MainWindow.GetSysErrMsg(rt)));
                                    return;
                                }

                                // Commits the serial number and hardware values staged by the two
                                // SET commands above.
                                rt = _main.mtc.vScan_SendCfgToLocator(CMD_WRITE_HARDWARE_CONFIGURATION, "1,1");
                                if (rt != 1)
                                {
                                    bRet = false;
                                    System.Windows.MessageBox.Show(_main, "Write Hardware Config to vScan Failed." + String.Format(" Error Message(Error Code = {0}): {1}", rt, MainWindow.GetSysErrMsg(rt)));
                                    return;
                                }

                                progressBar.Value = 16;
                                // DoEvents lets the bar repaint while the action keeps the
                                // UI thread busy.
                                System.Windows.Forms.Application.DoEvents();
                            }
                        }
                        catch
                        {
                            // Any exception, including one from the SN or hardware sends, marks
                            // the result as failed; the connection is closed in finally.
                            bRet = false;
                        }
                        finally
                        {
                            _main.MtCon.vScan_Close();
                        }
                    }
                    else
                    {
                        bRet = false;
                    }
                }));
            }

            return bRet;
        }

        /// <summary>
        /// Sends the complete configuration to the locator after a yes/no confirmation. The order
        /// is hardware (Level 3 dongle only), frequencies, maintenance, display and splash, time
        /// and features, then warnings. setDefaultConfig adds a restore and a default write at the
        /// end. Each failing command shows its error and ends the sequence, so later sections are
        /// not sent.
        /// </summary>
        private void SetConfigToLocator(bool setDefaultConfig)
        {
            try
            {
                if (_main.m_bConnected)
                {
                    // A checked lock toggle blocks the whole send before any confirmation or
                    // device contact.
                    if (lockBtn.IsChecked == true)
                    {
                        MessageBox.Show(_main, Properties.Resources.UnlockvScan);
                        return;
                    }

                    // Only a Yes answer proceeds; any other answer leaves the locator untouched.
                    if (MessageBox.Show(_main, Properties.Resources.EaseConfigWarning, Properties.Resources.WarningsText, MessageBoxButton.YesNo) == MessageBoxResult.Yes)
                    {
                        // Queued work runs later on the UI thread, so its exceptions reach the
                        // inner catch, not the outer one around this call.
                        this.Dispatcher.BeginInvoke(new System.Action(() =>
                        {
                            int openResult = _main.MtCon.vScan_Open();
                            if (openResult == 0)
                            {
                                try
                                {
                                    _main.mtc = _main.MtCon.CreateCommandVM100();

                                    progressBar.Value = 10;

                                    UInt32 rt = 0;
                                    // Write vScan configuration.
                                    if (_main.dongleView.IsLevel3 && _main.m_bConnected)
                                    {
                                        // Unlike SetHardwareToLocator, this path does not send the
                                        // serial number, only the hardware word and its write.
                                        rt = _main.mtc.vScan_SendCfgToLocator(CMD_SET_CONFIGURE_HARDWARE, "1" + "," + String.Format("{0:x4}", _main.configView.CfgData.hardwareConfig.hardwareData));
                                        if (rt != 1)
                                        {
                                            System.Windows.MessageBox.Show(_main, "Send Hardware Config to vScan Failed." + String.Format(" Error Message(Error Code = {0}): {1}", rt, MainWindow.GetSysErrMsg(rt)));
                                            return;
                                        }

                                        rt = _main.mtc.vScan_SendCfgToLocator(CMD_WRITE_HARDWARE_CONFIGURATION, "1,1");
                                        if (rt != 1)
                                        {
                                            System.Windows.MessageBox.Show(_main, "Write Hardware Config to vScan Failed." + String.Format(" Error Message(Error Code = {0}): {1}", rt, MainWindow.GetSysErrMsg(rt)));
                                            return;
                                        }

                                        progressBar.Value = 16;
                                        System.Windows.Forms.Application.DoEvents();
                                    }
                                    // Frequency
                                    ObservableCollection<FrequencyItem> freList = new ObservableCollection<FrequencyItem>();
                                    // Items are copied into a separate list first, because
                                    // removing from frequencyConfig while enumerating it would
                                    // throw InvalidOperationException.
                                    foreach (FrequencyItem fi in _main.configView.CfgData.frequencyConfig)
                                    {
                                        freList.Add(fi);
                                    }

                                    foreach (FrequencyItem fi in freList)
                                    {
                                        // Entries with an empty label or Mode -1 are removed from
                                        // the live configuration itself, so a later save also
                                        // lacks them. frequencyNum drops by one per removal; for
                                        // example five entries with two unlabeled leave
                                        // frequencyNum at 3.
                                        if (String.IsNullOrEmpty(fi.Label) || fi.Mode == -1)
                                        {
                                            _main.configView.CfgData.frequencyConfig.Remove(fi);
                                            _main.configView.CfgData.frequencyNum--;
                                        }
                                    }

                                    // The count is sent before the entries, and the entries below
                                    // are indexed from 0 to that count minus one.
                                    rt = _main.mtc.vScan_SendCfgToLocator(CMD_SET_CONFIGURE_FREQUENCY_NUMBER, "1" + "," + _main.configView.CfgData.frequencyNum.ToString());
                                    if (rt != 1)
                                    {
                                        System.Windows.MessageBox.Show(_main, "Send Frequency Config to vScan Failed." + String.Format(" Error Message(Error Code = {0}): {1}", rt, MainWindow.GetSysErrMsg(rt)));
                                        return;
                                    }

                                    for (int i = 0; i < _main.configView.CfgData.frequencyNum; i++)
                                    {
                                        // Each entry is sent as index, label, frequency value,
                                        // StatusData as eight hex digits and IsSelectedOrEnabled
                                        // as two. Index 0 with StatusData 1 and flag 1 gives
                                        // "1,0,<label>,<value>,00000001,01".
                                        rt = _main.mtc.vScan_SendCfgToLocator(CMD_SET_CONFIGURE_FREQUENCY, "1" + "," +
                                            String.Format("{0},{1},{2},{3:x8},{4:x2}", i, _main.configView.CfgData.frequencyConfig[i].Label, _main.configView.CfgData.frequencyConfig[i].FrequencyValue,
                                            _main.configView.CfgData.frequencyConfig[i].StatusData, _main.configView.CfgData.frequencyConfig[i].IsSelectedOrEnabled));
                                        if (rt != 1)
                                        {
                                            System.Windows.MessageBox.Show(_main, "Send Frequency Config to vScan Failed." + String.Format(" Error Message(Error Code = {0}): {1}", rt, MainWindow.GetSysErrMsg(rt)));
                                            return;
                                        }
                                    }

                                    if (rt != 1)
                                    {
                                        System.Windows.MessageBox.Show(_main, "Send Frequency Config to vScan Failed." + String.Format(" Error Message(Error Code = {0}): {1}", rt, MainWindow.GetSysErrMsg(rt)));
                                        return;
                                    }

                                    // Commits the count and all entries sent above as one
                                    // frequency configuration.
                                    rt = _main.mtc.vScan_SendCfgToLocator(CMD_WRITE_FREQUENCY_CONFIGURATION, "1,1");
                                    if (rt != 1)
                                    {
                                        System.Windows.MessageBox.Show(_main, "Write Frequency Config to vScan Failed." + String.Format(" Error Message(Error Code = {0}): {1}", rt, MainWindow.GetSysErrMsg(rt)));
                                        return;
                                    }

                                    // Each completed section moves the bar to the next fixed step:
                                    // 32 after frequencies, then 48, 64, 80, 90 and 100.
                                    progressBar.Value = 32;
                                    System.Windows.Forms.Application.DoEvents();
                                    // Maintenance
                                    rt = _main.mtc.vScan_SendCfgToLocator(CMD_SET_CONFIGURE_MAINTENANCE_OWNER, "1" + "," + _main.configView.CfgData.maintenanceConfig.owner + "," + _main.configView.CfgData.maintenanceConfig.ownerTel);
                                    if (rt != 1)
                                    {
                                        System.Windows.MessageBox.Show(_main, "Send Maintenance Config(Owner and Owner Tel) to vScan Failed." + String.Format(" Error Message(Error Code = {0}): {1}", rt, MainWindow.GetSysErrMsg(rt)));
                                        return;
                                    }

                                    rt = _main.mtc.vScan_SendCfgToLocator(CMD_SET_CONFIGURE_MAINTENANCE_USER, "1" + "," + _main.configView.CfgData.maintenanceConfig.user + "," + _main.configView.CfgData.maintenanceConfig.userTel);
                                    if (rt != 1)
                                    {
                                        System.Windows.MessageBox.Show(_main, "Send Maintenance Config(User and User Tel) to vScan Failed." + String.Format(" Error Message(Error Code = {0}): {1}", rt, MainWindow.GetSysErrMsg(rt)));
                                        return;
                                    }

                                    rt = _main.mtc.vScan_SendCfgToLocator(CMD_SET_CONFIGURE_MAINTENANCE_JOB, "1" + "," + _main.configView.CfgData.maintenanceConfig.PlantID);
                                    if (rt != 1)
                                    {
                                        System.Windows.MessageBox.Show(_main, "Send Maintenance Config(PlantID) to vScan Failed." + String.Format(" Error Message(Error Code = {0}): {1}", rt, MainWindow.GetSysErrMsg(rt)));
                                        return;
                                    }

                                    // Booleans go through Convert.ToByte and become 0 or 1. With
                                    // serviceStatusEnable true and serviceEndPeriod 30, the
                                    // payload begins "1,1,30".
                                    rt = _main.mtc.vScan_SendCfgToLocator(CMD_SET_CONFIGURE_MAINTENANCE_SCHEDULE, "1" +
                                        String.Format(",{0},{1},{2},{3},{4},{5},{6},{7}", Convert.ToByte(_main.configView.CfgData.maintenanceConfig.serviceStatusEnable),
                                        _main.configView.CfgData.maintenanceConfig.serviceEndPeriod, Convert.ToByte(_main.configView.CfgData.maintenanceConfig.shutdownAfterServiceExpired),
                                        _main.configView.CfgData.maintenanceConfig.serviceExpiredDays, Convert.ToByte(_main.configView.CfgData.maintenanceConfig.rentalStatusEnable),
                                        _main.configView.CfgData.maintenanceConfig.rentalEndPeriod, Convert.ToByte(_main.configView.CfgData.maintenanceConfig.shutdownAfterRentalExpired),
                                        _main.configView.CfgData.maintenanceConfig.rentalExpiredDays));
                                    if (rt != 1)
                                    {
                                        System.Windows.MessageBox.Show(_main, "Send Maintenance Config(Service/Rental Schedule) to vScan Failed." + String.Format(" Error Message(Error Code = {0}): {1}", rt, MainWindow.GetSysErrMsg(rt)));
                                        return;
                                    }

                                    // Same layout as the schedule command: the four flags become 0
                                    // or 1, and the two schedule values are sent as their plain
                                    // text.
                                    rt = _main.mtc.vScan_SendCfgToLocator(CMD_SET_CONFIGURE_MAINTENANCE_DATA, "1" +
                                        String.Format(",{0},{1},{2},{3},{4},{5}", Convert.ToByte(_main.configView.CfgData.maintenanceConfig.calCheckEnable),
                                        _main.configView.CfgData.maintenanceConfig.selfTestSchedule, Convert.ToByte(_main.configView.CfgData.maintenanceConfig.forceTestAfterExpired),
                                        Convert.ToByte(_main.configView.CfgData.maintenanceConfig.forceRetestAfterCalCheckFailed), Convert.ToByte(_main.configView.CfgData.maintenanceConfig.dataUploadEnable),
                                        _main.configView.CfgData.maintenanceConfig.dataUploadSchedule));
                                    if (rt != 1)
                                    {
                                        System.Windows.MessageBox.Show(_main, "Send Maintenance Config(Self Test and Data Upload Schedule) to vScan Failed." + String.Format(" Error Message(Error Code = {0}): {1}", rt, MainWindow.GetSysErrMsg(rt)));
                                        return;
                                    }

                                    // Commits the five maintenance SET commands above.
                                    rt = _main.mtc.vScan_SendCfgToLocator(CMD_WRITE_MAINTENANCE_CONFIGURATION, "1,1");
                                    if (rt != 1)
                                    {
                                        System.Windows.MessageBox.Show(_main, "Write Maintenance Config to vScan Failed." + String.Format(" Error Message(Error Code = {0}): {1}", rt, MainWindow.GetSysErrMsg(rt)));
                                        return;
                                    }

                                    progressBar.Value = 48;
                                    System.Windows.Forms.Application.DoEvents();
                                    // Display
                                    if (_main._DisplayPage.selectSplash == true)
                                    {
                                        if (_main._DisplayPage.selectSplash == true)
                                        {
                                            // Renders the current splash design to the temporary
                                            // file so the upload sends what the display page
                                            // shows, matching SaveConfigData.
                                            _main._DisplayPage.SaveSplashToBitmap(_main._DisplayPage.tempSplashFileName);
                                            _main._DisplayPage.StartTextChk.IsChecked = false;
                                            _main._DisplayPage.SetUI();
                                        }

                                        // setup progress bar update delegate
                                        progUpdate = new UpdateProgress(UpdateProgBar);

                                        // callbacks are on the main thread (so we don't have to do anything special with any UI updates)
                                        IMTCConnection.FileTransferProgress cp = new IMTCConnection.FileTransferProgress(FileTransferProgressCallback);

                                        // The upload only happens while still connected and when
                                        // the temporary bitmap exists.
                                        if (_main.m_bConnected && System.IO.File.Exists(_main._DisplayPage.tempSplashFileName))
                                        {
                                            // During the transfer vScan_UploadSplash calls cp,
                                            // which routes percentages through progUpdate into the
                                            // bar.
                                            rt = _main.mtc.vScan_UploadSplash(_main._DisplayPage.tempSplashFileName, cp);
                                            if (rt != 1)
                                            {
                                                System.Windows.MessageBox.Show(_main, "Send Splash to vScan Failed." + String.Format(" Error Message(Error Code = {0}): {1}", rt, MainWindow.GetSysErrMsg(rt)));
                                                return;
                                            }
                                        }

                                        // make sure the progress bar shows as 100% - if we didn't transfer a splash screen, we still need the bar to fill up
                                        cp(100, 100);
                                    }

                                    // The display write is sent whether or not a splash was
                                    // selected.
                                    rt = _main.mtc.vScan_SendCfgToLocator(CMD_WRITE_DISPLAY_CONFIGURATION, "1,1");
                                    if (rt != 1)
                                    {
                                        System.Windows.MessageBox.Show(_main, "Write Display Config to vScan Failed." + String.Format(" Error Message(Error Code = {0}): {1}", rt, MainWindow.GetSysErrMsg(rt)));
                                        return;
                                    }

                                    progressBar.Value = 64;
                                    System.Windows.Forms.Application.DoEvents();
                                    // Features
                                    DateTime localTime = Convert.ToDateTime(_main._FeaturesPage.DateTimeTextbox.Text);
                                    // The epoch value passes through Convert.ToDateTime unchanged.
                                    DateTime unixTimestart = Convert.ToDateTime((new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc)));
                                    // Subtract compares ticks only and ignores Kind, so the span
                                    // runs from 1970-01-01 00:00 to the text's wall-clock value as
                                    // written.
                                    TimeSpan toNow = localTime.Subtract(unixTimestart);
                                    // One second is added and the cast drops the fraction, so
                                    // "1970-01-02 00:00:00" gives 86400 seconds and the payload
                                    // "1,86401".
                                    UInt32 dt = (UInt32)(toNow.TotalSeconds + 1);
                                    rt = _main.mtc.vScan_SendCfgToLocator(CMD_SET_UTC_TIME, String.Format("1,{0}", dt));
                                    if (rt != 1)
                                    {
                                        System.Windows.MessageBox.Show(_main, "Send Maintenance Config(UTC Time) to vScan Failed." + String.Format(" Error Message(Error Code = {0}): {1}", rt, MainWindow.GetSysErrMsg(rt)));
                                        return;
                                    }

                                    // The payload has ten fields after the "1": fixed zeros in the
                                    // first and ninth places, and GPSSync and measurementUnits as
                                    // bytes. userSelectable, soundOption and startLocatorModeIndex
                                    // are four hex digits each, so a userSelectable of 10 is sent
                                    // as "000a".
                                    rt = _main.mtc.vScan_SendCfgToLocator(CMD_SET_CONFIGURE_FEATURES, "1" +
                                        String.Format(",{0},{1},{2},{3:x4},{4:x4},{5},{6},{7:x4},{8},{9}", 0, Convert.ToByte(_main.configView.CfgData.featuresConfig.GPSSync),
                                        Convert.ToByte(_main.configView.CfgData.featuresConfig.measurementUnits), _main.configView.CfgData.featuresConfig.userSelectable,
                                        _main.configView.CfgData.featuresConfig.soundOption, _main.configView.CfgData.featuresConfig.GPSStandbyTime,
                                        _main.configView.CfgData.featuresConfig.autoPowerDown, _main.configView.CfgData.featuresConfig.startLocatorModeIndex,
                                        0, _main.configView.CfgData.featuresConfig.language));
                                    if (rt != 1)
                                    {
                                        System.Windows.MessageBox.Show(_main, "Send Features Config to vScan Failed." + String.Format(" Error Message(Error Code = {0}): {1}", rt, MainWindow.GetSysErrMsg(rt)));
                                        return;
                                    }

                                    // Commits the time and features values; the time command is
                                    // sent before the features write.
                                    rt = _main.mtc.vScan_SendCfgToLocator(CMD_WRITE_FEATURES_CONFIGURATION, "1,1");
                                    if (rt != 1)
                                    {
                                        System.Windows.MessageBox.Show(_main, "Write Features Config to vScan Failed." + String.Format(" Error Message(Error Code = {0}): {1}", rt, MainWindow.GetSysErrMsg(rt)));
                                        return;
                                    }

                                    progressBar.Value = 80;
                                    System.Windows.Forms.Application.DoEvents();
                                    // Warning
                                    rt = _main.mtc.vScan_SendCfgToLocator(CMD_SET_CONFIGURE_WARN, "1" + String.Format(",{0:x2},{1:x2},{2:x2},{3:x2},{4:x2},{5:x2},{6:x2}",
                                        _main.configView.CfgData.warningConfig.proximityWarning, _main.configView.CfgData.warningConfig.lowBattery, _main.configView.CfgData.warningConfig.overloadWarning,
                                        _main.configView.CfgData.warningConfig.dataUploadRemind, _main.configView.CfgData.warningConfig.swingWarning,
                                        _main.configView.CfgData.warningConfig.selfTextCalFailed, _main.configView.CfgData.warningConfig.overheadWarning));
                                    if (rt != 1)
                                    {
                                        System.Windows.MessageBox.Show(_main, "Send Warning Config to vScan Failed." + String.Format(" Error Message(Error Code = {0}): {1}", rt, MainWindow.GetSysErrMsg(rt)));
                                        return;
                                    }

                                    // Commits the warning values; this is the last section sent on
                                    // every run.
                                    rt = _main.mtc.vScan_SendCfgToLocator(CMD_WRITE_WARNING_CONFIGURATION, "1,1");
                                    if (rt != 1)
                                    {
                                        System.Windows.MessageBox.Show(_main, "Write Warning Config to vScan Failed." + String.Format(" Error Message(Error Code = {0}): {1}", rt, MainWindow.GetSysErrMsg(rt)));
                                        return;
                                    }

                                    progressBar.Value = 90;
                                    System.Windows.Forms.Application.DoEvents();

                                    // Taken once every section has been written and before the
                                    // optional default steps, so a failure there still leaves
                                    // configFileData matching what was sent.
                                    _main.configFileData = _main.configView.CfgData.Clone();
                                    // Set default configuration
                                    if (setDefaultConfig == true)
                                    {
                                        // Restore and default write run only when setDefaultConfig
                                        // is true, which the send button never passes.
                                        rt = _main.mtc.vScan_SendCfgToLocator(CMD_RESTORE_CONFIGURE, "1");
                                        if (rt != 1)
                                        {
                                            System.Windows.MessageBox.Show(_main, "Sen Default Config to vScan Failed." + String.Format(" Error Message(Error Code = {0}): {1}", rt, MainWindow.GetSysErrMsg(rt)));
                                            return;
                                        }
                                        rt = _main.mtc.vScan_SendCfgToLocator(CMD_WRITE_DEFAULT_CONFIGURATION, "1,1");
                                        if (rt != 1)
                                        {
                                            System.Windows.MessageBox.Show(_main, "Write Default Config to vScan Failed." + String.Format(" Error Message(Error Code = {0}): {1}", rt, MainWindow.GetSysErrMsg(rt)));
                                            return;
                                        }
                                    }

                                    progressBar.Value = 100;
                                    // MessageBox.Show blocks until dismissed, so the bar stays at
                                    // 100 while the success message is shown.
                                    System.Windows.MessageBox.Show(_main, "Send Config to vScan Succeeded");

                                    // Resets the bar to 0 after the success message so the next
                                    // send starts from an empty bar.
                                    this.Dispatcher.Invoke(new System.Action(() =>
                                    {
                                        progressBar.Value = 0;
                                    }));
                                }
                                catch (Exception ex)
                                {
                                    System.Windows.MessageBox.Show(_main, ex.Message, "Error Message");
                                }
                                finally
                                {
                                    // Closes the connection on every path after a successful open,
                                    // including each early return above and any exception.
                                    _main.MtCon.vScan_Close();
                                }
                            }
                            else
                            {
                                // On an open failure, the error code and its GetSysErrMsg text are
                                // shown and no commands are sent.
                                this.Dispatcher.Invoke(new System.Action(() =>
                                {
                                    System.Windows.MessageBox.Show(_main, String.Format("Error Message(Error Code = {0}): {1}", openResult, MainWindow.GetSysErrMsg((UInt32)openResult)));
                                }));

                            }
                        }));
                    }
                }
            }
            catch (Exception ex)
            {
                // Catches exceptions raised before the work is queued, such as from the
                // confirmation dialog, and shows their message.
                this.Dispatcher.Invoke(new System.Action(() =>
                {
                    System.Windows.MessageBox.Show(_main, ex.Message, "Error Message");
                }));
            }
        }
        /// <summary>
        /// Splash upload progress callback. A totalBytes of zero or less is ignored, which avoids
        /// dividing by zero. Otherwise the percentage is stored and UpdateProgBar runs on the UI
        /// thread; for example 500 of 2000 bytes gives 25.
        /// </summary>
        protected void FileTransferProgressCallback(int totalBytes, int currentByteCount)
        {
            if (totalBytes > 0)
            {
                int percentComplete = (currentByteCount * 100) / totalBytes;
                lastFileTransferPercent = percentComplete;
                // Invoke waits for UpdateProgBar to finish, so the next callback cannot overwrite
                // the value before it is displayed.
                this.Dispatcher.Invoke(progUpdate);
            }
        }

        private void UpdateProgBar()
        {
            // -1 is treated as no progress, so the bar is set to 0 instead of a negative value.
            if (lastFileTransferPercent == -1)
            {
                lastFileTransferPercent = 0;
            }

            // Both the inner image and the bar's Value get the same percentage so the two displays
            // stay in step.
            progressBar._image.ProgressValue = lastFileTransferPercent;
            progressBar.Value = lastFileTransferPercent;
        }
        #endregion

        #region Lock button handler
        /// <summary>
        /// Set vScan100 configuration lock status.
        /// </summary>
        private void lockBtn_Click(object sender, RoutedEventArgs e)
        {
            // ToggleButton flips IsChecked before raising Click, so the check below sees the new
            // state. SetLockDownStatus only queues the send, so the label, message and flags
            // change right away, whatever the locator later answers. 0xFE is the locked value.
            _main.configView.ConfigurationLock = (byte)(lockBtn.IsChecked == true ? 0xFE : 0xFF);
            SetLockDownStatus();

            if (lockBtn.IsChecked == true)
            {
                // Once locked, the button offers unlocking, and m_bvScanLocked is set true.
                lockBtn.Content = Properties.Resources.UnlockConfiguration;
                System.Windows.MessageBox.Show(_main, Properties.Resources.LockedMsg);
                _main.vScanLockStatus.Text = Properties.Resources.LockedText;
                _main.vScanLockStatus.Foreground = new System.Windows.Media.SolidColorBrush(System.Windows.Media.Color.FromRgb(216, 173, 0));
                _main.m_bvScanLocked = true;
            }
            else
            {
                // Once unlocked, the button offers locking again, the status text turns green, and
                // the lock flag is cleared.
                lockBtn.Content = Properties.Resources.LockConfiguration;
                System.Windows.MessageBox.Show(_main, Properties.Resources.UnLockedMsg);
                _main.vScanLockStatus.Text = Properties.Resources.UnLockedText;
                _main.vScanLockStatus.Foreground = System.Windows.Media.Brushes.Green;
                _main.m_bvScanLocked = false;
            }

            // Passes the new lock flag and the dongle's IsLevel2 state to SetPageStatus after
            // either branch.
            _main.SetPageStatus(_main.m_bvScanLocked, _main.dongleView.IsLevel2);
        }
        #endregion
    }
}
