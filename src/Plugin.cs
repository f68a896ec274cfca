using Dispatch.Services.Host;
using Unity;
using Dranetia.Phoenix.PluginHostInterfaces;
using Prism.Logging;
using Prism.Mvvm;
using System;
using System.Windows;
using System.Windows.Controls;

namespace Dispatch
{
    /// <summary>
    /// Main plugin to load the Dispatch UI functionality
    /// </summary>
    internal class Plugin : PluginBase, IOCCPlugin1
    {
        /// <summary>
        /// The constructor loads the config and sets the plug-in flag before the host calls any
        /// other member.
        /// </summary>
        private Bootstrapper _bootstrapper = new Bootstrapper(true);

        public Plugin(IHost host)
        {
            // Because we do not know when the host will call us, we save off the host and provide it to the bootstrapper when the control is first loaded
            _bootstrapper.SetHost(host);
        }

        public override string Name
        {
            get
            {
                return "Dispatch Plugin";
            }
        }

        public override string Description
        {
            get
            {
                return "Plug-in to dispatch events";
            }
        }

        public override bool IsOverlay
        {
            get
            {
                return true;
            }
        }

        public override string PluginID
        {
            get
            {
                return "0FC93107-45ED-4900-8BC0-18547FB9FB6A";
            }
        }

        public override string Version
        {
            get
            {
                return "1.0.0";
            }
        }

        /// <summary>
        /// Run the bootstrapper if not yet implemented
        /// </summary>
        private void RunBootstrapper()
        {
            // HasRun tracks the container that Run creates, so Login and CreateControl can come in
            // either order without running twice.
            if(!_bootstrapper.HasRun)
            {
                _bootstrapper.Run();
            }
        }

        public override FrameworkElement CreateControl()
        {
            // Run the bootstrapper so that all of the objects are bound
            RunBootstrapper();

            // Return the main view
            return _bootstrapper.Container.Resolve<MainUserControl>();
        }

        public override string GetPluginKey()
        {
            return "<PLUGIN_KEY>";
        }

        public override void Shutdown()
        {
            // Save off the config to keep all changes
            Common.KVStore.Save();

            // Run must already have happened through Login or CreateControl. The unnamed resolve
            // returns the instance registered from hostSvc, whether it is real or fake.
            var hostService = _bootstrapper.Container.Resolve<IHostSvc>();
            hostService.RequestClose();
        }

        public string GetPluginState()
        {
           return string.Empty;
        }

        public void Login(string credentials)
        {
            // Run the bootstrapper so that all of the objects are bound
            RunBootstrapper();
        }

        public void Logout()
        {
            // Save off the config to keep all changes
            Common.KVStore.Save();
        }

        public void OnCameraOnScreeen(string cameraId, bool onScreen)
        {
        }

        public void OnThumbnailPreferenceNotification(bool show)
        {
        }

        public bool RequiresCredentials
        {
            get
            {
                return true;
            }
        }

        public void SetPluginState(string pluginState)
        {
        }
    }
}
