/*
 * Exposes one device configuration record to WPF bindings as named properties, reading and writing
 * straight through to a single vScanCfgData instance held in cfgData. Loading goes through
 * UpdateVM, which stores a clone via the CfgData setter, and that setter calls NotifyUIUpdate to
 * raise change notices for a fixed list of property names so every bound control rereads. Most
 * properties decode or encode bit fields: hardware options live in the 32-bit hardwareData word,
 * user features in the 16-bit userSelectable and soundOption words, and each warning in a byte
 * whose low four bits are cleared to turn an action on. Schedules and expiry periods are stored in
 * seconds and shown as whole days or weeks, with UInt32.MaxValue read as an unset value that
 * displays as empty text.
 */
using System;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Windows;
using System.Windows.Interop;

namespace MyVScan.Data
{
    /// <summary>
    /// Acts as a pass-through view over cfgData: no property keeps its own copy, so every getter
    /// decodes the current record and every setter writes into it at once. Setters of raw fields
    /// skip the notice when the value is unchanged, while setters of decoded views always raise
    /// both their own name and the raw field they touch, so a rejected input makes the control
    /// redraw the stored value.
    /// </summary>
    [Serializable]
    public class ConfigDataVM : INotifyPropertyChanged
    {
        /// <summary>
        /// Raised with the name of a single property; bindings listening to it reread that property
        /// through its getter, which for derived properties means decoding cfgData again.
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Raises PropertyChanged for one property name and does nothing when no handler is
        /// attached. The name is matched as text, so it must equal the property's declared name
        /// exactly, including case, or the bound control is not refreshed.
        /// </summary>
        public void NotifyChanged(string propertyName)
        {
            if (PropertyChanged != null)
            {
                // The sender is this view model, so handlers can tell which instance changed when
                // several are bound.
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }

        /// <summary>
        /// The one configuration record every property reads and writes; replacing it changes the
        /// result of all getters at once, which is why the CfgData setter re-announces the whole
        /// list. It starts as a fresh record from the constructor and is later replaced by the
        /// clone that UpdateVM passes in.
        /// </summary>
        private vScanCfgData cfgData;

        public ConfigDataVM()
        {
            // Gives the getters a record to read before any device data has been loaded, so
            // bindings set up when the window is created do not meet a null cfgData.
            cfgData = new vScanCfgData();
        }

        /// <summary>
        /// Swaps the whole record; any other code that kept a reference to the old record keeps
        /// editing that object, not the one now shown.
        /// </summary>
        public vScanCfgData CfgData
        {
            get { return cfgData; }
            // There is no equality test here: even assigning the same record raises the full list,
            // because derived values such as the hardware flags only change on screen when their
            // own names are raised.
            set
            {
                cfgData = value;
                NotifyUIUpdate();
            }
        }



        /// <summary>
        /// Raises change notices for a fixed list of names after the record is replaced. A property
        /// missing from this list keeps showing its old value after a load until something else
        /// raises its name, so a new bound property must be added here as well as given a getter.
        /// </summary>
        public void NotifyUIUpdate()
        {
            // Raising CfgData lets bindings whose path goes through the record object itself pick
            // up the new instance.
            NotifyChanged("CfgData");

            //hardwareConfig
            NotifyChanged("HardwareData");
            // ProductType through InternalGPS all decode bits of hardwareData; raising
            // HardwareData alone would not refresh them, since each derived property has its own
            // binding.
            NotifyChanged("ProductType");
            NotifyChanged("PCBRev");
            NotifyChanged("AntennaConfig");
            NotifyChanged("AntennaGain");
            NotifyChanged("RealTimeClock");
            NotifyChanged("VibrationActuator");
            NotifyChanged("BlueTooth");
            NotifyChanged("MetalMode");
            NotifyChanged("Camera");
            NotifyChanged("ElectronicID");
            NotifyChanged("DisplayStatus");
            NotifyChanged("AntennaWinding");
            NotifyChanged("BatteryTypeText");
            NotifyChanged("DataCapacity");
            NotifyChanged("InternalGPS");

            //frequencyConfig
            NotifyChanged("FrequencyNum");
            // The collection reference itself is re-announced so list controls rebind to the new
            // record's frequency items; StartLocatorModeText also indexes into this same list.
            NotifyChanged("FrequencyCfg");

            //maintenanceConfig
            NotifyChanged("Owner");
            NotifyChanged("OwnerTel");
            NotifyChanged("User");
            NotifyChanged("UserTel");
            NotifyChanged("PlantID");
            NotifyChanged("ServiceEndPeriod");
            NotifyChanged("ServiceStatusEnable");
            NotifyChanged("RentalStatusEnable");
            NotifyChanged("RentalEndPeriod");
            NotifyChanged("ServiceEndDate");
            NotifyChanged("RentalEndDate");
            NotifyChanged("ShutdownAfterServiceExpired");
            NotifyChanged("ServiceExpiredDays");
            NotifyChanged("ServiceExpiredDaysText");
            NotifyChanged("RentalExpiredDaysText");
            NotifyChanged("RentalExpiredDays");
            NotifyChanged("ShutdownAfterRentalExpired");
            NotifyChanged("DayorWeeksNumForCalCheck");
            NotifyChanged("CalCheckIndex");
            NotifyChanged("SelfTestSchedule");
            NotifyChanged("CalCheckEnable");
            NotifyChanged("ForceTestAfterExpired");
            NotifyChanged("ForceRetestAfterCalCheckFailed");
            NotifyChanged("DataUploadEnable");
            NotifyChanged("DayorWeeksNumForDataUpload");
            NotifyChanged("DataUploadIndex");
            NotifyChanged("DataUploadSchedule");
            NotifyChanged("UploadDaysNum");
            NotifyChanged("UploadDays");
            NotifyChanged("UploadWeeksNum");
            NotifyChanged("UploadWeeks");

            //featuresConfig
            NotifyChanged("GPSSync");
            // Feature flags in this group mostly read bits of userSelectable and soundOption, so
            // each derived name is raised in addition to the raw words.
            NotifyChanged("Language");
            NotifyChanged("MeasurementUnits");
            NotifyChanged("UserSelectable");
            NotifyChanged("Gain");
            NotifyChanged("Gps");
            NotifyChanged("Bluetooth");
            NotifyChanged("Depth");
            NotifyChanged("Current");
            NotifyChanged("SoundOption");
            NotifyChanged("ActiveIndex");
            NotifyChanged("PassiveIndex");
            NotifyChanged("GPSStandbyTime");
            NotifyChanged("IsStandbyTimeChecked");
            NotifyChanged("StanbyTimeIndex");
            NotifyChanged("AutoPowerDown");
            NotifyChanged("IsPowerDownChecked");
            NotifyChanged("PowerDownIndex");
            NotifyChanged("startLocatorModeIndex");

            //displayConfig
            NotifyChanged("DisplayLayout");
            // The four layout booleans each compare displayLayout against one code, so all of them
            // are refreshed together to keep at most one of them reading true.
            NotifyChanged("Funnel");
            NotifyChanged("Dashboard");
            NotifyChanged("Bar");
            NotifyChanged("Curtains");
            NotifyChanged("SplashSource");
            NotifyChanged("DisplayCal");
            NotifyChanged("IsDisplayCal");

            //warningConfig
            NotifyChanged("ProximityWarning");
            // Each warning byte is raised together with its four per-action flags, since the flags
            // are computed from that byte and would otherwise still show the previous record's
            // bits.
            NotifyChanged("DisplayProximity");
            NotifyChanged("AudibleProximity");
            NotifyChanged("VibrationProximity");
            NotifyChanged("ShutdownProximity");
            NotifyChanged("OverloadWarning");
            NotifyChanged("DisplayOverload");
            NotifyChanged("AudibleOverload");
            NotifyChanged("VibrationOverload");
            NotifyChanged("ShutdownOverload");
            NotifyChanged("SwingWarning");
            NotifyChanged("OverheadWarning");
            NotifyChanged("DisplayOverhead");
            NotifyChanged("AudibleOverhead");
            NotifyChanged("VibrationOverhead");
            NotifyChanged("ShutdownOverhead");
            NotifyChanged("DisplaySwing");
            NotifyChanged("AudibleSwing");
            NotifyChanged("VibrationSwing");
            NotifyChanged("ShutdownSwing");
            NotifyChanged("LowBattery");
            NotifyChanged("DisplayLowBattery");
            NotifyChanged("AudibleLowBattery");
            NotifyChanged("VibrationLowBattery");
            NotifyChanged("ShutdownLowBattery");
            NotifyChanged("DataUploadRemind");
            NotifyChanged("DisplayDataUpload");
            NotifyChanged("AudibleDataUpload");
            NotifyChanged("VibrationDataUpload");
            NotifyChanged("ShutdownDataUpload");
            NotifyChanged("SelfTextCalFailed");
            NotifyChanged("DisplayCalFailed");
            NotifyChanged("AudibleCalFailed");
            NotifyChanged("VibrationCalFailed");
            NotifyChanged("ShutdownCalFailed");
            NotifyChanged("DaysToCal");
            NotifyChanged("CalWarning");
            NotifyChanged("DisplayCalWarning");
            NotifyChanged("AudibleCalWarning");
            NotifyChanged("VibrationCalWarning");
            NotifyChanged("ShutdownCalWarning");
            NotifyChanged("FirstDaysToServiceRental");
            NotifyChanged("FirstWarning");
            NotifyChanged("DisplayFirstWarning");
            NotifyChanged("AudibleFirstWarning");
            NotifyChanged("VibrationFirstWarning");
            NotifyChanged("ShutdownFirstWarning");
            NotifyChanged("SecondDaysToServiceRental");
            NotifyChanged("SecondWarning");
            NotifyChanged("DisplaySecondWarning");
            NotifyChanged("AudibleSecondWarning");
            NotifyChanged("VibrationSecondWarning");
            NotifyChanged("ShutdownSecondWarning");
            NotifyChanged("ThirdDaysToServiceRental");
            NotifyChanged("ThirdWarning");
            NotifyChanged("DisplayThirdWarning");
            NotifyChanged("AudibleThirdWarning");
            NotifyChanged("VibrationThirdWarning");
            NotifyChanged("ShutdownThirdWarning");
            NotifyChanged("ExpiredWarning");
            NotifyChanged("DisplayExpiredWarning");
            NotifyChanged("AudibleExpiredWarning");
            NotifyChanged("VibrationExpiredWarning");
            NotifyChanged("ShutdownExpiredWarning");
            NotifyChanged("DaysExpired");
            NotifyChanged("DaysExpired0");
            NotifyChanged("DaysExpiredWarning");
            NotifyChanged("DisplayDaysExpiredWarning");
            NotifyChanged("AudibleDaysExpiredWarning");
            NotifyChanged("VibrationDaysExpiredWarning");
            NotifyChanged("ShutdownDaysExpiredWarning");

            //lockDownconfig
            NotifyChanged("ConfigurationLock");
        }

        /// <summary>
        /// Loads a record from the caller: the clone becomes the new cfgData and, through the
        /// CfgData setter, NotifyUIUpdate refreshes every listed binding.
        /// </summary>
        public void UpdateVM(vScanCfgData data, Boolean connected, int dongleLevel)
        {
            // Stores what data.Clone() returns instead of data itself, so the caller's reference
            // and this view's record are separate objects whenever Clone returns a new one.
            CfgData = data.Clone();
        }

        #region hardwareConfig
        /// <summary>
        /// Raw 32-bit hardware word behind every hardware flag below; assigning it directly only
        /// announces HardwareData, so derived properties such as AntennaConfig or RealTimeClock
        /// keep their old on-screen values until NotifyUIUpdate runs.
        /// </summary>
        public UInt32 HardwareData
        {
            get { return cfgData.hardwareConfig.hardwareData; }
            set
            {
                if (cfgData.hardwareConfig.hardwareData != value)
                {
                    cfgData.hardwareConfig.hardwareData = value;
                    NotifyChanged("HardwareData");
                }
            }
        }

        /// <summary>
        /// Read-only label derived from the lowest three bits of hardwareData: only the value 0 in
        /// that field yields the product text, and any other value gives the not-configured text.
        /// </summary>
        public string ProductType
        {
            get
            {
                // OR-ing with 0xFFFFFFF8 sets every bit except the lowest three, so the result
                // equals the mask only when those three bits are zero. For example 0x00001000
                // gives 0xFFFFFFF8 and matches, while 0x00001001 gives 0xFFFFFFF9 and does not.
                if ((cfgData.hardwareConfig.hardwareData | 0xFFFFFFF8).Equals(0xFFFFFFF8))
                {
                    return Properties.Resources.vScanText;
                }
                return Properties.Resources.EnumNotConfigured;
            }
        }

        /// <summary>
        /// Four-bit revision field at bits 3 to 6 of hardwareData, shown as RevText followed by the
        /// number; the all-ones value 15 is treated as not configured.
        /// </summary>
        public string PCBRev
        {
            get
            {
                // Shift then mask isolates the field: 0x00000028 shifted right by 3 is 5, masked
                // with 0xF stays 5, so the getter returns RevText followed by "5".
                UInt32 u32 = (cfgData.hardwareConfig.hardwareData >> 3) & 0xF;
                return ((u32) >= 0 && (u32) < 0xF) ? Properties.Resources.RevText + u32.ToString() : Properties.Resources.EnumNotConfigured;
            }
        }

        /// <summary>
        /// Antenna option stored in the three-bit field at bits 7 to 9 of hardwareData; only 0 and
        /// 1 are recognised, and any other field value reads as -1, the value WPF selectors use for
        /// no selection.
        /// </summary>
        public int AntennaConfig
        {
            get
            {
                // Example: hardwareData 0x00000080 shifts to 1 and masks to 1, so the getter
                // returns 1; 0x00000180 gives 3 and is reported as -1.
                UInt32 u32 = (cfgData.hardwareConfig.hardwareData >> 7) & 0x07;
                return (u32 == 0x00 || u32 == 0x01) ? (int)u32 : -1;
            }
            set
            {
                // Values other than 0 and 1 leave hardwareData untouched, yet the notices below
                // still fire so the control snaps back to the stored choice.
                if (value == 0x00 || value == 0x01)
                {
                    // The AND mask 0xFFFFFC7F clears bits 7 to 9 before the new value is added, so
                    // the addition cannot carry into neighbouring fields. Example: 0x00001180
                    // masks to 0x00001000, and adding 1 shifted left by 7 (0x80) gives 0x00001080.
                    cfgData.hardwareConfig.hardwareData = (cfgData.hardwareConfig.hardwareData & 0xFFFFFC7F) + (UInt32)(value << 7);
                }

                // Raising HardwareData as well keeps any view of the raw word in step with the
                // field just written.
                NotifyChanged("AntennaConfig");
                NotifyChanged("HardwareData");
            }
        }

        /// <summary>
        /// Display text for the same bits 7 to 9 field: 0 and 1 map to their resource strings and
        /// any other value to an empty string. The setter is empty, so a two-way binding to this
        /// text cannot change the field.
        /// </summary>
        public string AntennaConfigText
        {
            get
            {
                UInt32 u32 = (cfgData.hardwareConfig.hardwareData >> 7) & 0x07;
                return u32 == 0 ? MyVScan.Properties.Resources.EnumBHF_THF : u32 == 1 ? MyVScan.Properties.Resources.EnumBHF_THF_M90A : string.Empty;
            }
            set
            {
            }
        }

        /// <summary>
        /// Text form of the gain field at bits 10 and 11: 1 maps to EnumSwitched, 0 to EnumFixed,
        /// and 2 or 3 to an empty string; the empty setter makes it display-only.
        /// </summary>
        public string AntennaGainText
        {
            get
            {
                UInt32 u32 = (cfgData.hardwareConfig.hardwareData >> 10) & 0x03;
                return u32 == 1 ? MyVScan.Properties.Resources.EnumSwitched : u32 == 0 ? MyVScan.Properties.Resources.EnumFixed : string.Empty;
            }
            set
            {
            }
        }

        /// <summary>
        /// Gain selection in the two-bit field at bits 10 and 11 of hardwareData, limited to 0 and
        /// 1 like AntennaConfig; field values 2 and 3 read back as -1.
        /// </summary>
        public int AntennaGain
        {
            get
            {
                UInt32 u32 = (cfgData.hardwareConfig.hardwareData >> 10) & 0x03;
                return (u32 == 0x00 || u32 == 0x01) ? (int)u32 : -1;
            }
            set
            {
                if (value == 0x00 || value == 0x01)
                {
                    // Mask 0xFFFFF3FF clears bits 10 and 11 only. Example: hardwareData 0x00000C00
                    // becomes 0, then adding 1 shifted left by 10 gives 0x00000400.
                    cfgData.hardwareConfig.hardwareData = (cfgData.hardwareConfig.hardwareData & 0xFFFFF3FF) + (UInt32)(value << 10);
                }

                NotifyChanged("AntennaGain");
                NotifyChanged("HardwareData");
            }
        }

        /// <summary>
        /// Single flag at bit 12 (0x00001000) of hardwareData; the getter is true only when that
        /// bit is set, whatever the other bits hold.
        /// </summary>
        public bool RealTimeClock
        {
            get
            {
                if ((cfgData.hardwareConfig.hardwareData & 0x00001000).Equals(0x00001000))
                {
                    return true;
                }
                return false;
            }
            set
            {
                if (value)
                {
                    // OR sets bit 12 without touching the rest: 0x00000080 becomes 0x00001080.
                    cfgData.hardwareConfig.hardwareData = cfgData.hardwareConfig.hardwareData | 0x00001000;
                }
                else
                {
                    // AND with 0xFFFFEFFF clears bit 12 only: 0x00001080 becomes 0x00000080. The
                    // setter has no equality test, so it always raises both names.
                    cfgData.hardwareConfig.hardwareData = cfgData.hardwareConfig.hardwareData & 0xFFFFEFFF;
                }

                NotifyChanged("RealTimeClock");
                NotifyChanged("HardwareData");
            }
        }

        /// <summary>
        /// Flag at bit 13 (0x00002000) of hardwareData, set and cleared with the same OR and AND
        /// pattern as RealTimeClock.
        /// </summary>
        public bool VibrationActuator
        {
            get
            {
                if ((cfgData.hardwareConfig.hardwareData & 0x00002000).Equals(0x00002000))
                {
                    return true;
                }
                return false;
            }
            set
            {
                if (value)
                {
                    cfgData.hardwareConfig.hardwareData = cfgData.hardwareConfig.hardwareData | 0x00002000;
                }
                else
                {
                    // 0xFFFFDFFF is the complement of 0x00002000, so only bit 13 is cleared; for
                    // example 0x00003000 becomes 0x00001000.
                    cfgData.hardwareConfig.hardwareData = cfgData.hardwareConfig.hardwareData & 0xFFFFDFFF;
                }

                NotifyChanged("VibrationActuator");
                NotifyChanged("HardwareData");
            }
        }

        /// <summary>
        /// Hardware flag at bit 14 (0x00004000) of hardwareData. It is a separate setting from the
        /// Bluetooth property, which reads bit 3 of userSelectable.
        /// </summary>
        public bool BlueTooth
        {
            get
            {
                if ((cfgData.hardwareConfig.hardwareData & 0x00004000).Equals(0x00004000))
                {
                    return true;
                }
                return false;
            }
            set
            {
                if (value)
                {
                    cfgData.hardwareConfig.hardwareData = cfgData.hardwareConfig.hardwareData | 0x00004000;
                }
                else
                {
                    // Clearing uses 0xFFFFBFFF, the complement of bit 14: 0x0000C000 becomes
                    // 0x00008000.
                    cfgData.hardwareConfig.hardwareData = cfgData.hardwareConfig.hardwareData & 0xFFFFBFFF;
                }

                NotifyChanged("BlueTooth");
                NotifyChanged("HardwareData");
            }
        }

        /// <summary>
        /// Flag at bit 15 (0x00008000), the top bit of the lower half of hardwareData.
        /// </summary>
        public bool MetalMode
        {
            get
            {
                if ((cfgData.hardwareConfig.hardwareData & 0x00008000).Equals(0x00008000))
                {
                    return true;
                }
                return false;
            }
            set
            {
                if (value)
                {
                    cfgData.hardwareConfig.hardwareData = cfgData.hardwareConfig.hardwareData | 0x00008000;
                }
                else
                {
                    // 0xFFFF7FFF clears bit 15 and nothing else, so for example 0x0000F000 becomes
                    // 0x00007000.
                    cfgData.hardwareConfig.hardwareData = cfgData.hardwareConfig.hardwareData & 0xFFFF7FFF;
                }

                NotifyChanged("MetalMode");
                NotifyChanged("HardwareData");
            }
        }

        /// <summary>
        /// Plain string field of the hardware section; the != test is a value comparison for C#
        /// strings, so retyping the same text raises nothing.
        /// </summary>
        public string ElectronicID
        {
            get
            {
                return cfgData.hardwareConfig.electronicID;
            }
            set
            {
                if (cfgData.hardwareConfig.electronicID != value)
                {
                    cfgData.hardwareConfig.electronicID = value;
                    NotifyChanged("ElectronicID");
                }
            }
        }

        /// <summary>
        /// Two-bit field at bits 16 and 17 of hardwareData holding 0 or 1; field values 2 and 3
        /// read as -1.
        /// </summary>
        public int DisplayStatus
        {
            get
            {
                UInt32 u32 = (cfgData.hardwareConfig.hardwareData >> 16) & 0x03;
                return (u32 == 0x00 || u32 == 0x01) ? (int)u32 : -1;
            }
            set
            {
                if (value == 0x00 || value == 0x01)
                {
                    // 0xFFFCFFFF clears bits 16 and 17 before the shifted value is added; setting
                    // 1 on 0x00030000 leaves 0 and then adds 0x00010000.
                    cfgData.hardwareConfig.hardwareData = (cfgData.hardwareConfig.hardwareData & 0xFFFCFFFF) + (UInt32)(value << 16);
                }

                NotifyChanged("DisplayStatus");
                NotifyChanged("HardwareData");
            }
        }

        /// <summary>
        /// Read-only text for bits 16 and 17: 0 gives EnumBlacklightDisplay, 1 gives EnumNoDisplay
        /// and anything else an empty string.
        /// </summary>
        public string DisplaystatusText
        {
            get
            {
                UInt32 u32 = (cfgData.hardwareConfig.hardwareData >> 16) & 0x03;
                return u32 == 0 ? MyVScan.Properties.Resources.EnumBlacklightDisplay : u32 == 1 ? MyVScan.Properties.Resources.EnumNoDisplay : string.Empty;
            }
            set
            {
            }
        }

        /// <summary>
        /// Read-only text for the winding field at bits 18 and 19: 0 maps to
        /// EnumLocateMode3Segment, 1 to EnumLocateMode8Segment, and 2 or 3 to an empty string.
        /// </summary>
        public string AntennaWindingText
        {
            get
            {
                UInt32 u32 = (cfgData.hardwareConfig.hardwareData >> 18) & 0x03;
                return u32 == 0 ? MyVScan.Properties.Resources.EnumLocateMode3Segment : u32 == 1 ? MyVScan.Properties.Resources.EnumLocateMode8Segment : string.Empty;
            }
            set
            {
            }
        }
        /// <summary>
        /// Winding selection in bits 18 and 19, accepting only 0 and 1 and reading any other field
        /// value as -1.
        /// </summary>
        public int AntennaWinding
        {
            get
            {
                UInt32 u32 = (cfgData.hardwareConfig.hardwareData >> 18) & 0x03;
                return (u32 == 0x00 || u32 == 0x01) ? (int)u32 : -1;
            }
            set
            {
                if (value == 0x00 || value == 0x01)
                {
                    // 0xFFF3FFFF clears bits 18 and 19; for example 0x000C0000 becomes 0, and
                    // choosing 1 then adds 0x00040000.
                    cfgData.hardwareConfig.hardwareData = (cfgData.hardwareConfig.hardwareData & 0xFFF3FFFF) + (UInt32)(value << 18);
                }

                NotifyChanged("AntennaWinding");
                NotifyChanged("HardwareData");
            }
        }

        /// <summary>
        /// Battery selection in bits 20 and 21 of hardwareData, limited to 0 and 1; NotifyUIUpdate
        /// raises BatteryTypeText rather than this name.
        /// </summary>
        public int BatteryType
        {
            get
            {
                UInt32 u32 = (cfgData.hardwareConfig.hardwareData >> 20) & 0x03;
                return (u32 == 0x00 || u32 == 0x01) ? (int)u32 : -1;
            }
            set
            {
                if (value == 0x00 || value == 0x01)
                {
                    // 0xFFCFFFFF clears bits 20 and 21; setting 1 on 0x00300000 leaves 0 and adds
                    // 0x00100000.
                    cfgData.hardwareConfig.hardwareData = (cfgData.hardwareConfig.hardwareData & 0xFFCFFFFF) + (UInt32)(value << 20);
                }

                NotifyChanged("BatteryType");
                NotifyChanged("HardwareData");
            }
        }

        /// <summary>
        /// Text for bits 20 and 21 with no setter: 0 maps to AlkalineText, 1 to LiRechargable, and
        /// 2 or 3 to the not-configured text rather than an empty string.
        /// </summary>
        public string BatteryTypeText
        {
            get
            {
                UInt32 u32 = (cfgData.hardwareConfig.hardwareData >> 20) & 0x03;
                return u32 == 0 ? MyVScan.Properties.Resources.AlkalineText : u32 == 1 ? MyVScan.Properties.Resources.LiRechargable : MyVScan.Properties.Resources.EnumNotConfigured;
            }
        }

        /// <summary>
        /// Returns the same text for every record; nothing in hardwareData is read.
        /// </summary>
        public string DataCapacity
        {
            get
            {
                return "2GB";
            }
        }

        /// <summary>
        /// Flag at bit 26 (0x04000000) of hardwareData; bits 22 to 25 and 27 to 31 are not read by
        /// any property in this class.
        /// </summary>
        public bool InternalGPS
        {
            get
            {
                if ((cfgData.hardwareConfig.hardwareData & 0x04000000).Equals(0x04000000))
                {
                    return true;
                }
                return false;
            }
            set
            {
                if (value)
                {
                    cfgData.hardwareConfig.hardwareData = cfgData.hardwareConfig.hardwareData | 0x04000000;
                }
                else
                {
                    // 0xFBFFFFFF clears bit 26 only: 0x04001000 becomes 0x00001000.
                    cfgData.hardwareConfig.hardwareData = cfgData.hardwareConfig.hardwareData & 0xFBFFFFFF;
                }

                NotifyChanged("InternalGPS");
                NotifyChanged("HardwareData");
            }
        }
        #endregion //hardwareConfig

        #region frequencyConfig
        /// <summary>
        /// Count stored beside the frequency list; the setter has no equality test and never
        /// adjusts FrequencyCfg, so the count and the list agree only when both are set together.
        /// </summary>
        public UInt16 FrequencyNum
        {
            get
            {
                return cfgData.frequencyNum;
            }
            set
            {
                cfgData.frequencyNum = value;
                NotifyChanged("FrequencyNum");
            }
        }

        /// <summary>
        /// Swaps the whole frequency collection; the != check compares references, so a different
        /// collection with equal items still raises the notice.
        /// </summary>
        public ObservableCollection<FrequencyItem> FrequencyCfg
        {
            get
            {
                return cfgData.frequencyConfig;
            }
            set
            {
                if (cfgData.frequencyConfig != value)
                {
                    cfgData.frequencyConfig = value;
                    NotifyChanged("FrequencyCfg");
                }
            }
        }
        #endregion //frequencyConfig

        #region maintenaceConfig
        /// <summary>
        /// Owner name text; like the other contact strings it is stored as entered, with no
        /// trimming or length check in this class.
        /// </summary>
        public string Owner
        {
            get
            {
                return cfgData.maintenanceConfig.owner;
            }
            set
            {
                if (cfgData.maintenanceConfig.owner != value)
                {
                    cfgData.maintenanceConfig.owner = value;
                    NotifyChanged("Owner");
                }
            }
        }

        /// <summary>
        /// Owner phone text, stored as entered with the same set-if-different rule.
        /// </summary>
        public string OwnerTel
        {
            get
            {
                return cfgData.maintenanceConfig.ownerTel;
            }
            set
            {
                if (cfgData.maintenanceConfig.ownerTel != value)
                {
                    cfgData.maintenanceConfig.ownerTel = value;
                    NotifyChanged("OwnerTel");
                }
            }
        }

        /// <summary>
        /// User name text with the same set-if-different rule as Owner.
        /// </summary>
        public string User
        {
            get
            {
                return cfgData.maintenanceConfig.user;
            }
            set
            {
                if (cfgData.maintenanceConfig.user != value)
                {
                    cfgData.maintenanceConfig.user = value;
                    NotifyChanged("User");
                }
            }
        }

        public string UserTel
        {
            get
            {
                return cfgData.maintenanceConfig.userTel;
            }
            set
            {
                if (cfgData.maintenanceConfig.userTel != value)
                {
                    cfgData.maintenanceConfig.userTel = value;
                    NotifyChanged("UserTel");
                }
            }
        }

        /// <summary>
        /// Uses the capitalised PlantID field of the maintenance section; the string comparison
        /// suppresses the notice when the text is unchanged.
        /// </summary>
        public string PlantID
        {
            get { return cfgData.maintenanceConfig.PlantID; }
            set
            {
                if (cfgData.maintenanceConfig.PlantID != value)
                {
                    cfgData.maintenanceConfig.PlantID = value;
                    NotifyChanged("PlantID");
                }
            }
        }


        /// <summary>
        /// Raw start of the service period as stored in the record; no unit conversion is applied
        /// to it anywhere in this class.
        /// </summary>
        public UInt32 ServiceStartPeriod
        {
            get
            {
                return cfgData.maintenanceConfig.serviceStartPeriod;
            }
            set
            {
                if (cfgData.maintenanceConfig.serviceStartPeriod != value)
                {
                    cfgData.maintenanceConfig.serviceStartPeriod = value;
                    NotifyChanged("ServiceStartPeriod");
                }
            }
        }

        /// <summary>
        /// Raw end of the service period, passed through unchanged; ServiceEndDate shows it as a
        /// date.
        /// </summary>
        public UInt32 ServiceEndPeriod
        {
            get
            {
                return cfgData.maintenanceConfig.serviceEndPeriod;
            }
            set
            {
                if (cfgData.maintenanceConfig.serviceEndPeriod != value)
                {
                    cfgData.maintenanceConfig.serviceEndPeriod = value;
                    NotifyChanged("ServiceEndPeriod");
                }
            }
        }

        /// <summary>
        /// Enables service tracking; the setter writes and raises even when the value is unchanged.
        /// </summary>
        public bool ServiceStatusEnable
        {
            get
            {
                return cfgData.maintenanceConfig.serviceStatusEnable;
            }
            set
            {
                cfgData.maintenanceConfig.serviceStatusEnable = value;
                NotifyChanged("ServiceStatusEnable");
            }
        }

        /// <summary>
        /// Rental counterpart of ServiceStatusEnable, with the same write-always rule.
        /// </summary>
        public bool RentalStatusEnable
        {
            get { return cfgData.maintenanceConfig.rentalStatusEnable; }

            set
            {
                cfgData.maintenanceConfig.rentalStatusEnable = value;
                NotifyChanged("RentalStatusEnable");

            }
        }


        /// <summary>
        /// Raw rental start value, passed through with a set-if-different check.
        /// </summary>
        public UInt32 RentalStartPeriod
        {
            get
            {
                return cfgData.maintenanceConfig.rentalStartPeriod;
            }
            set
            {
                if (cfgData.maintenanceConfig.rentalStartPeriod != value)
                {
                    cfgData.maintenanceConfig.rentalStartPeriod = value;
                    NotifyChanged("RentalStartPeriod");
                }
            }
        }

        /// <summary>
        /// Raw rental end value; RentalEndDate shows it as a date.
        /// </summary>
        public UInt32 RentalEndPeriod
        {
            get
            {
                return cfgData.maintenanceConfig.rentalEndPeriod;
            }
            set
            {
                if (cfgData.maintenanceConfig.rentalEndPeriod != value)
                {
                    cfgData.maintenanceConfig.rentalEndPeriod = value;
                    NotifyChanged("RentalEndPeriod");
                }
            }
        }

        /// <summary>
        /// The end periods as the Maintenance page's calendars pick them: seconds since 1970-01-01
        /// UTC, as the locator's RTC counts, so 2 January 1970 is 86400; UInt32.MaxValue is no date.
        /// </summary>
        private static readonly DateTime periodOrigin = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);

