/*
 * Holds one configuration-lock byte, which defaults to 0.
 */
using System;

namespace MyVScan.Data
{
    [Serializable]
    public class LockdownConfig
    {
        public byte configurationLock;

        public LockdownConfig()
        {
            configurationLock = 0;
        }
    }
}
