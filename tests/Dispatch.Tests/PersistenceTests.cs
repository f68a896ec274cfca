/*
 * Round-trips the dispatch list. The first test fills the shared DispatchItemCol with one service
 * of each kind plus an alarm with no alarm list, saves it through BaseViewModel.SaveItems, clears
 * the list, reloads the key-value store and lets a new MainListViewModel rebuild it. Each reloaded
 * item is checked, in saved order, for its type and settings and for the children rebuilt from
 * them. The second test checks that deserializing a type outside the stored configuration gives
 * null.
 */
using System;
using System.Linq;
using System.Reflection;
using Dispatch.Common;
using Dispatch.Models;
using Dispatch.Properties;
using Dispatch.Services.Dispatch;
using Dispatch.Services.Dispatch.ASCII;
using Dispatch.Services.Dispatch.Adam6060;
using Dispatch.Services.Dispatch.HttpRequest;
using Dispatch.ViewModels;
using Xunit;

namespace Dispatch.Tests
{
    /// <summary>
    /// The action list is saved by SaveItems and loaded back by MainListViewModel.
    /// </summary>
    public class PersistenceTests
    {
        /// <summary>
        /// SaveItems is protected, so this subclass exposes it to the test.
        /// </summary>
        private class Saver : BaseViewModel
        {
            public void Save() { SaveItems(); }
        }

        [Fact]
        public void Every_kind_of_action_comes_back_at_the_next_start()
        {
            // The returned container is discarded; the call runs only for its setup.
            TestContainer.Create();
            var relays = new A6060DispatchSvc("127.0.0.1") { Name = "Gate" };
            var alarm = new ASCIIAlarmDispatchSvc { Name = "Panel", IPAddress = "127.0.0.1", Port = 4000, Connection = Resources._UDP, Alarms = "3,5" };
            var command = new ASCIICommandSvc { Name = "Lights", IPAddress = "127.0.0.1", Port = 4001, Command = "ON" };
            var empty = new ASCIIAlarmDispatchSvc { Name = "No alarms yet" };
            var http = new HttpRequestSvc { Name = "Hook" };
            http.RequestInfo.Verb = HttpRequestInfo.VerbType.PUT;
            http.RequestInfo.URI = "http://127.0.0.1:8080/a";
            http.RequestInfo.Headers = "Accept: text/plain";
            http.RequestInfo.Payload = "on";
            BaseViewModel.DispatchItemCol.Clear();
            foreach (IDispatchSvc svc in new IDispatchSvc[] { relays, alarm, command, http, empty })
            {
                BaseViewModel.DispatchItemCol.Add(new DispatchItemModel(svc));
            }

            new Saver().Save();
            // The first relay controller is disposed before the reload builds a second one for the
            // same address.
            relays.Dispose();
            BaseViewModel.DispatchItemCol.Clear();
            KVStore.Load();
            // Gives the docked-right setting a value, only if the reloaded store has none, before
            // MainListViewModel is built.
            KVStore.PermInstance.AddIfKeyEmpty(Resources._PermIsDockedRight, bool.TrueString);
            new MainListViewModel();

            var loaded = BaseViewModel.DispatchItemCol.Select(m => m.DispatchItem).ToList();
            var relays2 = Assert.IsType<A6060DispatchSvc>(loaded[0]);
            Assert.Equal("Gate", relays2.Name);
            Assert.Equal("127.0.0.1", relays2.IPAddress);
            Assert.Equal(Enumerable.Range(1, 6).Select(i => "Relay " + i), relays2.Children.Select(c => c.Name));
            // _parent is private, so reflection checks that each rebuilt relay points back to the
            // reloaded controller.
            var parent = typeof(A6060DispatchSvc).GetField("_parent", BindingFlags.NonPublic | BindingFlags.Instance);
            Assert.All(relays2.Children, relay => Assert.Same(relays2, parent.GetValue(relay)));
            relays2.Dispose();
            var alarm2 = Assert.IsType<ASCIIAlarmDispatchSvc>(loaded[1]);
            Assert.Equal(new object[] { "Panel", "127.0.0.1", 4000, "UDP", "3,5" }, new object[] { alarm2.Name, alarm2.IPAddress, alarm2.Port, alarm2.Connection, alarm2.Alarms });
            Assert.Equal(new[] { "Alarm 3", "Alarm 5" }, alarm2.Children.Select(c => c.Name));
            var command2 = Assert.IsType<ASCIICommandSvc>(loaded[2]);
            // Connection was never set on the command, so TCP is the value the test expects by
            // default.
            Assert.Equal(new object[] { "Lights", "127.0.0.1", 4001, "TCP", "ON" }, new object[] { command2.Name, command2.IPAddress, command2.Port, command2.Connection, command2.Command });
            var http2 = Assert.IsType<HttpRequestSvc>(loaded[3]);
            Assert.Equal("Hook", http2.Name);
            Assert.Equal(new object[] { HttpRequestInfo.VerbType.PUT, "http://127.0.0.1:8080/a", "Accept: text/plain", "on" },
                new object[] { http2.RequestInfo.Verb, http2.RequestInfo.URI, http2.RequestInfo.Headers, http2.RequestInfo.Payload });
            // The alarm saved with no alarm list comes back with no children.
            Assert.Empty(Assert.IsType<ASCIIAlarmDispatchSvc>(loaded[4]).Children);
            BaseViewModel.DispatchItemCol.Clear();
        }

        [Fact]
        public void A_type_outside_the_stored_configuration_is_refused()
        {
            Assert.Null(Utils.Serialize(new Version(1, 2)).Deserialize<Version>());
        }
    }
}
