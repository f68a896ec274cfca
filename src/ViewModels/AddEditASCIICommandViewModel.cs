/*
 * Add/edit screen for ASCII command items. It also offers a Test command that fires the item and
 * shows the result through TriggerSrc.
 */
using Dispatch.Models;
using Dispatch.Services.Dispatch;
using Dispatch.Services.Dispatch.ASCII;
using Dispatch.Services.Logging;
using Unity;
using Prism.Commands;
using System;

namespace Dispatch.ViewModels
{
  internal class AddEditASCIICommandViewModel : AddEditBaseViewModel
  {
    public ASCIICommandSvc DispatchItem
    {
      get { return DispatchModel.DispatchItem as ASCIICommandSvc; }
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

    public AddEditASCIICommandViewModel()
    {
      TriggerSrc = Properties.Resources._TriggerImgSrc;

      TestCmd = new DelegateCommand( Test );
    }

    /// <summary>
    /// async void because DelegateCommand takes an Action; the image switches to active before the
    /// await and to idle or failed after it.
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
      // another item before base.Add saves.
      DispatchModel = new DispatchItemModel( Container.Resolve<IDispatchSvc>( Properties.Resources._ASCIICommandDispatch ) );

      base.Add();
    }

    public override void OnNavigatedTo( Prism.Regions.NavigationContext navigationContext )
    {
      base.OnNavigatedTo( navigationContext );

      // Only the add region creates a model here, and only when none is set yet.
      if ( navigationContext.NavigationService.Region.Name == Properties.Resources._RegionDispatchAddItem && DispatchModel == null )
      {
        DispatchModel = new DispatchItemModel( Container.Resolve<IDispatchSvc>( Properties.Resources._ASCIICommandDispatch ) );
      }
    }
  }
}
