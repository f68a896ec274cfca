/*
 * Add and edit form logic for an A6060 dispatch item; the add region keeps a fresh model resolved
 * from the container, and each Add files it in the shared list.
 */
using Dispatch.Common;
using Dispatch.Models;
using Dispatch.Properties;
using Dispatch.Services.Dispatch;
using Dispatch.Services.Dispatch.Adam6060;
using Prism.Regions;
using Unity;
using Unity.Resolution;

namespace Dispatch.ViewModels
{
   class AddEditA6060ViewModel : AddEditBaseViewModel
   {
      public  A6060DispatchSvc DispatchItem
      {
         // Yields null when the model holds another service type.
         get { return DispatchModel.DispatchItem as A6060DispatchSvc; }
      }

      public AddEditA6060ViewModel()
      {
      }

      protected override void Add()
      {
         // The current model is listed before being replaced, so the entry keeps its own service.
         DispatchItemCol.Add(DispatchModel);
         DispatchModel = new DispatchItemModel(Container.Resolve<IDispatchSvc>(Resources._A6060Dispatch,
            new ParameterOverride(Resources._ipAddress, Resources._FakeIp)));
         base.Add();
      }

      public override void OnNavigatedTo(NavigationContext navigationContext)
      {
         base.OnNavigatedTo(navigationContext);
         // A new model is made only for the add region, and only if none is set yet.
         if (navigationContext.NavigationService.Region.Name == Resources._RegionDispatchAddItem &&
            DispatchModel == null)
         {
            DispatchModel = new DispatchItemModel(Container.Resolve<IDispatchSvc>(Resources._A6060Dispatch,
               new ParameterOverride(Resources._ipAddress, Resources._FakeIp)));
         }
      }
	}
}
