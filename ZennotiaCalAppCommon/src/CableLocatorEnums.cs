namespace Zennotia.CalApp.Common
{
    /// <summary>
    /// "Transmitter control mode" enum type.
    /// </summary>
    public enum TransmitterMode:short {
        /// <summary>Transmitter has failed.</summary>
        Failure = 0,
        /// <summary>Transmitter is in direct connection mode.</summary>
        Direct = 1,
        /// <summary>Transmitter is in Clamp mode, with Signal Select Clamp UZ100.</summary>
        [Description(ShortDescription="Signal Select Clamp UZ100")]
        ClampUZ100,
        /// <summary>Transmitter is in Clamp mode, with 4" Metro Clamp 4490.</summary>
        [Description (ShortDescription = "4\" Metro Clamp 4490")]
        Clamp4490,
        /// <summary>Transmitter is in induction mode.</summary>
        Inductive,
        /// <summary>Transmitter is in SFL mode.</summary>
        SFL,
        /// <summary>Transmitter is in Clamp mode, with 2" Metro Clamp 4290.</summary>
        [Description(ShortDescription = "2\" Metro Clamp 4290")]
        Clamp4290
    }

    

    /// <summary>
    /// "Transmitter event id" enum type.
    /// This field is added to the log file when an error
    /// condition is detected.
    /// </summary>
    public enum EventID : uint {
        /// <summary>
        /// The transmitter module was plugged into the base station.
        /// The ARM and DSP modules are self-tested.
        /// </summary>
        [Description(ShortDescription = "power on", LongDescription = "System power on.")]
        TXLOG_SYS_POWER_ON = 		1000,
        /// <summary>
        /// User access terminal interface over serial port.
        /// </summary>
        [Description(ShortDescription = "teminal access", LongDescription = "User access terminal interface over serial port.")]
        TXLOG_USER_TERMINAL_ACCESS = 1001,
        /// <summary>
        /// User access terminal interface over land line.
        /// </summary>
        [Description(ShortDescription = "data dial access", LongDescription = "User access terminal interface over dial up.")]
        TXLOG_USER_DATADIAL_ACCESS = 1002,
        /// <summary>
        /// User access voice interface over land line.
        /// </summary>
        [Description(ShortDescription = "voice dial access", LongDescription = "User access voice interface over dial up.")]
        TXLOG_USER_VOICEDIAL_ACCESS = 1003,
        /// <summary>
        /// User hang up from voice interface.
        /// </summary>
        [Description(ShortDescription = "voice dial hangup", LongDescription = "User hang up.")]
        TXLOG_USER_VOICEDIAL_HANGUP = 1004,
        /// <summary>
        /// User lock out transmitter.
        /// </summary>
        [Description(ShortDescription = "lock", LongDescription = "User locked out.")]
        TXLOG_USER_LOCKOUT_LOCK = 		1005,
        /// <summary>
        /// User unlock transmitter.
        /// </summary>
        [Description(ShortDescription = "unlock", LongDescription = "User unlocked.")]
        TXLOG_USER_LOCKOUT_UNLOCK = 		1006,

        /// <summary>
        /// Control module firmware uploaded.
        /// </summary>
        [Description(ShortDescription = "control module firmware upload", LongDescription = "Transmitter control module firmware uploaded.")]
        TXLOG_OTX_FIRMWARE_UPLOAD = 		2000,
        /// <summary>
        /// Control module update code uploaded.
        /// </summary>
        [Description(ShortDescription = "control module update code upload", LongDescription = "Transmitter control module update code uploaded.")]
        TXLOG_OTXU_FIRMWARE_UPLOAD = 	2001,
        /// <summary>
        /// DSP firmware uploaded.
        /// </summary>
        [Description(ShortDescription = "DSP firmware upload", LongDescription = "Transmitter DSP firmware uploaded.")]
        TXLOG_OTXDSP_FIRMWARE_UPLOAD = 	2002,
        /// <summary>
        /// Handheld firmware uploaded.
        /// </summary>
        [Description(ShortDescription = "handheld firmware upload", LongDescription = "Transmitter handheld firmware uploaded.")]
        TXLOG_HH_FIRMWARE_UPLOAD = 		2003,
        /// <summary>
        /// Receiver ARM firmware uploaded.
        /// </summary>
        [Description(ShortDescription = "receiver ARM firmware upload", LongDescription = "Receiver ARM firmware uploaded.")]
        TXLOG_ERXARM_FIRMWARE_UPLOAD = 	2004,
        /// <summary>
        /// Receiver DSP firmware uploaded.
        /// </summary>
        [Description(ShortDescription = "receiver DSP firmware upload", LongDescription = "Receiver DSP firmware uploaded.")]
        TXLOG_ERXDSP_FIRMWARE_UPLOAD = 	2005,
        /// <summary>
        /// PDL4 firmware uploaded.
        /// </summary>
        [Description(ShortDescription = "PDL4 firmware upload", LongDescription = "PDL4 firmware uploaded.")]
        TXLOG_PDL4_FIRMWARE_UPLOAD = 	2006,
        /// <summary>
        /// Vector Bar firmware uploaded.
        /// </summary>
        [Description(ShortDescription = "Vector Bar firmware upload", LongDescription = "Vector Bar firmware uploaded.")]
        TXLOG_VB_FIRMWARE_UPLOAD = 		2007,
        /// <summary>
        /// Digitrac firmware uploaded.
        /// </summary>
        [Description(ShortDescription = "DigiTrac firmware upload", LongDescription = "DigiTrac firmware uploaded.")]
        TXLOG_DT_FIRMWARE_UPLOAD = 		2008,

        /// <summary>
        /// Control module firmware updated.
        /// </summary>
        [Description(ShortDescription = "control module firmware update", LongDescription = "Transmitter control module firmware updated.")]
        TXLOG_OTX_FIRMWARE_UPDATE = 		3000,
        /// <summary>
        /// Control module update code updated.
        /// </summary>
        [Description(ShortDescription = "control module update code update", LongDescription = "Transmitter control module update code updated.")]
        TXLOG_OTXU_FIRMWARE_UPDATE = 	3001,
        /// <summary>
        /// DSP firmware updated.
        /// </summary>
        [Description(ShortDescription = "DSP firmware update", LongDescription = "Transmitter DSP firmware updated.")]
        TXLOG_OTXDSP_FIRMWARE_UPDATE = 	3002,
        /// <summary>
        /// Handheld firmware updated.
        /// </summary>
        [Description(ShortDescription = "handheld firmware update", LongDescription = "Transmitter handheld firmware updated.")]
        TXLOG_HH_FIRMWARE_UPDATE = 		3003,
        /// <summary>
        /// Receiver ARM firmware updated.
        /// </summary>
        [Description(ShortDescription = "receiver ARM firmware update", LongDescription = "Receiver ARM firmware updated.")]
        TXLOG_ERXARM_FIRMWARE_UPDATE = 	3004,
        /// <summary>
        /// Receiver DSP firmware updated.
        /// </summary>
        [Description(ShortDescription = "receiver DSP firmware update", LongDescription = "Receiver DSP firmware updated.")]
        TXLOG_ERXDSP_FIRMWARE_UPDATE = 	3005,
        /// <summary>
        /// PDL4 firmware updated.
        /// </summary>
        [Description(ShortDescription = "PDL4 firmware update", LongDescription = "PDL4 firmware updated.")]
        TXLOG_PDL4_FIRMWARE_UPDATE = 	3006,
        /// <summary> 
        /// Vector Bar firmware updated.       
        /// </summary>                
        [Description(ShortDescription = "Vector Bar firmware update", LongDescription = "Vector Bar firmware updated.")]
        TXLOG_VB_FIRMWARE_UPDATE = 		3007,
        /// <summary> 
        /// DigiTrac firmware updated.       
        /// </summary>
        [Description(ShortDescription = "DigiTrac firmware update", LongDescription = "DigiTrac firmware updated.")]
        TXLOG_DT_FIRMWARE_UPDATE = 		3008,

        /// <summary>
        /// User changed station id.
        /// </summary>
        [Description(ShortDescription = "station ID change", LongDescription = "User changed station ID.")]
        TXLOG_USER_STATIONID_CHANGE = 		4000,
        /// <summary>
        /// User changed station name.
        /// </summary>
        [Description(ShortDescription = "station name change", LongDescription = "User changed station name.")]
        TXLOG_USER_STATIONNAME_CHANGE = 	4001,
        /// <summary>
        /// User changed phone number.
        /// </summary>
        [Description(ShortDescription = "phone number change", LongDescription = "User changed phone number.")]
        TXLOG_USER_PHONENUM_CHANGE = 		4002,
        /// <summary>
        /// User changed dialout phone number.
        /// </summary>
        [Description(ShortDescription = "dial out number change", LongDescription = "User changed dialout phone number.")]
        TXLOG_USER_DIALOUT_CHANGE = 		4003,
        /// <summary>
        /// User changed number of rings.
        /// </summary>
        [Description(ShortDescription = "ring number change", LongDescription = "User changed number of rings.")]
        TXLOG_USER_RINGNUM_CHANGE = 		4004,
        /// <summary>
        /// User Changed local time setting.
        /// </summary>
        [Description(ShortDescription = "local time change", LongDescription = "User change local time zone.")]
        TXLOG_USER_LOCALTIME_CHANGE = 	4005,
        /// <summary>
        /// User changed max volts.
        /// </summary>
        [Description(ShortDescription = "max volts change", LongDescription = "User changed max volts.")]
        TXLOG_USER_MAXVOLTS_CHANGE = 		4006,
        /// <summary>
        /// User changed ELF.
        /// </summary>
        [Description(ShortDescription = "ELF change", LongDescription = "User changed ELF.")]
        TXLOG_USER_ELF_CHANGE = 			4007,
        /// <summary>
        /// User changed MMS settings.
        /// </summary>
        [Description(ShortDescription = "MMS change", LongDescription = "User changes MMS settings")]
        TXLOG_USER_MMS_CHANGE = 			4008,

        /// <summary>
        /// User selected preset.
        /// </summary>
        [Description(ShortDescription = "preset", LongDescription = "User selected preset.")]
        TXLOG_USER_PRESET = 5000,
        /// <summary>
        /// User saved defaults settings.
        /// </summary>
        [Description(ShortDescription = "save defaults", LongDescription = "User saved defaults.")]
        TXLOG_USER_SAVE_DEFAULTS = 5010,
        /// <summary>
        /// User activated locating signals.
        /// </summary>
        [Description(ShortDescription = "active", LongDescription = "User activated locating signals.")]
        TXLOG_USER_ACTIVE = 				5100,
        /// <summary>
        /// User put locating signals to standby.
        /// </summary>
        [Description(ShortDescription = "standby", LongDescription = "User put locating signals to standby.")]
        TXLOG_USER_STANDBY = 				5110,
        /// <summary>
        /// User started installation sequence.
        /// </summary>
        [Description(ShortDescription = "install start", LongDescription = "User started installation sequence.")]
        TXLOG_USER_INSTALL_START = 	5200,
        /// <summary>
        /// User finished installation sequence.
        /// </summary>
        [Description(ShortDescription = "install finish", LongDescription = "User finished installation sequence.")]
        TXLOG_USER_INSTALL_FINISH = 	5210,
        /// <summary>
        /// User aborted installation sequence.
        /// </summary>
        [Description(ShortDescription = "install abort", LongDescription = "User aborted installation sequence.")]
        TXLOG_USER_INSTALL_ABORT = 	5220,
        
        /// <summary>
        /// The temperature inside chassis is too high.
        /// </summary>
        [Description(ShortDescription = "temperature high", LongDescription = "The temperature inside chassis is too high.")]
        TXLOG_ALARM_TEMP_HIGH = 	6000,
        /// <summary>
        /// The power amplifier module failed. The PA module will be
        /// turned off for safety.
        /// </summary>
        [Description(ShortDescription = "power amplifier failed", LongDescription = "The power amplifier module failed.")]
        TXLOG_ALARM_PA_FAILED = 	6010,
        /// <summary>
        /// The fan module failed. The PA module will be turned off
        /// for safety.
        /// </summary>
        [Description(ShortDescription = "fan failed", LongDescription = "The fan module failed.")]
        TXLOG_ALARM_FAN_FAILED = 	6020,
        /// <summary>
        /// The 60 Hz noise voltage on the line exceeds 50V.
        /// </summary>
        [Description(ShortDescription = "60Hz high", LongDescription = "The 60 Hz noise voltage on the line exceeds 50V.")]
        TXLOG_ALARM_60HZ_HIGH = 	6030,
        /// <summary>
        /// The locate signal current is too high.
        /// </summary>
        [Description(ShortDescription = "locate signal current high", LongDescription = "The locate signal current is too high.")]
        TXLOG_ALARM_LS_C_HIGH = 	6040,
        /// <summary>
        /// The locate signal current is too low.
        /// </summary>
        [Description(ShortDescription = "locate signal current low", LongDescription = "The locate signal current is too low.")]
        TXLOG_ALARM_LS_C_LOW = 		6050,
        /// <summary>
        /// The line resistance of the locate signal is too high.
        /// </summary>
        [Description(ShortDescription = "locate signal resistance high", LongDescription = "The line resistance of the locate signal is too high.")]
        TXLOG_ALARM_LS_R_HIGH = 	6060,
        /// <summary>
        /// The line resistance of the locate signal is too low.
        /// </summary>
        [Description(ShortDescription = "locate signal resistance low", LongDescription = "The line resistance of the locate signal is too low.")]
        TXLOG_ALARM_LS_R_LOW = 		6070,
        /// <summary>
        /// The ELF signal current is too high.
        /// </summary>
        [Description(ShortDescription = "ELF signal current high", LongDescription = "The ELF signal current is too high.")]
        TXLOG_ALARM_ES_C_HIGH = 	6080,
        /// <summary>
        /// The ELF signal current is too low.
        /// </summary>
        [Description(ShortDescription = "ELF signal current low", LongDescription = "The ELF signal current is too low.")]
        TXLOG_ALARM_ES_C_LOW = 		6090,
        /// <summary>
        /// The line resistance of the ELF signal is too high.
        /// </summary>
        [Description(ShortDescription = "ELF signal resistance high", LongDescription = "The line resistance of the ELF signal is too high.")]
        TXLOG_ALARM_ES_R_HIGH = 	6100,
        /// <summary>
        /// The line resistance of the ELF signal is too low.
        /// </summary>
        [Description(ShortDescription = "ELF signal resistance low", LongDescription = "The line resistance of the ELF signal is too low.")]
        TXLOG_ALARM_ES_R_LOW = 6110,
    }

    /// <summary>
    /// "TxLog event severity level" enum type.
    /// </summary>
    public enum EventLevel:byte {
        /// <summary>Information level.</summary>
        Information = 0,
        /// <summary>Alarm level.</summary>
        Alarm = 50,
    }

    /// <summary>
    /// "Event status" enum type.
    /// </summary>
    public enum EventStatus:byte {
        /// <summary>New.</summary>
        New = 0,
        /// <summary>Cleared.</summary>
        Cleared = 1,
    }


}
