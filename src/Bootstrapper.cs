using Dispatch.Services.Host;
using Dispatch.Services.Logging;
using Unity;
using Unity.Lifetime;
using Dranetia.Phoenix.PluginHostInterfaces;
using Prism.Logging;
using Prism.Unity;
using System;
using System.Diagnostics;
using System.IO;
using System.Reflection;
using System.Windows;

namespace Dispatch
{
    /// <summary>
    /// Bootstrapper 
    /// </summary>
    internal class Bootstrapper : UnityBootstrapper
    {
        /// <summary>
        /// Resolved once, when the type is first used, to a file beside the assembly returned by
        /// GetCallingAssembly at that moment.
        /// </summary>
        private static readonly string LogFilePath = Path.Combine(Directory.GetParent(Assembly.GetCallingAssembly().Location).FullName, "Dispatch.txt");
        private ILoggerSvc _logger;
        private IHostSvc _hostSvc = null;

        public static IUnityContainer MainContainer { get; private set; }

        /********************************************************************/

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="isPlugin">Is the app running in plug-in mode?</param>
        public Bootstrapper(bool isPlugin = false)
        {
            // Always load the user's config first - config file could have been corrupted and have caused a crash to happen
            Common.KVStore.Load();

            // We set the "IsPlugin flag first so that other calls can follow the logic correctly
            Common.KVStore.TransInstance.AddOrUpdate(Properties.Resources._IsPlugin, isPlugin.ToString());

            // Make sure defaults are where we need them. - Note we do not use a partial save here
            Common.KVStore.PermInstance.AddIfKeyEmpty(Properties.Resources._PermIsDockedRight, bool.TrueString);
        }

        /// <summary>
        /// Has the bootstrapper run
        /// </summary>
        public bool HasRun => Container != null;

        /// <summary>
        /// Set the iHost to allow service calls to be made back to the VideoOS framewwork
        /// </summary>
        /// <param name="host"></param>
        public void SetHost(IHost host)
        {
            // Only stored here. ConfigureContainer reads _hostSvc once, so SetHost must run before
            // Run() or the fake host is used instead.
            _hostSvc = new Services.Host.HostSvc(host);
        }

        /// <summary>
        /// Create a logger class so we can use Prism calls to write info and debug statements
        /// </summary>
        /// <returns></returns>
        protected override ILoggerFacade CreateLogger()
        {
            // Create a text printer stream to Debug window
            TextWriter textWriter = Console.Out; // As a default.

            //If we want to debug this code, it is exceedingly difficult to capture events when other people use a debugger as the debugger steals the console out and it is
            //only printed after the app exits.
            //That's why we allow the debugger to run normally and redirect to a log file if no debugger
            if (!Debugger.IsAttached)
            {
                FileStream fileStream = File.Open(LogFilePath, FileMode.Append, FileAccess.Write, FileShare.Write);
                // AutoFlush sends each write straight to the file, so lines are on disk even if
                // the writer is never closed.
                textWriter = new StreamWriter(fileStream) { AutoFlush = true };
            }

            // Prism's Run calls CreateLogger before ConfigureContainer, so _logger is already set
            // when it is registered there.
            _logger = new LoggerSvc(textWriter);

            return _logger;
        }

