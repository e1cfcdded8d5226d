/*
 * Declares the ushort codes that identify log record types. One block runs 1 to 19 and another
 * runs 1000 to 1004.
 */
namespace Zennotia.CalApp.Common
{
    /// <summary>
    /// "Log record type" enum type.
    /// </summary>
    public enum LogType : ushort
    {
        LOG_TYPE_LOC = 1,
        LOG_TYPE_DSP = 2,
        LOG_TYPE_GPS = 3,
        LOG_TYPE_TSYNC = 4,
        LOG_TYPE_IMG = 5,
        LOG_TYPE_IMU = 6,
        LOG_TYPE_POS = 7,
        LOG_TYPE_VB = 8,
        LOG_TYPE_SYN = 9,
        LOG_TYPE_RTC = 10,
        LOG_TYPE_IMGHDR = 11,
        LOG_TYPE_ACIDCLAMP = 12,
        LOG_TYPE_TCKRSP = 13,
        LOG_TYPE_TCKEVT = 14,
        LOG_TYPE_TCKMRK = 15,
        LOG_TYPE_XMTR = 16,
        LOG_TYPE_CLAMP = 17,
        LOG_TYPE_MARKER = 18,
        LOG_TYPE_AFrame = 19,
        /// <summary>
        /// The second block starts at 1000, which leaves a gap above 19 for more codes in the first
        /// block.
        /// </summary>
        LOG_TYPE_ORCA_SYSTEM = 1000,
        LOG_TYPE_ORCA_INTERFACE = 1001,
        LOG_TYPE_ORCA_VOICE = 1002,
        LOG_TYPE_ORCA_PA = 1003,
        LOG_TYPE_OACA_ALARM = 1004,
        /// <summary>
        /// 0xffff is 65535, the largest ushort, so it stays clear of both blocks.
        /// </summary>
        LOG_TYPE_Unknown = 0xffff
    }
}
