// Stand-in for the ADAM-6060 relay module (a device), for tests and trying Dispatch by hand: a
// small Modbus TCP server that keeps the six relay coils 00017..00022 and answers functions 01
// (read coils) and 05 (write single coil).
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Threading;

namespace Adam6060Device
{
    /// <summary>
    /// A pretend ADAM-6060 serving its relay coils over Modbus TCP.
    /// </summary>
    public class RelayModule
    {
        /// <summary>1-based number of the first relay coil.</summary>
        public const int FirstRelayCoil = 17;

        /// <summary>Number of relays (coils 00017..00022).</summary>
        public const int RelayCount = 6;

        private readonly bool[] _relays = new bool[RelayCount];
        private readonly HashSet<TcpClient> _clients = new HashSet<TcpClient>();
        private readonly IPAddress _address;
        private readonly int _port;
        private TcpListener _listener;

        /// <summary>Creates a module that will listen on the given address and port (0 picks a free port).</summary>
        public RelayModule(IPAddress address, int port)
        {
            _address = address;
            _port = port;
        }

        /// <summary>Raised after each coil write from a client, with the 1-based coil number and new state.</summary>
        public event Action<int, bool> CoilWritten;

        /// <summary>The port being listened on once started.</summary>
        public int Port
        {
            get { return _listener != null ? ((IPEndPoint)_listener.LocalEndpoint).Port : _port; }
        }

        /// <summary>Starts listening and serving clients on background threads.</summary>
        public void Start()
        {
            _listener = new TcpListener(_address, _port);
            _listener.Start();
            TcpListener listener = _listener;
            new Thread(() => AcceptLoop(listener)) { IsBackground = true }.Start();
        }

        /// <summary>Stops listening and closes open connections; new connects are refused afterwards.</summary>
        public void Stop()
        {
            lock (_clients)
            {
                if (_listener != null)
                {
                    _listener.Stop();
                    _listener = null;
                }
                foreach (TcpClient client in _clients)
                {
                    client.Close();
                }
                _clients.Clear();
            }
        }

        /// <summary>State of a relay coil by 1-based coil number (17..22).</summary>
        public bool GetCoil(int coilNumber)
        {
            lock (_relays)
            {
                return _relays[RelayIndex(coilNumber)];
            }
        }

        /// <summary>Sets a relay coil by 1-based coil number (17..22).</summary>
        public void SetCoil(int coilNumber, bool on)
        {
            lock (_relays)
            {
                _relays[RelayIndex(coilNumber)] = on;
            }
        }

        private static int RelayIndex(int coilNumber)
        {
            if (coilNumber < FirstRelayCoil || coilNumber >= FirstRelayCoil + RelayCount)
            {
                throw new ArgumentOutOfRangeException(nameof(coilNumber), "Relay coils are 17 to 22.");
            }
            return coilNumber - FirstRelayCoil;
        }

        private void AcceptLoop(TcpListener listener)
        {
            try
            {
                while (true)
                {
                    TcpClient client = listener.AcceptTcpClient();
                    lock (_clients)
                    {
                        if (_listener != listener)
                        {
                            // Stop ran while this client was being accepted.
                            client.Close();
                            return;
                        }
                        _clients.Add(client);
                    }
                    new Thread(() => Serve(client)) { IsBackground = true }.Start();
                }
            }
            catch (Exception ex) when (ex is SocketException || ex is ObjectDisposedException || ex is InvalidOperationException)
            {
                // The listener was stopped.
            }
        }

        private void Serve(TcpClient client)
        {
            try
            {
                NetworkStream stream = client.GetStream();
                byte[] header;
                while ((header = ReadExactly(stream, 7)) != null)
                {
                    int length = (header[4] << 8) | header[5];
                    byte[] request = length >= 2 && length <= 254 ? ReadExactly(stream, length - 1) : null;
                    if (request == null)
                    {
                        break;
                    }
                    byte[] reply = Handle(request);
                    var frame = new byte[7 + reply.Length];
                    Buffer.BlockCopy(header, 0, frame, 0, 4);
                    frame[4] = (byte)((reply.Length + 1) >> 8);
                    frame[5] = (byte)(reply.Length + 1);
                    frame[6] = header[6];
                    Buffer.BlockCopy(reply, 0, frame, 7, reply.Length);
                    stream.Write(frame, 0, frame.Length);
                }
            }
            catch (Exception ex) when (ex is IOException || ex is SocketException || ex is ObjectDisposedException)
            {
                // The client went away or the module was stopped.
            }
            finally
            {
                lock (_clients)
                {
                    _clients.Remove(client);
                }
                client.Close();
            }
        }

        /// <summary>Answers one request PDU with a reply PDU or an exception reply.</summary>
        private byte[] Handle(byte[] pdu)
        {
            byte function = pdu[0];
            if (function != 0x01 && function != 0x05)
            {
                return new byte[] { (byte)(function | 0x80), 0x01 };
            }
            int address = pdu.Length == 5 ? (pdu[1] << 8) | pdu[2] : -1;
            int value = pdu.Length == 5 ? (pdu[3] << 8) | pdu[4] : -1;
            int first = FirstRelayCoil - 1;
            bool read = function == 0x01;
            if (read ? value < 1 || value > 2000 : value != 0xFF00 && value != 0x0000)
            {
                return new byte[] { (byte)(function | 0x80), 0x03 };
            }
            if (address < first || address + (read ? value : 1) > first + RelayCount)
            {
                return new byte[] { (byte)(function | 0x80), 0x02 };
            }
            if (!read)
            {
                SetCoil(address + 1, value == 0xFF00);
                CoilWritten?.Invoke(address + 1, value == 0xFF00);
                return pdu;
            }

            var reply = new byte[2 + (value + 7) / 8];
            reply[0] = 0x01;
            reply[1] = (byte)(reply.Length - 2);
            lock (_relays)
            {
                for (int i = 0; i < value; i++)
                {
                    reply[2 + i / 8] |= (byte)(_relays[address - first + i] ? 1 << (i % 8) : 0);
                }
            }
            return reply;
        }

        /// <summary>Reads exactly count bytes; null when the connection closes first.</summary>
        private static byte[] ReadExactly(NetworkStream stream, int count)
        {
            var buffer = new byte[count];
            for (int read = 0, n; read < count; read += n)
            {
                if ((n = stream.Read(buffer, read, count - read)) == 0)
                {
                    return null;
                }
            }
            return buffer;
        }
    }
}
