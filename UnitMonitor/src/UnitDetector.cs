using System;
using System.Windows.Forms;
using USBClassLibrary;

namespace UnitMonitor
{
 public class UnitDetector : USBClassLibrary.USBClass 
    {
     public class DeviceEventArgs : EventArgs
     {
         public string Com = "";
         public bool Cancel;
         public bool HookQueryRemove;

         public DeviceEventArgs()
            {
                Cancel = false;
                HookQueryRemove = false;
                Com = "";
            }

         public DeviceEventArgs(string Comport)
            {
                Cancel = false;
                HookQueryRemove = false;
                Com = Comport;
            }
        }

        public delegate void DeviceEventHandler(object sender, DeviceEventArgs e);
        public event DeviceEventHandler DeviceAttached;
        public event DeviceEventHandler DeviceRemoved;
        public bool USBDeviceConnected;
        private DeviceProperties DP;
        uint Vid;
        uint Pid;
        public string Comport;

        public UnitDetector(Form control, uint VID, uint PID)
        {
            //Register USB port events
            this.USBDeviceAttached +=
                new USBClassLibrary.USBClass.USBDeviceEventHandler(USBPort_USBDeviceAttached);
            this.USBDeviceRemoved +=
                new USBClassLibrary.USBClass.USBDeviceEventHandler(USBPort_USBDeviceRemoved);
            Pid = PID;
            Vid = VID;
            Comport = "";
            RegisterForDeviceChange(true, control);
        }

        //this constructor should work with any window which can receive messages
        public UnitDetector(IntPtr control, uint VID, uint PID)
        {
            //Register USB port events
            this.USBDeviceAttached +=
                new USBClassLibrary.USBClass.USBDeviceEventHandler(USBPort_USBDeviceAttached);
            this.USBDeviceRemoved +=
                new USBClassLibrary.USBClass.USBDeviceEventHandler(USBPort_USBDeviceRemoved);
            Pid = PID;
            Vid = VID;
            Comport = "";
            RegisterForDeviceChange(true, control);
        }

        /// <summary>
        /// if the device was connected when the app started, then the message will be missed.
        /// so we need to have a routine to check to see if the device is connected first--
        /// put this function in your start program code perferably after registering for device changes
        /// </summary>
        public void UpdateStatus()
        {
            if (GetUSBDevice(Vid, Pid, ref DP, true)!=false)
            {
                Comport = DP.COMPort;
                USBDeviceConnected = true;

                if (DeviceAttached != null)
                {
                    DeviceAttached(this, new DeviceEventArgs(Comport));  //signal device attached
                }
            }
        }
        
        public void WndProc(ref Message m)
        {
            ProcessWindowsMessage(ref m);
        }


        private void USBPort_USBDeviceAttached(object sender, USBDeviceEventArgs e)
        {
            if (!USBDeviceConnected)
            {
                if (USBClass.GetUSBDevice(Vid, Pid, ref DP, true)!=false )
                {
                    Comport = DP.COMPort;
                    USBDeviceConnected = true;
                    
                    if (DeviceAttached != null)
                    {
                        DeviceAttached(this, new DeviceEventArgs(Comport));  //signal device attached
                    }
                }
            }
        }

        private void USBPort_USBDeviceRemoved(object sender, USBDeviceEventArgs e)
        {
            if (USBClass.GetUSBDevice(Vid, Pid, ref DP, false)!=true )
            {
                Comport = "";
                USBDeviceConnected = false;
                if (DeviceRemoved != null)
                {
                    DeviceRemoved(this, new DeviceEventArgs());  //signal device removed

                }
            }
        }
      
    }
}
