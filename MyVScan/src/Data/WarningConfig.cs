/*
 * Holds warning settings: one byte for each alert kind, then day thresholds, each paired with a
 * warning byte, for calibration, for three service-or-rental reminders and for expiry. Every field
 * defaults to its type's all-ones maximum: 0xFF for bytes and 0xFFFFFFFF for day counts.
 */
using System;

namespace MyVScan.Data
{
    [Serializable]
    public class WarningConfig
    {
        public byte proximityWarning;
        public byte overloadWarning;
        public byte swingWarning;
        public byte overheadWarning;
        public byte lowBattery;
        public byte dataUploadRemind;
        /// <summary>
        /// Serialization by member name uses this spelling as it stands.
        /// </summary>
        public byte selfTextCalFailed;
        /// <summary>
        /// daysToCal is a uint day count paired with the calWarning byte below it. The same pairing
        /// holds for first, second and thirdDaysToServiceRental with their Warning bytes, and for
        /// daysExpired0 and daysExpired.
        /// </summary>
        public uint daysToCal;
        public byte calWarning;
        public uint firstDaysToServiceRental;
        public byte firstWarning;
        public uint secondDaysToServiceRental;
        public byte secondWarning;
        public uint thirdDaysToServiceRental;
        public byte thirdWarning;
        public uint daysExpired0;
        public byte expiredWarning;
        public uint daysExpired;
        public byte daysExpiredWarning;

        public WarningConfig()
        {
            // BYTE 1 byte 0xFF
            proximityWarning = 0xFF;
            // BYTE 1 byte 0xFF
            overloadWarning = 0xFF;
            // BYTE 1 byte 0xFF
            swingWarning = 0xFF;
            // BYTE 1 byte 0xFF
            overheadWarning = 0xFF;
            // BYTE 1 byte 0xFF
            lowBattery = 0xFF;
            // BYTE 1 byte 0xFF
            dataUploadRemind = 0xFF;
            // BYTE 1 byte 0xFF
            selfTextCalFailed = 0xFF;
            // DWORD 4 bytes 0xFFFFFFFF
            daysToCal = 0xFFFFFFFF;
            // BYTE 1 byte 0xFF
            calWarning = 0xFF;
            // DWORD 4 bytes 0xFFFFFFFF
            firstDaysToServiceRental = 0xFFFFFFFF;
            // BYTE 1 byte 0xFF
            firstWarning = 0xFF;
            // DWORD 4 bytes 0xFFFFFFFF
            secondDaysToServiceRental = 0xFFFFFFFF;
            // BYTE 1 byte 0xFF
            secondWarning = 0xFF;
            // DWORD 4 bytes 0xFFFFFFFF
            thirdDaysToServiceRental = 0xFFFFFFFF;
            // BYTE 1 byte 0xFF
            thirdWarning = 0xFF;
            // DWORD 4 bytes 0xFFFFFFFF
            daysExpired0 = 0xFFFFFFFF;
            // BYTE 1 byte 0xFF
            expiredWarning = 0xFF;
            // DWORD 4 bytes 0xFFFFFFFF
            daysExpired = 0xFFFFFFFF;
            // BYTE 1 byte 0xFF
            daysExpiredWarning = 0xFF;
        }
    }
}
