/*
 * Checks the ranking upload and read against a local RankingServer, and the time lookup against
 * local listeners, by pointing WebRequest.DefaultWebProxy at their ports. The constructor routes
 * requests to the test's own server; tests that need a refusing, stalled, slow or unreachable
 * endpoint point the proxy elsewhere. Saved writes an encrypted save before launch, so the Lobby
 * boot finds a registered player, and Relaunch boots again so a changed save is read. Probe reuses
 * WebApiManagerCore's Query to send one raw query and keep whatever its callback receives.
 */
using System;
using System.Collections;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using UnityEngine;
using Xunit;

public class RankingTests : PlayerTest
{
    readonly RankingServer server = new RankingServer();

    public RankingTests() { ProxyTo(server.Port); }

    /// <summary>
    /// Stops this instance's server after the base teardown has run.
    /// </summary>
    public override void Dispose()
    {
        base.Dispose();
        server.Dispose();
    }

    /// <summary>
    /// Replaces the process-wide default proxy, so requests that use it reach this local port
    /// whatever host they name.
    /// </summary>
    static void ProxyTo(int port) { WebRequest.DefaultWebProxy = new WebProxy("http://127.0.0.1:" + port); }

    /// <summary>A save left by an earlier session of a registered player.</summary>
    static void Saved(string name, int best)
    {
        // The key is the name padded with 'k' to 32 characters, so different names give different
        // keys.
        var data = new PlayingDataSave { userName = name, userKey = name.PadRight(32, 'k'), maxScore = best, saveVersion = 2, bgm = 1, se = 1, tutorialStep = 1 };
        new SaveEncrypt("Icon").Save(JsonUtility.ToJson(data), "gameicon");
    }

    static TRankingsList Ranking { get { return MonoSingleton<WebApiManager>.Instance.ranking; } }

    /// <summary>
    /// Boots the game a second time in the same test, so a save written in between is loaded and
    /// uploaded again.
    /// </summary>
    static void Relaunch()
    {
        Engine.Reset();
        Engine.LoadScene("Launch");
        Until(() => Engine.ActiveScene == "Lobby");
    }

    [Fact]
    public void J20_a_registered_player_upserts_name_key_and_best_then_reads_the_top_50()
    {
        Saved("Alice", 12);
        Until(() => Engine.ActiveScene == "Lobby");
        // The upsert has to be sent before the top-50 read, so the list already holds the player's
        // own row.
        Assert.True(Output.IndexOf("query: INSERT") < Output.IndexOf("query: SELECT"));
        var row = Ranking.arrObject.Single();
        Assert.Equal(("Alice", "Alice".PadRight(32, 'k'), 12), (row.userName, row.userKey, row.score));

        // A higher best in a new save replaces the stored score; Single checks no second row was
        // added.
        Saved("Alice", 20);
        Relaunch();
        Assert.Equal(20, Ranking.arrObject.Single().score);
    }

    [Fact]
    public void J20_an_unregistered_player_reads_the_top_50_only()
    {
        Until(() => Engine.ActiveScene == "Lobby");
        Assert.DoesNotContain("query: INSERT", Output);
        Assert.Contains("query: SELECT * from `TRankings` ORDER by score DESC LIMIT 50 -> ok", Output);
        // Each test gets a fresh server, so with no upload the list comes back empty rather than
        // null.
        Assert.Empty(Ranking.arrObject);
    }

    /// <summary>
    /// Wraps Query so a test can send any text; answer starts as a list and is replaced by whatever
    /// the callback passes.
    /// </summary>
    class Probe : WebApiManagerCore<Probe>
    {
        public TRankingsList answer = new TRankingsList();
        public IEnumerator Ask(string query) { return Query<TRankingsList>(query, r => answer = r); }
    }

    static TRankingsList Ask(string query)
    {
        var probe = new GameObject("probe").AddComponent<Probe>();
        probe.StartCoroutine(probe.Ask(query));
        // The wait ends only once the callback has set answer to null, which is the result every
        // caller here expects; it allows 15 seconds.
        Until(() => probe.answer == null, 15);
        return probe.answer;
    }

    [Fact]
    public void J20_a_refused_unreadable_or_unanswered_query_gives_null()
    {
        Until(() => Engine.ActiveScene == "Lobby");
        Assert.Null(Ask("DELETE FROM `TRankings`"));
        Assert.Contains("query: DELETE FROM `TRankings` -> fail", Output);

        // A server built with a different key answers in a form the client cannot decrypt, which
        // also yields null.
        using (var other = new RankingServer(key: new string('x', 32)))
        {
            ProxyTo(other.Port);
            Assert.Null(Ask("SELECT * from `TRankings` ORDER by score DESC LIMIT 50"));
        }
        // With the proxy on ClosedPort the query gets no answer at all.
        ProxyTo(ClosedPort());
        Assert.Null(Ask("SELECT * from `TRankings` ORDER by score DESC LIMIT 50"));

        var probe = new GameObject("probe").AddComponent<Probe>();
        var iv = probe.RandomString();
        // Encrypting and then decrypting with the client key and one random IV returns the
        // plaintext, which checks the cipher on its own.
        Assert.Equal("{\"Status\":\"ok\"}", probe.DecryptRJ256(RankingServer.ClientKey, iv, Probe.EncryptRJ256(RankingServer.ClientKey, iv, "{\"Status\":\"ok\"}")));
    }