        public DateTime? ServiceEndDate
        {
            get { return cfgData.maintenanceConfig.serviceEndPeriod != UInt32.MaxValue ? periodOrigin.AddSeconds(cfgData.maintenanceConfig.serviceEndPeriod) : (DateTime?)null; }
            set
            {
                ServiceEndPeriod = value.HasValue ? (UInt32)(value.Value - periodOrigin).TotalSeconds : UInt32.MaxValue;
                NotifyChanged("ServiceEndDate");
            }
        }

        public DateTime? RentalEndDate
        {
            get { return cfgData.maintenanceConfig.rentalEndPeriod != UInt32.MaxValue ? periodOrigin.AddSeconds(cfgData.maintenanceConfig.rentalEndPeriod) : (DateTime?)null; }
            set
            {
                RentalEndPeriod = value.HasValue ? (UInt32)(value.Value - periodOrigin).TotalSeconds : UInt32.MaxValue;
                NotifyChanged("RentalEndDate");
            }
        }

        /// <summary>
        /// Stored as a plain flag; no property in this class links it to the service day counts.
        /// </summary>
        public bool ShutdownAfterServiceExpired
        {
            get
            {
                return cfgData.maintenanceConfig.shutdownAfterServiceExpired;
            }
            set
            {
                cfgData.maintenanceConfig.shutdownAfterServiceExpired = value;
                NotifyChanged("ShutdownAfterServiceExpired");
            }
        }

