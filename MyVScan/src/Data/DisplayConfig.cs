/*
 * Holds display settings: a layout word, start-up screen bytes and a calibration-display flag.
 * They default to 0xFFFF, null and false.
 */
using System;

namespace MyVScan.Data
{
    [Serializable]
    public class DisplayConfig
    {
        // display layout enable
        public ushort displayLayout;
        // Start-up screen display content
        public byte[] splashSource;
        // Calibration information display
        public bool displayCal;

        /// <summary>
        /// splashSource starts as null, so callers must check for null before they read its length.
        /// </summary>
        public DisplayConfig()
        {
            // WORD 2 bytes 0xFFFF
            displayLayout = 0xFFFF;
            // byte[horizonalSize][verticalSize]
            splashSource = null;
            // BOOL 1 byte
            displayCal = false;
        }
    }
}
