namespace Dispatch.Services.Dispatch.Adam6060
{
    /// <summary>
    /// For Testing Purposes
    /// </summary>
    class FakeA6060Wrapper : A6060Wrapper
    {
        /// <summary>
        /// The empty address is never used, because both overrides skip the network. CanConnect
        /// stays false, so the controller shows as disabled.
        /// </summary>
        public FakeA6060Wrapper()
            : base(string.Empty)
        {
        }

        /// <summary>
        /// Gets The State Of All Six Channels For This System
        /// </summary>
        /// <returns>The List Of Six States</returns>
        public override bool[] GetChannels()
        {
            // Every relay is always reported as off.
            bool[] channels = new bool[TotalChannels];
            return channels;
        }

        /// <summary>
        /// To Tell The A6060 To Change The State Of A Relay
        /// </summary>
        /// <param name="channelIdx">The Index Of The Channel</param>
        /// <param name="enableRelay">Whether To Enable The Relay Or Not</param>
        /// <returns></returns>
        public override bool Trigger(int channelIdx, bool enableRelay)
        {
            // Every trigger always reports failure.
            return false;
        }
    }
}
