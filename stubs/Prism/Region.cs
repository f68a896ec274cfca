// Stand-in for Prism's Regions (IRegion, Region), written for Dispatch because Prism is not served here.
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using Unity;

namespace Prism.Regions
{
    /// <summary>A named place in the UI that shows one of its views.</summary>
    public interface IRegion
    {
        string Name { get; }

        IEnumerable<object> Views { get; }

        void Remove(object view);
    }

    /// <summary>Region hosted by a ContentControl, whose Content is the active view.</summary>
    /// <remarks>The host is kept as a DependencyObject so loading this type needs only WindowsBase.</remarks>
    public class Region : IRegion, IRegionNavigationService
    {
        private readonly List<object> _views = new List<object>();

        public Region(string name, DependencyObject host)
        {
            Name = name;
            Host = host;
        }

        public string Name { get; private set; }

        /// <summary>The ContentControl showing the active view.</summary>
        public DependencyObject Host { get; private set; }

        public IEnumerable<object> Views => _views.AsReadOnly();

        public object ActiveView { get; private set; }

        IRegion IRegionNavigationService.Region => this;

        /// <summary>Adds a view without showing it.</summary>
        public void Add(object view)
        {
            if (!_views.Contains(view))
            {
                _views.Add(view);
            }
        }

        /// <summary>Removes the view; if it is shown, the region shows nothing.</summary>
        public void Remove(object view)
        {
            _views.Remove(view);
            if (view != null && ReferenceEquals(view, ActiveView))
            {
                ActiveView = null;
                ((ContentControl)Host).Content = null;
            }
        }

        /// <summary>Shows the view called source, reusing one already in the region or resolving a new one.</summary>
        public void Navigate(string source, NavigationParameters parameters, IUnityContainer container)
        {
            var context = new NavigationContext(this, parameters);
            NavigationAware(ActiveView)?.OnNavigatedFrom(context);

            object target = _views.ToList().FirstOrDefault(v => v.GetType().Name == source && IsTarget(v, context));
            if (target == null)
            {
                target = container.Resolve<object>(source);
                Add(target);
            }

            ((ContentControl)Host).Content = target;
            ActiveView = target;
            NavigationAware(target)?.OnNavigatedTo(context);
        }

        private static bool IsTarget(object view, NavigationContext context)
        {
            INavigationAware aware = NavigationAware(view);
            return aware == null || aware.IsNavigationTarget(context);
        }

        /// <summary>The view itself if navigation-aware, else its DataContext if that is.</summary>
        private static INavigationAware NavigationAware(object view)
        {
            return view as INavigationAware ?? (view as FrameworkElement)?.DataContext as INavigationAware;
        }
    }
}
