/*
 * Stand-in for USBClassLibrary, a Windows USB device-notification library that no registry serves,
 * and for the USB device layer of the host. Holds only what UnitDetector (002) calls.
 * The window registered by RegisterForDeviceChange hands its messages to ProcessWindowsMessage, which
 * raises USBDeviceAttached for WM_DEVICECHANGE/DBT_DEVICEARRIVAL and USBDeviceRemoved for
 * DBT_DEVICEREMOVECOMPLETE. GetUSBDevice looks the device up in Linux's sysfs: each folder under
 * <root>/bus/usb/devices with idVendor and idProduct (hex) is a device, and the tty below one of its
 * interfaces (<dev>:1.0/tty/ttyACM0 or <dev>:1.0/ttyUSB0) is its serial port. The root is taken from
 * the environment variable USBCLASS_SYSFS_ROOT (default /sys).
 */
using System;
using System.Globalization;
using System.IO;
using System.Windows.Forms;

namespace USBClassLibrary
{
    public class USBClass
    {
        const int WM_DEVICECHANGE = 0x0219;
        const int DBT_DEVICEARRIVAL = 0x8000;
        const int DBT_DEVICEREMOVECOMPLETE = 0x8004;

        public class USBDeviceEventArgs : EventArgs { }

        public delegate void USBDeviceEventHandler(object sender, USBDeviceEventArgs e);
        public event USBDeviceEventHandler USBDeviceAttached;
        public event USBDeviceEventHandler USBDeviceRemoved;

        public struct DeviceProperties
        {
            public string COMPort;
        }

        IntPtr window;

        public bool RegisterForDeviceChange(bool register, Form form)
        {
            return RegisterForDeviceChange(register, form.Handle);
        }

        public bool RegisterForDeviceChange(bool register, IntPtr windowHandle)
        {
            window = register ? windowHandle : IntPtr.Zero;
            return true;
        }

        public void ProcessWindowsMessage(ref Message m)
        {
            if (window == IntPtr.Zero || m.Msg != WM_DEVICECHANGE)
                return;
            int ev = (int)m.WParam.ToInt64();
            if (ev == DBT_DEVICEARRIVAL)
                USBDeviceAttached?.Invoke(this, new USBDeviceEventArgs());
            else if (ev == DBT_DEVICEREMOVECOMPLETE)
                USBDeviceRemoved?.Invoke(this, new USBDeviceEventArgs());
        }

        public static bool GetUSBDevice(uint vid, uint pid, ref DeviceProperties dp, bool getCOMPort)
        {
            string devices = Path.Combine(Environment.GetEnvironmentVariable("USBCLASS_SYSFS_ROOT") ?? "/sys", "bus", "usb", "devices");
            if (!Directory.Exists(devices))
                return false;
            foreach (string dev in Directory.GetDirectories(devices))
            {
                if (ReadHex(Path.Combine(dev, "idVendor")) != vid || ReadHex(Path.Combine(dev, "idProduct")) != pid)
                    continue;
                if (getCOMPort)
                    dp.COMPort = FindPort(dev);
                return true;
            }
            return false;
        }

        static long ReadHex(string file)
        {
            uint v;
            return File.Exists(file) && uint.TryParse(File.ReadAllText(file).Trim(), NumberStyles.HexNumber, CultureInfo.InvariantCulture, out v) ? v : -1;
        }

        static string FindPort(string dev)
        {
            foreach (string intf in Directory.GetDirectories(dev, Path.GetFileName(dev) + ":*"))
                foreach (string tty in Directory.GetDirectories(intf, "tty*"))
                {
                    if (Path.GetFileName(tty) != "tty")
                        return "/dev/" + Path.GetFileName(tty);
                    foreach (string node in Directory.GetDirectories(tty))
                        return "/dev/" + Path.GetFileName(node);
                }
            return "";
        }
    }
}
