/*
 * Stands in for the vScan locator device, which a real build reaches through MMSInterop's serial
 * link and which this machine lacks. A LocatorConnection is the link to the locator on one COM port:
 * it opens while a port name is set. The settings the locator has committed are kept by port, so
 * they outlast each open and close and each new connection, as the device's own memory does. Its
 * command object is LocatorCommandVM100.
 */
using System.Collections.Generic;
using MMSInterop;

namespace vScanLocator
{
    public class LocatorConnection : IMTCConnection
    {
        /// <summary>Win32 code of a port that is not there.</summary>
        private const int ERROR_FILE_NOT_FOUND = 2;

        private readonly string comPort;

        /// <summary>The committed settings of the locator on each port.</summary>
        private static readonly Dictionary<string, Dictionary<ushort, List<string>>> ports = new Dictionary<string, Dictionary<ushort, List<string>>>();

        /// <summary>
        /// Committed settings by command id, each the payloads after the leading "1," as sent
        /// since that id's last commit (several for 1404, one per frequency).
        /// </summary>
        internal readonly Dictionary<ushort, List<string>> settings;

        public LocatorConnection(string comPort)
        {
            this.comPort = comPort;
            if (!ports.TryGetValue(comPort ?? string.Empty, out settings))
                ports[comPort ?? string.Empty] = settings = new Dictionary<ushort, List<string>>();
        }

        public int vScan_Open()
        {
            return string.IsNullOrEmpty(comPort) ? ERROR_FILE_NOT_FOUND : 0;
        }

        public void vScan_Close()
        {
        }

        public IMTCCommandVM100 CreateCommandVM100()
        {
            return new LocatorCommandVM100(this);
        }
    }
}
