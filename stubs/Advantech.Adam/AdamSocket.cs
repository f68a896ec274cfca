// Stand-in for Advantech's Adam .NET library, written for Dispatch because it is not served here:
// a real Modbus TCP client with only the members Dispatch calls.
using System;
using System.Net.Sockets;

namespace Advantech.Adam
{
    /// <summary>
    /// A TCP connection to an ADAM module, with the Modbus client that talks over it.
    /// </summary>
    public class AdamSocket
    {
        private readonly object _sync = new object();
        private readonly Modbus _modbus;
        private TcpClient _client;
        private NetworkStream _stream;
        private int _connectTimeout = 3000;
        private int _sendTimeout = 3000;
        private int _receiveTimeout = 3000;

        /// <summary>
        /// Creates an unconnected socket.
        /// </summary>
        public AdamSocket()
        {
            _modbus = new Modbus(this);
        }

        /// <summary>
        /// Whether the socket is connected.
        /// </summary>
        public bool Connected
        {
            get
            {
                lock (_sync)
                {
                    return _client != null && _client.Connected;
                }
            }
        }

        /// <summary>
        /// Sets the connect, send and receive timeouts in milliseconds (0 or less waits forever).
        /// </summary>
        public void SetTimeout(int connectTimeout, int sendTimeout, int receiveTimeout)
        {
            lock (_sync)
            {
                _connectTimeout = connectTimeout;
                _sendTimeout = sendTimeout;
                _receiveTimeout = receiveTimeout;
                if (_client != null)
                {
                    ApplyTimeouts(_client);
                }
            }
        }

        /// <summary>
        /// Connects to the module; false (and unconnected) when refused, unreachable or timed out.
        /// Only ProtocolType.Tcp is supported.
        /// </summary>
        public bool Connect(string ipAddress, ProtocolType protocolType, int port)
        {
            if (protocolType != ProtocolType.Tcp)
            {
                return false;
            }
            Disconnect();

            var client = new TcpClient();
            try
            {
                IAsyncResult pending = client.BeginConnect(ipAddress, port, null, null);
                int wait = _connectTimeout > 0 ? _connectTimeout : System.Threading.Timeout.Infinite;
                if (!pending.AsyncWaitHandle.WaitOne(wait))
                {
                    client.Close();
                    return false;
                }
                client.EndConnect(pending);
                ApplyTimeouts(client);
                lock (_sync)
                {
                    _client = client;
                    _stream = client.GetStream();
                }
                return true;
            }
            catch (SocketException)
            {
                client.Close();
                return false;
            }
            catch (ObjectDisposedException)
            {
                client.Close();
                return false;
            }
        }

        /// <summary>
        /// Closes the connection; false when there was none.
        /// </summary>
        public bool Disconnect()
        {
            lock (_sync)
            {
                if (_client == null)
                {
                    return false;
                }
                if (_stream != null)
                {
                    _stream.Close();
                }
                _client.Close();
                _stream = null;
                _client = null;
                return true;
            }
        }

        /// <summary>
        /// The Modbus client that talks over this socket.
        /// </summary>
        public Modbus Modbus()
        {
            return _modbus;
        }

        /// <summary>
        /// The open stream, or null when not connected.
        /// </summary>
        internal NetworkStream Stream
        {
            get
            {
                lock (_sync)
                {
                    return _client != null && _client.Connected ? _stream : null;
                }
            }
        }

        private void ApplyTimeouts(TcpClient client)
        {
            client.SendTimeout = _sendTimeout > 0 ? _sendTimeout : 0;
            client.ReceiveTimeout = _receiveTimeout > 0 ? _receiveTimeout : 0;
        }
    }
}
