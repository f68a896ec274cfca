/*
 * Hosts the app's region and shows the main list view on load. The container supplies the Prism
 * region manager, which is attached to the region element so that later navigation requests can
 * fill it.
 */
using Dispatch.Properties;
using Prism.Regions;
using System.Windows;
using System.Windows.Controls;

namespace Dispatch
{
    /// <summary>
    /// Interaction logic for MainUserControl.xaml
    /// </summary>
    public partial class MainUserControl : UserControl
    {
        private IRegionManager _regionMgr;

        /************************************************************************/

        public MainUserControl(IRegionManager regionMgr)
        {
             _regionMgr = regionMgr;

            InitializeComponent();

            // This must follow InitializeComponent, because that call creates
            // regionMainUserControl.
            RegionManager.SetRegionManager(regionMainUserControl, _regionMgr);
        }

        private void UserControl_Loaded(object sender, RoutedEventArgs e)
        {
            // Navigation waits until Loaded, after the region manager has been attached to the
            // region element.
            _regionMgr.RequestNavigate(Properties.Resources._RegionMainUserControl, Properties.Resources._ViewMainList);
        }
    }
}
