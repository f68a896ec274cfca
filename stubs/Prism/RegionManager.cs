// Stand-in for Prism's Regions (IRegionManager, RegionManager), written for Dispatch because Prism is not served here.
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Markup;
using Prism.Regions;
using Unity;

[assembly: XmlnsDefinition("http://prismlibrary.com/", "Prism.Regions")]

namespace Prism.Regions
{
    /// <summary>Keeps named regions and navigates them.</summary>
    public interface IRegionManager
    {
        IDictionary<string, IRegion> Regions { get; }

        void RequestNavigate(string regionName, string source);

        void RequestNavigate(string regionName, string source, NavigationParameters navigationParameters);

        IRegionManager CreateRegionManager();
    }

    /// <summary>
    /// Region manager. A ContentControl with both a RegionName and a RegionManager attached
    /// becomes a region of that manager under that name.
    /// </summary>
    /// <remarks>Signatures use only WindowsBase types; ContentControl appears in method bodies only.</remarks>
    public class RegionManager : IRegionManager
    {
        public static readonly DependencyProperty RegionNameProperty = DependencyProperty.RegisterAttached(
            "RegionName", typeof(string), typeof(RegionManager), new PropertyMetadata(null, OnRegionAttached));

        public static readonly DependencyProperty RegionManagerProperty = DependencyProperty.RegisterAttached(
            "RegionManager", typeof(IRegionManager), typeof(RegionManager), new PropertyMetadata(null, OnRegionAttached));

        private readonly IUnityContainer _container;

        public RegionManager(IUnityContainer container)
        {
            _container = container;
            Regions = new Dictionary<string, IRegion>();
        }

        public IDictionary<string, IRegion> Regions { get; private set; }

        public static void SetRegionName(DependencyObject target, string regionName)
        {
            target.SetValue(RegionNameProperty, regionName);
        }

        public static string GetRegionName(DependencyObject target)
        {
            return (string)target.GetValue(RegionNameProperty);
        }

        public static void SetRegionManager(DependencyObject target, IRegionManager regionManager)
        {
            target.SetValue(RegionManagerProperty, regionManager);
        }

        public static IRegionManager GetRegionManager(DependencyObject target)
        {
            return (IRegionManager)target.GetValue(RegionManagerProperty);
        }

        public void RequestNavigate(string regionName, string source)
        {
            RequestNavigate(regionName, source, null);
        }

        /// <summary>Navigates the named region to the view called source.</summary>
        /// <exception cref="KeyNotFoundException">No region has that name.</exception>
        public void RequestNavigate(string regionName, string source, NavigationParameters navigationParameters)
        {
            IRegion region;
            if (regionName == null || !Regions.TryGetValue(regionName, out region))
            {
                throw new KeyNotFoundException("No region named '" + regionName + "' in this region manager.");
            }
            ((Region)region).Navigate(source, navigationParameters, _container);
        }

        /// <summary>A new, separate manager on the same container.</summary>
        public IRegionManager CreateRegionManager()
        {
            return new RegionManager(_container);
        }

        /// <summary>Registers the control as a region once it has both a name and a manager (the newest control wins a name).</summary>
        private static void OnRegionAttached(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            string name = GetRegionName(d);
            var manager = GetRegionManager(d) as RegionManager;
            if (string.IsNullOrEmpty(name) || manager == null || !(d is ContentControl))
            {
                return;
            }
            IRegion existing;
            if (manager.Regions.TryGetValue(name, out existing) && ReferenceEquals(((Region)existing).Host, d))
            {
                return;
            }
            manager.Regions[name] = new Region(name, d);
        }
    }
}
