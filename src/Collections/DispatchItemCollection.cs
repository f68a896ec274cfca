using Dispatch.Models;
using System.Collections.ObjectModel;

namespace Dispatch.Collections
{
    /// <summary>
    /// Main collection for binding in MVVM
    /// </summary>
    internal class DispatchItemCollection : ObservableCollection<DispatchItemModel>
    {   /************************************************************************/

        /// <summary>
        /// Constructor
        /// </summary>
        public DispatchItemCollection() : base()
        {
        }
    }
}
