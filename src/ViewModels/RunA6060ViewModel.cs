/*
 * Run panel for an A6060 item, exposing the navigated model's service and a command that triggers
 * it.
 */
using Prism.Mvvm;
using Prism.Regions;
using Prism.Commands;
using Dispatch.Common;
using Dispatch.Models;
using Dispatch.Properties;
using Dispatch.Services;
using Dispatch.Services.Dispatch;
using PluginHost;
using Dispatch.Services.Dispatch.Adam6060;

namespace Dispatch.ViewModels
{
   class RunA6060ViewModel : RunBaseViewModel
   {
      //=== Properties ===
      public A6060DispatchSvc DispatchItem
      {
         // Yields null when the model holds another service type.
         get { return _dispatchModel.DispatchItem as A6060DispatchSvc; }
      }
      //=== UI Commands ===
      public DelegateCommand<A6060DispatchSvc> TriggerCmd { get; private set; }

      public RunA6060ViewModel()
      {
         // The command triggers the service passed as its parameter, not DispatchItem.
         TriggerCmd = new DelegateCommand<A6060DispatchSvc>(Trigger);
      }

      private void Trigger(A6060DispatchSvc dispatchItem)
      {
         dispatchItem.Trigger();
      }

   }
}
