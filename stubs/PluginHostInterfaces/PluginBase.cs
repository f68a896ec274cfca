// Stand-in for the operator console's plug-in interface assembly, written for Dispatch because it
// is not served here: the plug-in base class with only the members Dispatch overrides. This is the
// only file that touches PresentationFramework.
using System.Windows;

namespace Dranetia.Phoenix.PluginHostInterfaces
{
    /// <summary>
    /// Base class of every console plug-in.
    /// </summary>
    public abstract class PluginBase
    {
        /// <summary>Display name of the plug-in.</summary>
        public abstract string Name { get; }

        /// <summary>Short description of the plug-in.</summary>
        public abstract string Description { get; }

        /// <summary>Whether the plug-in is shown as an overlay.</summary>
        public abstract bool IsOverlay { get; }

        /// <summary>Unique id of the plug-in.</summary>
        public abstract string PluginID { get; }

        /// <summary>Version of the plug-in.</summary>
        public abstract string Version { get; }

        /// <summary>Creates the plug-in's user interface.</summary>
        public abstract FrameworkElement CreateControl();

        /// <summary>Returns the plug-in's licence key.</summary>
        public abstract string GetPluginKey();

        /// <summary>Called when the host shuts the plug-in down.</summary>
        public abstract void Shutdown();
    }
}
