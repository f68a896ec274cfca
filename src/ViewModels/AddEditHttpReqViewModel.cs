/*
 * Add/edit screen for HTTP request items. It also offers a Test command that sends the request and
 * shows the result through TriggerSrc.
 */
using Dispatch.Models;
using Dispatch.Services.Dispatch;
using Dispatch.Services.Dispatch.HttpRequest;
using Unity;
using Prism.Commands;
using System;

namespace Dispatch.ViewModels
{
  internal class AddEditHttpReqViewModel : AddEditBaseViewModel
  {
    public HttpRequestSvc DispatchItem
    {
      get { return DispatchModel.DispatchItem as HttpRequestSvc; }
    }

    /// <summary>
    /// Holds one of three resource image sources: idle, active while a test runs, or failed.
    /// </summary>
    private string _triggerSrc;
    public string TriggerSrc
    {
      get { return _triggerSrc; }
      private set
      {
        SetProperty( ref _triggerSrc, value );
      }
    }

    public DelegateCommand TestCmd { get; private set; }

    public AddEditHttpReqViewModel()
    {
      TriggerSrc = Properties.Resources._TriggerImgSrc;

      TestCmd = new DelegateCommand( Test );
    }

    /// <summary>
    /// async void because DelegateCommand takes an Action; a failed test shows the failed image and
    /// also leaves the item disabled by HttpRequestSvc.Trigger.
    /// </summary>
    private async void Test()
    {
      TriggerSrc = Properties.Resources._TriggerActiveImgSrc;
      bool success = await DispatchItem.Trigger();
      TriggerSrc = success ? Properties.Resources._TriggerImgSrc : Properties.Resources._TriggerFailedImgSrc;
    }

    protected override void Add()
    {
      DispatchItemCol.Add( DispatchModel );

      // A new model is resolved right after the current one is stored, so the form is ready for
      // another request before base.Add saves.
      DispatchModel = new DispatchItemModel( Container.Resolve<IDispatchSvc>( Properties.Resources._HttpRequestDispatch ) );

      base.Add();
    }

    public override void OnNavigatedTo( Prism.Regions.NavigationContext navigationContext )
    {
      base.OnNavigatedTo( navigationContext );

      // Only the add region creates a model here, and only when none is set yet.
      if ( navigationContext.NavigationService.Region.Name == Properties.Resources._RegionDispatchAddItem && DispatchModel == null )
      {
        DispatchModel = new DispatchItemModel( Container.Resolve<IDispatchSvc>( Properties.Resources._HttpRequestDispatch ) );
      }
    }
  }
}
