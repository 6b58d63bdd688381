// Stand-in for the 32feet.NET library (InTheHand.Net.Personal) and for a Bluetooth radio with
// the handheld tools in range. It holds only the members CommunicationLibrary and MainForm call.
// The tools in range are the text files of the folder "bluetooth" beside the running exe, one file
// a tool: "Name=...", "Address=..." (12 hex digits), "Paired=true|false", then one line per
// memory cell "id=value" with an 11-character value. A connection plays the tool's side of the
// frames MainForm sends: read, write into working memory, and commit to the file.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net.Sockets;
using System.Text;
using System.Text.RegularExpressions;
using InTheHand.Net.Bluetooth;
using InTheHand.Net.Sockets;

namespace InTheHand.Net
{
    public sealed class BluetoothAddress
    {
        private readonly string digits;

        private BluetoothAddress(string digits)
        {
            this.digits = digits;
        }

        /// <summary>
        /// Takes 12 hex digits, alone or in pairs joined by colons; anything else throws.
        /// </summary>
        public static BluetoothAddress Parse(string text)
        {
            if (text == null || !Regex.IsMatch(text, "^([0-9A-Fa-f]{12}|([0-9A-Fa-f]{2}:){5}[0-9A-Fa-f]{2})$"))
            {
                throw new FormatException("Not a Bluetooth address: " + text);
            }
            return new BluetoothAddress(text.Replace(":", "").ToUpperInvariant());
        }

        public override string ToString()
        {
            return digits;
        }
    }

    public sealed class BluetoothEndPoint
    {
        public BluetoothEndPoint(BluetoothAddress address, Guid service)
        {
            Address = address;
            Service = service;
        }

        internal BluetoothAddress Address { get; private set; }
        internal Guid Service { get; private set; }
    }

    /// <summary>
    /// One tool in range: the lines of its file under "bluetooth".
    /// </summary>
    internal sealed class ToolFile
    {
        private readonly string path;
        private readonly List<string> lines;

        private ToolFile(string path)
        {
            this.path = path;
            lines = File.ReadAllLines(path).ToList();
        }

        internal static string Folder
        {
            get { return Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "bluetooth"); }
        }

        internal static List<ToolFile> InRange()
        {
            return Directory.GetFiles(Folder, "*.txt").OrderBy(p => p).Select(p => new ToolFile(p)).ToList();
        }

        internal static ToolFile Find(BluetoothAddress address)
        {
            return Directory.Exists(Folder) ? InRange().FirstOrDefault(t => t.Address.ToString() == address.ToString()) : null;
        }

        internal string Name { get { return Get("Name"); } }
        internal BluetoothAddress Address { get { return BluetoothAddress.Parse(Get("Address")); } }
        internal bool Paired
        {
            get { return string.Equals(Get("Paired"), "true", StringComparison.OrdinalIgnoreCase); }
            set { Set("Paired", value ? "true" : "false"); }
        }

        internal string Get(string key)
        {
            string line = lines.FirstOrDefault(l => l.StartsWith(key + "="));
            return line == null ? null : line.Substring(key.Length + 1);
        }

        internal void Set(string key, string value)
        {
            int index = lines.FindIndex(l => l.StartsWith(key + "="));
            if (index < 0)
            {
                lines.Add(key + "=" + value);
            }
            else
            {
                lines[index] = key + "=" + value;
            }
        }

        internal void Save()
        {
            File.WriteAllLines(path, lines);
        }
    }

    /// <summary>
    /// The tool's end of a serial-port connection. Each frame written ends with CR LF; the answer
    /// is queued for Read: a read request gets its four header characters, the cell's 11
    /// characters and CR LF; a write to a cell the tool has goes to working memory and the commit
    /// saves it to the file, each answered with ACK; any other frame gets NAK.
    /// </summary>
    internal sealed class ToolStream : Stream
    {
        private const byte ESC = 0x1B, ACK = 0x06, NAK = 0x15;
        private readonly ToolFile tool;
        private readonly Dictionary<string, string> working = new Dictionary<string, string>();
        private readonly List<byte> pending = new List<byte>();
        private readonly Queue<byte> answer = new Queue<byte>();

        internal ToolStream(ToolFile tool)
        {
            this.tool = tool;
        }

        public override void Write(byte[] buffer, int offset, int count)
        {
            lock (answer)
            {
                pending.AddRange(buffer.Skip(offset).Take(count));
                for (int end = FrameEnd(); end > 0; end = FrameEnd())
                {
                    Answer(Encoding.ASCII.GetString(pending.Take(end - 2).ToArray()));
                    pending.RemoveRange(0, end);
                }
            }
        }

        private int FrameEnd()
        {
            for (int i = 1; i < pending.Count; i++)
            {
                if (pending[i - 1] == '\r' && pending[i] == '\n')
                {
                    return i + 1;
                }
            }
            return 0;
        }

        private void Answer(string frame)
        {
            string cell = (frame.Length == 15 && frame[0] == ESC && frame[1] == 'r') ? Cell(frame.Substring(2, 2)) : null;
            if (cell != null)
            {
                foreach (byte b in Encoding.ASCII.GetBytes(frame.Substring(0, 4) + cell + "\r\n"))
                {
                    answer.Enqueue(b);
                }
                return;
            }
            if (frame.Length == 15 && frame[0] == ESC && frame[1] == 'w' && tool.Get(frame.Substring(2, 2)) != null)
            {
                working[frame.Substring(2, 2)] = frame.Substring(4, 11);
                answer.Enqueue(ACK);
                return;
            }
            if (frame == (char)ESC + "ee000000000000")
            {
                foreach (KeyValuePair<string, string> stored in working)
                {
                    tool.Set(stored.Key, stored.Value);
                }
                tool.Save();
                answer.Enqueue(ACK);
                return;
            }
            answer.Enqueue(NAK);
        }

        private string Cell(string id)
        {
            string value;
            return working.TryGetValue(id, out value) ? value : tool.Get(id);
        }

        public override int Read(byte[] buffer, int offset, int count)
        {
            lock (answer)
            {
                int n = 0;
                while (n < count && answer.Count > 0)
                {
                    buffer[offset + n++] = answer.Dequeue();
                }
                return n;
            }
        }

        public override bool CanRead { get { return true; } }
        public override bool CanWrite { get { return true; } }
        public override bool CanSeek { get { return false; } }
        public override long Length { get { throw new NotSupportedException(); } }
        public override long Position { get { throw new NotSupportedException(); } set { throw new NotSupportedException(); } }
        public override void Flush() { }
        public override long Seek(long offset, SeekOrigin origin) { throw new NotSupportedException(); }
        public override void SetLength(long value) { throw new NotSupportedException(); }
    }
}

