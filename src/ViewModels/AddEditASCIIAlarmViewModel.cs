/*
 * Add/edit screen for ASCII alarm dispatch items; it supplies the item type that the base class's
 * add and navigation flow works on.
 */
using Dispatch.Models;
using Dispatch.Services.Dispatch.ASCII;
using Dispatch.Services.Dispatch;
using Unity;

namespace Dispatch.ViewModels
{
  internal class AddEditASCIIAlarmViewModel : AddEditBaseViewModel
  {
    /// <summary>
    /// Null when no model is set or when the model holds another item type.
    /// </summary>
    public ASCIIAlarmDispatchSvc DispatchItem
    {
      get { return DispatchModel.DispatchItem as ASCIIAlarmDispatchSvc; }
    }

    public AddEditASCIIAlarmViewModel()
    {
    }

    protected override void Add()
    {
      DispatchItemCol.Add( DispatchModel );

      // A new model is resolved right after the current one is stored, so the form is ready for
      // another item before base.Add saves the collection.
      DispatchModel = new DispatchItemModel( Container.Resolve<IDispatchSvc>( Properties.Resources._ASCIIAlarmDispatch ) );

      base.Add();
    }

    public override void OnNavigatedTo( Prism.Regions.NavigationContext navigationContext )
    {
      base.OnNavigatedTo( navigationContext );

      // Only the add region creates a model here, and only once; in the edit region the base class
      // has already set the model passed in.
      if ( navigationContext.NavigationService.Region.Name == Properties.Resources._RegionDispatchAddItem && DispatchModel == null )
      {
        DispatchModel = new DispatchItemModel( Container.Resolve<IDispatchSvc>( Properties.Resources._ASCIIAlarmDispatch ) );
      }
    }
  }
}
