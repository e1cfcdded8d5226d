using System;

namespace Zennotia.CalApp.Common
{
    /// <summary>
    /// "User role" enum type.
    /// </summary>
    public enum UserRole {
        /// <summary>Access all data. Can change all settings except passwords.</summary>
        [Description (ShortDescription="MyLocator Admin")]
        MyLocatorAdmin = 1,
        /// <summary>Access all data within a company. Can change all settings except passwords.</summary>
        [Description(ShortDescription = "Company Admin")]
        CompanyAdmin = 2,
        /// <summary>Can change other users' roles.</summary>
        [Description(ShortDescription = "Analyst")]
        Analyst = 3,
        [Description(ShortDescription = "Supervisor")]
        Supervisor = 4,
        /// <summary>Can view all the tickets under one root folder, and all weather data of all devices.</summary>
        [Description(ShortDescription = "User")]
        User = 5,
        /// <summary>visit the UG, where he/she can access locate tickets only at no cost without GPS.</summary>
        [Description(ShortDescription = "Visitor")]
        Visitor = 6,
        /// <summary>Can change the other users' roles to Visitor and User.</summary>
        [Description(ShortDescription = "Configurator")]
        Configurator = 7
    }


    /// <summary>
    /// "Ticket status" enum type.
    /// </summary>
    public enum TicketStatus:ushort {
        /// <summary>New.</summary>
        New = 0xffff,
        /// <summary>Open.</summary>
        Open = 0xfff0,
        /// <summary>Closed.</summary>
        Closed = 0xff00,
        /// <summary>Removed.</summary>
        Removed = 0xf000
    }

    /// <summary>
    /// "Ticket status" enum type.
    /// </summary>
    [Flags]
    public enum StatusFilters : byte
    {
        /// <summary>None New.</summary>
        None = 0x00,
        /// <summary>Ticket with New status.</summary>
        New = 0x01,
        /// <summary>Ticket with Open status.</summary>
        Open = 0x02,
        /// <summary>Ticket with Closed status.</summary>
        Closed = 0x04,
        /// <summary>Ticket with Removed status.</summary>
        Removed = 0x08,
        /// <summary>Ticket with any status.</summary>
        All = 0xff
    }
    
