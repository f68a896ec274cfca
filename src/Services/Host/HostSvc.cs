/*
 * Forwards IHostSvc calls to the plugin host: closing goes to IHost directly, docking to the
 * overlay service and credential storage to the IOCCHost1 service, both looked up once in the
 * constructor.
 */
using Dranetia.Phoenix.PluginHostInterfaces;
using PluginHost;

namespace Dispatch.Services.Host
{
  internal class HostSvc : IHostSvc
  {
    private IHost _host;
    private IOCCHostOverlay _overlay;
    private IOCCHost1 _host1;

    public HostSvc( IHost host )
    {
      _host = host;
      _overlay = ServiceProviderUtil.GetService<IOCCHostOverlay>( host );
      _host1 = ServiceProviderUtil.GetService<IOCCHost1>( host );
    }

    public void RequestClose()
    {
      _host.RequestClose();
    }

    public void SetDockLocation( DockLocation location )
    {
      _overlay.SetOverlayAnchor( location, 30, 50, 500 );
    }

    public void DockRight( bool right )
    {
      // true docks to the bottom right and false to the bottom left, both through SetDockLocation.
      var dloc = right ? DockLocation.Bottom_Right : DockLocation.Bottom_Left;
      SetDockLocation( dloc );
    }

    public void StoreCredentials( string credentials )
    {
      _host1.StoreCredentials( credentials );
    }
  }
}
