namespace Zennotia.CalApp.Common
{
    public enum ModemLogOnResult : int
    {
        /// <summary>Connected to ORCA Tx.</summary>
        [Description(ShortDescription = "Logged on to ORCA Tx")]
        LoginToORCA = 0,
        /// <summary>Connected to I6000 Interface Board.</summary>
        [Description(ShortDescription = "Logged on to I6000 Interface Board")]
        LoginToIB = 1,
        /// <summary>Connected to LMS3 Tx.</summary>
        [Description(ShortDescription = "Connected to LMS3 Tx")]
        LMS3 = 2,
        /// <summary> the password isn't correct.</summary>
        [Description(ShortDescription = "Password is not correct.")]
        WrongPassword = 3,
        /// <summary>Connected to unknow devices.</summary>
        [Description(ShortDescription = "Connected to unknow serial deivce.")]
        UnknownDevice = 4
    }
    
}
