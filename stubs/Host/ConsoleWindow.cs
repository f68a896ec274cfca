// Stand-in for the operator console that loads Dispatch (a host program, not rebuilt here): a
// window that creates the plug-in with itself as the host, logs in, shows the plug-in's control,
// keeps the docking and credentials the plug-in asks for, and shuts the plug-in down on close.
using System;
using System.Linq;
using System.Reflection;
using System.Windows;
using Dranetia.Phoenix.PluginHostInterfaces;
using PluginHost;

namespace Host
{
    /// <summary>
    /// The console's window, and the host services it offers the plug-in.
    /// </summary>
    public class ConsoleWindow : Window, IHost, IOCCHostOverlay, IOCCHost1
    {
        private readonly PluginBase _plugin;
        private string _credentials = string.Empty;
        private bool _closed;

        [STAThread]
        public static void Main()
        {
            new Application().Run(new ConsoleWindow());
        }

        public ConsoleWindow()
        {
            Title = "Console (stand-in)";
            Width = 500;
            Height = 600;

            // As the console does: the plug-in assembly's PluginBase type, created with the host.
            Type pluginType = Assembly.Load("Dispatch").GetTypes()
                .First(t => typeof(PluginBase).IsAssignableFrom(t) && !t.IsAbstract);
            _plugin = (PluginBase)Activator.CreateInstance(pluginType, new object[] { this });

            (_plugin as IOCCPlugin1)?.Login(_credentials);
            Content = _plugin.CreateControl();

            Closed += (sender, e) =>
            {
                _closed = true;
                _plugin.Shutdown();
            };
        }

        public object GetService(Type serviceType)
        {
            return serviceType.IsInstanceOfType(this) ? this : null;
        }

        public void RequestClose()
        {
            if (!_closed)
            {
                Close();
            }
        }

        /// <summary>
        /// Moves this window to the asked corner of the work area, or to its centre in front.
        /// </summary>
        public void SetOverlayAnchor(DockLocation location, int margin, int offset, int width)
        {
            Rect area = SystemParameters.WorkArea;
            Width = width;
            Topmost = location == DockLocation.InFront;
            if (location == DockLocation.InFront)
            {
                Left = area.Left + (area.Width - Width) / 2;
                Top = area.Top + (area.Height - Height) / 2;
                return;
            }
            Left = location == DockLocation.Bottom_Left ? area.Left + margin : area.Right - Width - margin;
            Top = area.Bottom - Height - offset;
        }

        public void StoreCredentials(string credentials)
        {
            _credentials = credentials;
        }
    }
}
