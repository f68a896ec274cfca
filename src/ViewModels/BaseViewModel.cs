/*
 * Unity fills the container, region manager, event aggregator, host and logger properties after
 * construction, and every view model shares one static dispatch item collection. SaveItems copies
 * the dispatch services out of that collection, serialises the list and writes it to the permanent
 * key-value store, then saves the store. By default the navigation hooks do nothing and accept
 * every navigation.
 */
using Prism.Commands;
using Prism.Events;
using Prism.Mvvm;
using Prism.Regions;
using Dispatch.Common;
using Dispatch.Models;
using Unity;
using System.Collections.Generic;
using System.Windows.Threading;
using Dispatch.Services.Host;
using Dispatch.Services.Logging;
using Dispatch.Collections;
using Dispatch.Services.Dispatch;

namespace Dispatch.ViewModels
{
  internal class BaseViewModel : BindableBase, INavigationAware
  {
    /// <summary>
    /// Property injection means these are still null inside constructors and can only be used
    /// afterward.
    /// </summary>
    [Dependency]
    public IUnityContainer Container { get; set; }

    [Dependency]
    public IRegionManager RegionMgr { get; set; }

    [Dependency]
    public IEventAggregator EventAgg { get; set; }

    [Dependency]
    public IHostSvc HostSvc { get; set; }

    [Dependency]
    public ILoggerSvc LoggerSvc { get; set; }

    /// <summary>
    /// Static, so every screen sees and edits the same items.
    /// </summary>
    public static DispatchItemCollection DispatchItemCol { get; protected set; }

    protected Dispatcher Dispatcher { get; private set; }

    static BaseViewModel()
    {
      DispatchItemCol = new DispatchItemCollection();
    }

    public BaseViewModel()
    {
      // Captures the dispatcher of the thread that builds the view model.
      Dispatcher = Dispatcher.CurrentDispatcher;
    }

    protected void SaveItems()
    {
      var lst = new List<IDispatchSvc>();
      foreach ( var item in DispatchItemCol )
      {
        lst.Add( item.DispatchItem );
      }
      // Only the dispatch services are saved, not the models that wrap them.
      var s = Common.Utils.Serialize( lst );
      KVStore.PermInstance.AddOrUpdate( Properties.Resources._PermDispatchItemCol, s );
      KVStore.Save();
    }

    public virtual void UserControl_Loaded()
    {

    }

    public virtual bool IsNavigationTarget( NavigationContext navigationContext )
    {
      return true;
    }

    public virtual void OnNavigatedFrom( NavigationContext navigationContext )
    {
    }

    public virtual void OnNavigatedTo( NavigationContext navigationContext )
    {
    }
  }
}
