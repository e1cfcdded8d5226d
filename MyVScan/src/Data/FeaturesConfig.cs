/*
 * Holds device feature settings: clock, GPS sync, language, units, key options, standby and
 * power-down times. The constructor sets each unsigned field to its type's all-ones maximum, each
 * flag to false, and the signed locator index to -2.
 */
using System;

namespace MyVScan.Data
{
    [Serializable]
    public class FeaturesConfig
    {
        // Device time
        public ulong time;
        // GPS sync time
        public bool GPSSync;
        // default language
        public byte language;
        // measurement units enable
        public bool measurementUnits;
        // active key enable
        public ushort userSelectable;
        // sound key enable
        public ushort soundOption;
        // GPS standby time,0xFFFFFFFF no limited
        public uint GPSStandbyTime;
        // instrument auto standby time,0xFFFFFFFF no limited
        public uint autoPowerDown;
        // soft key enabled for start-up menu for TMI
        // or start locator mode index for TM 
        public short startLocatorModeIndex;

        /// <summary>
        /// startLocatorModeIndex is a signed short, so it can hold the negative default -2, which
        /// can never be a valid array index. The other defaults are the top values of their types,
        /// for example language 0xFF = 255 and time 0xFFFFFFFFFFFFFFFF = ulong.MaxValue.
        /// </summary>
        public FeaturesConfig()
        {
            // ULONGLONG 8bytes , unsigned long,max:0xFFFFFFFFFFFFFFFF
            time = 0xFFFFFFFFFFFFFFFF;
            // BOOL 1 byte
            GPSSync = false;
            // BYTE 1 byte
            language = 0xFF;
            // BOOL 1 byte
            measurementUnits = false;
            // WORD 2 bytes unsigned short,max:0xFFFF
            userSelectable = 0xFFFF;
            // WORD 2 bytes unsigned short,max:0xFFFF
            soundOption = 0xFFFF;
            // DWORD 4bytes , unsigned int,max:0xFFFFFFFF
            GPSStandbyTime = 0xFFFFFFFF;
            // DWORD 4bytes , unsigned int,max:0xFFFFFFFF
            autoPowerDown = 0xFFFFFFFF;
            // short -2
            startLocatorModeIndex = -2;
        }
    }
}
