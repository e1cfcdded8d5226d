namespace Zennotia.CalApp.Common
{
    /// <summary>
    /// "Log event source" enum type.
    /// </summary>
    public enum GeoDeviceEventType:int
    {
        /// <summary>Creating a record.</summary>
        Register = 1,
        /// <summary>Leaving the file or moving files.</summary>
        DataSubmit = 3,
        /// <summary>Deleting a data record.</summary>
        Clear = 4,
        /// <summary>Deleting data from SD card.</summary>
        PushData = 5
    }

    /// <summary>
    /// "Locate call convention" enum type.
    /// </summary>
    public enum LocalCallConvention:int{
        /// <summary>7 digits.</summary>
        [Description (ShortDescription="7 Digits", LongDescription="Only dial the last 7 digits.")]
        SeventDigits = 1,
        /// <summary>10 digits.</summary>
        [Description(ShortDescription = "10 Digits", LongDescription = "Dial the area code and last 7 digits.")]
        TenDigits = 2,
        /// <summary>11 digits.</summary>
        [Description(ShortDescription = "11 Digits", LongDescription = "Dial 1+ area code and last 7 digits.")]
        ElevenDigits = 3
    }
}
