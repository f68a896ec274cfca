using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Runtime.Serialization;
using System.Threading.Tasks;
using System.Windows;
using Dispatch.Common;
using Dispatch.Services.Dispatch.ASCII;
using Dispatch.Services.Logging;
using Unity;

namespace Dispatch.Services.Dispatch
{
    /// <summary>
    /// Base Dispatch Service
    /// </summary>
    internal abstract class BaseDispatch : IDispatchSvc
    {
        #region Constructor / Destructor

        /// <summary>
        /// Constructor
        /// </summary>
        public BaseDispatch()
        {
            // The logger is resolved from the container in every constructor, including the
            // deserialization ones, so the container must be built before any dispatch object is
            // created or loaded.
            LoggerSvc = Bootstrapper.MainContainer.Resolve<ILoggerSvc>();
        }

        #endregion

        #region Abstract Methods

        //---------------------------------------------------------------------
        // Name    : Trigger
        // Purpose : To trigger (or execute) the dispatch event
        //---------------------------------------------------------------------
        /// <summary>
        /// Triggers This Dispatch
        /// </summary>
        /// <returns>Whether Dispatch Occured Or Not</returns>
        public abstract Task<bool> Trigger();

        //---------------------------------------------------------------------
        // Name    : GetObjectData
        // Purpose : For Serialization
        //---------------------------------------------------------------------
        /// <summary>
        /// The required implementation of the IDispatchSvc for our 
        /// serialization. This serializes the instance members of this class
        /// </summary>
        /// <param name="info">Object data to populate</param>
        /// <param name="context">Holding Context For Serialization Process</param>
        public abstract void GetObjectData(SerializationInfo info, StreamingContext context);

        #endregion

        #region Data Members

        // name of the dispatch
        private string _name;

        // whether this dispatch is enabled or not
        private bool _isEnabled;

        // property changed event handler
        [field: NonSerialized]
        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Storage For Children Dispatch Services
        /// </summary>
        public List<IDispatchSvc> Children { get; protected set; }

        /// <summary>
        /// Gets The Logger Service
        /// </summary>
        public ILoggerSvc LoggerSvc { get; private set; }

        /// <summary>
        /// Gets And Sets The Instance Name
        /// </summary>
        public string Name
        {
            get
            {
                return _name;
            }
            set
            {
                // The event is raised only when the value actually changes, so assigning the same
                // name again sends no notification.
                if (_name != value)
                {
                    _name = value;
                    FirePropertyChanged("Name");
                }
            }
        }

        /// <summary>
        /// Gets And Sets Whether This Dispatch Is Enabled Or Not
        /// </summary>
        public bool IsEnabled
        {
            get
            {
                return _isEnabled;
            }
            // Only subclasses change this. The relay controller sets it from polled hardware
            // state. The command service sets it from the result of the last trigger.
            protected set
            {
                if (_isEnabled != value)
                {
                    _isEnabled = value;
                    FirePropertyChanged("IsEnabled");
                }
            }
        }

        #endregion

        #region Private Methods

        /// <summary>
        /// Broadcasts That A Property On This Dispatch Object Has Changed
        /// </summary>
        /// <param name="propertyName">Name Of The Property That Has Changed</param>
        protected void FirePropertyChanged(string propertyName)
        {
            // With no subscribers this does nothing. The event field is not serialized, so
            // listeners must subscribe again after an object is deserialized.
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }

        #endregion

        #region IDisposable

        /// <summary>
        /// Performs application-defined tasks associated with freeing, 
        /// releasing, or resetting managed and unmanaged resources.
        /// </summary>
        public void Dispose()
        {
            // Subclasses release their resources by overriding Dispose(bool). Finalization is
            // suppressed because the base class holds nothing unmanaged.
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Handle object disposing
        /// </summary>
        /// <param name="disposing">Whether We Should Dispose Managed Resources Or Not</param>
        protected virtual void Dispose(bool disposing)
        {
        }

        #endregion
    }
}
