using System;
using System.Diagnostics;
using System.Runtime.Serialization;
using System.Threading.Tasks;
using Dispatch.Common;
using Dispatch.Properties;
using Unity;

namespace Dispatch.Services.Dispatch.ASCII
{
    /// <summary>
    /// Dispatch Service For ASCII Commands
    /// </summary>
    [Serializable]
    class ASCIICommandSvc : BaseDispatch
    {
        #region Constructor

        /// <summary>
        /// Initializes An ASCII Command Dispatch System
        /// </summary>
        [InjectionConstructor]
        public ASCIICommandSvc()
            : base()
        {
            // This service has no children, and Children is left unassigned.
            Name = "ASCII Command";
            IsEnabled = true;
            Command = string.Empty;
            // Connection defaults to TCP.
            _connection = Resources._TCP;
        }

        /// <summary>
        /// Deserialization constructor used to recreate a previously saved 
        /// Dispatch services object
        /// </summary>
        /// <param name="info">Object data to populate</param>
        /// <param name="context">Holding Context For Serialization Process</param>
        public ASCIICommandSvc(SerializationInfo info, StreamingContext context)
            : base()
        {
            // Restoring stops at the first missing or mistyped key. Fields after it keep their
            // defaults; for example, Command stays null if only "Command" is missing.
            try
            {
                Name = (string)info.GetValue("Name", typeof(string));
                IsEnabled = (bool)info.GetValue("IsEnabled", typeof(bool));
                IPAddress = (string)info.GetValue("IPAddress", typeof(string));
                Port = (int)info.GetValue("Port", typeof(int));
                Connection = (string)info.GetValue("Connection", typeof(string));
                Command = (string)info.GetValue("Command", typeof(string));
            }
            catch
            { }
        }

        #endregion

        #region Data Members

        // the ip address
        private string _ipAddress;

        // the port number
        private int _port;

        // the command to send
        private string _command;

        // the connection type
        private string _connection;

        // the wrapper used to send the command
        private ASCIIWrapper _asciiWrapper;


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
                    // A cached connection still goes to the old address, so it is closed.
                    CloseWrapper();
                    FirePropertyChanged("IPAddress");
                }
            }
        }

        /// <summary>
        /// Gets And Sets The Port Number To Use
        /// </summary>
        public int Port
        {
            get
            {
                return _port;
            }
            set
            {
                if (_port != value)
                {
                    _port = value;
                    CloseWrapper();
                    FirePropertyChanged("Port");
                }
            }
        }

        /// <summary>
        /// Gets And Sets The Command To Use
        /// </summary>
        public string Command
        {
            get
            {
                return _command;
            }
            set
            {
                if (_command != value)
                {
                    _command = value;
                    FirePropertyChanged("Command");
                }
            }
        }

        /// <summary>
        /// Gets And Sets The Connection Type
        /// </summary>
        public string Connection
        {
            get
            {
                return _connection;
            }
            set
            {
                if (_connection != value)
                {
                    _connection = value;
                    FirePropertyChanged("Connection");
                }
            }
        }


        #endregion

        #region Private Methods

        /// <summary>
        /// Sends The Command Over The Configured Connection
        /// </summary>
        /// <returns>Whether The Command Was Sent Or Not</returns>
        [DebuggerStepThrough]
        private async Task<bool> TriggerAsync()
        {
            // There is no await, so the connect and send run on the caller's thread before the
            // task is returned.
            bool success = false;

            // A null or empty command sends nothing and reports false.
            if (!string.IsNullOrEmpty(Command))
            {
                try
                {
                    // The wrapper is cached and rebuilt when the connection type differs, which
                    // ConnectionType stores upper-cased. A new IP address or port closes it.
                    if (_asciiWrapper == null 
                        || _asciiWrapper.ConnectionType != _connection.ToUpper())
                    {
                        CloseWrapper();
                        _asciiWrapper = new ASCIIWrapper(_ipAddress, _port, _connection);
                    }
                    // The command is sent exactly as entered, with no delimiter appended. A failed
                    // send closes the connection, so the next trigger connects again.
                    success = _asciiWrapper.SendCommand(Command);
                    if (!success)
                    {
                        CloseWrapper();
                    }
                }
                catch (Exception e)
                {
                    LoggerSvc.Log("Threw while sending ASCII Command " + Command, e);
                }
            }
            return success;
        }

        /// <summary>
        /// Closes The Cached Connection, If Any
        /// </summary>
        private void CloseWrapper()
        {
            if (_asciiWrapper != null)
            {
                _asciiWrapper.Dispose();
                _asciiWrapper = null;
            }
        }

        #endregion

        #region BaseDispatch

        /// <summary>
        /// Overridden public Trigger method. This triggers the service that's described by this class
        /// </summary>
        /// <returns>Whether The Trigger Was Successful Or Not</returns>
        [DebuggerStepThrough]
        public async override Task<bool> Trigger()
        {
            bool success = await TriggerAsync();
            // IsEnabled follows the result of the last trigger and is saved with the object, so a
            // failed send is persisted as disabled.
            IsEnabled = success;
            return success;
        }
    
        /// <summary>
        /// Called On Serialization
        /// </summary>
        /// <param name="info">Serialized Data</param>
        /// <param name="context">The Streaming Context</param>
        public override void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            // These keys must match the deserialization constructor. The wrapper is not saved and
            // is rebuilt on the next trigger.
            info.AddValue("Name", Name, typeof(string));
            info.AddValue("IsEnabled", IsEnabled, typeof(bool));
            info.AddValue("IPAddress", IPAddress, typeof(string));
            info.AddValue("Port", Port, typeof(int));
            info.AddValue("Connection", Connection, typeof(string));
            info.AddValue("Command", Command, typeof(string));
        }

        protected override void Dispose(bool disposing)
        {
            CloseWrapper();
            base.Dispose(disposing);
        }

        #endregion
    }
}
