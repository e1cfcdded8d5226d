namespace Zennotia.CalApp.Common
{
    /// <summary>
    /// "VB model" enum type.
    /// </summary>
    public enum VBModel:ushort{
        /// <summary>Unknown model.</summary>
        Unknown1 = 0,
        /// <summary>Unknown model.</summary>
        Unknown2 = 1,
        /// <summary>eScope.</summary>
        Standard = 2,
        /// <summary>DigiTrac.</summary>
        VB20 = 3,
        /// <summary>Extended eScope.</summary>
        Extended = 4
    }

    /// <summary>
    /// VB Status bits
    /// </summary>
    public enum VBStatus:uint {
        /// <summary>Unknown.</summary>
        Unknown =0,
        /// <summary>Pitch !=0.</summary>
        Tilt =2,
        /// <summary>Roll !=0.</summary>
        Rotate =3,
        /// <summary>L/H !=0.</summary>
        Reposition =5,
        /// <summary>Heading change.</summary>
        Direction =0x10,
        /// <summary>Mark, R5 push button trigger.</summary>
        Final1=0x8000,
        /// <summary>Mark, R5 push button held keys confirmation.</summary>
        Confirm1 =0x8010,
        /// <summary>Mark, using the 2nd push button.</summary>
        Final2 =0x8020,
        /// <summary>Mark, using the 2nd push button held keys confirmation.</summary>
        Confirm2 =0x8030,
        /// <summary>Unknown.</summary>
        NoConfirm =0x8100,
        /// <summary>Checking location, R5 push button trigger.</summary>
        Checking1 =0x8110,
        /// <summary>Checking location, using the 2nd push button.</summary>
        Checking2 =0x8120,
        /// <summary>Checking location, using clamp.</summary>
        Checking3 =0x8130,
    }

    /// <summary>
    /// "Position measurement method" enum type.
    /// </summary>
    public enum PositionMeasureMethod:	byte{
        /// <summary>Distance meter measurement.</summary>
        DISTO			= 0,
        /// <summary>Fixed increment measurement.</summary>
        FixedIncrement= 1,
        /// <summary>Constant velocity measurement.</summary>
        ConstantVelocity= 2,
        /// <summary>GPS measurement.</summary>
        GPS				= 3,
        /// <summary>Reference measurement.</summary>
        Reference		= 4
    }
    
}
