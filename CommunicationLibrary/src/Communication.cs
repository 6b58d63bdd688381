/*
 * Wraps a Bluetooth client to find nearby devices, connect to one and unpair one. Discovery turns
 * each found device into a DeviceUnit holding its name, its address as text and its connected
 * flag. Callers pass that address text back to ConnectByMac or DeleteDevice. ConnectByMac closes
 * and replaces the shared client and opens a serial-port link, leaving its stream in peerStream
 * for reading and writing.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using InTheHand.Net;
using InTheHand.Net.Bluetooth;
using InTheHand.Net.Sockets;
using System.IO;

namespace CommunicationLibrary
{
    public class Communication
    {
        public BluetoothClient client { get; set; }
        public Stream peerStream { get; set; }
        public Communication()
        {
            try { client = new BluetoothClient(); }
            catch(Exception)
            {
                client = null;
            }
        }
        /// <summary>
        /// Runs the blocking discovery on a thread-pool thread so callers can await it; results and
        /// exceptions come from SearchDevice.
        /// </summary>
        public async Task<List<DeviceUnit>> SearchDeviceAsync()
        {
            return await Task.Run(() => {
                return SearchDevice();
            });
        }
        public List<DeviceUnit> SearchDevice()
        {
            bool useAuthenticate = false;
            BluetoothDeviceInfo[] devices = null;
            if (useAuthenticate == true)
            {
                devices = client.DiscoverDevices();
            }
            else
            {
                //Latest device MaxDevices255
                int maxDevices = 255;
                bool authenticated = true;
                bool remembered = false;
                bool unknown = false;
                bool discoverableOnly = true;

                // Arguments, in the library's order: at most 255 devices, authenticated ones
                // included, remembered and unknown ones excluded, discoverable ones only.
                devices = client.DiscoverDevices(maxDevices, authenticated, remembered, unknown, discoverableOnly);
            }
            List<DeviceUnit> result = new List<DeviceUnit>();
            foreach (BluetoothDeviceInfo d in devices)
            {
                // Status is the connected flag as reported at discovery time, and is not updated
                // afterwards.
                result.Add(new DeviceUnit(d.DeviceName, d.DeviceAddress.ToString(), d.Connected));
            }
            return result;
        }
        public bool ConnectByMac(string mac)
        {
            // Parse throws on unreadable text, before the existing connection is touched.
            BluetoothAddress addr = BluetoothAddress.Parse(mac);
            Guid serviceClass = BluetoothService.SerialPort;
            BluetoothEndPoint remoteEP = new BluetoothEndPoint(addr, serviceClass);
            //不管三七二十一 先把現有連線關閉
            if (client != null)
            {
                client.Close();
            }
            // Close disposes the old client, so each attempt needs a new one.
            client = new BluetoothClient();
            try
            {
                client.Connect(remoteEP);
                peerStream = client.GetStream();
                return true;
            }
            catch (Exception)
            {
                // Any connect failure, such as the device being out of range or the service being
                // absent, returns false; the stream of an earlier connection, closed above, is
                // dropped with it.
                peerStream = null;
                return false;
            }
        }
        public void DeleteDevice(string mac)
        {
            BluetoothAddress addr = BluetoothAddress.Parse(mac);
            // Unpairs the device from the local system.
            BluetoothSecurity.RemoveDevice(addr);
        }

    }
    public class DeviceUnit
    {
        public DeviceUnit(string name, string mac, bool status)
        {
            DeviceName = name;
            MacAddress = mac;
            Status = status;
        }
        public string DeviceName { get; set; }
        public string MacAddress { get; set; }
        public bool Status { get; set; }
    }
}
