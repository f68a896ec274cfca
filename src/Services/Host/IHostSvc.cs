using PluginHost;

namespace Dispatch.Services.Host
{
  /// <summary>
  /// What the plug-in asks of the console: HostSvc forwards to it, FakeHostSvc only logs.
  /// </summary>
  internal interface IHostSvc
  {
    void RequestClose();

    void SetDockLocation( DockLocation location );

    void DockRight( bool right );

    void StoreCredentials( string credentials );
  }
}
