using System;
using Advantech.Adam;
namespace Dispatch.Services.Dispatch.Adam6060
{
    /// <summary>
    /// A Wrapper For Talking To A 6060
    /// </summary>
    class A6060Wrapper
    {
        #region Constructor

        /// <summary>
        /// Creates A Wrapper To Talk To The A6060At The Specified IP Address
        /// </summary>
        /// <param name="ipAddress">The IP Address At Which This Wrapper Should Connect To</param>
        public A6060Wrapper(string ipAddress)
        {
            // Construction only stores the address. Each call opens and closes its own connection.
            _ipAddress = ipAddress;
        }

        #endregion

        #region Constants/Data Members

        // first address for the do readings
        private const int DoStart = 17;

        // total number of channels
        public const int TotalChannels = 6;

        // the ip address associated with this wrapper
        private string _ipAddress;

        /// <summary>
        /// Whether We Can Connect To The A6060 Or Not
        /// </summary>
        public bool CanConnect
        {
            // This reflects only the most recent GetChannels or Trigger attempt.
            get;
            private set;
        }

        #endregion

        #region Public Methods

        /// <summary>
        /// Gets The State Of All Six Channels For This System
        /// </summary>
        /// <returns>The List Of Six States</returns>
        public virtual bool[] GetChannels()
        {
            // The array stays all false when the connection cannot be opened.
            bool[] channels = new bool[TotalChannels];
            using(var conn = new A6060Connection(_ipAddress))
            {
                CanConnect = conn.Connected;
                if (CanConnect)
                {
                    // One request reads TotalChannels coils starting at DoStart, and the out
                    // parameter replaces the array.
                    conn.ConSocket.Modbus().ReadCoilStatus(DoStart, TotalChannels, 
                        out channels);
                }
            }
            return channels;
        }

        /// <summary>
        /// To Tell The A6060 To Change The State Of A Relay
        /// </summary>
        /// <param name="channelIdx">The Index Of The Channel</param>
        /// <param name="enableRelay">Whether To Enable The Relay Or Not</param>
        /// <returns></returns>
        public virtual bool Trigger(int channelIdx, bool enableRelay)
        {
            bool success = false;
            using (var conn = new A6060Connection(_ipAddress))
            {
                CanConnect = conn.Connected;
                if (CanConnect)
                {
                    // Channel index 0..5 maps to coils DoStart..DoStart+5. For example, channel 2
                    // is coil 19.
                    conn.ConSocket.Modbus().ForceSingleCoil(DoStart + channelIdx,
                        enableRelay);
                    // True means the connection opened and the write did not throw. An exception
                    // from the write reaches the caller after the connection is disposed.
                    success = true;
                }
            }
            return success;
        }

        #endregion
    }
}