        /// <summary>
        /// Raw rental expiry length in seconds. Writing it raises the text form too, so
        /// RentalExpiredDaysText recomputes its day count from the new seconds.
        /// </summary>
        public UInt32 rentalExpiredDays
        {
            get { return cfgData.maintenanceConfig.rentalExpiredDays; }
            set
            {
                if (cfgData.maintenanceConfig.rentalExpiredDays != value)
                {
                    cfgData.maintenanceConfig.rentalExpiredDays = value;

                    NotifyChanged("RentalExpiredDays");
                    NotifyChanged("RentalExpiredDaysText");
                }
            }
        }

        /// <summary>
        /// Shows rentalExpiredDays as a whole number of days, or empty text when the seconds are
        /// zero or not an exact multiple of 86400; edits typed as days are converted back to
        /// seconds.
        /// </summary>
        public string RentalExpiredDaysText
        {
            get
            {
                String dayStr = String.Empty;

                // Integer division drops any remainder, so the multiply-back test on the next line
                // is what detects a partial day.
                UInt32 conver = cfgData.maintenanceConfig.rentalExpiredDays / 86400;         // 86400 = 60*60*24
                // Example: 604800 seconds gives 7 and 7 times 86400 equals 604800, so the text is
                // "7"; 90000 gives 1 but 86400 differs from 90000, so the text is empty.
                // UInt32.MaxValue also fails this test and shows empty.
                if (conver > 0 && conver * 86400 == cfgData.maintenanceConfig.rentalExpiredDays)
                {
                    dayStr = conver.ToString();
                }

                return dayStr;
            }

            // Empty text, text that is not an unsigned integer, and 0 all leave rentalExpiredDays
            // as it was; the notices at the end still fire, so the box reverts to the stored days.
            set
            {
                if (!string.IsNullOrEmpty(value))
                {
                    UInt32 conver = 0;
                    if (UInt32.TryParse(value, out conver))
                    {
                        if (conver != 0)
                        {
                            // Example: "30" becomes 2592000 seconds. The product fits in UInt32
                            // only up to 49710 days.
                            cfgData.maintenanceConfig.rentalExpiredDays = conver * 24 * 60 * 60; // 86400 = 60*60*24
                        }
                    }
                }

                NotifyChanged("RentalExpiredDaysText");
                NotifyChanged("RentalExpiredDays");
            }
        }

        /// <summary>
        /// Day form of serviceExpiredDays, built the same way as RentalExpiredDaysText: a whole,
        /// nonzero number of days or empty text.
        /// </summary>
        public string ServiceExpiredDaysText
        {
            get
            {
                String dayStr = String.Empty;
                UInt32 conver = cfgData.maintenanceConfig.serviceExpiredDays / 86400;         // 86400 = 60*60*24
                // Example: 2592000 seconds is exactly 30 days and shows "30"; 2600000 is 30 days
                // plus 8000 seconds and shows empty.
                if (conver > 0 && conver * 86400 == cfgData.maintenanceConfig.serviceExpiredDays)
                {
                    dayStr = conver.ToString();
                }

                return dayStr;
            }
            // Rejected input keeps the stored seconds. Here the notices are raised only for
            // non-empty input, so clearing the box leaves it empty on screen while the record
            // still holds the previous value.
            set
            {
                if (!string.IsNullOrEmpty(value))
                {
                    UInt32 conver = 0;
                    if (UInt32.TryParse(value, out conver))
                    {
                        if (conver != 0)
                        {
                            // Example: "14" stores 1209600 seconds; as with the rental length, the
                            // product fits UInt32 up to 49710 days.
                            cfgData.maintenanceConfig.serviceExpiredDays = conver * 24 * 60 * 60;       // 86400 = 60*60*24
                        }
                    }

                    NotifyChanged("ServiceExpiredDaysText");
                    NotifyChanged("ServiceExpiredDays");
                }
            }
        }

        /// <summary>
        /// Raw service expiry length in seconds; raising ServiceExpiredDaysText alongside keeps the
        /// day form current.
        /// </summary>
        public UInt32 ServiceExpiredDays
        {
            get
            {
                return cfgData.maintenanceConfig.serviceExpiredDays;
            }
            set
            {
                if (cfgData.maintenanceConfig.serviceExpiredDays != value)
                {
                    cfgData.maintenanceConfig.serviceExpiredDays = value;

                    NotifyChanged("ServiceExpiredDays");
                    NotifyChanged("ServiceExpiredDaysText");
                }
            }
        }


        /// <summary>
        /// Rental counterpart of ShutdownAfterServiceExpired, written and raised on every set.
        /// </summary>
        public bool ShutdownAfterRentalExpired
        {
            get
            {
                return cfgData.maintenanceConfig.shutdownAfterRentalExpired;
            }
            set
            {
                cfgData.maintenanceConfig.shutdownAfterRentalExpired = value;
                NotifyChanged("ShutdownAfterRentalExpired");
            }
        }

        /// <summary>
        /// Self-test interval in seconds; UInt32.MaxValue marks it unset, which
        /// DayorWeeksNumForCalCheck shows as empty text.
        /// </summary>
        public UInt32 SelfTestSchedule
        {
            get
            {
                return cfgData.maintenanceConfig.selfTestSchedule;
            }
            set
            {
                if (cfgData.maintenanceConfig.selfTestSchedule != value)
                {
                    cfgData.maintenanceConfig.selfTestSchedule = value;
                    NotifyChanged("SelfTestSchedule");
                }
            }
        }

        /// <summary>
        /// Builds a summary such as "Every 2 Weeks" or "Every 14 Days", choosing the unit from
        /// calCheckIndex (1 means weeks, any other value days) and the number from
        /// DayorWeeksNumForCalCheck; it is empty when that number is empty. The words are fixed
        /// English, not resource strings.
        /// </summary>
        public String SelfTestScheduleText
        {
            get
            {
                String sText = String.Empty;
                if (cfgData.maintenanceConfig.calCheckIndex == 1)
                {
                    if (!string.IsNullOrEmpty(DayorWeeksNumForCalCheck))
                    {
                        sText = "Every " + DayorWeeksNumForCalCheck + " Weeks";
                    }
                }
                else
                {
                    if (!string.IsNullOrEmpty(DayorWeeksNumForCalCheck))
                    {
                        sText = "Every " + DayorWeeksNumForCalCheck + " Days";
                    }
                }

                return sText;
            }
            set
            {
            }
        }

