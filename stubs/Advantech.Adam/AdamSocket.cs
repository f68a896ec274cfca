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
        private readonly Modbus _modbus;
        private TcpClient _client;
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
            get { return _client != null && _client.Connected; }
        }

        /// <summary>
        /// Sets the connect, send and receive timeouts of the next Connect, in milliseconds.
        /// </summary>
        public void SetTimeout(int connectTimeout, int sendTimeout, int receiveTimeout)
        {
            _connectTimeout = connectTimeout;
            _sendTimeout = sendTimeout;
            _receiveTimeout = receiveTimeout;
        }

        /// <summary>
        /// Connects to the module over TCP; false (and unconnected) when refused, unreachable or
        /// timed out.
        /// </summary>
        public bool Connect(string ipAddress, ProtocolType protocolType, int port)
        {
            Disconnect();

            var client = new TcpClient { SendTimeout = _sendTimeout, ReceiveTimeout = _receiveTimeout };
            try
            {
                IAsyncResult pending = client.BeginConnect(ipAddress, port, null, null);
                if (!pending.AsyncWaitHandle.WaitOne(_connectTimeout))
                {
                    client.Close();
                    return false;
                }
                client.EndConnect(pending);
                _client = client;
                return true;
            }
            catch (SocketException)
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
            if (_client == null)
            {
                return false;
            }
            _client.Close();
            _client = null;
            return true;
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
            get { return Connected ? _client.GetStream() : null; }
        }
    }
}
