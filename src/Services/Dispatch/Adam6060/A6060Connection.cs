/*
 * Opens a TCP connection to the given address on port 502 for the Modbus calls in A6060Wrapper,
 * which builds one per operation inside a using block. Any failure while connecting leaves
 * ConSocket null, so Connected reads false rather than the constructor throwing.
 */
using System;
using Advantech.Adam;

namespace Dispatch.Services.Dispatch.Adam6060
{
    class A6060Connection : IDisposable
    {
        public AdamSocket ConSocket
        {
            get;
            private set;
        }

        public A6060Connection(string ipAddress)
        {
            try
            {
                ConSocket = new AdamSocket();
                ConSocket.SetTimeout(1000, 1000, 1000);
                ConSocket.Connect(ipAddress, System.Net.Sockets.ProtocolType.Tcp, 502);
            }
            catch (Exception)
            {
                ConSocket = null;
            }
        }

        public bool Connected
        {
            get
            {
                return ConSocket != null && ConSocket.Connected;
            }
        }

        public void Dispose()
        {
            try
            {
                if (ConSocket != null)
                {
                    ConSocket.Disconnect();
                }
            }
            catch (Exception)
            {

            }
            // Cleared even when Disconnect throws.
            ConSocket = null;
        }
    }
}