        /// <summary>
        /// Converts selfTestSchedule seconds to the count shown in the unit calCheckIndex selects,
        /// and converts a typed count back to seconds in that same unit.
        /// </summary>
        public string DayorWeeksNumForCalCheck
        {
            get
            {
                if (cfgData.maintenanceConfig.selfTestSchedule != UInt32.MaxValue)
                {
                    Double days = 0.0;
                    UInt32 u32Value = 0;

                    // Both operands are UInt32, so the division happens in integers before the
                    // result reaches the Double; days always holds whole days.
                    days = cfgData.maintenanceConfig.selfTestSchedule / 86400;

                    // Week mode divides the whole days by 7 with truncation. Example: 1209600
                    // seconds is 14 days, shown as "2"; 1296000 seconds is 15 days, also shown as
                    // "2".
                    if (cfgData.maintenanceConfig.calCheckIndex == 1)
                    {
                        u32Value = (UInt32)days / 7;
                        return u32Value.ToString();
                    }
                    else
                    {
                        // In day mode a schedule under one whole day, including 0, shows as empty
                        // text instead of "0".
                        if (days < 1) return string.Empty;
                        (u32Value) = (UInt32)days;
                        return u32Value.ToString();
                    }
                }
                else
                {
                    return string.Empty;
                }
            }

            // Empty, unparsable and zero input leave the schedule unchanged and raise nothing, so
            // the box keeps whatever was typed.
            set
            {
                if (!string.IsNullOrEmpty(value))
                {
                    UInt32 day = 0;
                    if (UInt32.TryParse(value, out day))
                    {
                        if (day != 0)
                        {
                            // The multiplier is 7 in week mode and 1 otherwise. Example: "3" in
                            // week mode stores 3 times 86400 times 7, which is 1814400 seconds.
                            UInt32 multiplier = (UInt32)(cfgData.maintenanceConfig.calCheckIndex == 1 ? 7 : 1);
                            // Only SelfTestSchedule is raised here; the product fits UInt32 up to
                            // 49710 days or 7101 weeks.
                            cfgData.maintenanceConfig.selfTestSchedule = day * 24 * 60 * 60 * multiplier;
                            NotifyChanged("SelfTestSchedule");
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Unit selector for the self-test schedule (1 weeks, other values days). Changing it keeps
        /// the number the user sees and reinterprets it in the new unit, rewriting
        /// selfTestSchedule.
        /// </summary>
        public int CalCheckIndex
        {
            get { return cfgData.maintenanceConfig.calCheckIndex; }
            set
            {
                // The count is read before the index changes, while it is still expressed in the
                // old unit. Example: 1209600 seconds in day mode reads "14"; switching to weeks
                // then stores 14 weeks, 8467200 seconds. Reading after the change would give "2"
                // and leave the interval at 14 days.
                String countText = DayorWeeksNumForCalCheck;
                int CalCheckId = value;
                cfgData.maintenanceConfig.calCheckIndex = CalCheckId;

                // When the count is empty (an unset schedule, or under one day in day mode), only
                // the index is stored and selfTestSchedule stays as it was.
                if (!string.IsNullOrEmpty(countText))
                {
                    UInt32 count = 0;
                    if (UInt32.TryParse(countText, out count))
                    {
                        if (CalCheckId == 1)
                        {
                            // Week mode stores the count times 604800 seconds, so "4" becomes
                            // 2419200.
                            cfgData.maintenanceConfig.selfTestSchedule = count * 7 * 24 * 60 * 60;
                        }
                        else
                        {
                            cfgData.maintenanceConfig.selfTestSchedule = count * 24 * 60 * 60;
                        }

                        NotifyChanged("SelfTestSchedule");
                    }
                }
            }
        }

        /// <summary>
        /// Plain switch, written and raised on every set; turning it off does not clear
        /// selfTestSchedule.
        /// </summary>
        public bool CalCheckEnable
        {
            get
            {
                return cfgData.maintenanceConfig.calCheckEnable;
            }
            set
            {
                cfgData.maintenanceConfig.calCheckEnable = value;
                NotifyChanged("CalCheckEnable");
            }
        }

        /// <summary>
        /// Plain flag, written and raised on every set.
        /// </summary>
        public bool ForceTestAfterExpired
        {
            get
            {
                return cfgData.maintenanceConfig.forceTestAfterExpired;
            }
            set
            {
                cfgData.maintenanceConfig.forceTestAfterExpired = value;
                NotifyChanged("ForceTestAfterExpired");
            }
        }

        /// <summary>
        /// Plain flag beside ForceTestAfterExpired; no property here combines the two.
        /// </summary>
        public bool ForceRetestAfterCalCheckFailed
        {
            get
            {
                return cfgData.maintenanceConfig.forceRetestAfterCalCheckFailed;
            }
            set
            {
                cfgData.maintenanceConfig.forceRetestAfterCalCheckFailed = value;
                NotifyChanged("ForceRetestAfterCalCheckFailed");
            }
        }

        /// <summary>
        /// Upload reminder switch; like the other maintenance booleans it writes and notifies
        /// without comparing.
        /// </summary>
        public bool DataUploadEnable
        {
            get
            {
                return cfgData.maintenanceConfig.dataUploadEnable;
            }
            set
            {
                cfgData.maintenanceConfig.dataUploadEnable = value;
                NotifyChanged("DataUploadEnable");
            }
        }

        /// <summary>
        /// Upload interval in seconds, with UInt32.MaxValue meaning unset; its day or week form is
        /// DayorWeeksNumForDataUpload and its unit comes from dataUploadIndex.
        /// </summary>
        public UInt32 DataUploadSchedule
        {
            get
            {
                return cfgData.maintenanceConfig.dataUploadSchedule;
            }
            set
            {
                if (cfgData.maintenanceConfig.dataUploadSchedule != value)
                {
                    cfgData.maintenanceConfig.dataUploadSchedule = value;
                    NotifyChanged("DataUploadSchedule");
                }
            }
        }

        /// <summary>
        /// Same summary format as SelfTestScheduleText but for uploads, keyed on dataUploadIndex;
        /// returns empty when the count is empty.
        /// </summary>
        public String DataUploadscheduletext
        {
            get
            {
                String dataUploadschedule;

                // Starts empty so an unset or sub-day interval yields no summary.
                dataUploadschedule = string.Empty;

                ////1: week     0: day
                if (cfgData.maintenanceConfig.dataUploadIndex == 1)
                {
                    if (!string.IsNullOrEmpty(DayorWeeksNumForDataUpload))
                    {
                        dataUploadschedule = "Every " + DayorWeeksNumForDataUpload + " Weeks";

                    }
                }
                else
                {
                    if (!string.IsNullOrEmpty(DayorWeeksNumForDataUpload))
                    {
                        dataUploadschedule = "Every " + DayorWeeksNumForDataUpload + " Days";
                    }
                }

                return dataUploadschedule;
            }
            set
            {
            }
        }

        /// <summary>
        /// Count of days or weeks for dataUploadSchedule, in the unit dataUploadIndex selects, with
        /// the reverse conversion on set.
        /// </summary>
        public String DayorWeeksNumForDataUpload
        {
            get
            {
                if (cfgData.maintenanceConfig.dataUploadSchedule != UInt32.MaxValue)
                {
                    Double days = 0.0;
                    UInt32 u32Value = 0;

                    // Integer division comes first, as with the self-test schedule, so days holds
                    // whole days.
                    days = cfgData.maintenanceConfig.dataUploadSchedule / 86400;

                    // This sub-day check runs before the unit choice, so it applies in both modes.
                    // Example: 43200 seconds gives 0 days and empty text.
                    if (days < 1) return string.Empty;

                    ////1: week     0: day
                    if (cfgData.maintenanceConfig.dataUploadIndex == 1)
                    {
                        (u32Value) = (UInt32)days / 7;
                        // Example: 2419200 seconds is 28 days, shown as "4" weeks.
                        return u32Value.ToString();
                    }
                    else
                    {
                        (u32Value) = (UInt32)days;
                        // Example: 259200 seconds is shown as "3" days.
                        return u32Value.ToString();
                    }
                }
                else
                {
                    return string.Empty;
                }
            }

            // Empty input raises nothing; non-empty input always raises DataUploadSchedule, even
            // when parsing fails or the value is 0 and the record is left alone, so the raw view
            // rereads the kept value.
            set
            {
                if (!string.IsNullOrEmpty(value))
                {
                    UInt32 day = 0;
                    if (UInt32.TryParse(value, out day))
                    {
                        if (day != 0)
                        {
                            ////1: week     0: day
                            if (cfgData.maintenanceConfig.dataUploadIndex == 1)
                            {
                                // Week mode: "2" becomes 1209600 seconds; counts above 7101 weeks
                                // do not fit in UInt32.
                                cfgData.maintenanceConfig.dataUploadSchedule = day * 7 * 24 * 60 * 60;
                            }
                            else
                            {
                                // Day mode: "10" becomes 864000 seconds; the limit is 49710 days.
                                cfgData.maintenanceConfig.dataUploadSchedule = day * 24 * 60 * 60;
                            }
                        }
                    }
                    NotifyChanged("DataUploadSchedule");
                }
            }
        }

        /// <summary>
        /// Unit selector for uploads; the getter folds every stored value other than 1 to 0, so a
        /// value of 2 in the record reads as day mode.
        /// </summary>
        public int DataUploadIndex
        {
            get
            {
                ////1: week     0: day
                return cfgData.maintenanceConfig.dataUploadIndex == 1 ? 1 : 0;
            }
            set
            {
                // As in CalCheckIndex, the count is taken in the old unit before the index is
                // stored, so switching from 3 days to weeks stores 3 weeks (1814400 seconds).
                String countText = DayorWeeksNumForDataUpload;
                cfgData.maintenanceConfig.dataUploadIndex = value;

                if (!string.IsNullOrEmpty(countText))
                {
                    UInt32 count = 0;
                    // An empty or zero count leaves the schedule untouched and skips the notice;
                    // only the index changes.
                    if (UInt32.TryParse(countText, out count) && count > 0)
                    {
                        ////1: week     0: day
                        if (cfgData.maintenanceConfig.dataUploadIndex == 1)
                        {
                            cfgData.maintenanceConfig.dataUploadSchedule = count * 7 * 24 * 60 * 60;
                        }
                        else
                        {
                            cfgData.maintenanceConfig.dataUploadSchedule = count * 24 * 60 * 60;
                        }

                        NotifyChanged("DataUploadSchedule");
                    }
                }
            }
        }
        #endregion //maintenanceConfig

        #region displayConfig
        /// <summary>
        /// Raw layout code; the Funnel, Dashboard, Bar and Curtains flags each test it for one
        /// exact value, so a code matching none of them leaves all four false.
        /// </summary>
        public UInt16 DisplayLayout
        {
            get
            {
                return cfgData.displayConfig.displayLayout;
            }
            set
            {
                if (cfgData.displayConfig.displayLayout != value)
                {
                    cfgData.displayConfig.displayLayout = value;
                    NotifyChanged("DisplayLayout");
                }
            }
        }

        public string DisplayLayoutText
        {
            get { return Funnel ? Properties.Resources.FunnelText : Dashboard ? Properties.Resources.DashboardText : Bar ? Properties.Resources.BarText : Curtains ? Properties.Resources.CurtainsText : Properties.Resources.EnumNotConfigured; }
            set
            {
                ;
            }
        }

        /// <summary>
        /// True only for 0xFFFF. The four codes are all-ones words with at most one low bit
        /// cleared: none for Funnel, bit 0 for Dashboard (0xFFFE), bit 2 for Bar (0xFFFB) and bit 3
        /// for Curtains (0xFFF7).
        /// </summary>
        public bool Funnel
        {
            get
            {
                if (cfgData.displayConfig.displayLayout == 0XFFFF)
                {
                    return true;
                }
                return false;
            }

            // Only true writes the code; setting false leaves displayLayout alone, since choosing
            // another layout already replaces it. Both names are raised even when nothing changed.
            set
            {
                if (value)
                {
                    cfgData.displayConfig.displayLayout = 0XFFFF;
                }
                NotifyChanged("Funnel");
                NotifyChanged("DisplayLayout");
            }
        }

        /// <summary>
        /// Matches 0xFFFE exactly; a layout word of 0xFFFC, with bits 0 and 1 both cleared, is not
        /// treated as Dashboard.
        /// </summary>
        public bool Dashboard
        {
            get
            {
                if (cfgData.displayConfig.displayLayout == 0XFFFE)
                {
                    return true;
                }
                return false;
            }

            set
            {
                if (value)
                {
                    cfgData.displayConfig.displayLayout = 0XFFFE;
                }
                NotifyChanged("Dashboard");
                NotifyChanged("DisplayLayout");
            }
        }

        /// <summary>
        /// Matches 0xFFFB only and writes it only on true, so switching from Funnel to Bar replaces
        /// 0xFFFF with 0xFFFB in one step.
        /// </summary>
        public bool Bar
        {
            get
            {
                if (cfgData.displayConfig.displayLayout == 0XFFFB)
                {
                    return true;
                }
                return false;
            }

            set
            {
                if (value)
                {
                    cfgData.displayConfig.displayLayout = 0XFFFB;
                }
                NotifyChanged("Bar");
                NotifyChanged("DisplayLayout");
            }
        }

        /// <summary>
        /// Matches 0xFFF7 and writes it only on true, the same rule as the other layout flags.
        /// </summary>
        public bool Curtains
        {
            get
            {
                if (cfgData.displayConfig.displayLayout == 0XFFF7)
                {
                    return true;
                }
                return false;
            }
            set
            {
                if (value)
                {
                    cfgData.displayConfig.displayLayout = 0XFFF7;
                }
                NotifyChanged("Curtains");
                NotifyChanged("DisplayLayout");
            }
        }

        /// <summary>
        /// Splash image bytes; the != test compares array references, so a new array with identical
        /// contents still replaces the old one and raises the notice, while editing bytes inside
        /// the current array raises nothing.
        /// </summary>
        public byte[] SplashSource
        {
            get
            {
                return cfgData.displayConfig.splashSource;
            }
            set
            {
                if (cfgData.displayConfig.splashSource != value)
                {
                    cfgData.displayConfig.splashSource = value;
                    NotifyChanged("SplashSource");
                }
            }
        }

        /// <summary>
        /// Calibration display flag with a set-if-different check; DisplaycalText renders the same
        /// field as text.
        /// </summary>
        public bool DisplayCal
        {
            get
            {
                return cfgData.displayConfig.displayCal;
            }
            set
            {
                if (cfgData.displayConfig.displayCal != value)
                {
                    cfgData.displayConfig.displayCal = value;
                    NotifyChanged("DisplayCal");
                }
            }
        }

        public String DisplaycalText
        {
            get
            {

                // YesText when displayCal is true, NoText otherwise; the setter is empty, so the
                // text is display-only.
                return cfgData.displayConfig.displayCal ? Properties.Resources.YesText : Properties.Resources.NoText;
            }
            set
            {
            }
        }
        #endregion //displayConfig

        #region featuresConfig
        /// <summary>
        /// 64-bit time field in featuresConfig with a set-if-different check; NotifyUIUpdate does
        /// not list this name.
        /// </summary>
        public UInt64 Time
        {
            get
            {
                return cfgData.featuresConfig.time;
            }
            set
            {
                if (cfgData.featuresConfig.time != value)
                {
                    cfgData.featuresConfig.time = value;
                    NotifyChanged("Time");
                }
            }
        }

        /// <summary>
        /// GPS sync flag passed straight through with a set-if-different check.
        /// </summary>
        public Boolean GPSSync
        {
            get
            {
                return cfgData.featuresConfig.GPSSync;
            }
            set
            {
                if (cfgData.featuresConfig.GPSSync != value)
                {
                    cfgData.featuresConfig.GPSSync = value;
                    NotifyChanged("GPSSync");
                }
            }
        }

        /// <summary>
        /// Raw language code byte; LanguageText turns it into a resource string.
        /// </summary>
        public Byte Language
        {
            get
            {
                return cfgData.featuresConfig.language;
            }
            set
            {
                if (cfgData.featuresConfig.language != value)
                {
                    cfgData.featuresConfig.language = value;
                    NotifyChanged("Language");
                }
            }
        }

        /// <summary>
        /// Maps language codes to resource strings. Codes run 0 to 9, 16 to 25 and 32 to 35; codes
        /// in the gaps and above 35 fall to the default branch and show English, the same text as
        /// code 0.
        /// </summary>
        public String LanguageText
        {
            get
            {
                switch (cfgData.featuresConfig.language)
                {
                    case 0:
                        return Properties.Resources.EnglishText;                //English
                    case 1:
                        return Properties.Resources.GermanText;                //German
                    case 2:
                        return Properties.Resources.DutchText;                //Dutch
                    case 3:
                        return Properties.Resources.FrenchText;                //French
                    case 4:
                        return Properties.Resources.PolishText;                //Polish
                    case 5:
                        return Properties.Resources.ItalianText;                //Italian
                    case 6:
                        return Properties.Resources.SpanishText;                //Spanish
                    case 7:
                        return Properties.Resources.RussianText;                //Russian
                    case 8:
                        return Properties.Resources.RomanianText;                //Romanian
                    case 9:
                        return Properties.Resources.LithuanianText;                //Lithuanian
                    case 16:
                        return Properties.Resources.SwedishText;                //Swedish
                    case 17:
                        return Properties.Resources.NorwegianText;                //Norwegian
                    case 18:
                        return Properties.Resources.DanishText;                //Danish
                    case 19:
                        return Properties.Resources.SloveniaText;                //Slovenia
                    case 20:
                        return Properties.Resources.SerbiaText;                //Serbia
                    case 21:
                        return Properties.Resources.CroatiaText;                //Croatia
                    case 22:
                        return Properties.Resources.CzechText;                //Czech
                    case 23:
                        return Properties.Resources.HungarianText;                //Hungarian
                    case 24:
                        return Properties.Resources.FinnishText;                //Finnish
                    case 25:
                        return Properties.Resources.TurkishText;                //Turkish
                    case 32:
                        return Properties.Resources.ChineseText;                //Simplified Chinese
                    case 33:
                        return Properties.Resources.JapaneseText;                //Japanese
                    case 34:
                        return Properties.Resources.KoreanText;                //Korean
                    case 35:
                        return Properties.Resources.TraditionalChineseText;                //Traditional Chinese
                    default:
                        return Properties.Resources.EnglishText;                //English
                }
            }
            set
            {
            }
        }

        /// <summary>
        /// True means metric and false imperial, as MeasurementUnitesText shows.
        /// </summary>
        public bool MeasurementUnits
        {
            get
            {
                return cfgData.featuresConfig.measurementUnits;
            }
            set
            {
                if (cfgData.featuresConfig.measurementUnits != value)
                {
                    cfgData.featuresConfig.measurementUnits = value;
                    NotifyChanged("MeasurementUnits");
                }
            }
        }

        public string MeasurementUnitesText
        {
            get
            {
                // MetricText for true, ImperialText for false; the empty setter makes it
                // display-only.
                return cfgData.featuresConfig.measurementUnits ? Properties.Resources.MetricText : Properties.Resources.ImperialText;
            }
            set
            {
            }
        }

        /// <summary>
        /// Raw 16-bit feature word. Bits 1, 3, 5, 6, 7, 11 and 12 are edited by the flag properties
        /// below, where a set bit means the option is on, the opposite sense from the warning
        /// bytes.
        /// </summary>
        public UInt16 UserSelectable
        {
            get
            {
                return cfgData.featuresConfig.userSelectable;
            }
            set
            {
                if (cfgData.featuresConfig.userSelectable != value)
                {
                    cfgData.featuresConfig.userSelectable = value;
                    NotifyChanged("UserSelectable");
                }
            }
        }

        /// <summary>
        /// The setter sets or clears bit 1 (0x0002) of userSelectable and raises UserSelectable
        /// with it.
        /// </summary>
        public bool Gain
        {
            get
            {
                return false;
            }
            set
            {
                if (value)
                {
                    // 1 shifted left by 1 is 0x0002; OR turns 0x0008 into 0x000A.
                    cfgData.featuresConfig.userSelectable |= (0X0001 << 1);
                }
                else
                {
                    // ~0x0002 is a negative int, so the unchecked cast to UInt16 is needed to get
                    // the 16-bit mask 0xFFFD; AND then clears bit 1, turning 0x000A into 0x0008.
                    cfgData.featuresConfig.userSelectable &= unchecked((UInt16)(~(0X0001 << 1)));
                }
                NotifyChanged("Gain");
                NotifyChanged("UserSelectable");
            }
        }

        /// <summary>
        /// Feature bit 3 (0x0008) of userSelectable; distinct from BlueTooth, which is hardware bit
        /// 14 of hardwareData.
        /// </summary>
        public bool Bluetooth
        {
            get
            {
                if ((cfgData.featuresConfig.userSelectable & (0X0001 << 3)) == (0X0001 << 3))
                {
                    return true;
                }
                return false;
            }
            set
            {
                if (value)
                {
                    cfgData.featuresConfig.userSelectable |= (0X0001 << 3);
                }
                else
                {
                    // The cast turns ~0x0008 into 0xFFF7, so only bit 3 is cleared.
                    cfgData.featuresConfig.userSelectable &= unchecked((UInt16)(~(0X0001 << 3)));
                }
                NotifyChanged("Bluetooth");
                NotifyChanged("UserSelectable");

            }
        }

        /// <summary>
        /// Feature bit 5 (0x0020); example: userSelectable 0x0028 reads true here and also true for
        /// Bluetooth.
        /// </summary>
        public bool Gps
        {
            get
            {
                if ((cfgData.featuresConfig.userSelectable & (0X0001 << 5)) == (0X0001 << 5))
                {
                    return true;
                }
                return false;
            }
            set
            {
                if (value)
                {
                    cfgData.featuresConfig.userSelectable |= (0X0001 << 5);
                }
                else
                {
                    cfgData.featuresConfig.userSelectable &= unchecked((UInt16)(~(0X0001 << 5)));
                }
                NotifyChanged("Gps");
                NotifyChanged("UserSelectable");
            }
        }

        /// <summary>
        /// Feature bit 6 (0x0040), edited with the same OR and cast-AND pattern.
        /// </summary>
        public bool Depth
        {
            get
            {
                if ((cfgData.featuresConfig.userSelectable & (0X0001 << 6)) == (0X0001 << 6))
                {
                    return true;
                }
                return false;
            }
            set
            {
                if (value)
                {
                    cfgData.featuresConfig.userSelectable |= (0X0001 << 6);
                }
                else
                {
                    cfgData.featuresConfig.userSelectable &= unchecked((UInt16)(~(0X0001 << 6)));
                }
                NotifyChanged("Depth");
                NotifyChanged("UserSelectable");
            }
        }

        /// <summary>
        /// Feature bit 7 (0x0080); clearing uses the mask 0xFF7F.
        /// </summary>
        public bool Current
        {
            get
            {
                if ((cfgData.featuresConfig.userSelectable & (0X0001 << 7)) == (0X0001 << 7))
                {
                    return true;
                }
                return false;
            }
            set
            {
                if (value)
                {
                    cfgData.featuresConfig.userSelectable |= (0X0001 << 7);
                }
                else
                {
                    cfgData.featuresConfig.userSelectable &= unchecked((UInt16)(~(0X0001 << 7)));
                }
                NotifyChanged("Current");
                NotifyChanged("UserSelectable");
            }
        }

        /// <summary>
        /// Raw sound option word; bit 0 is written by ActiveIndex and bit 1 by PassiveIndex.
        /// </summary>
        public UInt16 SoundOption
        {
            get
            {
                return cfgData.featuresConfig.soundOption;
            }
            set
            {
                if (cfgData.featuresConfig.soundOption != value)
                {
                    cfgData.featuresConfig.soundOption = value;
                    NotifyChanged("SoundOption");
                }
            }
        }

        /// <summary>
        /// Index setter for the active sound option: 0 clears bit 0 of soundOption, and any other
        /// index sets it.
        /// </summary>
        public int ActiveIndex
        {
            get
            {
                return 0;
            }
            set
            {
                if (value == 0)
                {
                    // 0xFFFE keeps every bit but bit 0, so 0x0003 becomes 0x0002.
                    cfgData.featuresConfig.soundOption &= 0XFFFE;
                }
                else
                {
                    cfgData.featuresConfig.soundOption |= 0X0001;
                }

                NotifyChanged("ActiveIndex");
                NotifyChanged("SoundOption");
            }
        }

        public string ActiveText
        {
            get
            {
                return Properties.Resources.RealText;
            }
            set
            {
                ;
            }
        }

        public string PassiveText
        {
            get { return Properties.Resources.RealText; }
            set
            {
                ;
            }
        }

        /// <summary>
        /// Same scheme on bit 1: 0 clears it with 0xFFFD, and any other index sets 0x0002. Example:
        /// 0x0001 with index 1 becomes 0x0003.
        /// </summary>
        public int PassiveIndex
        {
            get
            {
                return 0;
            }
            set
            {
                if (value == 0)
                {
                    cfgData.featuresConfig.soundOption &= 0XFFFD;
                }
                else
                {
                    cfgData.featuresConfig.soundOption |= 0X0002;
                }

                NotifyChanged("PassiveIndex");
                NotifyChanged("SoundOption");
            }
        }

        /// <summary>
        /// GPS standby time in seconds; StanbyTimeIndex maps 300, 900 and 3600 to indices 0, 1 and
        /// 2.
        /// </summary>
        public UInt32 GPSStandbyTime
        {
            get
            {
                return cfgData.featuresConfig.GPSStandbyTime;
            }
            set
            {
                if (cfgData.featuresConfig.GPSStandbyTime != value)
                {
                    cfgData.featuresConfig.GPSStandbyTime = value;
                    NotifyChanged("GPSStandbyTime");
                }
            }
        }

        /// <summary>
        /// 300, 900 and 3600 seconds are 5, 15 and 60 minutes and pick the matching resource text;
        /// any other value, including UInt32.MaxValue, shows empty text.
        /// </summary>
        public String GPSStandyTimeText
        {
            get
            {
                if (cfgData.featuresConfig.GPSStandbyTime == 3600)
                {
                    return Properties.Resources.Minutes60;
                }
                else if (cfgData.featuresConfig.GPSStandbyTime == 900)
                {
                    return Properties.Resources.Minutes15;
                }
                else if (cfgData.featuresConfig.GPSStandbyTime == 300)
                {
                    return Properties.Resources.Minutes5;
                }
                else
                    return string.Empty;
            }
            set
            {
            }
        }

        /// <summary>
        /// Feature bit 12 (0x1000) of userSelectable; only the bit is edited, and GPSStandbyTime is
        /// left as it was.
        /// </summary>
        public bool IsStandbyTimeChecked
        {
            get
            {
                if ((cfgData.featuresConfig.userSelectable & (0X0001 << 12)) == (0X0001 << 12))
                {
                    return true;
                }
                return false;
            }
            set
            {
                if (value)
                {
                    cfgData.featuresConfig.userSelectable |= (0X0001 << 12);
                }
                else
                {
                    cfgData.featuresConfig.userSelectable &= unchecked((UInt16)(~(0X0001 << 12)));
                }
                NotifyChanged("IsStandbyTimeChecked");
                NotifyChanged("UserSelectable");
            }
        }

        /// <summary>
        /// Two-way mapping between the standby seconds and a three-entry index. Example: 900 reads
        /// as 1, while 600 matches no case and reads as -1.
        /// </summary>
        public int StanbyTimeIndex
        {
            get
            {
                switch (cfgData.featuresConfig.GPSStandbyTime)
                {
                    case 3600:
                        return 2;
                    case 900:
                        return 1;
                    case 300:
                        return 0;
                    default:
                        return -1;
                }
            }
            set
            {
                switch (value)
                {
                    case 1:
                        cfgData.featuresConfig.GPSStandbyTime = 900;
                        break;
                    case 2:
                        cfgData.featuresConfig.GPSStandbyTime = 3600;
                        break;
                    case 0:
                        cfgData.featuresConfig.GPSStandbyTime = 300;
                        break;
                    // Any index outside 0 to 2, such as the -1 a selector reports with nothing
                    // selected, stores UInt32.MaxValue, the unset value.
                    default:
                        cfgData.featuresConfig.GPSStandbyTime = UInt32.MaxValue;
                        break;
                }

                NotifyChanged("StanbyTimeIndex");
                NotifyChanged("GPSStandbyTime");
            }
        }

        /// <summary>
        /// Auto power-down time in seconds, using the same 300, 900 and 3600 values as the standby
        /// time.
        /// </summary>
        public UInt32 AutoPowerDown
        {
            get
            {
                return cfgData.featuresConfig.autoPowerDown;
            }
            set
            {
                if (cfgData.featuresConfig.autoPowerDown != value)
                {
                    cfgData.featuresConfig.autoPowerDown = value;
                    NotifyChanged("AutoPowerDown");
                }
            }
        }

        /// <summary>
        /// Feature bit 11 (0x0800) of userSelectable; toggling it does not change autoPowerDown.
        /// </summary>
        public bool IsPowerDownChecked
        {
            get
            {
                if ((cfgData.featuresConfig.userSelectable & (0X0001 << 11)) == (0X0001 << 11))
                {
                    return true;
                }
                return false;
            }
            set
            {
                if (value)
                {
                    cfgData.featuresConfig.userSelectable |= (0X0001 << 11);
                }
                else
                {
                    cfgData.featuresConfig.userSelectable &= unchecked((UInt16)(~(0X0001 << 11)));
                }
                NotifyChanged("IsPowerDownChecked");
                NotifyChanged("UserSelectable");
            }
        }

        /// <summary>
        /// Same seconds-to-minutes text as GPSStandyTimeText, checked in ascending order; unmatched
        /// values give empty text.
        /// </summary>
        public string AutoPowerDownText
        {
            get
            {
                if (cfgData.featuresConfig.autoPowerDown == 300)
                {
                    return Properties.Resources.Minutes5;
                }
                else if (cfgData.featuresConfig.autoPowerDown == 900)
                {
                    return Properties.Resources.Minutes15;
                }
                else if (cfgData.featuresConfig.autoPowerDown == 3600)
                {
                    return Properties.Resources.Minutes60;
                }
                else
                {
                    return string.Empty;
                }
            }
            set
            {
            }
        }

        /// <summary>
        /// Indices 0, 1 and 2 stand for 300, 900 and 3600 seconds even though the cases are listed
        /// out of order; a stored 1800 reads as -1.
        /// </summary>
        public int PowerDownIndex
        {
            get
            {
                switch (cfgData.featuresConfig.autoPowerDown)
                {
                    case 300:
                        return 0;
                    case 3600:
                        return 2;
                    case 900:
                        return 1;
                    default:
                        return -1;
                }
            }
            // Mirror of the getter; indices other than 0 to 2 store UInt32.MaxValue.
            set
            {
                switch (value)
                {
                    case 0:
                        cfgData.featuresConfig.autoPowerDown = 300;
                        break;
                    case 2:
                        cfgData.featuresConfig.autoPowerDown = 3600;
                        break;
                    case 1:
                        cfgData.featuresConfig.autoPowerDown = 900;
                        break;
                    default:
                        cfgData.featuresConfig.autoPowerDown = UInt32.MaxValue;
                        break;
                }

                NotifyChanged("PowerDownIndex");
                NotifyChanged("AutoPowerDown");
            }
        }

        /// <summary>
        /// Start mode as a signed index: -1 is the last-used mode and 0 upward are positions in
        /// frequencyConfig.
        /// </summary>
        public short startLocatorModeIndex
        {
            get
            {
                return cfgData.featuresConfig.startLocatorModeIndex;
            }
            set
            {
                if (cfgData.featuresConfig.startLocatorModeIndex != value)
                {
                    cfgData.featuresConfig.startLocatorModeIndex = value;
                    NotifyChanged("startLocatorModeIndex");
                }
            }
        }

        /// <summary>
        /// Resolves the start index to text. Example: with five frequency items, index 2 returns
        /// the Label of item 2, and index 5 returns empty text.
        /// </summary>
        public string StartLocatorModeText
        {
            get
            {
                switch (cfgData.featuresConfig.startLocatorModeIndex)
                {
                    case -1:
                        return Properties.Resources.LastMode;
                    default:
                        // The range check keeps the list lookup from throwing on a negative index
                        // other than -1 or on an index past the end, both of which give empty
                        // text.
                        if (cfgData.featuresConfig.startLocatorModeIndex >= 0 && cfgData.featuresConfig.startLocatorModeIndex < cfgData.frequencyConfig.Count)
                            return cfgData.frequencyConfig[cfgData.featuresConfig.startLocatorModeIndex].Label;
                        else
                            return string.Empty;
                }
            }
            set
            {
            }
        }
        #endregion //featuresConfig

        #region warningConfig
        /// <summary>
        /// Raw proximity warning byte. The low four bits are active-low: a cleared bit 0, 1, 2 or 3
        /// makes DisplayProximity, AudibleProximity, VibrationProximity or ShutdownProximity read
        /// true. Bits 4 to 7 are not decoded by any flag here.
        /// </summary>
        public byte ProximityWarning
        {
            get
            {
                return cfgData.warningConfig.proximityWarning;
            }
            set
            {
                if (cfgData.warningConfig.proximityWarning != value)
                {
                    cfgData.warningConfig.proximityWarning = value;
                    NotifyChanged("ProximityWarning");
                }
            }
        }

        public bool DisplayProximity
        {
            get
            {
                // OR with 0xFE fills every bit but bit 0, so the result equals 0xFE only when bit
                // 0 is clear. Example: 0xF5 gives 0xFF and reads false; 0xF4 gives 0xFE and reads
                // true.
                if ((cfgData.warningConfig.proximityWarning | 0XFE).Equals(0XFE))
                {
                    return true;
                }
                return false;
            }
            set
            {
                // Turning on clears the bit and turning off sets it: 0xFF with true becomes 0xFE,
                // and 0xFE with false becomes 0xFF. The cast back to Byte is needed because the
                // bit operation yields an int.
                if (value)
                {
                    cfgData.warningConfig.proximityWarning = (Byte)(cfgData.warningConfig.proximityWarning & 0XFE);
                }
                else
                {
                    cfgData.warningConfig.proximityWarning = (Byte)(cfgData.warningConfig.proximityWarning | 0X01);
                }

                NotifyChanged("DisplayProximity");
                NotifyChanged("ProximityWarning");
            }
        }

        /// <summary>
        /// Bit 1 test: 0xF5 has bit 1 clear, so 0xF5 OR 0xFD is 0xFD and this reads true.
        /// </summary>
        public bool AudibleProximity
        {
            get
            {
                if ((cfgData.warningConfig.proximityWarning | 0XFD).Equals(0XFD))
                {
                    return true;
                }
                return false;
            }
            set
            {
                if (value)
                {
                    cfgData.warningConfig.proximityWarning = (Byte)(cfgData.warningConfig.proximityWarning & 0XFD);
                }
                else
                {
                    cfgData.warningConfig.proximityWarning = (Byte)(cfgData.warningConfig.proximityWarning | 0X02);
                }

                NotifyChanged("AudibleProximity");
                NotifyChanged("ProximityWarning");
            }
        }

        /// <summary>
        /// Bit 2 test: 0xF5 has bit 2 set, so OR with 0xFB gives 0xFF and this reads false.
        /// </summary>
        public bool VibrationProximity
        {
            get
            {
                if ((cfgData.warningConfig.proximityWarning | 0XFB).Equals(0XFB))
                {
                    return true;
                }
                return false;
            }
            set
            {
                if (value)
                {
                    cfgData.warningConfig.proximityWarning = (Byte)(cfgData.warningConfig.proximityWarning & 0XFB);
                }
                else
                {
                    cfgData.warningConfig.proximityWarning = (Byte)(cfgData.warningConfig.proximityWarning | 0X04);
                }

                NotifyChanged("VibrationProximity");
                NotifyChanged("ProximityWarning");
            }
        }

        /// <summary>
        /// Bit 3 test: 0xF5 has bit 3 clear, giving 0xF7 and true, so a byte of 0xF5 makes the
        /// audible and shutdown flags read true but not display or vibration.
        /// </summary>
        public bool ShutdownProximity
        {
            get
            {
                if ((cfgData.warningConfig.proximityWarning | 0XF7).Equals(0XF7))
                {
                    return true;
                }
                return false;
            }
            set
            {
                if (value)
                {
                    cfgData.warningConfig.proximityWarning = (Byte)(cfgData.warningConfig.proximityWarning & 0XF7);
                }
                else
                {
                    cfgData.warningConfig.proximityWarning = (Byte)(cfgData.warningConfig.proximityWarning | 0X08);
                }

                NotifyChanged("ShutdownProximity");
                NotifyChanged("ProximityWarning");
            }
        }

        /// <summary>
        /// Raw overload warning byte with the same active-low layout in bits 0 to 3 as the
        /// proximity byte.
        /// </summary>
        public byte OverloadWarning
        {
            get
            {
                return cfgData.warningConfig.overloadWarning;
            }
            set
            {
                if (cfgData.warningConfig.overloadWarning != value)
                {
                    cfgData.warningConfig.overloadWarning = value;
                    NotifyChanged("OverloadWarning");
                }
            }
        }

        /// <summary>
        /// Bit 0 clear means true; a byte of 0xFF reads false for all four overload flags.
        /// </summary>
        public bool DisplayOverload
        {
            get
            {
                if ((cfgData.warningConfig.overloadWarning | 0XFE).Equals(0XFE))
                {
                    return true;
                }
                return false;
            }
            set
            {
                if (value)
                {
                    // Example: 0xFF with true becomes 0xFE; each setter raises OverloadWarning
                    // too, so the raw byte view follows.
                    cfgData.warningConfig.overloadWarning = (Byte)(cfgData.warningConfig.overloadWarning & 0XFE);
                }
                else
                {
                    cfgData.warningConfig.overloadWarning = (Byte)(cfgData.warningConfig.overloadWarning | 0X01);
                }

                NotifyChanged("DisplayOverload");
                NotifyChanged("OverloadWarning");
            }
        }

        /// <summary>
        /// Bit 1 flag; a byte of 0x00 reads true for every overload flag, because all four bits are
        /// clear.
        /// </summary>
        public bool AudibleOverload
        {
            get
            {
                if ((cfgData.warningConfig.overloadWarning | 0XFD).Equals(0XFD))
                {
                    return true;
                }
                return false;
            }
            set
            {
                if (value)
                {
                    cfgData.warningConfig.overloadWarning = (Byte)(cfgData.warningConfig.overloadWarning & 0XFD);
                }
                else
                {
                    cfgData.warningConfig.overloadWarning = (Byte)(cfgData.warningConfig.overloadWarning | 0X02);
                }

                NotifyChanged("AudibleOverload");
                NotifyChanged("OverloadWarning");
            }
        }

        /// <summary>
        /// Bit 2, mask 0xFB: turning it on for 0x0F gives 0x0B.
        /// </summary>
        public bool VibrationOverload
        {
            get
            {
                if ((cfgData.warningConfig.overloadWarning | 0XFB).Equals(0XFB))
                {
                    return true;
                }
                return false;
            }
            set
            {
                if (value)
                {
                    cfgData.warningConfig.overloadWarning = (Byte)(cfgData.warningConfig.overloadWarning & 0XFB);
                }
                else
                {
                    cfgData.warningConfig.overloadWarning = (Byte)(cfgData.warningConfig.overloadWarning | 0X04);
                }

                NotifyChanged("VibrationOverload");
                NotifyChanged("OverloadWarning");
            }
        }

        /// <summary>
        /// Bit 3, mask 0xF7; turning it off ORs in 0x08, so 0x00 becomes 0x08.
        /// </summary>
        public bool ShutdownOverload
        {
            get
            {
                if ((cfgData.warningConfig.overloadWarning | 0XF7).Equals(0XF7))
                {
                    return true;
                }
                return false;
            }
            set
            {
                if (value)
                {
                    cfgData.warningConfig.overloadWarning = (Byte)(cfgData.warningConfig.overloadWarning & 0XF7);
                }
                else
                {
                    cfgData.warningConfig.overloadWarning = (Byte)(cfgData.warningConfig.overloadWarning | 0X08);
                }

                NotifyChanged("ShutdownOverload");
                NotifyChanged("OverloadWarning");
            }
        }

        /// <summary>
        /// Raw swing warning byte; bits 0 to 3 are the active-low Display, Audible, Vibration and
        /// Shutdown flags.
        /// </summary>
        public byte SwingWarning
        {
            get
            {
                return cfgData.warningConfig.swingWarning;
            }
            set
            {
                if (cfgData.warningConfig.swingWarning != value)
                {
                    cfgData.warningConfig.swingWarning = value;
                    NotifyChanged("SwingWarning");
                }
            }
        }

        /// <summary>
        /// Bit 0 flag; 0xFA has bit 0 clear, so this reads true.
        /// </summary>
        public bool DisplaySwing
        {
            get
            {
                if ((cfgData.warningConfig.swingWarning | 0XFE).Equals(0XFE))
                {
                    return true;
                }
                return false;
            }
            set
            {
                if (value)
                {
                    cfgData.warningConfig.swingWarning = (Byte)(cfgData.warningConfig.swingWarning & 0XFE);
                }
                else
                {
                    cfgData.warningConfig.swingWarning = (Byte)(cfgData.warningConfig.swingWarning | 0X01);
                }

                NotifyChanged("DisplaySwing");
                NotifyChanged("SwingWarning");
            }
        }

        /// <summary>
        /// Bit 1 flag; 0xFA has bit 1 set, so OR with 0xFD gives 0xFF and this reads false.
        /// </summary>
        public bool AudibleSwing
        {
            get
            {
                if ((cfgData.warningConfig.swingWarning | 0XFD).Equals(0XFD))
                {
                    return true;
                }
                return false;
            }
            set
            {
                if (value)
                {
                    cfgData.warningConfig.swingWarning = (Byte)(cfgData.warningConfig.swingWarning & 0XFD);
                }
                else
                {
                    cfgData.warningConfig.swingWarning = (Byte)(cfgData.warningConfig.swingWarning | 0X02);
                }

                NotifyChanged("AudibleSwing");
                NotifyChanged("SwingWarning");
            }
        }

        /// <summary>
        /// Bit 2 flag; bit 2 of 0xFA is clear, so this reads true.
        /// </summary>
        public bool VibrationSwing
        {
            get
            {
                if ((cfgData.warningConfig.swingWarning | 0XFB).Equals(0XFB))
                {
                    return true;
                }
                return false;
            }
            set
            {
                if (value)
                {
                    cfgData.warningConfig.swingWarning = (Byte)(cfgData.warningConfig.swingWarning & 0XFB);
                }
                else
                {
                    cfgData.warningConfig.swingWarning = (Byte)(cfgData.warningConfig.swingWarning | 0X04);
                }

                NotifyChanged("VibrationSwing");
                NotifyChanged("SwingWarning");
            }
        }

        /// <summary>
        /// Bit 3 flag; bit 3 of 0xFA is set, so this reads false, and 0xFA therefore turns on
        /// display and vibration only.
        /// </summary>
        public bool ShutdownSwing
        {
            get
            {
                if ((cfgData.warningConfig.swingWarning | 0XF7).Equals(0XF7))
                {
                    return true;
                }
                return false;
            }
            set
            {
                if (value)
                {
                    cfgData.warningConfig.swingWarning = (Byte)(cfgData.warningConfig.swingWarning & 0XF7);
                }
                else
                {
                    cfgData.warningConfig.swingWarning = (Byte)(cfgData.warningConfig.swingWarning | 0X08);
                }

                NotifyChanged("ShutdownSwing");
                NotifyChanged("SwingWarning");
            }
        }


        /// <summary>
        /// Raw overhead warning byte, decoded by the four flags below with the same bit order.
        /// </summary>
        public byte OverheadWarning
        {
            get
            {
                return cfgData.warningConfig.overheadWarning;
            }
            set
            {
                if (cfgData.warningConfig.overheadWarning != value)
                {
                    cfgData.warningConfig.overheadWarning = value;
                    NotifyChanged("OverheadWarning");
                }
            }
        }

        /// <summary>
        /// Bit 0 flag; setting true on 0x07 clears bit 0 and gives 0x06.
        /// </summary>
        public bool DisplayOverhead
        {
            get
            {
                if ((cfgData.warningConfig.overheadWarning | 0XFE).Equals(0XFE))
                {
                    return true;
                }
                return false;
            }
            set
            {
                if (value)
                {
                    cfgData.warningConfig.overheadWarning = (Byte)(cfgData.warningConfig.overheadWarning & 0XFE);
                }
                else
                {
                    cfgData.warningConfig.overheadWarning = (Byte)(cfgData.warningConfig.overheadWarning | 0X01);
                }

                NotifyChanged("DisplayOverhead");
                NotifyChanged("OverheadWarning");
            }
        }

        /// <summary>
        /// Bit 1 flag; setting false on 0x06 ORs in 0x02, which is already set, so the byte stays
        /// 0x06 and both notices still fire.
        /// </summary>
        public bool AudibleOverhead
        {
            get
            {
                if ((cfgData.warningConfig.overheadWarning | 0XFD).Equals(0XFD))
                {
                    return true;
                }
                return false;
            }
            set
            {
                if (value)
                {
                    cfgData.warningConfig.overheadWarning = (Byte)(cfgData.warningConfig.overheadWarning & 0XFD);
                }
                else
                {
                    cfgData.warningConfig.overheadWarning = (Byte)(cfgData.warningConfig.overheadWarning | 0X02);
                }

                NotifyChanged("AudibleOverhead");
                NotifyChanged("OverheadWarning");
            }
        }

        /// <summary>
        /// Bit 2 flag; 0x06 has it set, so this reads false.
        /// </summary>
        public bool VibrationOverhead
        {
            get
            {
                if ((cfgData.warningConfig.overheadWarning | 0XFB).Equals(0XFB))
                {
                    return true;
                }
                return false;
            }
            set
            {
                if (value)
                {
                    cfgData.warningConfig.overheadWarning = (Byte)(cfgData.warningConfig.overheadWarning & 0XFB);
                }
                else
                {
                    cfgData.warningConfig.overheadWarning = (Byte)(cfgData.warningConfig.overheadWarning | 0X04);
                }

                NotifyChanged("VibrationOverhead");
                NotifyChanged("OverheadWarning");
            }
        }

        /// <summary>
        /// Bit 3 flag; 0x06 has it clear, so this reads true.
        /// </summary>
        public bool ShutdownOverhead
        {
            get
            {
                if ((cfgData.warningConfig.overheadWarning | 0XF7).Equals(0XF7))
                {
                    return true;
                }
                return false;
            }
            set
            {
                if (value)
                {
                    cfgData.warningConfig.overheadWarning = (Byte)(cfgData.warningConfig.overheadWarning & 0XF7);
                }
                else
                {
                    cfgData.warningConfig.overheadWarning = (Byte)(cfgData.warningConfig.overheadWarning | 0X08);
                }

                NotifyChanged("ShutdownOverhead");
                NotifyChanged("OverheadWarning");
            }
        }

        /// <summary>
        /// Raw low-battery warning byte, with the same active-low action bits.
        /// </summary>
        public byte LowBattery
        {
            get
            {
                return cfgData.warningConfig.lowBattery;
            }
            set
            {
                if (cfgData.warningConfig.lowBattery != value)
                {
                    cfgData.warningConfig.lowBattery = value;
                    NotifyChanged("LowBattery");
                }
            }
        }

        /// <summary>
        /// Bit 0 flag; a byte of 0xF0 reads true for all four low-battery actions.
        /// </summary>
        public bool DisplayLowBattery
        {
            get
            {
                if ((cfgData.warningConfig.lowBattery | 0XFE).Equals(0XFE))
                {
                    return true;
                }
                return false;
            }
            set
            {
                if (value)
                {
                    cfgData.warningConfig.lowBattery = (Byte)(cfgData.warningConfig.lowBattery & 0XFE);
                }
                else
                {
                    cfgData.warningConfig.lowBattery = (Byte)(cfgData.warningConfig.lowBattery | 0X01);
                }

                NotifyChanged("DisplayLowBattery");
                NotifyChanged("LowBattery");
            }
        }

        /// <summary>
        /// Bit 1 flag; clearing it with mask 0xFD turns it on, so 0xFF becomes 0xFD.
        /// </summary>
        public bool AudibleLowBattery
        {
            get
            {
                if ((cfgData.warningConfig.lowBattery | 0XFD).Equals(0XFD))
                {
                    return true;
                }
                return false;
            }
            set
            {
                if (value)
                {
                    cfgData.warningConfig.lowBattery = (Byte)(cfgData.warningConfig.lowBattery & 0XFD);
                }
                else
                {
                    cfgData.warningConfig.lowBattery = (Byte)(cfgData.warningConfig.lowBattery | 0X02);
                }

                NotifyChanged("AudibleLowBattery");
                NotifyChanged("LowBattery");
            }
        }

        /// <summary>
        /// Bit 2 flag; turning it off ORs in 0x04, so 0xF0 becomes 0xF4.
        /// </summary>
        public bool VibrationLowBattery
        {
            get
            {
                if ((cfgData.warningConfig.lowBattery | 0XFB).Equals(0XFB))
                {
                    return true;
                }
                return false;
            }
            set
            {
                if (value)
                {
                    cfgData.warningConfig.lowBattery = (Byte)(cfgData.warningConfig.lowBattery & 0XFB);
                }
                else
                {
                    cfgData.warningConfig.lowBattery = (Byte)(cfgData.warningConfig.lowBattery | 0X04);
                }

                NotifyChanged("VibrationLowBattery");
                NotifyChanged("LowBattery");
            }
        }

        /// <summary>
        /// Bit 3 flag; 0xF8 reads false here but true for the other three low-battery flags.
        /// </summary>
        public bool ShutdownLowBattery
        {
            get
            {
                if ((cfgData.warningConfig.lowBattery | 0XF7).Equals(0XF7))
                {
                    return true;
                }
                return false;
            }
            set
            {
                if (value)
                {
                    cfgData.warningConfig.lowBattery = (Byte)(cfgData.warningConfig.lowBattery & 0XF7);
                }
                else
                {
                    cfgData.warningConfig.lowBattery = (Byte)(cfgData.warningConfig.lowBattery | 0X08);
                }

                NotifyChanged("ShutdownLowBattery");
                NotifyChanged("LowBattery");
            }
        }

        /// <summary>
        /// Raw upload reminder byte; its flags follow the same active-low bit order and are
        /// separate from the DataUploadEnable switch.
        /// </summary>
        public byte DataUploadRemind
        {
            get
            {
                return cfgData.warningConfig.dataUploadRemind;
            }
            set
            {
                if (cfgData.warningConfig.dataUploadRemind != value)
                {
                    cfgData.warningConfig.dataUploadRemind = value;
                    NotifyChanged("DataUploadRemind");
                }
            }
        }

        /// <summary>
        /// Bit 0 flag; 0x0E reads true here.
        /// </summary>
        public bool DisplayDataUpload
        {
            get
            {
                if ((cfgData.warningConfig.dataUploadRemind | 0XFE).Equals(0XFE))
                {
                    return true;
                }
                return false;
            }
            set
            {
                if (value)
                {
                    cfgData.warningConfig.dataUploadRemind = (Byte)(cfgData.warningConfig.dataUploadRemind & 0XFE);
                }
                else
                {
                    cfgData.warningConfig.dataUploadRemind = (Byte)(cfgData.warningConfig.dataUploadRemind | 0X01);
                }

                NotifyChanged("DisplayDataUpload");
                NotifyChanged("DataUploadRemind");
            }
        }

        /// <summary>
        /// Bit 1 flag; 0x0E has it set, so this reads false.
        /// </summary>
        public bool AudibleDataUpload
        {
            get
            {
                if ((cfgData.warningConfig.dataUploadRemind | 0XFD).Equals(0XFD))
                {
                    return true;
                }
                return false;
            }
            set
            {
                if (value)
                {
                    cfgData.warningConfig.dataUploadRemind = (Byte)(cfgData.warningConfig.dataUploadRemind & 0XFD);
                }
                else
                {
                    cfgData.warningConfig.dataUploadRemind = (Byte)(cfgData.warningConfig.dataUploadRemind | 0X02);
                }

                NotifyChanged("AudibleDataUpload");
                NotifyChanged("DataUploadRemind");
            }
        }

        /// <summary>
        /// Bit 2 flag; turning on ANDs with 0xFB and turning off ORs in 0x04.
        /// </summary>
        public bool VibrationDataUpload
        {
            get
            {
                if ((cfgData.warningConfig.dataUploadRemind | 0XFB).Equals(0XFB))
                {
                    return true;
                }
                return false;
            }
            set
            {
                if (value)
                {
                    cfgData.warningConfig.dataUploadRemind = (Byte)(cfgData.warningConfig.dataUploadRemind & 0XFB);
                }
                else
                {
                    cfgData.warningConfig.dataUploadRemind = (Byte)(cfgData.warningConfig.dataUploadRemind | 0X04);
                }

                NotifyChanged("VibrationDataUpload");
                NotifyChanged("DataUploadRemind");
            }
        }

        /// <summary>
        /// Bit 3 flag; 0x0E has it set, so this reads false and only the display flag of 0x0E reads
        /// true.
        /// </summary>
        public bool ShutdownDataUpload
        {
            get
            {
                if ((cfgData.warningConfig.dataUploadRemind | 0XF7).Equals(0XF7))
                {
                    return true;
                }
                return false;
            }
            set
            {
                if (value)
                {
                    cfgData.warningConfig.dataUploadRemind = (Byte)(cfgData.warningConfig.dataUploadRemind & 0XF7);
                }
                else
                {
                    cfgData.warningConfig.dataUploadRemind = (Byte)(cfgData.warningConfig.dataUploadRemind | 0X08);
                }

                NotifyChanged("ShutdownDataUpload");
                NotifyChanged("DataUploadRemind");
            }
        }

        /// <summary>
        /// Raw byte for the failed self-test warning (field selfTextCalFailed), decoded like the
        /// other warning bytes.
        /// </summary>
        public byte SelfTextCalFailed
        {
            get
            {
                return cfgData.warningConfig.selfTextCalFailed;
            }
            set
            {
                if (cfgData.warningConfig.selfTextCalFailed != value)
                {
                    cfgData.warningConfig.selfTextCalFailed = value;
                    NotifyChanged("SelfTextCalFailed");
                }
            }
        }

        /// <summary>
        /// Bit 0 flag; turning it on for 0x09 gives 0x08.
        /// </summary>
        public bool DisplayCalFailed
        {
            get
            {
                if ((cfgData.warningConfig.selfTextCalFailed | 0XFE).Equals(0XFE))
                {
                    return true;
                }
                return false;
            }
            set
            {
                if (value)
                {
                    cfgData.warningConfig.selfTextCalFailed = (Byte)(cfgData.warningConfig.selfTextCalFailed & 0XFE);
                }
                else
                {
                    cfgData.warningConfig.selfTextCalFailed = (Byte)(cfgData.warningConfig.selfTextCalFailed | 0X01);
                }

                NotifyChanged("DisplayCalFailed");
                NotifyChanged("SelfTextCalFailed");
            }
        }

        /// <summary>
        /// Bit 1 flag; turning it off for 0x08 gives 0x0A.
        /// </summary>
        public bool AudibleCalFailed
        {
            get
            {
                if ((cfgData.warningConfig.selfTextCalFailed | 0XFD).Equals(0XFD))
                {
                    return true;
                }
                return false;
            }
            set
            {
                if (value)
                {
                    cfgData.warningConfig.selfTextCalFailed = (Byte)(cfgData.warningConfig.selfTextCalFailed & 0XFD);
                }
                else
                {
                    cfgData.warningConfig.selfTextCalFailed = (Byte)(cfgData.warningConfig.selfTextCalFailed | 0X02);
                }

                NotifyChanged("AudibleCalFailed");
                NotifyChanged("SelfTextCalFailed");
            }
        }

        /// <summary>
        /// Bit 2 flag; 0x0A reads true because bit 2 is clear.
        /// </summary>
        public bool VibrationCalFailed
        {
            get
            {
                if ((cfgData.warningConfig.selfTextCalFailed | 0XFB).Equals(0XFB))
                {
                    return true;
                }
                return false;
            }
            set
            {
                if (value)
                {
                    cfgData.warningConfig.selfTextCalFailed = (Byte)(cfgData.warningConfig.selfTextCalFailed & 0XFB);
                }
                else
                {
                    cfgData.warningConfig.selfTextCalFailed = (Byte)(cfgData.warningConfig.selfTextCalFailed | 0X04);
                }

                NotifyChanged("VibrationCalFailed");
                NotifyChanged("SelfTextCalFailed");
            }
        }

        /// <summary>
        /// Bit 3 flag; 0x0A reads false, as bit 3 is set.
        /// </summary>
        public bool ShutdownCalFailed
        {
            get
            {
                if ((cfgData.warningConfig.selfTextCalFailed | 0XF7).Equals(0XF7))
                {
                    return true;
                }
                return false;
            }
            set
            {
                if (value)
                {
                    cfgData.warningConfig.selfTextCalFailed = (Byte)(cfgData.warningConfig.selfTextCalFailed & 0XF7);
                }
                else
                {
                    cfgData.warningConfig.selfTextCalFailed = (Byte)(cfgData.warningConfig.selfTextCalFailed | 0X08);
                }

                NotifyChanged("ShutdownCalFailed");
                NotifyChanged("SelfTextCalFailed");
            }
        }

        /// <summary>
        /// Calibration warning lead time stored in seconds, with UInt32.MaxValue as unset;
        /// CalWarningText divides it by 86400.
        /// </summary>
        public UInt32 DaysToCal
        {
            get
            {
                return cfgData.warningConfig.daysToCal;
            }
            set
            {
                if (cfgData.warningConfig.daysToCal != value)
                {
                    cfgData.warningConfig.daysToCal = value;
                    NotifyChanged("DaysToCal");
                }
            }
        }

        /// <summary>
        /// Truncates rather than requiring an exact day: 90000 seconds shows "1", where the rental
        /// and service expiry texts would show empty. UInt32.MaxValue shows empty, and the empty
        /// setter makes the text display-only.
        /// </summary>
        public string CalWarningText
        {
            get
            {
                return cfgData.warningConfig.daysToCal != UInt32.MaxValue ? (cfgData.warningConfig.daysToCal / 86400).ToString() : string.Empty;
            }
            set
            {
            }
        }

        /// <summary>
        /// Raw calibration warning byte; bits 0 to 3 drive the four flags below, a cleared bit
        /// meaning on.
        /// </summary>
        public byte CalWarning
        {
            get
            {
                return cfgData.warningConfig.calWarning;
            }
            set
            {
                if (cfgData.warningConfig.calWarning != value)
                {
                    cfgData.warningConfig.calWarning = value;
                    NotifyChanged("CalWarning");
                }
            }
        }

        /// <summary>
        /// Bit 0 flag; 0xFC reads true here and for the audible flag.
        /// </summary>
        public bool DisplayCalWarning
        {
            get
            {
                if ((cfgData.warningConfig.calWarning | 0XFE).Equals(0XFE))
                {
                    return true;
                }
                return false;
            }
            set
            {
                if (value)
                {
                    cfgData.warningConfig.calWarning = (Byte)(cfgData.warningConfig.calWarning & 0XFE);
                }
                else
                {
                    cfgData.warningConfig.calWarning = (Byte)(cfgData.warningConfig.calWarning | 0X01);
                }

                NotifyChanged("DisplayCalWarning");
                NotifyChanged("CalWarning");
            }
        }

        /// <summary>
        /// Bit 1 flag; turning it on for 0xFE gives 0xFC.
        /// </summary>
        public bool AudibleCalWarning
        {
            get
            {
                if ((cfgData.warningConfig.calWarning | 0XFD).Equals(0XFD))
                {
                    return true;
                }
                return false;
            }
            set
            {
                if (value)
                {
                    cfgData.warningConfig.calWarning = (Byte)(cfgData.warningConfig.calWarning & 0XFD);
                }
                else
                {
                    cfgData.warningConfig.calWarning = (Byte)(cfgData.warningConfig.calWarning | 0X02);
                }

                NotifyChanged("AudibleCalWarning");
                NotifyChanged("CalWarning");
            }
        }

        /// <summary>
        /// Bit 2 flag; 0xFC has it set, so this reads false.
        /// </summary>
        public bool VibrationCalWarning
        {
            get
            {
                if ((cfgData.warningConfig.calWarning | 0XFB).Equals(0XFB))
                {
                    return true;
                }
                return false;
            }
            set
            {
                if (value)
                {
                    cfgData.warningConfig.calWarning = (Byte)(cfgData.warningConfig.calWarning & 0XFB);
                }
                else
                {
                    cfgData.warningConfig.calWarning = (Byte)(cfgData.warningConfig.calWarning | 0X04);
                }

                NotifyChanged("VibrationCalWarning");
                NotifyChanged("CalWarning");
            }
        }

        /// <summary>
        /// Bit 3 flag; turning it off for 0xF0 gives 0xF8.
        /// </summary>
        public bool ShutdownCalWarning
        {
            get
            {
                if ((cfgData.warningConfig.calWarning | 0XF7).Equals(0XF7))
                {
                    return true;
                }
                return false;
            }
            set
            {
                if (value)
                {
                    cfgData.warningConfig.calWarning = (Byte)(cfgData.warningConfig.calWarning & 0XF7);
                }
                else
                {
                    cfgData.warningConfig.calWarning = (Byte)(cfgData.warningConfig.calWarning | 0X08);
                }

                NotifyChanged("ShutdownCalWarning");
                NotifyChanged("CalWarning");
            }
        }

        /// <summary>
        /// First warning lead time before the service or rental end, in seconds, with
        /// UInt32.MaxValue as unset.
        /// </summary>
        public UInt32 FirstDaysToServiceRental
        {
            get
            {
                return cfgData.warningConfig.firstDaysToServiceRental;
            }
            set
            {
                if (cfgData.warningConfig.firstDaysToServiceRental != value)
                {
                    cfgData.warningConfig.firstDaysToServiceRental = value;
                    NotifyChanged("FirstDaysToServiceRental");
                }
            }
        }

        /// <summary>
        /// Whole days by truncating division: 1296000 seconds shows "15", and UInt32.MaxValue shows
        /// empty.
        /// </summary>
        public string FirstDaysToServiceRentalText
        {
            get
            {
                return cfgData.warningConfig.firstDaysToServiceRental != UInt32.MaxValue ? (cfgData.warningConfig.firstDaysToServiceRental / 86400).ToString() : string.Empty;
            }
            set
            {
            }
        }

        /// <summary>
        /// Raw first-warning byte with active-low action bits 0 to 3.
        /// </summary>
        public byte FirstWarning
        {
            get
            {
                return cfgData.warningConfig.firstWarning;
            }
            set
            {
                if (cfgData.warningConfig.firstWarning != value)
                {
                    cfgData.warningConfig.firstWarning = value;
                    NotifyChanged("FirstWarning");
                }
            }
        }

        /// <summary>
        /// Bit 0 flag; 0xF1 has bit 0 set, so this reads false.
        /// </summary>
        public bool DisplayFirstWarning
        {
            get
            {
                if ((cfgData.warningConfig.firstWarning | 0XFE).Equals(0XFE))
                {
                    return true;
                }
                return false;
            }
            set
            {
                if (value)
                {
                    cfgData.warningConfig.firstWarning = (Byte)(cfgData.warningConfig.firstWarning & 0XFE);
                }
                else
                {
                    cfgData.warningConfig.firstWarning = (Byte)(cfgData.warningConfig.firstWarning | 0X01);
                }

                NotifyChanged("DisplayFirstWarning");
                NotifyChanged("FirstWarning");
            }
        }

        /// <summary>
        /// Bit 1 flag; 0xF1 has bit 1 clear, so this reads true.
        /// </summary>
        public bool AudibleFirstWarning
        {
            get
            {
                if ((cfgData.warningConfig.firstWarning | 0XFD).Equals(0XFD))
                {
                    return true;
                }
                return false;
            }
            set
            {
                if (value)
                {
                    cfgData.warningConfig.firstWarning = (Byte)(cfgData.warningConfig.firstWarning & 0XFD);
                }
                else
                {
                    cfgData.warningConfig.firstWarning = (Byte)(cfgData.warningConfig.firstWarning | 0X02);
                }

                NotifyChanged("AudibleFirstWarning");
                NotifyChanged("FirstWarning");
            }
        }

        /// <summary>
        /// Bit 2 flag; 0xF1 has bit 2 clear, so this reads true.
        /// </summary>
        public bool VibrationFirstWarning
        {
            get
            {
                if ((cfgData.warningConfig.firstWarning | 0XFB).Equals(0XFB))
                {
                    return true;
                }
                return false;
            }
            set
            {
                if (value)
                {
                    cfgData.warningConfig.firstWarning = (Byte)(cfgData.warningConfig.firstWarning & 0XFB);
                }
                else
                {
                    cfgData.warningConfig.firstWarning = (Byte)(cfgData.warningConfig.firstWarning | 0X04);
                }

                NotifyChanged("VibrationFirstWarning");
                NotifyChanged("FirstWarning");
            }
        }

        /// <summary>
        /// Bit 3 flag; 0xF1 reads true here, so 0xF1 turns on every action except display.
        /// </summary>
        public bool ShutdownFirstWarning
        {
            get
            {
                if ((cfgData.warningConfig.firstWarning | 0XF7).Equals(0XF7))
                {
                    return true;
                }
                return false;
            }
            set
            {
                if (value)
                {
                    cfgData.warningConfig.firstWarning = (Byte)(cfgData.warningConfig.firstWarning & 0XF7);
                }
                else
                {
                    cfgData.warningConfig.firstWarning = (Byte)(cfgData.warningConfig.firstWarning | 0X08);
                }

                NotifyChanged("ShutdownFirstWarning");
                NotifyChanged("FirstWarning");
            }
        }

        /// <summary>
        /// Second warning lead time in seconds; the three lead times are independent fields, and
        /// nothing in this class requires them to be in any order.
        /// </summary>
        public UInt32 SecondDaysToServiceRental
        {
            get
            {
                return cfgData.warningConfig.secondDaysToServiceRental;
            }
            set
            {
                if (cfgData.warningConfig.secondDaysToServiceRental != value)
                {
                    cfgData.warningConfig.secondDaysToServiceRental = value;
                    NotifyChanged("SecondDaysToServiceRental");
                }
            }
        }

        /// <summary>
        /// Example: 604800 seconds shows "7"; UInt32.MaxValue shows empty.
        /// </summary>
        public string SecondDaysToServiceRentalText
        {
            get
            {
                return cfgData.warningConfig.secondDaysToServiceRental != UInt32.MaxValue ? (cfgData.warningConfig.secondDaysToServiceRental / 86400).ToString() : string.Empty;
            }
            set
            {
            }
        }

        /// <summary>
        /// Raw second-warning byte, with the same bit layout as the first.
        /// </summary>
        public byte SecondWarning
        {
            get
            {
                return cfgData.warningConfig.secondWarning;
            }
            set
            {
                if (cfgData.warningConfig.secondWarning != value)
                {
                    cfgData.warningConfig.secondWarning = value;
                    NotifyChanged("SecondWarning");
                }
            }
        }

        /// <summary>
        /// Bit 0 flag; turning it on for 0x03 gives 0x02.
        /// </summary>
        public bool DisplaySecondWarning
        {
            get
            {
                if ((cfgData.warningConfig.secondWarning | 0XFE).Equals(0XFE))
                {
                    return true;
                }
                return false;
            }
            set
            {
                if (value)
                {
                    cfgData.warningConfig.secondWarning = (Byte)(cfgData.warningConfig.secondWarning & 0XFE);
                }
                else
                {
                    cfgData.warningConfig.secondWarning = (Byte)(cfgData.warningConfig.secondWarning | 0X01);
                }

                NotifyChanged("DisplaySecondWarning");
                NotifyChanged("SecondWarning");
            }
        }

        /// <summary>
        /// Bit 1 flag; turning it off for 0x00 gives 0x02.
        /// </summary>
        public bool AudibleSecondWarning
        {
            get
            {
                if ((cfgData.warningConfig.secondWarning | 0XFD).Equals(0XFD))
                {
                    return true;
                }
                return false;
            }
            set
            {
                if (value)
                {
                    cfgData.warningConfig.secondWarning = (Byte)(cfgData.warningConfig.secondWarning & 0XFD);
                }
                else
                {
                    cfgData.warningConfig.secondWarning = (Byte)(cfgData.warningConfig.secondWarning | 0X02);
                }

                NotifyChanged("AudibleSecondWarning");
                NotifyChanged("SecondWarning");
            }
        }

        /// <summary>
        /// Bit 2 flag; 0x02 reads true.
        /// </summary>
        public bool VibrationSecondWarning
        {
            get
            {
                if ((cfgData.warningConfig.secondWarning | 0XFB).Equals(0XFB))
                {
                    return true;
                }
                return false;
            }
            set
            {
                if (value)
                {
                    cfgData.warningConfig.secondWarning = (Byte)(cfgData.warningConfig.secondWarning & 0XFB);
                }
                else
                {
                    cfgData.warningConfig.secondWarning = (Byte)(cfgData.warningConfig.secondWarning | 0X04);
                }

                NotifyChanged("VibrationSecondWarning");
                NotifyChanged("SecondWarning");
            }
        }

        /// <summary>
        /// Bit 3 flag; 0x02 reads true, so only the audible flag of 0x02 reads false.
        /// </summary>
        public bool ShutdownSecondWarning
        {
            get
            {
                if ((cfgData.warningConfig.secondWarning | 0XF7).Equals(0XF7))
                {
                    return true;
                }
                return false;
            }
            set
            {
                if (value)
                {
                    cfgData.warningConfig.secondWarning = (Byte)(cfgData.warningConfig.secondWarning & 0XF7);
                }
                else
                {
                    cfgData.warningConfig.secondWarning = (Byte)(cfgData.warningConfig.secondWarning | 0X08);
                }

                NotifyChanged("ShutdownSecondWarning");
                NotifyChanged("SecondWarning");
            }
        }

        /// <summary>
        /// Third warning lead time in seconds, unset at UInt32.MaxValue.
        /// </summary>
        public UInt32 ThirdDaysToServiceRental
        {
            get
            {
                return cfgData.warningConfig.thirdDaysToServiceRental;
            }
            set
            {
                if (cfgData.warningConfig.thirdDaysToServiceRental != value)
                {
                    cfgData.warningConfig.thirdDaysToServiceRental = value;
                    NotifyChanged("ThirdDaysToServiceRental");
                }
            }
        }

        /// <summary>
        /// Example: 86400 seconds shows "1", and any value under 86400 shows "0".
        /// </summary>
        public string ThirdDaysToServiceRentalText
        {
            get
            {
                return cfgData.warningConfig.thirdDaysToServiceRental != UInt32.MaxValue ? (cfgData.warningConfig.thirdDaysToServiceRental / 86400).ToString() : string.Empty;
            }
            set
            {
            }
        }

        /// <summary>
        /// Raw third-warning byte with active-low action bits 0 to 3.
        /// </summary>
        public byte ThirdWarning
        {
            get
            {
                return cfgData.warningConfig.thirdWarning;
            }
            set
            {
                if (cfgData.warningConfig.thirdWarning != value)
                {
                    cfgData.warningConfig.thirdWarning = value;
                    NotifyChanged("ThirdWarning");
                }
            }
        }

        /// <summary>
        /// Bit 0 flag; 0xF6 reads true.
        /// </summary>
        public bool DisplayThirdWarning
        {
            get
            {
                if ((cfgData.warningConfig.thirdWarning | 0XFE).Equals(0XFE))
                {
                    return true;
                }
                return false;
            }
            set
            {
                if (value)
                {
                    cfgData.warningConfig.thirdWarning = (Byte)(cfgData.warningConfig.thirdWarning & 0XFE);
                }
                else
                {
                    cfgData.warningConfig.thirdWarning = (Byte)(cfgData.warningConfig.thirdWarning | 0X01);
                }

                NotifyChanged("DisplayThirdWarning");
                NotifyChanged("ThirdWarning");
            }
        }

        /// <summary>
        /// Bit 1 flag; 0xF6 reads false.
        /// </summary>
        public bool AudibleThirdWarning
        {
            get
            {
                if ((cfgData.warningConfig.thirdWarning | 0XFD).Equals(0XFD))
                {
                    return true;
                }
                return false;
            }
            set
            {
                if (value)
                {
                    cfgData.warningConfig.thirdWarning = (Byte)(cfgData.warningConfig.thirdWarning & 0XFD);
                }
                else
                {
                    cfgData.warningConfig.thirdWarning = (Byte)(cfgData.warningConfig.thirdWarning | 0X02);
                }

                NotifyChanged("AudibleThirdWarning");
                NotifyChanged("ThirdWarning");
            }
        }

        /// <summary>
        /// Bit 2 flag; 0xF6 reads false.
        /// </summary>
        public bool VibrationThirdWarning
        {
            get
            {
                if ((cfgData.warningConfig.thirdWarning | 0XFB).Equals(0XFB))
                {
                    return true;
                }
                return false;
            }
            set
            {
                if (value)
                {
                    cfgData.warningConfig.thirdWarning = (Byte)(cfgData.warningConfig.thirdWarning & 0XFB);
                }
                else
                {
                    cfgData.warningConfig.thirdWarning = (Byte)(cfgData.warningConfig.thirdWarning | 0X04);
                }

                NotifyChanged("VibrationThirdWarning");
                NotifyChanged("ThirdWarning");
            }
        }

        /// <summary>
        /// Bit 3 flag; 0xF6 reads true, so 0xF6 turns on display and shutdown.
        /// </summary>
        public bool ShutdownThirdWarning
        {
            get
            {
                if ((cfgData.warningConfig.thirdWarning | 0XF7).Equals(0XF7))
                {
                    return true;
                }
                return false;
            }
            set
            {
                if (value)
                {
                    cfgData.warningConfig.thirdWarning = (Byte)(cfgData.warningConfig.thirdWarning & 0XF7);
                }
                else
                {
                    cfgData.warningConfig.thirdWarning = (Byte)(cfgData.warningConfig.thirdWarning | 0X08);
                }

                NotifyChanged("ShutdownThirdWarning");
                NotifyChanged("ThirdWarning");
            }
        }

        /// <summary>
        /// Period in seconds held in daysExpired0, unset at UInt32.MaxValue.
        /// </summary>
        public UInt32 DaysExpired0
        {
            get
            {
                return cfgData.warningConfig.daysExpired0;
            }
            set
            {
                if (cfgData.warningConfig.daysExpired0 != value)
                {
                    cfgData.warningConfig.daysExpired0 = value;
                    NotifyChanged("DaysExpired0");
                }
            }
        }

        /// <summary>
        /// Truncated whole days: 172800 seconds shows "2".
        /// </summary>
        public string DaysExpired0Text
        {
            get
            {
                return cfgData.warningConfig.daysExpired0 != UInt32.MaxValue ? (cfgData.warningConfig.daysExpired0 / 86400).ToString() : string.Empty;
            }
            set
            {
            }
        }

        /// <summary>
        /// Raw expired-warning byte with active-low action bits 0 to 3.
        /// </summary>
        public byte ExpiredWarning
        {
            get
            {
                return cfgData.warningConfig.expiredWarning;
            }
            set
            {
                if (cfgData.warningConfig.expiredWarning != value)
                {
                    cfgData.warningConfig.expiredWarning = value;
                    NotifyChanged("ExpiredWarning");
                }
            }
        }

        /// <summary>
        /// Bit 0 flag; turning it on for 0xFF gives 0xFE.
        /// </summary>
        public bool DisplayExpiredWarning
        {
            get
            {
                if ((cfgData.warningConfig.expiredWarning | 0XFE).Equals(0XFE))
                {
                    return true;
                }
                return false;
            }
            set
            {
                if (value)
                {
                    cfgData.warningConfig.expiredWarning = (Byte)(cfgData.warningConfig.expiredWarning & 0XFE);
                }
                else
                {
                    cfgData.warningConfig.expiredWarning = (Byte)(cfgData.warningConfig.expiredWarning | 0X01);
                }

                NotifyChanged("DisplayExpiredWarning");
                NotifyChanged("ExpiredWarning");
            }
        }

        /// <summary>
        /// Bit 1 flag; 0xFE reads false, since bit 1 is still set.
        /// </summary>
        public bool AudibleExpiredWarning
        {
            get
            {
                if ((cfgData.warningConfig.expiredWarning | 0XFD).Equals(0XFD))
                {
                    return true;
                }
                return false;
            }
            set
            {
                if (value)
                {
                    cfgData.warningConfig.expiredWarning = (Byte)(cfgData.warningConfig.expiredWarning & 0XFD);
                }
                else
                {
                    cfgData.warningConfig.expiredWarning = (Byte)(cfgData.warningConfig.expiredWarning | 0X02);
                }

                NotifyChanged("AudibleExpiredWarning");
                NotifyChanged("ExpiredWarning");
            }
        }

        /// <summary>
        /// Bit 2 flag; turning it off for 0xF0 gives 0xF4.
        /// </summary>
        public bool VibrationExpiredWarning
        {
            get
            {
                if ((cfgData.warningConfig.expiredWarning | 0XFB).Equals(0XFB))
                {
                    return true;
                }
                return false;
            }
            set
            {
                if (value)
                {
                    cfgData.warningConfig.expiredWarning = (Byte)(cfgData.warningConfig.expiredWarning & 0XFB);
                }
                else
                {
                    cfgData.warningConfig.expiredWarning = (Byte)(cfgData.warningConfig.expiredWarning | 0X04);
                }

                NotifyChanged("VibrationExpiredWarning");
                NotifyChanged("ExpiredWarning");
            }
        }

        /// <summary>
        /// Bit 3 flag; 0xF0 reads true for all four expired flags.
        /// </summary>
        public bool ShutdownExpiredWarning
        {
            get
            {
                if ((cfgData.warningConfig.expiredWarning | 0XF7).Equals(0XF7))
                {
                    return true;
                }
                return false;
            }
            set
            {
                if (value)
                {
                    cfgData.warningConfig.expiredWarning = (Byte)(cfgData.warningConfig.expiredWarning & 0XF7);
                }
                else
                {
                    cfgData.warningConfig.expiredWarning = (Byte)(cfgData.warningConfig.expiredWarning | 0X08);
                }

                NotifyChanged("ShutdownExpiredWarning");
                NotifyChanged("ExpiredWarning");
            }
        }

        /// <summary>
        /// Period in seconds held in daysExpired, separate from daysExpired0, each with its own
        /// text form.
        /// </summary>
        public UInt32 DaysExpired
        {
            get
            {
                return cfgData.warningConfig.daysExpired;
            }
            set
            {
                if (cfgData.warningConfig.daysExpired != value)
                {
                    cfgData.warningConfig.daysExpired = value;
                    NotifyChanged("DaysExpired");
                }
            }
        }

        /// <summary>
        /// Whole days by truncation: 259199 seconds shows "2".
        /// </summary>
        public string DaysExpiredText
        {
            get
            {
                return cfgData.warningConfig.daysExpired != UInt32.MaxValue ? (cfgData.warningConfig.daysExpired / 86400).ToString() : string.Empty;
            }
            set
            {
            }
        }

        /// <summary>
        /// Raw byte for the days-expired warning, decoded like the other warning bytes.
        /// </summary>
        public byte DaysExpiredWarning
        {
            get
            {
                return cfgData.warningConfig.daysExpiredWarning;
            }
            set
            {
                if (cfgData.warningConfig.daysExpiredWarning != value)
                {
                    cfgData.warningConfig.daysExpiredWarning = value;
                    NotifyChanged("DaysExpiredWarning");
                }
            }
        }

        /// <summary>
        /// Bit 0 flag; 0x0F reads false for all four flags, since every action bit is set.
        /// </summary>
        public bool DisplayDaysExpiredWarning
        {
            get
            {
                if ((cfgData.warningConfig.daysExpiredWarning | 0XFE).Equals(0XFE))
                {
                    return true;
                }
                return false;
            }
            set
            {
                if (value)
                {
                    cfgData.warningConfig.daysExpiredWarning = (Byte)(cfgData.warningConfig.daysExpiredWarning & 0XFE);
                }
                else
                {
                    cfgData.warningConfig.daysExpiredWarning = (Byte)(cfgData.warningConfig.daysExpiredWarning | 0X01);
                }

                NotifyChanged("DisplayDaysExpiredWarning");
                NotifyChanged("DaysExpiredWarning");
            }
        }

        /// <summary>
        /// Bit 1 flag; turning it on for 0x0F gives 0x0D.
        /// </summary>
        public bool AudibleDaysExpiredWarning
        {
            get
            {
                if ((cfgData.warningConfig.daysExpiredWarning | 0XFD).Equals(0XFD))
                {
                    return true;
                }
                return false;
            }
            set
            {
                if (value)
                {
                    cfgData.warningConfig.daysExpiredWarning = (Byte)(cfgData.warningConfig.daysExpiredWarning & 0XFD);
                }
                else
                {
                    cfgData.warningConfig.daysExpiredWarning = (Byte)(cfgData.warningConfig.daysExpiredWarning | 0X02);
                }

                NotifyChanged("AudibleDaysExpiredWarning");
                NotifyChanged("DaysExpiredWarning");
            }
        }

        /// <summary>
        /// Bit 2 flag; 0x0B reads true because bit 2 is clear.
        /// </summary>
        public bool VibrationDaysExpiredWarning
        {
            get
            {
                if ((cfgData.warningConfig.daysExpiredWarning | 0XFB).Equals(0XFB))
                {
                    return true;
                }
                return false;
            }
            set
            {
                if (value)
                {
                    cfgData.warningConfig.daysExpiredWarning = (Byte)(cfgData.warningConfig.daysExpiredWarning & 0XFB);
                }
                else
                {
                    cfgData.warningConfig.daysExpiredWarning = (Byte)(cfgData.warningConfig.daysExpiredWarning | 0X04);
                }

                NotifyChanged("VibrationDaysExpiredWarning");
                NotifyChanged("DaysExpiredWarning");
            }
        }

        /// <summary>
        /// Bit 3 flag; turning it off for 0x00 gives 0x08.
        /// </summary>
        public bool ShutdownDaysExpiredWarning
        {
            get
            {
                if ((cfgData.warningConfig.daysExpiredWarning | 0XF7).Equals(0XF7))
                {
                    return true;
                }
                return false;
            }
            set
            {
                if (value)
                {
                    cfgData.warningConfig.daysExpiredWarning = (Byte)(cfgData.warningConfig.daysExpiredWarning & 0XF7);
                }
                else
                {
                    cfgData.warningConfig.daysExpiredWarning = (Byte)(cfgData.warningConfig.daysExpiredWarning | 0X08);
                }

                NotifyChanged("ShutdownDaysExpiredWarning");
                NotifyChanged("DaysExpiredWarning");
            }
        }
        #endregion //warningConfig

        #region lockDownConfig
        /// <summary>
        /// Raw lock byte; only 0xFE is treated as locked by ConfigurationLockText.
        /// </summary>
        public byte ConfigurationLock
        {
            get
            {
                return cfgData.lockdownConfig.configurationLock;
            }
            set
            {
                if (cfgData.lockdownConfig.configurationLock != value)
                {
                    cfgData.lockdownConfig.configurationLock = value;
                    NotifyChanged("ConfigurationLock");
                }
            }
        }

        /// <summary>
        /// Text form with an empty setter: 0xFE gives LockedText, and every other value, including
        /// 0xFF and 0x00, gives UnLockedText.
        /// </summary>
        public String ConfigurationLockText
        {
            get
            {
                switch (cfgData.lockdownConfig.configurationLock)
                {
                    case 0xfe:
                        return Properties.Resources.LockedText;
                    default:
                        return Properties.Resources.UnLockedText;
                }
            }
            set
            {
            }
        }

        #endregion //lockDownConfig
    }
}
