/*
 * Stands in for the VM100 command set of the vScan locator device, which a real build reaches
 * through MMSInterop's serial link. SET commands are held by command id until the WRITE command of
 * their group commits them to the locator's settings (ReviewCtrl sends each group and then its
 * WRITE with "1,1"); a restore (1490) committed by 1509 drops the 14xx configuration settings.
 * The one query, 1005, gives the serial number. Uploads read the file in blocks and report progress.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using MMSInterop;

namespace vScanLocator
{
    public class LocatorCommandVM100 : IMTCCommandVM100
    {
        private const uint OK = 1;
        private const uint ERROR_FILE_NOT_FOUND = 2;
        private const uint ERROR_NOT_SUPPORTED = 50;
        private const ushort SET_CONFIGURE_SN = 1005;
        private const ushort RESTORE_CONFIGURE = 1490;
        private const int BlockSize = 1024;

        /// <summary>Each WRITE id with the SET ids it commits.</summary>
        private static readonly Dictionary<ushort, ushort[]> groups = new Dictionary<ushort, ushort[]>
        {
            { 1502, new ushort[] { SET_CONFIGURE_SN, 1401 } },
            { 1503, new ushort[] { 1403, 1404 } },
            { 1504, new ushort[] { 1405, 1407, 1409, 1410, 1411 } },
            { 1505, new ushort[] { 1109, 1414, 1417 } },
            { 1506, new ushort[] { 1415 } },
            { 1508, new ushort[0] },
            { 1509, new ushort[] { RESTORE_CONFIGURE } },
        };

        private readonly LocatorConnection locator;
        private readonly Dictionary<ushort, List<string>> pending = new Dictionary<ushort, List<string>>();

        public LocatorCommandVM100(LocatorConnection locator)
        {
            this.locator = locator;
        }

        public uint vScan_SendCfgToLocator(ushort id, string payload)
        {
            int comma = payload.IndexOf(',');
            string value = comma < 0 ? string.Empty : payload.Substring(comma + 1);
            if (groups.TryGetValue(id, out ushort[] setIds))
            {
                foreach (ushort setId in setIds.Where(pending.ContainsKey))
                {
                    locator.settings[setId] = pending[setId];
                    pending.Remove(setId);
                }
                if (locator.settings.Remove(RESTORE_CONFIGURE))
                {
                    foreach (ushort key in locator.settings.Keys.Where(k => k / 100 == 14).ToList())
                        locator.settings.Remove(key);
                }
                return OK;
            }
            if (groups.Values.Any(ids => ids.Contains(id)))
            {
                if (!pending.ContainsKey(id))
                    pending[id] = new List<string>();
                pending[id].Add(value);
                return OK;
            }
            return ERROR_NOT_SUPPORTED;
        }

        public uint vScan_GetCfgFromLocator(ushort id, string payload, out string result)
        {
            result = string.Empty;
            if (id != SET_CONFIGURE_SN)
                return ERROR_NOT_SUPPORTED;
            if (locator.settings.TryGetValue(SET_CONFIGURE_SN, out List<string> sn))
                result = sn.Last();
            return 0;
        }

        public uint vScan_UploadSplash(string bmpPath, IMTCConnection.FileTransferProgress progress)
        {
            return Transfer(bmpPath, progress) ? OK : ERROR_FILE_NOT_FOUND;
        }

        public void UploadFirmware(string imagePath, IMTCConnection.FileTransferProgress progress, bool force)
        {
            if (!Transfer(imagePath, progress))
                throw new MMSInteropException("Firmware image not found: " + imagePath);
        }

        /// <summary>Reads the file block by block, calling progress(total, done) after each.</summary>
        private static bool Transfer(string path, IMTCConnection.FileTransferProgress progress)
        {
            if (!File.Exists(path))
                return false;
            using (FileStream file = File.OpenRead(path))
            {
                byte[] block = new byte[BlockSize];
                int total = (int)file.Length, done = 0, read;
                while ((read = file.Read(block, 0, BlockSize)) > 0)
                {
                    done += read;
                    progress(total, done);
                }
            }
            return true;
        }
    }
}
