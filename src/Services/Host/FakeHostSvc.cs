/*
 * Stands in for the plugin host by logging the name of each IHostSvc call, plus the dock location
 * or flag where one is given, and doing nothing else; stored credentials are not written to the
 * log.
 */
using Dispatch.Services.Logging;
using PluginHost;

namespace Dispatch.Services.Host
{
  internal class FakeHostSvc : IHostSvc
  {
    private ILoggerSvc _logger;

    public FakeHostSvc( ILoggerSvc logger )
    {
      _logger = logger;
    }

    public void RequestClose()
    {
      _logger.Log($"Called {nameof( RequestClose )}");
    }

    public void SetDockLocation( DockLocation location )
    {
      _logger.Log($"Called {nameof( SetDockLocation )}: {location}");
    }

    public void DockRight( bool right )
    {
      _logger.Log($"Called {nameof( DockRight )}: {(right ? "true" : "false")}");
    }

    public void StoreCredentials( string credentials )
    {
      _logger.Log($"Called {nameof( StoreCredentials )}");
    }
  }
}
