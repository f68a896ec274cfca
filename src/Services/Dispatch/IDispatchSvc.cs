using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Runtime.Serialization;
using System.Threading.Tasks;

namespace Dispatch.Services.Dispatch
{
    /// <summary>
    /// A dispatch action: everything holds actions through this interface. It is saved through
    /// ISerializable, disposed by its model, and raises PropertyChanged for the views.
    /// </summary>
    internal interface IDispatchSvc : ISerializable, IDisposable, INotifyPropertyChanged
    {
        #region Properties

        /// <summary>
        /// Gets And Sets The Instance Name
        /// </summary>
        string Name { get; set; }

        /// <summary>
        /// Gets Whether This Dispatch Is Enabled Or Not
        /// </summary>
        bool IsEnabled { get; }

        /// <summary>
        /// Storage For Children Dispatch Services (relays, alarms)
        /// </summary>
        List<IDispatchSvc> Children { get; }

        #endregion

        #region Methods

        /// <summary>
        /// Triggers This Dispatch
        /// </summary>
        /// <returns>Whether Dispatch Occured Or Not</returns>
        Task<bool> Trigger();

        #endregion
    }
}
