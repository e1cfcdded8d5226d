namespace Zennotia.CalApp.Common
{
    /// <summary>
    /// "GPS event log type" enum type.
    /// </summary>
    public enum GPSEventType
    {
        /// <summary>Not available in this version.</summary>
        [Description("Not available in this version")]
        NA = -1,
        /// <summary> Measurement Point </summary>
        [Description("Measurement Point")]
        MeasurementPoint = 0,
        /// <summary> GPS Turn-on </summary>
        [Description("GPS Turn-on")]
        GPSOn = 1,
        /// <summary> GPS Shutdown </summary>
        [Description("GPS Shutdown")]
        GPSOff = 2,
        /// <summary> GPS Fix achieved </summary>
        [Description("GPS Fix Achieved")]
        GPSFix = 3,
        /// <summary> GPS Fix Lost </summary>
        [Description("GPS Fix Lost")]
        GPSNoFix = 4
    }

    /// <summary>
    /// "GPS fix type" enum type.
    /// </summary>
    public enum GPSFixType
    {
        /// <summary>Not available in this version.</summary>
        [Description("Not available in this version")]
        NA = -1,
        /// <summary> No GPS Fix </summary>
        [Description("No GPS Fix")]
        NoFix = 0,
        /// <summary> 1 SV Kalman filter solution </summary>
        [Description("1 SV Kalman Filter Solution")]
        SVK1 =1,
        /// <summary> 2 SV Kalman filter solution </summary>
        [Description("2 SV Kalman Filter Solution")]
        SVK2 =2,
        /// <summary> 3 SV Kalman filter solution </summary>
        [Description("3 SV Kalman Filter Solution")]
        SVK3 =3,
        /// <summary> 4 or More SV Kalman filter solution </summary>
        [Description("4 or More SV Kalman Filter Solution")]
        SVK4 =4,
        /// <summary> 3 SV Least Square solution </summary>
        [Description("3 SV Least Square Solution")]
        SVLS3=5,
        /// <summary> 4 or More SV Least Square solution </summary>
        [Description("4 or More SV Least Square Solution")]
        SVLS4=6,
        /// <summary> DR solution </summary>
        [Description("DR Solution")]
        DR=7
    }
    
}
