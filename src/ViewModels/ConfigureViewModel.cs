/*
 * Drives the configuration screen over the dispatch collection received through navigation.
 * Picking a type opens its add form in the add region, and selecting a listed item opens the
 * matching edit view in the edit region; both region managers must be assigned before these
 * commands run. Removing items disposes and saves them, and navigating away saves again, removes
 * this view and restores the stored docking side.
 */
using System.Linq;
using Prism.Mvvm;
using Prism.Commands;
using Prism.Regions;
using Dispatch.Common;
using Dispatch.Collections;
using Dispatch.Models;
using Dispatch.Properties;
using Dispatch.Services;
using Dispatch.Services.Dispatch;
using Dispatch.Services.Host;
using PluginHost;
using Dispatch.Views;
using Dispatch.Services.Dispatch.ASCII;
using Dispatch.Services.Dispatch.Adam6060;
using Dispatch.Services.Dispatch.HttpRequest;

namespace Dispatch.ViewModels
{
   class ConfigureViewModel : BaseViewModel
   {
      //=== UI Commands ===
      public DelegateCommand CloseCmd { get; private set; }
      public DelegateCommand<object> EditItemCmd { get; private set; }
      public DelegateCommand<string> AddItemSelectedCmd { get; private set; }
      public DelegateCommand RemoveItemsCmd { get; private set; }
      //=== Properties ===
      public IRegionManager AddDispatchRegionMgr { get; set; }
      public IRegionManager EditDispatchRegionMgr { get; set; }

      public ConfigureViewModel()
      {
         CloseCmd = new DelegateCommand(Close);
         EditItemCmd = new DelegateCommand<object>(EditItem);
         AddItemSelectedCmd = new DelegateCommand<string>(AddItemSelected);
         RemoveItemsCmd = new DelegateCommand(RemoveItems);
      }

      private void Close()
      {
         // Returns the main region to the list view, leaving this screen.
         RegionMgr.RequestNavigate(Resources._RegionMainUserControl, Resources._ViewMainList);
      }

      private void EditItem(object item)
      {
         var dispatchModel = item as DispatchItemModel;
         if (dispatchModel == null)
         {
            // Re-focus adding a new item if you click anywhere but an existing item
            var region = EditDispatchRegionMgr.Regions[Resources._RegionDispatchEditItem];
            // Views is copied with ToList first, since removing from the live collection while
            // enumerating it would change it mid-loop.
            region.Views.ToList().ForEach(v => region.Remove(v));
            return;
         }
         string viewName = string.Empty;
         // Checked in order; any service that is none of the first three types falls through to
         // the HTTP request view.
         if (dispatchModel.DispatchItem is A6060DispatchSvc) viewName = Resources._ViewAddEditA6060;
         else if (dispatchModel.DispatchItem is ASCIIAlarmDispatchSvc) viewName = Resources._ViewAddEditASCIIAlarm;
         else if (dispatchModel.DispatchItem is ASCIICommandSvc) viewName = Resources._ViewAddEditASCIICommand;
         else viewName = Resources._ViewAddEditHttpReq;
         // Add Data to View
         var navParams = new NavigationParameters();
         // The selected model is handed to the edit view under this key.
         navParams.Add(Resources._ArgsDispatchModel, dispatchModel);
         EditDispatchRegionMgr.RequestNavigate(Resources._RegionDispatchEditItem, viewName, navParams);
      }

      private void AddItemSelected(string selectedItem)
      {
         string viewName = string.Empty;
         // Maps the menu choice to its add view; the A6060 form is also opened when this screen is
         // entered.
         if (selectedItem == Resources._Adam6060) viewName = Resources._ViewAddEditA6060;
         else if (selectedItem == Resources._ASCIIAlarm) viewName = Resources._ViewAddEditASCIIAlarm;
         else if (selectedItem == Resources._ASCIICommand) viewName = Resources._ViewAddEditASCIICommand;
         else if (selectedItem == Resources._HttpRequest) viewName = Resources._ViewAddEditHttpReq;
         AddDispatchRegionMgr.RequestNavigate(Resources._RegionDispatchAddItem, viewName);
      }

      private void RemoveItems()
      {
         // Selected items are snapshotted so removing them does not disturb the query still
         // reading DispatchItemCol.
         var selectedItems = DispatchItemCol.Where(item => item.IsSelected).ToList();
         foreach (var item in selectedItems)
         {
            DispatchItemCol.Remove(item);
            // Each item is disposed once it has left the collection, and the list is saved once
            // after the loop.
            item.Dispose();
         }
         SaveItems();
      }

      public override void OnNavigatedTo(NavigationContext navigationContext)
      {
         base.OnNavigatedTo(navigationContext);
         if (navigationContext.NavigationService.Region.Name == Resources._RegionMainUserControl)
         {
            // This is the collection instance MainListViewModel passes in Configure, so changes
            // made here show in the main list.
            DispatchItemCol = navigationContext.Parameters[Resources._ArgsDispatchItems] as DispatchItemCollection;
            HostSvc.SetDockLocation(DockLocation.InFront);
            // Brings the host to the front and preselects the A6060 add form.
            AddItemSelected(Resources._Adam6060);
         }
      }

      public override void OnNavigatedFrom(NavigationContext navigationContext)
      {
         if (navigationContext.NavigationService.Region.Name == Resources._RegionMainUserControl)
         {
            // Saves before the view is removed so this session's edits persist.
            SaveItems();
            // Remove ConfigureView from High Priority Region
            var view = navigationContext.NavigationService.Region.Views.FirstOrDefault(v => v is ConfigureView);
            navigationContext.NavigationService.Region.Remove(view);
            // ToggleAnchor stores the side as True or False; bool.Parse throws on any other text.
            bool isDockedRight = bool.Parse(KVStore.PermInstance.Get(Resources._PermIsDockedRight));
            HostSvc.DockRight(isDockedRight);
         }
         base.OnNavigatedFrom(navigationContext);
      }
   }
}
