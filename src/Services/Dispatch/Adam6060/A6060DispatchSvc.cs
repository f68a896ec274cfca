using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Net.Sockets;
using System.Runtime.Serialization;
using System.Threading;
using System.Threading.Tasks;
using Dispatch.Common;
using Dispatch.Properties;
using Unity;

namespace Dispatch.Services.Dispatch.Adam6060
{
    /// <summary>
    /// Dispatch For Adam Controllers
    /// </summary>
    [Serializable]
    class A6060DispatchSvc : BaseDispatch
    {
        #region Constructor/Destructor

        /// <summary>
        /// Creates an Adam6060Dispatch Object. When this constructor is called, it sets 
        /// up six children (i.e. six relays) and sets up one timer to poll each relay for status
        /// </summary>
        /// <param name="ipAddress">The target IP address for this controller</param>
        [InjectionConstructor]
        public A6060DispatchSvc(string ipAddress)
            : base()
        {
            // This builds a top-level controller that owns one wrapper and one polling timer. Its
            // relays use the controller's wrapper.
            Name = "Adam 6060";
            Children = new List<IDispatchSvc>();
            // The fake-IP sentinel leaves IPAddress unset and selects the fake wrapper, which
            // reports every relay as off and never triggers.
            if (ipAddress != Resources._FakeIp)
            {
                // The IPAddress setter already builds a wrapper. The next line replaces it with an
                // equivalent one.
                IPAddress = ipAddress;
                _wrapper = new A6060Wrapper(IPAddress);
            }
            else
            {
                _wrapper = new FakeA6060Wrapper();
            }
            // This must run after a wrapper is assigned, because Init reads the channel states
            // through Wrapper.
            Init();
        }

        /// <summary>
        /// A6060Dispatch Constructor
        /// </summary>
        /// <param name="parent"></param>
        /// <param name="childIdx"></param>
        private A6060DispatchSvc(A6060DispatchSvc parent, int childIdx)
            : base()
        {
            // Relay child. Once _parent is set, Wrapper returns the parent's wrapper, so the
            // wrapper the IPAddress setter builds here is never used.
            Children = new List<IDispatchSvc>();
            IPAddress = Resources._FakeIp;
            _parent = parent;
            _childIdx = childIdx;
        }

        /// <summary>
        /// Deserialization constructor used to recreate a previously saved 
        /// Dispatch services object
        /// </summary>
        /// <param name="info">Object data to populate</param>
        /// <param name="context">Holding Context For Serialization Process</param>
        public A6060DispatchSvc(SerializationInfo info, StreamingContext context)
            : base()
        {
            // These keys must match GetObjectData. IsEnabled is not stored, so it starts false and
            // is corrected by the first poll.
            _childIdx = (int)info.GetValue("_childIdx", typeof(int));
            Name = (string)info.GetValue("Name", typeof(string));
            IPAddress = (string)info.GetValue("IPAddress", typeof(string));
            Children = new List<IDispatchSvc>();
            List<string> childrenStrings = (List<string>)info.GetValue("Children", typeof(List<string>));
            childrenStrings.ForEach((child) => 
            {
                A6060DispatchSvc childService = child.Deserialize<A6060DispatchSvc>();
                // _parent is not serialized, so each restored relay is linked to this controller
                // again.
                childService._parent = this;
                Children.Add(childService);
            });
            // Only the controller has children, so only it gets a wrapper and a timer. Relays keep
            // relying on the parent.
            if (Children.Count > 0)
            {
                // A controller built with the fake-IP sentinel never set IPAddress, so it is null.
                _wrapper = IPAddress != null && IPAddress != Resources._FakeIp ? 
                    new A6060Wrapper(IPAddress) : new FakeA6060Wrapper();
                // The first poll runs after 1 s and then every 1 s on a thread-pool thread.
                _updateTimer = new Timer((obj) => { UpdateStatus(); }, null, 
                    TimeSpan.FromSeconds(1), TimeSpan.FromSeconds(1));
            }
        }

        #endregion

        #region Data Members

        // the systems ip address
        private string _ipAddress;

        /// <summary>
        /// Gets And Sets The IP Address To Use
        /// </summary>
        public string IPAddress
        {
            get
            {
                return _ipAddress;
            }
            set
            {
                if (_ipAddress != value)
                {
                    _ipAddress = value;
                    // The lock keeps a poll in progress from seeing the wrapper swapped between
                    // its two calls through Wrapper.
                    lock (_timerLock)
                    {
                        // This always builds a real wrapper, even for the fake-IP sentinel.
                        _wrapper =  new A6060Wrapper(IPAddress);
                    }
                    FirePropertyChanged("IPAddress");
                }
            }
        }
        // the wrapper for common/repetitive tasks
        private A6060Wrapper _wrapper;

