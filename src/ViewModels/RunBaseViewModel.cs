/*
 * Base for the run panels: it takes the DispatchItemModel from the navigation parameters, and each
 * subclass derives its DispatchItem from that model.
 */
using Prism.Mvvm;
using Prism.Regions;
using Dispatch.Common;
using Dispatch.Models;
using Dispatch.Properties;
using Dispatch.Services;
using Dispatch.Services.Dispatch;
using PluginHost;

namespace Dispatch.ViewModels
{
   class RunBaseViewModel : BaseViewModel
   {
      protected DispatchItemModel _dispatchModel;
      public RunBaseViewModel()
      {

      }

      public override void OnNavigatedTo(NavigationContext navigationContext)
      {
         base.OnNavigatedTo(navigationContext);
         var dispatchItemObj = navigationContext.Parameters[Resources._ArgsDispatchModel];
         // A navigation without the model keeps the previous one.
         if (dispatchItemObj != null)
         {
            _dispatchModel = dispatchItemObj as DispatchItemModel;
            // DispatchItem is computed from the model, so bindings learn of the change only
            // through this notification.
            OnPropertyChanged("DispatchItem");
         }
      }
   }
}
