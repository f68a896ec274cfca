// Stand-in for the operator console's plug-in interface assembly, written for Dispatch because it
// is not served here: the dock positions Dispatch asks the host for, and nothing more.
namespace PluginHost
{
    /// <summary>
    /// Where the host places an overlay plug-in.
    /// </summary>
    public enum DockLocation
    {
        /// <summary>Docked at the bottom left corner.</summary>
        Bottom_Left,

        /// <summary>Docked at the bottom right corner.</summary>
        Bottom_Right,

        /// <summary>Shown in front of the console.</summary>
        InFront
    }
}