namespace InTheHand.Net.Bluetooth
{
    public static class BluetoothService
    {
        public static readonly Guid SerialPort = new Guid("00001101-0000-1000-8000-00805F9B34FB");
    }

    public static class BluetoothSecurity
    {
        /// <summary>
        /// Unpairs the tool: its file says Paired=false. Returns whether it was paired.
        /// </summary>
        public static bool RemoveDevice(BluetoothAddress device)
        {
            ToolFile tool = ToolFile.Find(device);
            if (tool == null || !tool.Paired)
            {
                return false;
            }
            tool.Paired = false;
            tool.Save();
            return true;
        }
    }
}

namespace InTheHand.Net.Sockets
{
    public sealed class BluetoothDeviceInfo
    {
        internal BluetoothDeviceInfo(string name, BluetoothAddress address, bool connected)
        {
            DeviceName = name;
            DeviceAddress = address;
            Connected = connected;
        }

        public string DeviceName { get; private set; }
        public BluetoothAddress DeviceAddress { get; private set; }
        public bool Connected { get; private set; }
    }

    public sealed class BluetoothClient
    {
        /// <summary>
        /// Addresses this process holds an open connection to.
        /// </summary>
        private static readonly HashSet<string> open = new HashSet<string>();
        private string connectedTo;
        private Stream stream;

        /// <summary>
        /// Throws as with no radio when the "bluetooth" folder is missing.
        /// </summary>
        public BluetoothClient()
        {
            if (!Directory.Exists(ToolFile.Folder))
            {
                throw new PlatformNotSupportedException("No Bluetooth radio: " + ToolFile.Folder);
            }
        }

        public bool Connected
        {
            get { return connectedTo != null; }
        }

        public BluetoothDeviceInfo[] DiscoverDevices()
        {
            return DiscoverDevices(255, true, true, true, false);
        }

        /// <summary>
        /// Paired tools come back when authenticated or remembered is asked for, unpaired ones
        /// when unknown is; every tool in range is discoverable.
        /// </summary>
        public BluetoothDeviceInfo[] DiscoverDevices(int maxDevices, bool authenticated, bool remembered, bool unknown, bool discoverableOnly)
        {
            lock (open)
            {
                return ToolFile.InRange()
                    .Where(t => t.Paired ? (authenticated || remembered) : unknown)
                    .Take(maxDevices)
                    .Select(t => new BluetoothDeviceInfo(t.Name, t.Address, open.Contains(t.Address.ToString())))
                    .ToArray();
            }
        }

        /// <summary>
        /// Fails as with a tool out of range when no file has the address, or when another
        /// service than the serial port is asked for.
        /// </summary>
        public void Connect(BluetoothEndPoint remoteEP)
        {
            ToolFile tool = ToolFile.Find(remoteEP.Address);
            if (tool == null || remoteEP.Service != BluetoothService.SerialPort)
            {
                throw new SocketException((int)SocketError.HostUnreachable);
            }
            Close();
            lock (open)
            {
                connectedTo = remoteEP.Address.ToString();
                open.Add(connectedTo);
            }
            stream = new ToolStream(tool);
        }

        public Stream GetStream()
        {
            if (stream == null)
            {
                throw new InvalidOperationException("Not connected.");
            }
            return stream;
        }

        public void Close()
        {
            lock (open)
            {
                if (connectedTo != null)
                {
                    open.Remove(connectedTo);
                }
                connectedTo = null;
                stream = null;
            }
        }
    }
}