        /// <summary>
        /// Configure our inversion of contol functionality to provide the single all important container for the entire app
        /// </summary>
        protected override void ConfigureContainer()
        {
            // Registers Prism's own services first, so the registrations below can depend on them.
            base.ConfigureContainer();

            // Register our logger instance
            Container.RegisterInstance(_logger);

            // Register the fake root dispatcher so that underneath mode or unknown mode it doesn't crash
            Container.RegisterType<IHostSvc, FakeHostSvc>(Properties.Resources._HostFakeSvc);

            // Now resolve the service that we will use (if we have a fake service, fine. If we have a real service, fine)
            IHostSvc hostSvc = _hostSvc != null ? _hostSvc : Container.Resolve<IHostSvc>(Properties.Resources._HostFakeSvc);

            // React to the configuration for docking the window
            bool dockRight = bool.Parse(Common.KVStore.PermInstance.Get(Properties.Resources._PermIsDockedRight));
            // bool.Parse accepts only "True" or "False" (any case, surrounding whitespace allowed)
            // and throws on anything else. The constructor's AddIfKeyEmpty only fills a value that
            // is missing or blank.
            hostSvc.DockRight(dockRight);

            // Replace the instance with a real instance (if exists)
            Container.RegisterInstance(hostSvc);

            // Register
            Container.RegisterType<Services.Dispatch.IDispatchSvc, Services.Dispatch.Adam6060.A6060DispatchSvc>(Properties.Resources._A6060Dispatch);
            // All dispatch services share IDispatchSvc and differ only by registration name.
            // Resolve them with the matching resource key, because no unnamed mapping exists.
            Container.RegisterType<Services.Dispatch.IDispatchSvc, Services.Dispatch.HttpRequest.HttpRequestSvc>(Properties.Resources._HttpRequestDispatch);
            Container.RegisterType<Services.Dispatch.IDispatchSvc, Services.Dispatch.ASCII.ASCIIAlarmDispatchSvc>(Properties.Resources._ASCIIAlarmDispatch);
            Container.RegisterType<Services.Dispatch.IDispatchSvc, Services.Dispatch.ASCII.ASCIICommandSvc>(Properties.Resources._ASCIICommandDispatch);

            // Entry Points
            // Register the main window
            Container.RegisterType<MainWindow>(new ContainerControlledLifetimeManager());

            // Container-controlled lifetime gives one instance per container, so every
            // CreateControl call returns this same control.
            Container.RegisterType<MainUserControl>(new ContainerControlledLifetimeManager());

            // Register all of our views
            Container.RegisterType<object, Views.MainListView>(Properties.Resources._ViewMainList);
            // Views are registered as object under their resource names so region navigation can
            // resolve them by name. The default lifetime creates a new instance on each resolve.
            Container.RegisterType<object, Views.ConfigureView>(Properties.Resources._ViewConfigure);
            Container.RegisterType<object, Views.AddEditA6060View>(Properties.Resources._ViewAddEditA6060);
            Container.RegisterType<object, Views.RunA6060View>(Properties.Resources._ViewRunA6060);
            Container.RegisterType<object, Views.AddEditHttpReqView>(Properties.Resources._ViewAddEditHttpReq);
            Container.RegisterType<object, Views.RunHttpReqView>(Properties.Resources._ViewRunHttpReq);
            Container.RegisterType<object, Views.AddEditASCIIAlarmView>(Properties.Resources._ViewAddEditASCIIAlarm);
            Container.RegisterType<object, Views.AddEditASCIICommandView>(Properties.Resources._ViewAddEditASCIICommand);
            Container.RegisterType<object, Views.RunASCIIAlarmView>(Properties.Resources._ViewRunASCIIAlarm);
            Container.RegisterType<object, Views.RunASCIICommandView>(Properties.Resources._ViewRunASCIICommand);

            // Set last, so MainContainer only ever exposes a fully configured container.
            MainContainer = Container; // before ClientWindow is created
        }

        /// <summary>
        /// Create the main shell - don't use base functionality because we want 2 main shells
        /// </summary>
        /// <returns></returns>
        protected override DependencyObject CreateShell()
        {
            // Merged before any view is resolved, so resource lookups in the views find these
            // keys.
            LoadResources();

            // Note that the MainWindow is also the shell. Look at the App.XAML region where we register views with a navigation service (in this case RegionService)
            return Common.KVStore.TransInstance.Get(Properties.Resources._IsPlugin) == bool.TrueString ? null : Container.Resolve<MainWindow>();
        }

        /// <summary>
        /// Initialize the main shell
        /// </summary>
        protected override void InitializeShell()
        {
            base.InitializeShell();

            // Prism calls InitializeShell only when CreateShell returned a shell, so this cast
            // only sees the standalone MainWindow, never the null plug-in shell.
            Application.Current.MainWindow = (Window)Shell;

            Application.Current.MainWindow.Show();
        }

        /// <summary>
        /// Called by the plugin to ensure resource files are correctly loaded
        /// </summary>
        private void LoadResources()
        {
            // In merged dictionaries the last one added wins on duplicate keys. The style
            // dictionaries therefore come after Constants and Colors and override them.
            string[] resources = new string[]
            {
                "/Dispatch;component/Resources/Constants.xaml",
                "/Dispatch;component/Resources/Colors.xaml",
                "/Dispatch;component/Resources/UXGGlobalStyles.xaml",
                "/Dispatch;component/Resources/GlobalStyles.xaml",
                "/Dispatch;component/Resources/PluginMasterStyles.xaml"
            };

            // Each pass appends, so calling this twice would merge duplicate dictionaries. It runs
            // once per bootstrapper Run.
            foreach (string s in resources)
            {
                ResourceDictionary resource = new ResourceDictionary();
                resource.Source = new Uri(s, UriKind.Relative);
                Application.Current.Resources.MergedDictionaries.Add(resource);
            }
        }
    }
}
