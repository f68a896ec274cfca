using System.IO;
using System.Net;
using System.Net.Sockets;
using Dispatch.Properties;
using Dispatch.Services.Dispatch;
using Dispatch.Services.Dispatch.ASCII;
using Dispatch.Services.Dispatch.Adam6060;
using Dispatch.Services.Dispatch.HttpRequest;
using Dispatch.Services.Logging;
using Unity;
using Xunit;

// KVStore, Dispatch.bin and Bootstrapper.MainContainer are process-wide.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Dispatch.Tests
{
    /// <summary>
    /// Stands in for Bootstrapper.ConfigureContainer, which names WPF types and cannot run under
    /// Mono: the real LoggerSvc and the four dispatch services under their names, set as
    /// Bootstrapper.MainContainer through its private setter.
    /// </summary>
    internal static class TestContainer
    {
        public static IUnityContainer Create(TextWriter log = null)
        {
            var container = new UnityContainer();
            container.RegisterInstance<ILoggerSvc>(new LoggerSvc(log ?? TextWriter.Null));
            container.RegisterType<IDispatchSvc, A6060DispatchSvc>(Resources._A6060Dispatch);
            container.RegisterType<IDispatchSvc, HttpRequestSvc>(Resources._HttpRequestDispatch);
            container.RegisterType<IDispatchSvc, ASCIIAlarmDispatchSvc>(Resources._ASCIIAlarmDispatch);
            container.RegisterType<IDispatchSvc, ASCIICommandSvc>(Resources._ASCIICommandDispatch);
            typeof(Bootstrapper).GetProperty(nameof(Bootstrapper.MainContainer)).GetSetMethod(true).Invoke(null, new object[] { container });
            return container;
        }

        /// <summary>
        /// A loopback port that nothing listens on.
        /// </summary>
        public static int FreePort()
        {
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            int port = ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();
            return port;
        }
    }
}
