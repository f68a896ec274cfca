// Stand-in for Prism's Regions navigation types, written for Dispatch because Prism is not served here.
using System.Collections.Generic;

namespace Prism.Regions
{
    /// <summary>Implemented by a view or its DataContext to take part in navigation.</summary>
    public interface INavigationAware
    {
        bool IsNavigationTarget(NavigationContext navigationContext);

        void OnNavigatedTo(NavigationContext navigationContext);

        void OnNavigatedFrom(NavigationContext navigationContext);
    }

    /// <summary>Gives the region being navigated.</summary>
    public interface IRegionNavigationService
    {
        IRegion Region { get; }
    }

    /// <summary>Named values handed to the views of a navigation.</summary>
    public class NavigationParameters
    {
        private readonly Dictionary<string, object> _values = new Dictionary<string, object>();

        public void Add(string key, object value)
        {
            _values.Add(key, value);
        }

        /// <summary>The value for the key, or null if there is none.</summary>
        public object this[string key]
        {
            get
            {
                object value;
                return _values.TryGetValue(key, out value) ? value : null;
            }
        }
    }

    /// <summary>One navigation: the region's service and the parameters.</summary>
    public class NavigationContext
    {
        public NavigationContext(IRegionNavigationService navigationService, NavigationParameters parameters)
        {
            NavigationService = navigationService;
            Parameters = parameters ?? new NavigationParameters();
        }

        public IRegionNavigationService NavigationService { get; private set; }

        /// <summary>Never null; empty when none were given.</summary>
        public NavigationParameters Parameters { get; private set; }
    }
}
