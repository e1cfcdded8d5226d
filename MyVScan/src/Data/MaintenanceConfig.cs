/*
 * Holds one instrument's maintenance settings as public fields: owner and plant text, service and
 * rental periods with their expiry and shutdown switches, and self-test, calibration-check and
 * data-upload options. The constructor only fills in defaults, so callers create an instance and
 * then overwrite the fields they need. Text fields start empty, each uint starts at 0xFFFFFFFF and
 * each flag starts false. Because the class is serializable, an instance can be written out and
 * read back whole by field-based serializers.
 */
using System;
using System.Runtime.InteropServices;

namespace MyVScan.Data
{
    [Serializable]
    public class MaintenanceConfig
    {
        // Owner
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 64)]
        public string owner;
        // OwnerTel
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 32)]
        public string ownerTel;
        // User
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 64)]
        public string user;
        // UserTel
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 32)]
        public string userTel;
        // Plant ID
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 64)]
        public string PlantID;
        // periodic enable flag
        public bool serviceStatusEnable;
        // periodic start time
        public uint serviceStartPeriod;
        // periodic end time
        public uint serviceEndPeriod;
        // periodic enable flag
        public bool rentalStatusEnable;
        // periodic start time
        public uint rentalStartPeriod;
        // periodic end time
        public uint rentalEndPeriod;
        // Powered off measurement module expired
        public bool shutdownAfterServiceExpired;
        // Service due date
        public uint serviceExpiredDays;
        // Rental due date
        public uint rentalExpiredDays;
        // Powered off measurement module rentalExpired
        public bool shutdownAfterRentalExpired;
        // self test schedule
        public uint selfTestSchedule;
        // Calibration check configuration
        public int calCheckIndex;
        public bool calCheckEnable;
        // Do test when expired.  
        public bool forceTestAfterExpired;
        // Retest after calibration check failed
        public bool forceRetestAfterCalCheckFailed;
        /// <summary>
        /// The three data-upload fields have no comments of their own; the constructor sets them to
        /// false, 0xFFFFFFFF and the runtime default 0.
        /// </summary>
        public bool dataUploadEnable;
        public uint dataUploadSchedule;
        /// <summary>
        /// Like calCheckIndex, this signed int is never assigned in the constructor, so both
        /// indexes start at 0 rather than at an all-ones value.
        /// </summary>
        public int dataUploadIndex;

        /// <summary>
        /// The strings are set to String.Empty rather than left null, so readers get an empty
        /// string and not null. Each uint gets uint.MaxValue (0xFFFFFFFF, which is 4294967295).
        /// </summary>
        public MaintenanceConfig()
        {
            // char[0]
            owner = String.Empty;
            // char[0]
            ownerTel = String.Empty;
            // char[0]
            user = String.Empty;
            // char[0]
            userTel = String.Empty;
            // char[0]
            PlantID = String.Empty;
            // DWORD 4bytes, unsigned int, max:0xFFFFFFFF
            serviceStartPeriod = 0xFFFFFFFF;
            // DWORD 4bytes,unsigned int,max 0xFFFFFFFF
            serviceEndPeriod = 0xFFFFFFFF;
            // DWORD 4bytes,unsigned int,max:0xFFFFFFFF
            serviceExpiredDays = 0xFFFFFFFF;
            // DWORD 4bytes,unsigned int,max:0xFFFFFFFF
            rentalStartPeriod = 0xFFFFFFFF;
            // DWORD 4bytes,unsigned int,max:0xFFFFFFFF
            rentalEndPeriod = 0xFFFFFFFF;
            // DWORD 4bytes,unsigned int,max:0xFFFFFFFF
            rentalExpiredDays = 0xFFFFFFFF;
            // DWORD 4bytes,unsigned int,max:0xFFFFFFFF
            selfTestSchedule = 0xFFFFFFFF;
            // DWORD 4bytes,unsigned int,max:0xFFFFFFFF
            dataUploadSchedule = 0xFFFFFFFF;
            // BOOL 1 byte
            serviceStatusEnable = false;
            // BOOL 1 byte
            rentalStatusEnable = false;
            // BOOL 1 byte
            shutdownAfterServiceExpired = false;
            // BOOL 1 byte
            shutdownAfterRentalExpired = false;
            // BOOL 1 byte
            forceTestAfterExpired = false;
            // BOOL 1 byte
            forceRetestAfterCalCheckFailed = false;
            // BOOL 1 byte
            calCheckEnable = false;
            dataUploadEnable = false;
        }
    }
}
