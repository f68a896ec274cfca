using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Runtime.Serialization;
using System.Threading.Tasks;
using Dispatch.Common;
using Dispatch.Properties;
using Unity;

namespace Dispatch.Services.Dispatch.ASCII
{
    /// <summary>
    /// Dispatch Service For ASCII Alarms
    /// </summary>
    [Serializable]
    class ASCIIAlarmDispatchSvc : BaseDispatch
    {
        #region Constructor

        /// <summary>
        /// Creates An ASCII Alarm Dispatch Service
        /// </summary>
        [InjectionConstructor]
        public ASCIIAlarmDispatchSvc()
            : base()
        {
            // This is the top-level alarm list. Its children exist only after Alarms is assigned.
            Name = "ASCII Alarm";
            Children = new List<IDispatchSvc>();
            IsEnabled = true;
            // Connection defaults to TCP.
            _connection = Resources._TCP;
        }

        /// <summary>
        /// Creates A Child Dispatch Service
        /// </summary>
        /// <param name="parent">The Parent Dispatch Service</param>
        /// <param name="alarm">The ASCII Alarm Index For This Alarm</param>
        private ASCIIAlarmDispatchSvc(ASCIIAlarmDispatchSvc parent, int alarm)
            : base()
        {
            // The child copies the parent's address here. Port, connection and name come from the
            // initializer in UpdateChildren.
            Children = new List<IDispatchSvc>();
            IPAddress = parent.IPAddress;
            _parent = parent;
            _alarmNumber = alarm;
        }

        /// <summary>
        /// Deserialization constructor used to recreate a previously saved 
        /// Dispatch services object
        /// </summary>
        /// <param name="info">Object data to populate</param>
        /// <param name="context">Holding Context For Serialization Process</param>
        public ASCIIAlarmDispatchSvc(SerializationInfo info, StreamingContext context)
            : base()
        {
            // These keys must match GetObjectData. IPAddress, Port and Connection must be restored
            // before Alarms, because setting Alarms builds children that copy those fields.
            Name = (string)info.GetValue("Name", typeof(string));
            IsEnabled = (bool)info.GetValue("IsEnabled", typeof(bool));
            IPAddress = (string)info.GetValue("IPAddress", typeof(string));
            Port = (int)info.GetValue("Port", typeof(int));
            Connection = (string)info.GetValue("Connection", typeof(string));
            Alarms = (string)info.GetValue("Alarms", typeof(string));
            _alarmNumber = (int)info.GetValue("Alarm", typeof(int));
            // This rebuilds the children even when the Alarms setter skipped because the restored
            // value equaled the current one. The stored "Children" entry is never read.
            UpdateChildren();
        }

        #endregion

        #region Data Members

        // the systems ip address
        private string _ipAddress;

        // the system port number
        private int _port;

        // the alarm list
        private string _alarms;

        // the connection type
        private string _connection;

        // our parent (if we are one of the children)
        private ASCIIAlarmDispatchSvc _parent;

        // the index of this alarm (if we are a child)
        private int _alarmNumber;

        // the wrapper for the alarm
        private ASCIIWrapper _asciiWrapper;

        /// <summary>
        /// Gets And Sets the systems IP Address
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
                    FirePropertyChanged("IPAddress");
                }
            }
        }

        /// <summary>
        /// Gets And Sets The System Port Number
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
                    FirePropertyChanged("Port");
                }
            }
        }

        /// <summary>
        /// Get And Sets The Alarms For This System
        /// </summary>
        public string Alarms
        {
            get
            {
                return _alarms;
            }
            set
            {
                if (_alarms != value)
                {
                    _alarms = value;
                    // All children are rebuilt from the current address, port and connection.
                    // Later changes to those settings on the parent reach the children only when
                    // Alarms is assigned again.
                    UpdateChildren();
                    FirePropertyChanged("Alarms");
                }
            }
        }

        /// <summary>
        /// Gets And Sets The Connection Type For This System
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

        private void UpdateChildren()
        {
            // A new list replaces the old one, so the old child objects and their cached wrappers
            // are dropped.
            Children = new List<IDispatchSvc>();
            // For example, "3, 5,x,3,-2" gives Alarm 3, Alarm 5 and Alarm -2. "x" fails to parse,
            // and the second 3 is skipped as a duplicate name.
            // An alarm list never assigned is saved as null and gives no children.
            string[] alarms = (_alarms ?? String.Empty).Split(',');
            for (int i = 0; i < alarms.Count(); i++)
            {
                int num;
                if (Int32.TryParse(alarms[i], out num))
                {
                    string alarmName = String.Format("Alarm {0}", num);
                    if (Children.Exists(x => x.Name == alarmName) == false)
                    {
                        Children.Add(new ASCIIAlarmDispatchSvc(this, num)
                        {
                            Name = alarmName,
                            IsEnabled = true,
                            IPAddress = _ipAddress,
                            Port = _port,
                            Connection = _connection
                        });
                    }
                }
            }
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

        #region BaseDispatch Methods

        /// <summary>
        /// Triggers This Alarm
        /// </summary>
        /// <returns>Whether This Dispatch Was Successful Or Not</returns>
        [DebuggerStepThrough]
        public async override Task<bool> Trigger()
        {
            // There is no await, so the connect and send run on the caller's thread before the
            // task is returned.
            bool success = false;
            // Only children with a positive number send anything. The parent has 0 and a child
            // parsed from a negative entry has a negative number, so both return false.
            if (_alarmNumber > 0)
            {
                try
                {
                    // The wrapper is cached and rebuilt only when the connection type differs.
                    // ConnectionType is stored upper-cased. A child's address and port are set
                    // once, when UpdateChildren builds it.
                    if (_asciiWrapper == null 
                        || _asciiWrapper.ConnectionType != _connection.ToUpper())
                    {
                        CloseWrapper();
                        // The constructor throws when it cannot connect. The catch below logs the
                        // error and false is returned.
                        _asciiWrapper = new ASCIIWrapper(_ipAddress, _port, _connection);
                    }
                    // A failed send closes the connection, so the next trigger connects again.
                    success = _asciiWrapper.TriggerAlarm(_alarmNumber);
                    if (!success)
                    {
                        CloseWrapper();
                    }
                }
                catch (Exception e)
                {
                    LoggerSvc.Log("Threw while triggering ASCII Alarm " + _alarmNumber, e);
                }
            }
            return success;
        }

        /// <summary>
        /// Serializes This Class
        /// </summary>
        /// <param name="info">Serialized Data</param>
        /// <param name="context">Streaming Context</param>
        public override void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            info.AddValue("Name", Name, typeof(string));
            info.AddValue("IsEnabled", IsEnabled, typeof(bool));
            info.AddValue("IPAddress", IPAddress, typeof(string));
            info.AddValue("Port", Port, typeof(int));
            info.AddValue("Connection", Connection, typeof(string));
            info.AddValue("Alarms", Alarms, typeof(string));
            // The "Children" entry written below is not read back, because the constructor
            // rebuilds children from Alarms.
            info.AddValue("Alarm", _alarmNumber, typeof(int));
            List<string> children = new List<string>();
            Children.ForEach((child) =>
            {
                children.Add(child.Serialize());
            });
            info.AddValue("Children", children, typeof(List<string>));
        }

        protected override void Dispose(bool disposing)
        {
            // The alarm list is disposed with its children, and each child closes its connection.
            Children.ForEach((child) => child.Dispose());
            CloseWrapper();
            base.Dispose(disposing);
        }
        #endregion
    }
}
