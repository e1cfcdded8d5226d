/*
 * Declares the enumerations shared by the device settings; most take implicit values from zero in
 * declaration order, while product type, internal GPS and display layout pin explicit codes
 * counting down from all-ones values.
 */
using System;

namespace MyVScan.Data
{

    /// <summary>
    /// Device Product Type.
    /// </summary>
    public enum ProductType : ushort
    {
        /// <summary>
        /// All sixteen bits are set here and the other codes count down from it, while
        /// default(ProductType) is 0, which matches no member.
        /// </summary>
        NotConfigured = 0xFFFF,
        vScan         = 0xFFFE,
        easyLoc       = 0xFFFD,
    }

    /// <summary>
    /// Antenna configuration.
    /// </summary>
    public enum AntennaConfig
    {
        /// <summary>
        /// Implicit values start at zero, so BHF_THF is 0 and the default; inserting or reordering
        /// members changes the stored numbers.
        /// </summary>
        BHF_THF,
        BHF_THF_M90A,
    }

    /// <summary>
    /// Antenna Winding Options.
    /// </summary>
    public enum AntennaWinding
    {
        LocateMode3Segment,
        LocateMode8Segment,
    }

    /// <summary>
    /// EasyLoc Antenna Subsystem Gain Behaviour.
    /// </summary>
    public enum AntennaGain
    {
        Fixed,
        /// <summary>
        /// Allow EasyLoc Antenna Subsystem gain to switch between Low/High.
        /// </summary>
        Switched,
    }

    /// <summary>
    /// Band Width for Filters.
    /// </summary>
    public enum BandWidth
    {
        Narrow,
        Medium,
        Wide,
    }

    /// <summary>
    /// BT 5.0 Configuration.
    /// </summary>
    public enum BlueTooth
    {
        /// <summary>
        /// SPIxxx.
        /// </summary>
        SPIxxx,
        /// <summary>
        /// SPIxxy.
        /// </summary>
        SPIxxy,
    }

    /// <summary>
    /// Battery Configuration.
    /// </summary>
    public enum BatteryType
    {
        Alkaline,
        LionRechargeable,
    }

    /// <summary>
    /// Display Status.
    /// </summary>
    public enum DisplayStatus
    {
        BlacklightDisplay,
        NoDisplay,
    }

    /// <summary>
    /// Internal GPS Configuration Codes.
    /// </summary>
    public enum InternalGPS
    {
        /// <summary>
        /// Type 1 Support GPS.
        /// </summary>
        Type1 = 0xFFFE,
        /// <summary>
        /// Type 2 (GPS) Support.
        /// </summary>
        Type2 = 0xFFFD,
    }

    /// <summary>
    /// Frequency Modes.
    /// </summary>
    public enum FrequencyMode
    {
        /// <summary>
        /// Idle is 0, the value of an unset field, and DualActive is 8; only appending members
        /// keeps existing numbers stable.
        /// </summary>
        Idle,
        Power50,
        Power60,
        Radio,
        Metal,
        Active,
        Power50R,
        Power60R,
        DualActive,
    }

    /// <summary>
    /// Display Layout.
    /// </summary>
    public enum DisplayLayout
    {
        /// <summary>
        /// Each configured layout is 0xFF with one bit cleared: 0xFE clears bit 0, 0xFD bit 1, 0xFB
        /// bit 2, 0xF7 bit 3.
        /// </summary>
        NotConfigured = 0xFF,
        Dashboard     = 0xFE,
        Funnel        = 0xFD,
        Bar           = 0xFB,
        Curtains      = 0xF7,
    }
}