        /// <summary>
        /// If a parent exists, return its wrapper, otherwise, return our own
        /// </summary>
        private A6060Wrapper Wrapper
        {
            get
            {
                // All six relays go through one wrapper, so they share the controller's IP
                // address.
                return _parent == null ? _wrapper : _parent.Wrapper;
            }
        }
        // our parent
        private A6060DispatchSvc _parent;

        // which child are we
        private int _childIdx;

        /// <summary>
        /// This guards _wrapper replacement against UpdateStatus, which runs on timer threads.
        /// </summary>
        private readonly object _timerLock = new object();

        // polling timer object
        private Timer _updateTimer;

        #endregion

        #region Private Methods

        /// <summary>
        /// Initializes this controller. This sets up the six children (and their names), and initializes the polling timer
        /// </summary>
        private void Init()
        {
            // One read gives the starting state of all relays. If the device is unreachable, every
            // value is false.
            bool[] channels = Wrapper.GetChannels();

            for (int i = 0; i < A6060Wrapper.TotalChannels; ++i )
            {
                // The index is 0-based and the name 1-based. For example, index 0 becomes "Relay
                // 1" and drives coil DoStart + 0.
                A6060DispatchSvc child = new A6060DispatchSvc(this, i)
                {
                    Name = String.Format("Relay {0}", i + 1),
                    IsEnabled = channels[i]
                };
                Children.Add(child);
            }

            // Timer callbacks raise PropertyChanged on thread-pool threads, not on the UI thread.
            _updateTimer = new Timer((obj) => { UpdateStatus(); }, null, 
                TimeSpan.FromSeconds(1), TimeSpan.FromSeconds(1));
        }

        /// <summary>
        /// Updates the staus. This iterates the parents collection of children (relays) and sets the 
        /// IsEnabled appropriately
        /// </summary>
        private void UpdateStatus()
        {
            lock (_timerLock)
            {
                // If the connection fails, vals is all false, so every relay shows off.
                bool[] vals = Wrapper.GetChannels();
                if (_parent == null)
                {
                    // Only the controller reflects reachability. Relays reflect coil state.
                    IsEnabled = Wrapper.CanConnect;
                }

                for (int i = 0; i < A6060Wrapper.TotalChannels; ++i)
                {
                    // Children are matched by _childIdx rather than list position, so their order
                    // in the list does not matter. Every child must be an A6060DispatchSvc.
                    var child = Children.FirstOrDefault((svc) => 
                    { 
                        return ((A6060DispatchSvc)svc)._childIdx == i; 
                    }) as A6060DispatchSvc;
                    if (child != null)
                    {
                        child.IsEnabled = vals[i];
                    }
                }
            }
        }

        #endregion

        #region BaseDispatch Methods

        /// <summary>
        /// Triggers The Dispatch Event By Telling The Controller To Change The State Of This Relay
        /// </summary>
        /// <returns>Whether The Trigger Event Occured Or Not</returns>
        [DebuggerStepThrough]
        public async override Task<bool> Trigger()
        {
            // Task.Run keeps the blocking socket connect and write off the caller's thread.
            return await Task.Run(() =>
            {
                // The target state is the inverse of the last polled state, which can be up to
                // about one second old.
                return Wrapper.Trigger(_childIdx, !IsEnabled);
            });
        }

        /// <summary>
        /// Called On Serialization
        /// </summary>
        /// <param name="info">Serialized Data</param>
        /// <param name="context">The Streaming Context</param>
        public override void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            // primitive types
            info.AddValue("_childIdx", _childIdx, typeof(int));
            // IsEnabled and _parent are not written. The deserialization constructor rebuilds
            // both.
            info.AddValue("Name", Name, typeof(string));
            info.AddValue("IPAddress", IPAddress, typeof(string));

            List<string> children = new List<string>();
            Children.ForEach((child) => 
            { 
                // Each relay is stored as its own serialized string inside the list.
                children.Add(child.Serialize());
            });
            info.AddValue("Children", children, typeof(List<string>));
        }

        protected override void Dispose(bool disposing)
        {
            // Only the controller owns a timer. Disposing it stops all further polls.
            if (_updateTimer != null)
            {
                _updateTimer.Dispose();
                _updateTimer = null;
            }
            base.Dispose(disposing);
        }
        #endregion
    }
}
