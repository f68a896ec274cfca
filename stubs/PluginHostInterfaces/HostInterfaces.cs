// Stand-in for the operator console's plug-in interface assembly, written for Dispatch because it
// is not served here: the host-side interfaces with only the members Dispatch calls. Nothing in
// this file touches PresentationFramework, so it loads under Mono.
using System;
using PluginHost;

namespace Dranetia.Phoenix.PluginHostInterfaces
{
    /// <summary>
    /// The console host handed to a plug-in; further host services are found through GetService.
    /// </summary>
    public interface IHost : IServiceProvider
    {
        /// <summary>Asks the host to close the plug-in.</summary>
        void RequestClose();
    }

    /// <summary>
    /// Host service that positions an overlay plug-in.
    /// </summary>
    public interface IOCCHostOverlay
    {
        /// <summary>Anchors the overlay at the given location.</summary>
        /// <param name="location">Where to dock the overlay.</param>
        /// <param name="margin">Distance kept from the docking edge.</param>
        /// <param name="offset">Offset along the docking edge.</param>
        /// <param name="width">Width of the overlay.</param>
        void SetOverlayAnchor(DockLocation location, int margin, int offset, int width);
    }

    /// <summary>
    /// Host service that keeps a plug-in's credentials.
    /// </summary>
    public interface IOCCHost1
    {
        /// <summary>Stores the credentials for later logins.</summary>
        void StoreCredentials(string credentials);
    }

    /// <summary>
    /// Plug-in members the host calls besides those of PluginBase.
    /// </summary>
    public interface IOCCPlugin1
    {
        /// <summary>Whether the plug-in needs credentials to log in.</summary>
        bool RequiresCredentials { get; }

        /// <summary>Returns the plug-in's state for the host to keep.</summary>
        string GetPluginState();

        /// <summary>Restores a state earlier returned by GetPluginState.</summary>
        void SetPluginState(string pluginState);

        /// <summary>Called when the operator logs in.</summary>
        void Login(string credentials);

        /// <summary>Called when the operator logs out.</summary>
        void Logout();

        /// <summary>Tells the plug-in whether a camera is shown on screen.</summary>
        void OnCameraOnScreeen(string cameraId, bool onScreen);

        /// <summary>Tells the plug-in whether thumbnails should be shown.</summary>
        void OnThumbnailPreferenceNotification(bool show);
    }

    /// <summary>
    /// Typed lookup of host services.
    /// </summary>
    public static class ServiceProviderUtil
    {
        /// <summary>
        /// Asks the host for a service of type T; null (default) when the host does not offer one.
        /// </summary>
        public static T GetService<T>(IServiceProvider host)
        {
            object service = host == null ? null : host.GetService(typeof(T));
            return service is T ? (T)service : default(T);
        }
    }
}
