/*
 * Run panel for an HTTP request item, whose trigger button image follows the outcome of an
 * asynchronous request.
 */
using System;
using Prism.Mvvm;
using Prism.Regions;
using Prism.Commands;
using Dispatch.Common;
using Dispatch.Models;
using Dispatch.Properties;
using Dispatch.Services;
using Dispatch.Services.Dispatch;
using PluginHost;
using Dispatch.Services.Dispatch.HttpRequest;

namespace Dispatch.ViewModels
{
   class RunHttpReqViewModel : RunBaseViewModel
   {
      private string _triggerSrc;

      //=== Properties ===
      public HttpRequestSvc DispatchItem
      {
         get { return _dispatchModel.DispatchItem as HttpRequestSvc; }
      }
      //=== UI Commands ===
      public DelegateCommand TriggerCmd { get; private set; }

      public RunHttpReqViewModel()
      {
         TriggerSrc = Resources._TriggerImgSrc;
         // This command takes no parameter; it always triggers DispatchItem.
         TriggerCmd = new DelegateCommand(Trigger);
      }

      public string TriggerSrc { get { return _triggerSrc; } private set { SetProperty(ref _triggerSrc, value); } }

      private async void Trigger()
      {
         // The active image shows while the request is awaited; a true result restores the idle
         // image, and false shows the failed one.
         TriggerSrc = Resources._TriggerActiveImgSrc;
         var triggerSuccessful = await DispatchItem.Trigger();
         TriggerSrc = triggerSuccessful ? Resources._TriggerImgSrc : Resources._TriggerFailedImgSrc;
      }
   }
}
