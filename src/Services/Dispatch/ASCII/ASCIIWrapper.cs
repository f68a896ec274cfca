/*
 * Opens one TCP or UDP connection to an address and port when built, then sends ASCII text over
 * it; the services that use it cache one instance and dispose it after a failed send. The
 * connection type is upper-cased once, and any type containing "TCP" selects a TcpClient and its
 * stream, while every other type selects a connected UdpClient. TriggerAlarm and ClearAlarm build
 * a short message from the alarm number and pass it to SendCommand, which picks SendTCP or SendUDP
 * by the same test. Send failures are traced and returned as false, not thrown.
 */
using System;
using System.Diagnostics;
using System.Net.Sockets;
using System.Text;
namespace Dispatch.Services.Dispatch.ASCII
{
    /// <summary>
    /// Wrapper Around Communicating With ASCII Commands
    /// </summary>
    class ASCIIWrapper : IDisposable
    {
        #region Constructor / Destructor

        /// <summary>
        /// Creates ASCII Wrapper With IP / Port
        /// </summary>
        /// <param name="ipAddress"></param>
        /// <param name="port"></param>
        public ASCIIWrapper(string ipAddress, int port, string connectionType)
        {
            // Upper-casing once lets the Contains tests and callers comparing ConnectionType
            // ignore case, so "tcp" and "TCP" act alike. A null type throws here, outside the
            // catch.
            _connectionType = connectionType.ToUpper();

            try
            {
                // Any value containing TCP takes this branch; any other value falls through to
                // UDP.
                if (_connectionType.Contains("TCP"))
                {
                    _tcpClient = new TcpClient(ipAddress, port);

                    stream = _tcpClient.GetStream();
                }
                else
                {
                    _udpClient = new UdpClient();

                    // Connect fixes the default remote endpoint, so later Send calls need no
                    // address; a name that cannot be resolved throws into the catch below.
                    _udpClient.Connect(ipAddress, port);
                }
            }
            catch
            {
                // On any connect failure all three fields are cleared, so the check below sees no
                // client.
                _tcpClient = null;
                _udpClient = null;
                stream = null;
            }

            // Throwing means a caller never holds a wrapper without a client; the dispatch
            // services catch and log this.
            if (_tcpClient == null && _udpClient == null)
            {
                //no network connection so we have to throw.
                throw new Exception("Unable to connect");
            }
        }

        #endregion

        #region Data Members

        /// <summary>
        /// Each alarm message is the decimal alarm number, then one of these command letters, then
        /// the delimiter.
        /// </summary>
        private static Char TriggerAlarmCommand = 'E';
        private static Char ClearAlarmCommand = 'l';
        private static Char ASCIIDelimiter = 'a';

        // for non-connectionless
        private TcpClient _tcpClient;

        // stream for tcp
        NetworkStream stream;


        // udp client
        private UdpClient _udpClient;

        // the connection type
        private string _connectionType = String.Empty;

        /// <summary>
        /// Owners compare this upper-cased value with their own setting to decide whether to
        /// rebuild the wrapper.
        /// </summary>
        public string ConnectionType
        {
            get { return _connectionType; }
        }

        #endregion

        #region Public Methods

        /// <summary>
        /// Triggers An Alarm
        /// </summary>
        /// <param name="alarm">The Alarm To Send</param>
        /// <returns>Success Or Failure</returns>
        public bool TriggerAlarm(int alarm)
        {
            bool success = true;

            try
            {
                // For alarm 3 this gives "3Ea"; a negative number keeps its sign, so -2 gives
                // "-2Ea".
                string value = Convert.ToString(alarm) + TriggerAlarmCommand + ASCIIDelimiter;

                success = SendCommand(value);
            }
            catch (Exception e)
            {
                Trace.WriteLine("Exception in TriggerAlarm " + e.Message);
                success = false;
            }

            return success;
        }

        /// <summary>
        /// Clears An Alarm
        /// </summary>
        /// <param name="alarm">Alarm To Clear</param>
        /// <returns>Success Or Failure</returns>
        public bool ClearAlarm(int alarm)
        {
            bool success = true;

            try
            {
                // Same format with the clear letter, so alarm 12 gives "12la".
                string value = Convert.ToString(alarm) + ClearAlarmCommand + ASCIIDelimiter;

                success = SendCommand(value);
            }
            catch (Exception e)
            {
                Trace.WriteLine("Exception in ClearAlarm " + e.Message);
                success = false;
            }

            return success;
        }

        /// <summary>
        /// Sends the text exactly as given, with no delimiter added, using the same test as the
        /// constructor so it reaches the client that was made.
        /// </summary>
        public bool SendCommand(string command)
        {
            bool success = false;

            if (_connectionType.Contains("TCP"))
            {
                success = SendTCP(command);
            }
            else
            {
                success = SendUDP(command);
            }

            return success;
        }

        public bool SendTCP(string message)
        {
            bool success = false;

            try
            {
                // ASCII encoding turns each character outside that range into a question-mark
                // byte.
                Byte[] messageByte = System.Text.Encoding.ASCII.GetBytes(message);

                stream.Write(messageByte, 0, messageByte.Length);

                // Returning from Write and Flush without error counts as success; no reply is
                // read.
                stream.Flush();

                success = true;
            }
            catch (Exception e)
            {
                Trace.WriteLine("Exception in SendTCP " + e.Message);
                success = false;
            }

            return success;
            }

        public bool SendUDP(string message)
        {
            bool success = false;

            try
            {
                Byte[] messageByte = Encoding.ASCII.GetBytes(message);

                int bytesSent = _udpClient.Send(messageByte, messageByte.Length);

                // The whole message goes in one datagram, and success needs the reported byte
                // count to reach the message length.
                if (bytesSent >= messageByte.Length)
                {
                    success = true;
                }
            }
            catch (Exception e)
            {
                Trace.WriteLine("Exception in SendUDP " + e.Message);
                success = false;
            }

            return success;
            }

        #endregion

        #region IDisposable

        /// <summary>
        /// Closes the stream before its TcpClient and nulls each field, so a second call does
        /// nothing.
        /// </summary>
        public void Dispose()
        {
            if (stream != null)
            {
                stream.Close();
                stream = null;
            }
            if (_tcpClient != null)
            {
                _tcpClient.Close();
                _tcpClient = null;
            }
            if (_udpClient != null)
            {
                _udpClient.Close();
                _udpClient = null;
            }
        }

        #endregion
    }
}
