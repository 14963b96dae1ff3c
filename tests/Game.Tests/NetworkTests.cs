/*
 * Runs a local match server for each test, seeded from a JSON file of users and scripted pushes,
 * and drives a WatcherConnection against it on the test thread. The constructor writes Data to a
 * temp file and starts the server on port 0, and Dispose stops the server and deletes the file.
 * Each test ticks its connection through Pump until a flag set by a callback holds, or until five
 * seconds pass. Entity syncs go through a ClientStub into Impl, which hands the raw bytes to an
 * EntityManager whose events the tests watch.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using GameServer;
using Lanroren;
using WatcherSDK;
using Wrpc;
using Xunit;

namespace Game.Tests
{
    public class NetworkTests : IDisposable
    {
        /// <summary>
        /// Server seed: one user that VerifyUser must match (uid 1001, room 7, password "pw"), then
        /// pushes in order: a sync creating MatchEntity 1, its MatchComponent 2 mapping alliance
        /// key 100 to AllianceComponent 3 with 1200, then a message numbered 999 whose text no
        /// handler takes.
        /// </summary>
        const string Data = @"{
  ""users"": [ { ""uid"": 1001, ""roomId"": 7, ""password"": ""pw"" } ],
  ""pushes"": [
    { ""msg"": ""CNotifySyncEntity"", ""records"": [
      { ""op"": 1, ""type"": ""data.MatchEntity"", ""id"": 1, ""fields"": [[2, 2]] },
      { ""op"": 1, ""type"": ""data.MatchComponent"", ""id"": 2, ""fields"": [[2, { ""100"": 3 }]] },
      { ""op"": 1, ""type"": ""data.AllianceComponent"", ""id"": 3, ""fields"": [[2, 1200]] }
    ] },
    { ""msg"": 999, ""text"": ""no one takes this"" }
  ]
}";

        /// <summary>
        /// Spliced before the 999 push by the update test: the first sync raises alliance 3 to
        /// 1500, the second clears key 100 and maps key 200 to a new alliance 4 with 900, and the
        /// op 3 record ends entity 1.
        /// </summary>
        const string Changes = @"[
    { ""msg"": ""CNotifySyncEntity"", ""records"": [
      { ""op"": 2, ""type"": ""data.MatchEntity"", ""id"": 1, ""fields"": [] },
      { ""op"": 2, ""type"": ""data.AllianceComponent"", ""id"": 3, ""fields"": [[2, 1500]] }
    ] },
    { ""msg"": ""CNotifySyncEntity"", ""records"": [
      { ""op"": 2, ""type"": ""data.MatchEntity"", ""id"": 1, ""fields"": [] },
      { ""op"": 2, ""type"": ""data.MatchComponent"", ""id"": 2, ""fields"": [[2, { ""100"": null, ""200"": 4 }]] },
      { ""op"": 1, ""type"": ""data.AllianceComponent"", ""id"": 4, ""fields"": [[2, 900]] }
    ] },
    { ""msg"": ""CNotifySyncEntity"", ""records"": [ { ""op"": 3, ""type"": ""data.MatchEntity"", ""id"": 1 } ] }
  ]";

        /// <summary>
        /// Each test instance gets its own temp file, and Dispose deletes it.
        /// </summary>
        readonly string _dataFile = Path.GetTempFileName();
        readonly int _port;
        readonly Logger _log = new Logger((int)LogLevel.ERROR);

        public NetworkTests()
        {
            File.WriteAllText(_dataFile, Data);
            // Port 0 lets the server choose a free port, and the returned port is the one
            // connections must use.
            _port = MatchServer.Start(0, _dataFile);
        }

        /// <summary>
        /// Carries only the pattern string that EventSystem.SubscribeEvent matches against.
        /// </summary>
        class PathPattern : IPattern
        {
            public string Pattern { get; set; }
        }

        public void Dispose()
        {
            MatchServer.Stop();
            File.Delete(_dataFile);
        }

        /// <summary>
        /// Records what the server pushes; entity syncs go to the EntityManager, as the game's
        /// ClientService hands them on.
        /// </summary>
        class Impl : IClientImpl
        {
            /// <summary>
            /// Must be set before any sync arrives, because SyncEntity and SyncEntityBundle call it
            /// directly.
            /// </summary>
            public EntityManager Entities;
            public List<string> Errors = new List<string>();
            public void SyncEntity(byte[] x) { Entities.ApplyEntity(x); }
            public void SyncEntityBundle(byte[] x) { Entities.ApplyBundle(x); }
            public void Notice(string key, List<string> param) { }
            public void MonsterAppeared(List<MonsterInfo> monsterInfos) { }
            public void PushChatMsg(ChatType chatType, string msg) { }
            public void PushData(string message) { }
            public void SendMatchResult(MatchResult matchResult, uint playerScore) { }
            /// <summary>
            /// The only handler that records anything; MessageWithNoHandlerReachesTheErrorHandler
            /// compares this list.
            /// </summary>
            public void OnError(string err) { Errors.Add(err); }
        }

        /// <summary>
        /// Ticks with a 0.01 second step and sleeps 5 ms between ticks, for at most 5000 ms; the
        /// final assert fails a stalled wait with "timed out" before any later assert can run.
        /// </summary>
        static void Pump(WatcherConnection wc, Func<bool> done)
        {
            var clock = Stopwatch.StartNew();
            while (!done() && clock.ElapsedMilliseconds < 5000)
            {
                wc.Tick(0.01f);
                Thread.Sleep(5);
            }
            Assert.True(done(), "timed out");
        }

        WatcherConnection Handshaked()
        {
            var wc = new WatcherConnection("127.0.0.1", _port, _log, (int)DebugLevel.NONE);
            bool handshaked = false;
            // Subscribed before Connect, so a fast handshake cannot be missed.
            wc.OnHandshaked += () => handshaked = true;
            wc.Connect(5000);
            Pump(wc, () => handshaked);
            return wc;
        }

        [Fact]
        public void ConnectsAndHandshakes()
        {
            var wc = Handshaked();

            Assert.NotEqual(0UL, wc.ConnId);
            // FingerPrint must parse as ulong because the tests pass it to VerifyUser that way.
            Assert.True(ulong.TryParse(wc.FingerPrint, out _));
            Assert.Equal(IPAddress.Loopback, wc.ResolvedIPAddress);
            wc.Disconnect();
        }

        [Fact]
        public void VerifyUserReachesItsCallbackAndTheSyncCreatesTheEntity()
        {
            var wc = Handshaked();
            var impl = new Impl { Entities = new EntityManager(_log) };
            var stub = new ClientStub(wc, _log, impl);
            IEntity created = null;
            impl.Entities.EventSystem.OnEntityCreated += e => created = e;
            bool? verified = null;

            // The uid, room and password match the only user in Data.
            stub.VerifyUser(0, 1001, 7, "pw", ulong.Parse(wc.FingerPrint), ok => verified = ok);
            // Waits for both, since the verify callback and the sync can come in either order.
            Pump(wc, () => verified != null && created != null);

            Assert.True(verified);
            var match = Assert.IsType<data.MatchEntity>(created);
            Assert.Equal(1200, match.Match.Alliances[100].Score);
            Assert.Same(match, impl.Entities.GetEntity<data.MatchEntity>(1));
            wc.Disconnect();
        }

        [Fact]
        public void EntityUpdateAndRemovalReachTheListeners()
        {
            var data = Newtonsoft.Json.Linq.JObject.Parse(Data);
            var pushes = (Newtonsoft.Json.Linq.JArray)data["pushes"];
            foreach (var push in Newtonsoft.Json.Linq.JArray.Parse(Changes))
                pushes.Insert(pushes.Count - 1, push);
            File.WriteAllText(_dataFile, data.ToString());
            // A second server on its own port reads the rewritten file; the one from the
            // constructor keeps running.
            int port = MatchServer.Start(0, _dataFile);
            var wc = new WatcherConnection("127.0.0.1", port, _log, (int)DebugLevel.NONE);
            var impl = new Impl { Entities = new EntityManager(_log) };
            var stub = new ClientStub(wc, _log, impl);
            var changed = new List<long>();
            IEntity destroyed = null;
            // Expected to fire for 1200 when alliance 3 is created, 1500 on its update, and 900
            // when alliance 4 is created.
            impl.Entities.EventSystem.SubscribeEvent(new PathPattern { Pattern = "MatchEntity.Match.Alliances.*" },
                c => changed.Add(((data.AllianceComponent)c).Score));
            var alliancesAtEnd = new List<ulong>();
            impl.Entities.EventSystem.OnEntityDestroyed += e =>
            {
                destroyed = e;
                // Keys are read when the destroy fires: 100 was cleared and 200 added, so only 200
                // is left.
                alliancesAtEnd.AddRange(((data.MatchEntity)e).Match.Alliances.Keys);
            };
            // This test skips Handshaked, so verification is sent from the handshake event
            // instead.
            wc.OnHandshaked += () => stub.VerifyUser(0, 1001, 7, "pw", ulong.Parse(wc.FingerPrint), ok => { });

            wc.Connect(5000);
            Pump(wc, () => destroyed != null);

            Assert.Equal(new List<long> { 1200, 1500, 900 }, changed);
            Assert.Equal(new List<ulong> { 200 }, alliancesAtEnd);
            Assert.IsType<data.MatchEntity>(destroyed);
            Assert.Equal(0, impl.Entities.GetEntityCount());
            wc.Disconnect();
        }

        [Fact]
        public void RefusedConnectionRaisesOnDisconnected()
        {
            var closed = new TcpListener(IPAddress.Loopback, 0);
            closed.Start();
            int port = ((IPEndPoint)closed.LocalEndpoint).Port;
            // The listener is stopped as soon as it has a free port, so nothing is listening there
            // when the connection is tried.
            closed.Stop();
            var wc = new WatcherConnection("127.0.0.1", port, _log, (int)DebugLevel.NONE);
            bool? disconnected = null;
            wc.OnDisconnected += connected => disconnected = connected;

            wc.Connect(2000);
            Pump(wc, () => disconnected != null);

            // false is the value the OnDisconnected handler receives when the connection was
            // refused.
            Assert.False(disconnected);
        }

        [Fact]
        public void MessageWithNoHandlerReachesTheErrorHandler()
        {
            var wc = Handshaked();
            var impl = new Impl { Entities = new EntityManager(_log) };
            var stub = new ClientStub(wc, _log, impl);

            stub.VerifyUser(0, 1001, 7, "pw", ulong.Parse(wc.FingerPrint), ok => { });
            Pump(wc, () => impl.Errors.Count > 0);

            Assert.Equal(new[] { "no one takes this" }, impl.Errors);
            wc.Disconnect();
        }
    }
}
