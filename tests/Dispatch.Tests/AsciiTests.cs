/*
 * Checks the ASCII alarm and command services against loopback peers: each test resolves a service
 * from a fresh test container, points it at a local TcpListener or UdpClient, and asserts what
 * arrives and what Trigger returns. Receive accepts one connection, reads an exact byte count and
 * then resets the socket, so the tests can also check how a service behaves after its peer drops
 * it.
 */
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using Dispatch.Properties;
using Dispatch.Services.Dispatch;
using Dispatch.Services.Dispatch.ASCII;
using Unity;
using Xunit;

namespace Dispatch.Tests
{
    /// <summary>
    /// ASCII alarms and commands reach a loopback peer over TCP or UDP.
    /// </summary>
    public class AsciiTests
    {
        private readonly IUnityContainer _container = TestContainer.Create();

        /// <summary>
        /// Reads one message, then drops the connection with a reset.
        /// </summary>
        private static string Receive(TcpListener listener, int length)
        {
            using (TcpClient client = listener.AcceptTcpClient())
            {
                // A zero-second linger makes disposal send a TCP reset instead of a normal close,
                // so the service's next send on that connection meets a broken socket.
                client.LingerState = new LingerOption(true, 0);
                var buffer = new byte[length];
                int read = 0;
                // Read can return fewer bytes than asked for, so this loops until exactly length
                // bytes have arrived; for "5Ea" that is 3.
                while (read < length)
                {
                    read += client.GetStream().Read(buffer, read, length - read);
                }
                return Encoding.ASCII.GetString(buffer);
            }
        }

        private ASCIIAlarmDispatchSvc Alarm(int port, string connection)
        {
            var alarm = (ASCIIAlarmDispatchSvc)_container.Resolve<IDispatchSvc>(Resources._ASCIIAlarmDispatch);
            alarm.IPAddress = "127.0.0.1";
            alarm.Port = port;
            alarm.Connection = connection;
            // The tests expect this list to give Alarm 3, Alarm 5 and Alarm -2: spaces are
            // ignored, while x and the repeated 3 give no child.
            alarm.Alarms = "3, 5,x,3,-2";
            return alarm;
        }

        [Fact]
        public async Task Alarm_list_gives_children_and_an_alarm_sends_its_code_over_TCP()
        {
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            var alarm = Alarm(((IPEndPoint)listener.LocalEndpoint).Port, Resources._TCP);

            Assert.Equal(new[] { "Alarm 3", "Alarm 5", "Alarm -2" }, alarm.Children.Select(c => c.Name));
            Assert.True(await alarm.Children[1].Trigger());
            Assert.Equal("5Ea", Receive(listener, 3));
            // The pause lets the reset arrive; the test expects the next trigger on the dead
            // connection to fail and the one after it to connect again and deliver.
            Thread.Sleep(100);
            Assert.False(await alarm.Children[1].Trigger());
            Assert.True(await alarm.Children[1].Trigger());
            Assert.Equal("5Ea", Receive(listener, 3));

            // Neither the parent nor Alarm -2 sends anything: both return false, and no connection
            // is left waiting on the listener.
            Assert.False(await alarm.Trigger());
            Assert.False(await alarm.Children[2].Trigger());
            Assert.False(listener.Pending());
            listener.Stop();
        }

        [Fact]
        public async Task Alarm_sends_a_datagram_over_UDP()
        {
            using (var peer = new UdpClient(new IPEndPoint(IPAddress.Loopback, 0)))
            {
                var alarm = Alarm(((IPEndPoint)peer.Client.LocalEndPoint).Port, Resources._UDP);

                Assert.True(await alarm.Children[1].Trigger());
                var from = new IPEndPoint(IPAddress.Any, 0);
                Assert.Equal("5Ea", Encoding.ASCII.GetString(peer.Receive(ref from)));
            }
        }

        [Fact]
        public async Task Alarm_to_a_refused_peer_fails()
        {
            // Nothing listens on the free port, so the connect is refused and Trigger is expected
            // to return false.
            var alarm = Alarm(TestContainer.FreePort(), Resources._TCP);

            Assert.False(await alarm.Children[0].Trigger());
        }

        [Fact]
        public async Task Command_is_sent_as_typed_and_its_result_sets_IsEnabled()
        {
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            var command = (ASCIICommandSvc)_container.Resolve<IDispatchSvc>(Resources._ASCIICommandDispatch);
            command.IPAddress = "127.0.0.1";
            // With no command set, Trigger fails before anything is sent.
            Assert.False(await command.Trigger());

            command.Command = "OPEN 2\r";
            command.Port = TestContainer.FreePort();
            Assert.False(await command.Trigger());
            Assert.False(command.IsEnabled);

            command.Port = ((IPEndPoint)listener.LocalEndpoint).Port;
            Assert.True(await command.Trigger());
            Assert.True(command.IsEnabled);
            Assert.Equal("OPEN 2\r", Receive(listener, 7));
            Thread.Sleep(100);
            Assert.False(await command.Trigger());

            var other = new TcpListener(IPAddress.Loopback, 0);
            other.Start();
            // After Port changes, the next trigger reaches the new listener at once, whereas after
            // a reset one failed trigger comes first.
            command.Port = ((IPEndPoint)other.LocalEndpoint).Port;
            Assert.True(await command.Trigger());
            Assert.Equal("OPEN 2\r", Receive(other, 7));
            Thread.Sleep(100);
            Assert.False(await command.Trigger());
            Assert.True(await command.Trigger());
            Assert.Equal("OPEN 2\r", Receive(other, 7));
            listener.Stop();
            other.Stop();
        }
    }
}
