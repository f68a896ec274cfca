using System.Windows.Controls;
using Dispatch.ViewModels;
using Prism.Regions;

namespace Dispatch.Views
{
   /// <summary>
   /// Interaction logic for MainListView.xaml
   /// </summary>
   partial class MainListView : UserControl
   {
      public MainListView(MainListViewModel viewModel, IRegionManager regionMgr)
      {
         InitializeComponent();
         // The run region gets its own scoped manager, as ConfigureView does for its two panes.
         viewModel.RunRegionMgr = regionMgr.CreateRegionManager();
         RegionManager.SetRegionManager(dispatchRegionRun, viewModel.RunRegionMgr);
         DataContext = viewModel;
      }
   }
}
