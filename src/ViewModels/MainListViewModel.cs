/*
 * Backs the main list of dispatch items, restoring the docking side and the saved services from
 * the permanent key-value store at construction and wrapping each service in a DispatchItemModel.
 * Selecting an item opens its run view in the run region, chosen by service type. The configure
 * command hands the whole collection to the configure screen, and toggling the anchor flips,
 * stores and applies the docking side.
 */
using System.Collections.Generic;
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
using PluginHost;
using Dispatch.Services.Dispatch.Adam6060;
using Dispatch.Services.Dispatch.HttpRequest;
using Dispatch.Services.Dispatch.ASCII;

namespace Dispatch.ViewModels
{
   class MainListViewModel : BaseViewModel
   {
      private bool _dockRight;

      //=== Properties ===
      /// <summary>
      /// Two-way property for when the list is/is not docked to a side panel
      /// </summary>
      public bool DockRight { get { return _dockRight; } set { SetProperty(ref _dockRight, value); } }

      //=== UI Commands ===
      public DelegateCommand CloseCmd { get; private set; }
      public DelegateCommand CloseRunCmd { get; private set; }
      public DelegateCommand ToggleAnchorCmd { get; private set; }
      public DelegateCommand ConfigureCmd { get; private set; }
      public DelegateCommand<DispatchItemModel> ViewDispatchItemCmd { get; private set; }
      // === Other properties ===
      public IRegionManager RunRegionMgr { get; set; }

      public MainListViewModel()
      {
         // bool.Parse throws unless the stored text is True or False, the form ToggleAnchor
         // writes.
         DockRight = bool.Parse(KVStore.PermInstance.Get(Resources._PermIsDockedRight));
         CloseCmd = new DelegateCommand(Close);
         CloseRunCmd = new DelegateCommand(CloseRun);
         ToggleAnchorCmd = new DelegateCommand(ToggleAnchor);
         ConfigureCmd = new DelegateCommand(Configure);
         ViewDispatchItemCmd = new DelegateCommand<DispatchItemModel>(ViewDispatchItem);
         var savedDispatchItems = KVStore.PermInstance.Get(Resources._PermDispatchItemCol);
         // With no saved entry, the collection is left unchanged.
         if (savedDispatchItems != null)
         {
            // Items come back typed as the service interface, and the run and edit views are later
            // chosen by each item's concrete type.
            var items = Utils.Deserialize<List<IDispatchSvc>>(savedDispatchItems);
            items.ForEach(item => DispatchItemCol.Add(new DispatchItemModel(item)));
         }
      }

      private void ToggleAnchor()
      {
         DockRight = !DockRight;
         // Example: docked right flips to false, is stored as False, and the host gets
         // DockRight(false).
         KVStore.PermInstance.AddOrUpdate(Resources._PermIsDockedRight, DockRight.ToString());
         HostSvc.DockRight(DockRight);
      }

      private void Close()
      {
         HostSvc.RequestClose();
      }

      private void CloseRun()
      {
         // Remove RunView from High Priority Region
         var region = RunRegionMgr.Regions[Resources._RegionDispatchRun];
         // ToList snapshots the views so removing them does not alter the collection being
         // iterated.
         region.Views.ToList().ForEach(view => region.Remove(view));
      }

      private void Configure()
      {
         var navParams = new NavigationParameters();
         // The collection instance itself is passed, so the configure screen edits and saves this
         // same list.
         navParams.Add(Resources._ArgsDispatchItems, DispatchItemCol);
         RegionMgr.RequestNavigate(Resources._RegionMainUserControl, Resources._ViewConfigure, navParams);
      }

      private void ViewDispatchItem(DispatchItemModel dispatchModel)
      {
         string viewName = string.Empty;
         // Each of the four service types maps to its own run view.
         if (dispatchModel.DispatchItem is A6060DispatchSvc) viewName = Resources._ViewRunA6060;
         else if (dispatchModel.DispatchItem is HttpRequestSvc) viewName = Resources._ViewRunHttpReq;
         else if (dispatchModel.DispatchItem is ASCIIAlarmDispatchSvc) viewName = Resources._ViewRunASCIIAlarm;
         else if (dispatchModel.DispatchItem is ASCIICommandSvc) viewName = Resources._ViewRunASCIICommand;
         // Add Data to View
         var navParams = new NavigationParameters();
         navParams.Add(Resources._ArgsDispatchModel, dispatchModel);
         RunRegionMgr.RequestNavigate(Resources._RegionDispatchRun, viewName, navParams);
      }
   }
}
