using System.Windows.Controls;
using Dispatch.ViewModels;
using Prism.Regions;

namespace Dispatch.Views
{
   /// <summary>
   /// Interaction logic for ConfigureView.xaml
   /// </summary>
   partial class ConfigureView : UserControl
   {
      public ConfigureView(ConfigureViewModel viewModel, IRegionManager regionMgr)
      {
         InitializeComponent();
         // Each child region gets its own scoped manager so the add and edit panes can hold views
         // with the same region names independently.
         viewModel.AddDispatchRegionMgr = regionMgr.CreateRegionManager();
         viewModel.EditDispatchRegionMgr = regionMgr.CreateRegionManager();
         RegionManager.SetRegionManager(dispatchRegionAddItem, viewModel.AddDispatchRegionMgr);
         RegionManager.SetRegionManager(dispatchRegionEditItem, viewModel.EditDispatchRegionMgr);
         // The DataContext is set after the region managers are attached, so bindings see fully
         // set-up managers.
         DataContext = viewModel;
      }

      /// <summary>
      /// A selection change edits the selected action; no selection (null) clears the edit pane.
      /// </summary>
      private void DispatchList_SelectionChanged(object sender, SelectionChangedEventArgs e)
      {
         (DataContext as ConfigureViewModel)?.EditItemCmd.Execute(dispatchList.SelectedItem);
      }
   }
}
