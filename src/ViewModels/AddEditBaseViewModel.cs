/*
 * Shared base for the add/edit screens. AddCmd calls the overridable Add, which subclasses extend
 * before it saves the whole dispatch collection. Navigating into the edit region switches to edit
 * mode and takes the model from the navigation parameters; leaving any region saves, and leaving
 * the edit region also removes all of its views.
 */
using Dispatch.Models;
using Dispatch.Services.Dispatch;
using Prism.Commands;
using System.Collections.Generic;
using System.Linq;

namespace Dispatch.ViewModels
{
  internal class AddEditBaseViewModel : BaseViewModel
  {
    public bool IsEdit { get; protected set; }
    public DelegateCommand AddCmd { get; private set; }

    public AddEditBaseViewModel()
    {
      AddCmd = new DelegateCommand( Add );
    }

    private DispatchItemModel _dispatchModel;
    public DispatchItemModel DispatchModel
    {
      get { return _dispatchModel; }
      protected set
      {
        SetProperty( ref _dispatchModel, value );
        // The subclasses' DispatchItem properties are derived from DispatchModel, so bindings to
        // them are refreshed along with it.
        OnPropertyChanged( "DispatchItem" );
      }
    }

    protected virtual void Add()
    {
      SaveItems();
    }

    public override void OnNavigatedTo( Prism.Regions.NavigationContext navigationContext )
    {
      base.OnNavigatedTo( navigationContext );

      if ( navigationContext.NavigationService.Region.Name == Properties.Resources._RegionDispatchEditItem )
      {
        IsEdit = true;
        // IsEdit's setter raises no change notification, so it is raised here.
        OnPropertyChanged( "IsEdit" );
        var model = navigationContext.Parameters[Properties.Resources._ArgsDispatchModel];
        if ( model != null )
        {
          // A parameter of another type leaves DispatchModel null.
          DispatchModel = model as DispatchItemModel;
        }
      }
    }

    public override void OnNavigatedFrom( Prism.Regions.NavigationContext navigationContext )
    {
      SaveItems();

      if ( navigationContext.NavigationService.Region.Name == Properties.Resources._RegionDispatchEditItem )
      {
        // ToList copies the views first, so removing them does not change the collection being
        // enumerated.
        navigationContext.NavigationService.Region.Views.ToList().ForEach( view =>
        {
          navigationContext.NavigationService.Region.Remove( view );
        } );
      }

      base.OnNavigatedFrom( navigationContext );
    }
  }
}
