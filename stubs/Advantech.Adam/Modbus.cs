// Stand-in for Advantech's Adam .NET library, written for Dispatch because it is not served here:
// a real Modbus TCP client with only the members Dispatch calls.
using System;
using System.IO;
using System.Net.Sockets;

namespace Advantech.Adam
{
    /// <summary>
    /// Modbus TCP client over an AdamSocket. Coil numbers are 1-based as in the module's Modbus
    /// map (coil 00017 is address 16 in the frame).
    /// </summary>
    public class Modbus
    {
        private const byte ReadCoils = 0x01;
        private const byte WriteSingleCoil = 0x05;
        private const byte UnitId = 1;

        private readonly AdamSocket _socket;
        private ushort _transactionId;

        internal Modbus(AdamSocket socket)
        {
            _socket = socket;
        }

        /// <summary>
        /// Reads totalPoints coils from 1-based coil startIndex. On failure returns false and
        /// data holds totalPoints false values.
        /// </summary>
        public bool ReadCoilStatus(int startIndex, int totalPoints, out bool[] data)
        {
            data = new bool[totalPoints];

            int address = startIndex - 1;
            byte[] request = { ReadCoils, (byte)(address >> 8), (byte)address,
                (byte)(totalPoints >> 8), (byte)totalPoints };
            byte[] reply = Transact(request);
            int byteCount = (totalPoints + 7) / 8;
            if (reply == null || reply.Length != 2 + byteCount || reply[1] != byteCount)
            {
                return false;
            }

            for (int i = 0; i < totalPoints; i++)
            {
                data[i] = (reply[2 + i / 8] & (1 << (i % 8))) != 0;
            }
            return true;
        }

        /// <summary>
        /// Switches the 1-based coil index on or off; true when the module echoes the request.
        /// </summary>
        public bool ForceSingleCoil(int index, bool data)
        {
            int address = index - 1;
            byte[] request = { WriteSingleCoil, (byte)(address >> 8), (byte)address,
                (byte)(data ? 0xFF : 0x00), 0x00 };
            byte[] reply = Transact(request);
            if (reply == null || reply.Length != request.Length)
            {
                return false;
            }
            for (int i = 0; i < request.Length; i++)
            {
                if (reply[i] != request[i])
                {
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// Sends one request PDU and returns the reply PDU, or null on an exception reply, a
        /// malformed reply or a socket failure (which also drops the connection).
        /// </summary>
        private byte[] Transact(byte[] pdu)
        {
            NetworkStream stream = _socket.Stream;
            if (stream == null)
            {
                return null;
            }

            ushort id = ++_transactionId;
            int length = pdu.Length + 1;
            var frame = new byte[7 + pdu.Length];
            frame[0] = (byte)(id >> 8);
            frame[1] = (byte)id;
            frame[4] = (byte)(length >> 8);
            frame[5] = (byte)length;
            frame[6] = UnitId;
            Buffer.BlockCopy(pdu, 0, frame, 7, pdu.Length);

            try
            {
                stream.Write(frame, 0, frame.Length);

                byte[] header = ReadExactly(stream, 7);
                int replyId = (header[0] << 8) | header[1];
                int protocol = (header[2] << 8) | header[3];
                int replyLength = (header[4] << 8) | header[5];
                if (replyId != id || protocol != 0 || replyLength < 3 || replyLength > 254
                    || header[6] != UnitId)
                {
                    _socket.Disconnect();
                    return null;
                }

                byte[] reply = ReadExactly(stream, replyLength - 1);
                // An exception reply (function | 0x80) or any other function means failure.
                return reply[0] == pdu[0] ? reply : null;
            }
            catch (Exception ex) when (ex is IOException || ex is SocketException
                || ex is ObjectDisposedException)
            {
                _socket.Disconnect();
                return null;
            }
        }

        private static byte[] ReadExactly(NetworkStream stream, int count)
        {
            var buffer = new byte[count];
            int read = 0;
            while (read < count)
            {
                int n = stream.Read(buffer, read, count - read);
                if (n == 0)
                {
                    throw new IOException("The connection was closed before the reply was complete.");
                }
                read += n;
            }
            return buffer;
        }
    }
}
