/*
 * Run panel for an ASCII alarm item, exposing the navigated model's service and a command that
 * triggers it.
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
using Dispatch.Services.Dispatch.ASCII;

namespace Dispatch.ViewModels
{
   class RunASCIIAlarmViewModel : RunBaseViewModel
   {
      //=== Properties ===
      public ASCIIAlarmDispatchSvc DispatchItem
      {
         // Yields null when the model holds another service type.
         get { return _dispatchModel.DispatchItem as ASCIIAlarmDispatchSvc; }
      }
      //=== UI Commands ===
      public DelegateCommand<ASCIIAlarmDispatchSvc> TriggerCmd { get; private set; }

      public RunASCIIAlarmViewModel()
      {
         // Triggers whichever service the view passes as the command parameter.
         TriggerCmd = new DelegateCommand<ASCIIAlarmDispatchSvc>(Trigger);
      }

      private void Trigger(ASCIIAlarmDispatchSvc dispatchItem)
      {
         dispatchItem.Trigger();
      }
   }
}
