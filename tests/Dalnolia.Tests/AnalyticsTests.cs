/*
 * Tests the WelneVio analytics SDK, and the app's AnalyticsService over it, by sending to a local
 * HttpListener and asserting on what arrives. The constructor points the SDK at that listener and
 * starts a background thread that records each request as one "path body" string. Restart then
 * resets the SDK's static singletons, so every test starts as a new process would. Sending is
 * asynchronous, so tests poll with WaitFor and match recorded requests with Count. A test can set
 * _status to make the listener fail every request, and Dispose closes the listener, which ends the
 * serving thread.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Text.RegularExpressions;
using System.Threading;
using Dalnolia.Phone.AppService;
using WelneVio;
using WelneVio.Clients.Composite;
using WelneVio.Clients.Instance;
using WelneVio.Internals;
using WelneVio.Internals.DataProviders;
using WelneVio.Internals.Networking;
using WelneVio.Internals.Networking.NetworkManagerImpl;
using WelneVio.Internals.OptOut;
using WelneVio.Internals.Queuing;
using WelneVio.Internals.Queuing.Durability;
using WelneVio.Internals.Storage;
using WelneVio.Models;
using Windows.ApplicationModel.Core;
using Windows.Graphics.Display;
using Windows.Networking.Connectivity;
using Xunit;

namespace Dalnolia.Tests
{
    /// <summary>
    /// WelneVio against an HTTP listener on 127.0.0.1 standing for the analytics server.
    /// </summary>
    public class AnalyticsTests : PhoneTest
    {
        readonly HttpListener _server = new HttpListener();
        /// <summary>
        /// Written by the Serve thread and read by the test thread, so every access locks on the
        /// list itself.
        /// </summary>
        readonly List<string> _requests = new List<string>();
        /// <summary>
        /// The status every request is answered with. Serve reads it per request, so a test that
        /// sets it to 500 before starting a sender gets failures from the first send.
        /// </summary>
        int _status = 200;

        public AnalyticsTests()
        {
            // Port 0 lets the OS pick a free loopback port. The probe is stopped before the
            // HttpListener binds that same port.
            var probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            var domain = "http://127.0.0.1:" + ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
            // The SDK is given this domain before Restart or any client is built, and the tests'
            // Count assertions rely on its requests reaching the listener.
            Environment.SetEnvironmentVariable("WELNEVIO_API_DOMAIN", domain);
            // HttpListener prefixes must end in "/". This one takes every path on the port.
            _server.Prefixes.Add(domain + "/");
            _server.Start();
            // A background thread does not keep the test process alive once the tests end.
            new Thread(Serve) { IsBackground = true }.Start();
            // Test parallelization is disabled for the assembly, so this environment variable and
            // the static state Restart resets are never shared by two tests running at once.
            Restart();
        }

        public override void Dispose()
        {
            // Closing the listener makes the blocked GetContext throw and IsListening turn false,
            // which ends the Serve loop.
            _server.Close();
            base.Dispose();
        }

        void Serve()
        {
            while (_server.IsListening)
            {
                try
                {
                    var context = _server.GetContext();
                    var body = new StreamReader(context.Request.InputStream).ReadToEnd();
                    // The path and body are joined by one space, giving for example
                    // "/api/v2/session/event {...}". Count matches on that space.
                    lock (_requests) _requests.Add(context.Request.Url.AbsolutePath + " " + body);
                    context.Response.StatusCode = _status;
                    context.Response.Close();
                }
                catch (Exception)
                {
                    // a sender gone mid-request, or the listener closed
                }
            }
        }

        /// <summary>The app starts anew: the SDK's static state as a new process has it.</summary>
        static void Restart()
        {
            var client = typeof(AnalyticClient);
            // The private singleton is replaced by an instance made with its non-public
            // constructor, and the initialized flag is cleared, so Initialise runs again from
            // scratch.
            client.GetField("_instance", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, Activator.CreateInstance(client, true));
            client.GetField("_isInitialized", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, false);
            var providers = typeof(DataProviders);
            // The private SetFactories is called again and its result stored as the shared
            // DataProviders instance.
            providers.GetField("_instance", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, providers.GetMethod("SetFactories", BindingFlags.NonPublic | BindingFlags.Static).Invoke(null, null));
            // Persisting is stopped and allowed to finish before Reset, so a persist still running
            // cannot write over the cleared queues.
            PersistenceManager.Instance.Stop();
            WaitFor(() => !PersistenceManager.Instance.IsPersisting);
            PersistenceManager.Instance.Reset();
            OptOutManager.Instance = new MobileOptOutService(FileStoreFactory.GetFileStore<OptOutPreferences>());
        }

        int Count(string path, string text)
        {
            // The space after the path keeps "/api/v2/session" from also matching
            // "/api/v2/session/event ..." requests. An empty text counts every request to the
            // path.
            lock (_requests) return _requests.Count(r => r.StartsWith(path + " ") && r.Contains(text));
        }

        static bool WaitFor(Func<bool> condition, int seconds = 10)
        {
            // Checks every 100 ms until the deadline, about 100 checks for the default 10 seconds.
            // The last check runs after the deadline, so a condition that turns true right at the
            // end still passes.
            for (var end = DateTime.UtcNow.AddSeconds(seconds); DateTime.UtcNow < end; Thread.Sleep(100))
                if (condition()) return true;
            return condition();
        }

        [Fact]
        public void EventAndErrorReachTheirEndpoints()
        {
            var analytics = new AnalyticsService();
            analytics.Initialise();
            analytics.SessionEvent("Movie published", new Dictionary<string, string> { { "Clips", "3" } });
            analytics.Error("Publish Export", new InvalidOperationException("disk full"));

            Assert.True(WaitFor(() => Count("/api/v2/session/event", "\"Movie published\"") == 1 && Count("/api/v2/log", "disk full") == 1));
            // Event attributes are expected in the body as Key/Value objects.
            Assert.Equal(1, Count("/api/v2/session/event", "{\"Key\":\"Clips\",\"Value\":\"3\"}"));
            Assert.Equal(1, Count("/api/v2/log", "\"Message\":\"Publish Export\""));
            Assert.Equal(1, Count("/api/v2/session", "\"ApiKey\":\"YOUR-WELNEVIO-APP-ID\""));
            // The session request must carry a resolved IP address, not the "Unknown" fallback.
            Assert.Equal(0, Count("/api/v2/session", "\"IpAddress\":\"Unknown\""));
        }

        [Fact]
        public void AwaitedFatalIsQueuedWhenItCompletes()
        {
            var queue = QueueFactory.GetBuffer<OutboundMessage>();
            var client = new CompositeClient("key", queue, DataProviders.Instance);
            client.StartSession();
            // No network manager drains this buffer, so both the session start and the awaited
            // fatal stay queued and can be counted.
            client.FatalAsync("Crash").Wait();

            Assert.Equal(2, queue.Count);
        }

        [Fact]
        public void InAppPurchaseIsReported()
        {
            var analytics = new AnalyticsService();
            analytics.Initialise();
            analytics.InAppPurchaseComplete("Transitions", "All transitions");

            Assert.True(WaitFor(() => Count("/api/v2/commerce", "\"ProductId\":\"Transitions\"") == 1));
        }

        [Fact]
        public void OptedOutUserSendsNothing()
        {
            AnalyticClient.OptOut(true);
            // Waits until the stored opt-out reads back as true before the service initialises.
            Assert.True(WaitFor(() => OptOutManager.Instance.IsOptedOut().Result));
            var analytics = new AnalyticsService();
            analytics.Initialise();
            analytics.SessionEvent("Movie published", null);

            Assert.True(WaitFor(() => AnalyticClient.IsInitialized));
            // After initialisation, two polling intervals give any send loop time to act. The list
            // must still be empty, with not even a session request.
            Thread.Sleep(NetworkConstants.PollingInterval * 2);
            lock (_requests) Assert.Empty(_requests);
        }

        [Fact]
        public void FailedMessageIsRetriedAndOnePastItsRetriesDropped()
        {
            _status = 500;
            var outbound = QueueFactory.GetBuffer<OutboundMessage>();
            // Failed messages wait here, ordered by how many seconds until each may be sent again.
            var retries = QueueFactory.GetPriorityQueue<OutboundMessage, int>(100, x => x.SecondsUntilSendable);
            var manager = NetworkManagerFactory.GetNetworkManager(outbound, retries);
            outbound.Enqueue(new OutboundMessage(new NewSessionEvent { EventName = "first" }, NetworkConstants.CreateSessionEventUri, "POST"));
            // "last" starts at MaxRetries attempts, so its one failed send drops it, while "first"
            // starts at zero and is queued for a retry.
            outbound.Enqueue(new OutboundMessage(new NewSessionEvent { EventName = "last" }, NetworkConstants.CreateSessionEventUri, "POST") { Attempts = NetworkConstants.MaxRetries });
            manager.Start();

            // "first" sent twice means one retry has already failed. The longer 15-second wait
            // covers the retry delay.
            Assert.True(WaitFor(() => Count("/api/v2/session/event", "first") == 2 && retries.Count == 1, 15));
            manager.Stop();
            Assert.Equal(1, Count("/api/v2/session/event", "last"));
            // The one message left is "first", which has failed twice, so its attempt count is 2.
            Assert.Equal(2, retries.Peek().Attempts);
        }

        [Fact]
        public void MessageThatCannotBeSentIsDroppedPastItsRetries()
        {
            var outbound = QueueFactory.GetBuffer<OutboundMessage>();
            var retries = QueueFactory.GetPriorityQueue<OutboundMessage, int>(100, x => x.SecondsUntilSendable);
            var manager = NetworkManagerFactory.GetNetworkManager(outbound, retries);
            // a domain set without its scheme: the send fails before any request is made
            outbound.Enqueue(new OutboundMessage(new NewSessionEvent { EventName = "last" }, "127.0.0.1:9/api/v2/session/event", "POST") { Attempts = NetworkConstants.MaxRetries });
            manager.Start();

            // An empty outbound queue means the manager has taken the message. One more polling
            // interval lets it reach the retry queue, if it ever would.
            Assert.True(WaitFor(() => outbound.Count == 0));
            Thread.Sleep(NetworkConstants.PollingInterval);
            manager.Stop();
            Assert.Equal(0, retries.Count);
        }

        [Fact]
        public void QueuedMessagesAreSentAfterRestart()
        {
            // A durable buffer persisted to the SDK's outbound queue file, which a restarted app
            // loads.
            var queue = QueueFactory.GetDurableBuffer(StoragePaths.OutboundQueueFolder, Constants.OutboundQueueFile);
            new InstanceClient(DataProviders.Instance, queue, "key").SessionEventAsync("Before restart").Wait();
            // The event is written to disk before Restart clears the in-memory state. Only the
            // file can then carry it across.
            PersistenceManager.Instance.PersistQueues().Wait();
            Restart();

            new AnalyticsService().Initialise();

            Assert.True(WaitFor(() => Count("/api/v2/session/event", "Before restart") == 1));
        }

        [Fact]
        public void LeavingSuspendsAndEndsTheSessionAndComingBackResumes()
        {
            Phone.Start();
            CoreApplication.Leave();
            CoreApplication.ComeBack();

            Assert.True(WaitFor(() => Count("/api/v2/session/event", "\"AppSuspend\"") == 1 && Count("/api/v2/session/end", "") > 0 && Count("/api/v2/session/event", "\"AppResume\"") == 1));
            // the session ended on leaving; coming back starts a new one
            Assert.True(WaitFor(() => Count("/api/v2/session", "") == 2));
        }

        [Fact]
        public void EveryEventOfAStartCarriesItsSession()
        {
            Phone.Start();

            Assert.True(WaitFor(() => Count("/api/v2/session", "") == 1 && Count("/api/v2/session/event", "\"AppStart\"") == 1 && Count("/api/v2/session/event", "\"PageEnter\"") == 2));
            lock (_requests)
            {
                // each event carries the session's id, and a time (ticks, as many digits) not before the session's
                var session = Regex.Match(_requests.Single(r => r.StartsWith("/api/v2/session ")), "(\"SessionId\":\"\\w+\",\"Timestamp\":)\\d+");
                // An event whose session id differs matches nothing, and the empty string compares
                // below session.Value, so that event fails.
                Assert.All(_requests.Where(r => r.StartsWith("/api/v2/session/event ")), e => Assert.True(string.CompareOrdinal(Regex.Match(e, session.Groups[1].Value + "\\d+").Value, session.Value) >= 0));
            }
        }

        [Fact]
        public void LeavingAndStartingAgainSendsEachMessageOnce()
        {
            Phone.Start();
            CoreApplication.Leave();
            // Between the two starts the SDK is reset as a relaunch would be, while messages
            // queued on leaving may still be pending.
            Restart();
            Phone.Start();

            Assert.True(WaitFor(() => Count("/api/v2/session/event", "\"AppSuspend\"") == 1 && Count("/api/v2/session", "") == 2));
            Thread.Sleep(NetworkConstants.PollingInterval * 2);
            // Requests compare as whole "path body" strings, so a message sent twice shows up as a
            // duplicate.
            lock (_requests) Assert.Equal(_requests.Count, _requests.Distinct().Count());
        }

        [Fact]
        public void SendWhileTheNetworkIsLostGoesWhenItReturns()
        {
            Phone.Start();
            NetworkInformation.Connect(false);
            new AnalyticsService().SessionEvent("Offline", null);
            // A full polling interval passes with the network down, and nothing may be sent in it.
            Thread.Sleep(NetworkConstants.PollingInterval);
            Assert.Equal(0, Count("/api/v2/session/event", "\"Offline\""));
            NetworkInformation.Connect(true);

            Assert.True(WaitFor(() => Count("/api/v2/session/event", "\"Offline\"") == 1));
        }

        [Fact]
        public void TurningThePhoneIsSent()
        {
            Phone.Start();
            DisplayInformation.Turn(DisplayOrientations.Landscape);

            // Turning to DisplayOrientations.Landscape is expected to report the orientation value
            // "LandscapeRight".
            Assert.True(WaitFor(() => Count("/api/v2/session/event", "{\"Key\":\"Orientation\",\"Value\":\"LandscapeRight\"}") == 1));
        }
    }
}
