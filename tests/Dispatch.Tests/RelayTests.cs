/*
 * Drives the ADAM-6060 relay controller against a RelayModule served on loopback port 502, and
 * against the fake address from resources. Controllers are resolved by name, with the IP address
 * passed as a constructor override. WaitFor polls a condition every 50 ms for up to five seconds
 * and then asserts it.
 */
using System;
using System.Diagnostics;
using System.Linq;
using System.Net;
using System.Threading;
using System.Threading.Tasks;
using Adam6060Device;
using Dispatch.Properties;
using Dispatch.Services.Dispatch;
using Dispatch.Services.Dispatch.Adam6060;
using Unity;
using Unity.Resolution;
using Xunit;

namespace Dispatch.Tests
{
    /// <summary>
    /// A relay controller reads, flips and polls the ADAM-6060's relays.
    /// </summary>
    public class RelayTests
    {
        private readonly IUnityContainer _container = TestContainer.Create();

        private IDispatchSvc Controller(string ipAddress)
        {
            return _container.Resolve<IDispatchSvc>(Resources._A6060Dispatch, new ParameterOverride(Resources._ipAddress, ipAddress));
        }

        private static void WaitFor(Func<bool> condition)
        {
            var watch = Stopwatch.StartNew();
            while (!condition() && watch.Elapsed < TimeSpan.FromSeconds(5))
            {
                Thread.Sleep(50);
            }
            Assert.True(condition());
        }

        [Fact]
        public async Task Controller_reads_triggers_and_polls_the_relays()
        {
            var module = new RelayModule(IPAddress.Loopback, 502);
            // Coil 18 shows up as Relay 2, so the relay at index i maps to coil 17 + i; triggering
            // Children[2] therefore sets coil 19.
            module.SetCoil(18, true);
            module.Start();
            IDispatchSvc controller = Controller("127.0.0.1");
            try
            {
                Assert.Equal(Enumerable.Range(1, 6).Select(i => "Relay " + i), controller.Children.Select(c => c.Name));
                Assert.Equal(new[] { false, true, false, false, false, false }, controller.Children.Select(c => c.IsEnabled));

                Assert.True(await controller.Children[2].Trigger());
                Assert.True(module.GetCoil(19));
                WaitFor(() => controller.Children[2].IsEnabled && controller.IsEnabled);

                module.Stop();
                // Once the module stops, polling is expected to clear the controller's IsEnabled.
                WaitFor(() => !controller.IsEnabled);
            }
            finally
            {
                // Stop runs again here so the module is stopped even when an assert fails first.
                module.Stop();
                controller.Dispose();
            }
        }

        [Fact]
        public async Task Fake_ip_controller_reports_every_relay_off_and_never_triggers()
        {
            IDispatchSvc controller = Controller(Resources._FakeIp);

            Assert.All(controller.Children, relay => Assert.False(relay.IsEnabled));
            Assert.False(await controller.Children[0].Trigger());
            controller.Dispose();
        }
    }
}