    /// <summary>
    /// "State code" of the Unites States
    /// </summary>
    public enum USState : int
    {
        /// <summary>Alaska.</summary>
        [Description(ShortDescription = "Alaska")]
        AK = 1,
        /// <summary>Alabama.</summary>
        [Description(ShortDescription = "Alabama")]
        AL = 2,
        /// <summary>Arkansas.</summary>
        [Description(ShortDescription = "Arkansas")]
        AR = 3,
        /// <summary>Arizona.</summary>
        [Description(ShortDescription = "Arizona")]
        AZ = 4,
        /// <summary>California.</summary>
        [Description(ShortDescription = "California")]
        CA = 5,
        /// <summary>Colorado.</summary>
        [Description(ShortDescription = "Colorado")]
        CO = 6,
        /// <summary>Connecticut.</summary>
        [Description(ShortDescription = "Connecticut")]
        CT = 7,
        /// <summary>District Of Columbia.</summary>
        [Description(ShortDescription = "District Of Columbia")]
        DC = 8,
        /// <summary>Delaware.</summary>
        [Description(ShortDescription = "Delaware")]
        DE = 9,
        /// <summary>Florida.</summary>
        [Description(ShortDescription = "Florida")]
        FL = 10,
        /// <summary>Georgia.</summary>
        [Description(ShortDescription = "Georgia")]
        GA = 11,
        /// <summary>Hawaii.</summary>
        [Description(ShortDescription = "Hawaii")]
        HI = 12,
        /// <summary>Iowa.</summary>
        [Description(ShortDescription = "Iowa")]
        IA = 13,
        /// <summary>Idaho.</summary>
        [Description(ShortDescription = "Idaho")]
        ID = 14,
        /// <summary>Illinois.</summary>
        [Description(ShortDescription = "Illinois")]
        IL = 15,
        /// <summary>Indiana.</summary>
        [Description(ShortDescription = "Indiana")]
        IN = 16,
        /// <summary>Kansas.</summary>
        [Description(ShortDescription = "Kansas")]
        KS = 17,
        /// <summary>Kentucky.</summary>
        [Description(ShortDescription = "Kentucky")]
        KY = 18,
        /// <summary>Louisiana.</summary>
        [Description(ShortDescription = "Louisiana")]
        LA = 19,
        /// <summary>Massachusetts.</summary>
        [Description(ShortDescription = "Massachusetts")]
        MA = 20,
        /// <summary>Maryland.</summary>
        [Description(ShortDescription = "Maryland")]
        MD = 21,
        /// <summary>Maine.</summary>
        [Description(ShortDescription = "Maine")]
        ME = 22,
        /// <summary>Michigan.</summary>
        [Description(ShortDescription = "Michigan")]
        MI = 23,
        /// <summary>Minnesota.</summary>
        [Description(ShortDescription = "Minnesota")]
        MN = 24,
        /// <summary>Missouri.</summary>
        [Description(ShortDescription = "Missouri")]
        MO = 25,
        /// <summary>Mississippi.</summary>
        [Description(ShortDescription = "Mississippi")]
        MS = 26,
        /// <summary>Montana.</summary>
        [Description(ShortDescription = "Montana")]
        MT = 27,
        /// <summary>North Carolina.</summary>
        [Description(ShortDescription = "North Carolina")]
        NC = 28,
        /// <summary>North Dakota.</summary>
        [Description(ShortDescription = "North Dakota")]
        ND = 29,
        /// <summary>Nebraska.</summary>
        [Description(ShortDescription = "Nebraska")]
        NE = 30,
        /// <summary>New Hampshire.</summary>
        [Description(ShortDescription = "New Hampshire")]
        NH = 31,
        /// <summary>New Jersey.</summary>
        [Description(ShortDescription = "New Jersey")]
        NJ = 32,
        /// <summary>New Mexico.</summary>
        [Description(ShortDescription = "New Mexico")]
        NM = 33,
        /// <summary>Nevada.</summary>
        [Description(ShortDescription = "Nevada")]
        NV = 34,
        /// <summary>New York.</summary>
        [Description(ShortDescription = "New York")]
        NY = 35,
        /// <summary>Ohio.</summary>
        [Description(ShortDescription = "Ohio")]
        OH = 36,
        /// <summary>Oklahoma.</summary>
        [Description(ShortDescription = "Oklahoma")]
        OK = 37,
        /// <summary>Oregon.</summary>
        [Description(ShortDescription = "Oregon")]
        OR = 38,
        /// <summary>Pennsylvania.</summary>
        [Description(ShortDescription = "Pennsylvania")]
        PA = 39,
        /// <summary>Rhode Island.</summary>
        [Description(ShortDescription = "Rhode Island")]
        RI = 40,
        /// <summary>South Carolina.</summary>
        [Description(ShortDescription = "South Carolina")]
        SC = 41,
        /// <summary>South Dakota.</summary>
        [Description(ShortDescription = "South Dakota")]
        SD = 42,
        /// <summary>Tennessee.</summary>
        [Description(ShortDescription = "Tennessee")]
        TN = 43,
        /// <summary>Texas.</summary>
        [Description(ShortDescription = "Texas")]
        TX = 44,
        /// <summary>Utah.</summary>
        [Description(ShortDescription = "Utah")]
        UT = 45,
        /// <summary>Virginia.</summary>
        [Description(ShortDescription = "Virginia")]
        VA = 46,
        /// <summary>Vermont.</summary>
        [Description(ShortDescription = "Vermont")]
        VT = 47,
        /// <summary>Washington.</summary>
        [Description(ShortDescription = "Washington")]
        WA = 48,
        /// <summary>Wisconsin.</summary>
        [Description(ShortDescription = "Wisconsin")]
        WI = 49,
        /// <summary>West Virginia.</summary>
        [Description(ShortDescription = "West Virginia")]
        WV = 50,
        /// <summary>Wyoming.</summary>
        [Description(ShortDescription = "Wyoming")]
        WY = 51,

    }

}
