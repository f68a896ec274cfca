// Stand-in for Prism's Unity bootstrapper, written for Dispatch because Prism is not served here.
// Uses only WindowsBase and Unity types, so it loads where PresentationFramework is missing.
using System;
using System.Windows;
using Prism.Events;
using Prism.Logging;
using Prism.Regions;
using Unity;
using Unity.Lifetime;

namespace Prism.Unity
{
    /// <summary>Starts the app: logger, container, then shell.</summary>
    public abstract class UnityBootstrapper
    {
        public IUnityContainer Container { get; protected set; }

        protected ILoggerFacade Logger { get; set; }

        protected DependencyObject Shell { get; set; }

        /// <summary>Creates the logger and container, configures it, then creates and initializes the shell.</summary>
        public void Run()
        {
            Logger = CreateLogger();
            Container = new UnityContainer();
            ConfigureContainer();
            Shell = CreateShell();
            if (Shell != null)
            {
                InitializeShell();
            }
        }

        /// <summary>Creates the logger; the base writes to Console.Out.</summary>
        protected virtual ILoggerFacade CreateLogger()
        {
            return new TextLogger(Console.Out);
        }

        /// <summary>Registers the logger, a single region manager and a single event aggregator.</summary>
        protected virtual void ConfigureContainer()
        {
            Container.RegisterInstance<ILoggerFacade>(Logger);
            Container.RegisterType<IRegionManager, RegionManager>(new ContainerControlledLifetimeManager());
            Container.RegisterType<IEventAggregator, EventAggregator>(new ContainerControlledLifetimeManager());
        }

        protected abstract DependencyObject CreateShell();

        protected virtual void InitializeShell()
        {
        }
    }
}
