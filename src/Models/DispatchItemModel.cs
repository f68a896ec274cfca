using Dispatch.Services.Dispatch;
using Prism.Mvvm;
using System;

namespace Dispatch.Models
{
    /// <summary>
    /// Model is needed for WPF binding, which means we'll need an RX command to call this
    /// </summary>
    internal class DispatchItemModel : BindableBase, IDisposable
    {  
        /************************************************************************/

        /// <summary>
        /// Constructor
        /// </summary>
        public DispatchItemModel(IDispatchSvc dispatch)
        {
            // A null dispatch is accepted here but makes Dispose throw.
            DispatchItem = dispatch;
        }

        /// <summary>
        /// Getter for the Dispatch Item
        /// </summary>
        public IDispatchSvc DispatchItem { get; private set; }

        /// <summary>
        /// Getter and setter for the selected item
        /// </summary>
        public bool IsSelected { get; set; }

        /************************************************************************/

        /// <summary>
        /// Pass down the dispose function
        /// </summary>
        public void Dispose()
        {
            // The model owns the service it was given: disposing the model always disposes that
            // service, whatever the disposing flag.
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Dispose of disposable resources (in this case, the dispatch item)
        /// </summary>
        /// <param name="disposing"></param>
        protected virtual void Dispose(bool disposing)
        {
            DispatchItem.Dispose();
        }
    }
}
