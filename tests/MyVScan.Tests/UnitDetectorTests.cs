/*
 * UnitDetector (002) as the main window uses it: on a WinForms window, over a USB device tree laid out
 * in a temp folder in sysfs form (USBCLASS_SYSFS_ROOT points the USBClassLibrary stand-in at it).
 */
using System;
using System.IO;
using System.Windows.Forms;
using UnitMonitor;
using Xunit;

namespace MyVScan.Tests
{
    public class UnitDetectorTests : IDisposable
    {
        /// <summary>
        /// Devices are matched on this vendor and product id; AddDevice writes them as lowercase
        /// hex.
        /// </summary>
        const uint Vid = 0x1CBE, Pid = 0x0002;
        readonly string root = Path.Combine(Path.GetTempPath(), "usbtree-" + Guid.NewGuid().ToString("N"));
        readonly string devices;
        readonly Form form = new Form();
        readonly UnitDetector detector;
        string attached, removed;

        public UnitDetectorTests()
        {
            devices = Path.Combine(root, "bus", "usb", "devices");
            Directory.CreateDirectory(devices);
            // The variable must be set before the detector is made, so that it scans the sysfs
            // tree under root.
            Environment.SetEnvironmentVariable("USBCLASS_SYSFS_ROOT", root);
            detector = new UnitDetector(form, Vid, Pid);
            // The handlers keep the last port reported; a null value means no event was raised.
            detector.DeviceAttached += (s, e) => attached = e.Com;
            detector.DeviceRemoved += (s, e) => removed = e.Com;
        }

        public void Dispose()
        {
            form.Dispose();
            Directory.Delete(root, true);
        }

        string AddDevice(string name, string vid, string pid)
        {
            string dev = Path.Combine(devices, name);
            // The tty folder under the interface folder is where the port name ttyACM0 is read
            // from, giving /dev/ttyACM0.
            Directory.CreateDirectory(Path.Combine(dev, name + ":1.0", "tty", "ttyACM0"));
            File.WriteAllText(Path.Combine(dev, "idVendor"), vid + "\n");
            File.WriteAllText(Path.Combine(dev, "idProduct"), pid + "\n");
            return dev;
        }

        void Send(int dbt)
        {
            // The message is 0x0219, WM_DEVICECHANGE, with the DBT code in wParam, and it goes
            // straight to WndProc.
            Message m = Message.Create(form.Handle, 0x0219, (IntPtr)dbt, IntPtr.Zero);
            detector.WndProc(ref m);
        }

        [Fact]
        public void UpdateStatus_reports_a_present_device_with_its_port()
        {
            AddDevice("1-1", "1cbe", "0002");
            detector.UpdateStatus();
            Assert.Equal("/dev/ttyACM0", attached);
            Assert.True(detector.USBDeviceConnected);
        }

        [Fact]
        public void Arrival_message_reports_the_device()
        {
            // An empty tree gives no attach event, so the next report can come only from the
            // arrival message.
            detector.UpdateStatus();
            Assert.Null(attached);
            AddDevice("1-2", "1cbe", "0002");
            // 0x8000 is DBT_DEVICEARRIVAL, which makes the detector scan the tree again.
            Send(0x8000);
            Assert.Equal("/dev/ttyACM0", attached);
            Assert.Equal("/dev/ttyACM0", detector.Comport);
        }

        [Fact]
        public void Removal_message_after_the_device_is_gone_clears_the_port()
        {
            string dev = AddDevice("1-1", "1cbe", "0002");
            detector.UpdateStatus();
            Directory.Delete(dev, true);
            // 0x8004 is DBT_DEVICEREMOVECOMPLETE, sent after the device folder is already gone.
            Send(0x8004);
            Assert.Equal("", removed);
            Assert.Equal("", detector.Comport);
            Assert.False(detector.USBDeviceConnected);
        }

        [Fact]
        public void Device_with_another_vid_or_pid_is_not_reported()
        {
            // One device differs only in product id and the other only in vendor id, so neither
            // matches.
            AddDevice("1-1", "1cbe", "0003");
            AddDevice("1-2", "0483", "0002");
            detector.UpdateStatus();
            Send(0x8000);
            Assert.Null(attached);
            Assert.False(detector.USBDeviceConnected);
        }
    }
}