    [Fact]
    public void J20_a_stalled_query_shows_the_timeout_alert()
    {
        Until(() => Engine.ActiveScene == "Lobby");
        // Port 0 lets the system pick a free port; nothing ever reads from or replies on this
        // listener, so the request can only time out.
        var stalled = new TcpListener(IPAddress.Loopback, 0);
        stalled.Start();
        try
        {
            ProxyTo(((IPEndPoint)stalled.LocalEndpoint).Port);
            Assert.Null(Ask("SELECT * from `TRankings` ORDER by score DESC LIMIT 50"));
            // The timeout alert shows a few frames after the null result, hence the short run.
            Engine.Run(0.2f);
            Assert.Contains("text desc: Network Error.\\nTimeout", Player.Show());
        }
        finally { stalled.Stop(); }
    }

    [Fact]
    public void J21_time_comes_from_the_first_server_with_a_Date_header_and_advances()
    {
        Until(() => Engine.ActiveScene == "Lobby");
        var status = MonoSingleton<InternetStatus>.Instance;
        Assert.True(status.IsUseInternetTime);
        Assert.Contains("[log] using Time from http://www.google.co.jp", Output);
        Assert.InRange((status.internetTime - DateTime.Now).TotalSeconds, -5, 5);
        var before = status.internetTime;
        Engine.Run(3f);
        // Three seconds of engine time move internetTime forward by about as much, so it keeps
        // advancing after the first reading.
        Assert.InRange((status.internetTime - before).TotalSeconds, 2, 4);
    }

    [Fact]
    public void J21_frames_go_on_while_a_server_is_slow_to_tell_the_time()
    {
        // A one-shot server: it reads the request, sleeps one second and replies with only a Date
        // header, recording real time before and after the sleep.
        var slow = new TcpListener(IPAddress.Loopback, 0);
        slow.Start();
        float asked = 0, answered = 0;
        new System.Threading.Thread(() =>
        {
            using (var client = slow.AcceptTcpClient())
            {
                var stream = client.GetStream();
                stream.Read(new byte[4096], 0, 4096);
                asked = Time.realtimeSinceStartup;
                System.Threading.Thread.Sleep(1000);
                answered = Time.realtimeSinceStartup;
                var head = System.Text.Encoding.ASCII.GetBytes("HTTP/1.1 200 OK\r\nDate: " + DateTime.UtcNow.ToString("r") + "\r\nContent-Length: 0\r\nConnection: close\r\n\r\n");
                stream.Write(head, 0, head.Length);
            }
        }) { IsBackground = true }.Start();
        ProxyTo(((IPEndPoint)slow.LocalEndpoint).Port);
        // IsReady can only become true after the delayed reply, and Until keeps stepping frames
        // meanwhile; the listener is stopped even if this times out.
        try { Until(() => MonoSingleton<InternetStatus>.Instance && MonoSingleton<InternetStatus>.Instance.IsReady); }
        finally { slow.Stop(); }
        Assert.True(MonoSingleton<InternetStatus>.Instance.IsUseInternetTime);
        // About one second between request and reply shows frames ran on through the wait.
        Assert.InRange(answered - asked, 0.5f, 2f);
    }

    [Fact]
    public void J21_offline_the_local_time_is_used_and_no_score_is_sent()
    {
        ProxyTo(ClosedPort());
        Saved("Alice", 12);
        Until(() => Engine.ActiveScene == "Lobby");
        var status = MonoSingleton<InternetStatus>.Instance;
        // Five seconds give the failed lookups time to finish before the fallback is checked.
        Engine.Run(5f);
        Assert.False(status.IsUseInternetTime);
        Assert.InRange((status.internetTime - DateTime.Now).TotalSeconds, -1, 1);
        Assert.Empty(Ranking.arrObject); // not asked at all: a failed ask would leave null
    }

    [Fact]
    public void J04_the_ranking_panel_lists_both_players_in_order_with_icons_own_row_and_YOU()
    {
        Saved("Alice", 30);
        Until(() => Engine.ActiveScene == "Lobby");

        // A reset and a separate persistentDataPath give a second player their own save file
        // against the same server, which still holds the first player's row; the folder is deleted
        // afterwards.
        Engine.Reset();
        Application.persistentDataPath = SaveFolder + "-second";
        try
        {
            Saved("Bob", 12);
            Relaunch();
            // Waits out the Lobby's shutter timing, as ToLobby does, before tapping.
            Engine.Run(2.5f);
            Do("tap score", "wait 0.5");
            var rows = Player.Show().Split('\n').Where(l => l.StartsWith("ranking row: ")).Select(l => l.Substring(13)).ToArray();
            // Rows are ordered by score with an icon each, the player's own row carries mybg, and
            // a closing YOU row repeats that player's name and score.
            Assert.Equal(new[] { "1 | Alice | 30 | icon1", "2 | Bob | 12 | icon2 | mybg", "YOU | Bob | 12" }, rows);

            Do("wait 2", "tap closebtn", "wait 0.5");
            Assert.DoesNotContain("ranking", Panels);
        }
        finally { System.IO.Directory.Delete(Application.persistentDataPath, true); }
    }
}
