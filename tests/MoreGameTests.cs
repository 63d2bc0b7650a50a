using System;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Net.Security;
using System.Net.Sockets;
using System.Security.Cryptography.X509Certificates;
using System.Text.RegularExpressions;
using System.Threading;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

// More games and the remote ads config; the game's requests go through a proxy on loopback, as the README's start command does.
public class MoreGameTests : HostTest, IDisposable
{
    /// <summary>
    /// Field initialisers run before HostTest's constructor, so this is the client in place before
    /// the base sets the offline one; Dispose puts it back.
    /// </summary>
    static readonly HttpClient direct = WWW.client;
    readonly CancellationTokenSource stop = new CancellationTokenSource();

    // The proxy: the more-games server of stubs/ when serve, else a closed port (every request fails). Only a client that trusts
    // the server's certificate, as SSL_CERT_FILE makes the game do, gets the config server's answer.
    void Proxy(bool serve, bool trust = false)
    {
        // Port 0 makes the OS pick a free port; the listener is stopped at once so the stub
        // server, or nobody, takes that port.
        TcpListener listener = new TcpListener(IPAddress.Loopback, 0);
        listener.Start();
        int port = ((IPEndPoint)listener.LocalEndpoint).Port;
        listener.Stop();
        // When not serving, nothing listens there, so the proxy connection is refused and every
        // request fails.
        if (serve) Logged(() => MoreGameServer.Program.Serve(new TcpListener(IPAddress.Loopback, port), stop.Token));
        HttpClientHandler handler = new HttpClientHandler { Proxy = new WebProxy("http://127.0.0.1:" + port) };
        if (trust) handler.ServerCertificateCustomValidationCallback = (message, certificate, chain, errors) =>
        {
            // The chain is built against the stub's root alone; a name mismatch is refused even
            // so.
            chain.ChainPolicy.TrustMode = X509ChainTrustMode.CustomRootTrust;
            chain.ChainPolicy.CustomTrustStore.Add(MoreGameServer.Program.root);
            return !errors.HasFlag(SslPolicyErrors.RemoteCertificateNameMismatch) && chain.Build(certificate);
        };
        WWW.client = new HttpClient(handler);
    }

    /// <summary>
    /// Naming IDisposable again makes this the Dispose xUnit calls; it stops the server and
    /// restores the client before the base cleanup.
    /// </summary>
    void IDisposable.Dispose()
    {
        stop.Cancel();
        WWW.client = direct;
        Dispose();
    }

    // Runs frames until the condition holds on all that was logged meanwhile, at most 10,000.
    static string FramesUntil(Func<string, bool> done)
    {
        // done is checked only between batches of 100 frames, so up to 99 frames may run after it
        // first holds.
        return Logged(log => { for (int i = 0; i < 100 && !done(log.ToString()); i++) Host.Frames(100); });
    }

    // The three images are saved.
    static bool Saved()
    {
        // PlayerPrefs.GetString answers "" for a key never set.
        return new[] { "MC_1", "MC_2", "MC_3" }.All(key => PlayerPrefs.GetString(key) != "");
    }

    // The three images are saved and the config request has failed.
    static bool Loaded(string log)
    {
        return Saved() && log.Contains("NetRequestUrl Err https://config.example/");
    }

    static string Get(string image)
    {
        return "GET http://more-dq.pmang.cloud/images/" + image + ".png";
    }

    static string Play()
    {
        return Logged(() => { Host.Click("btn_start"); Host.Frames(100); Host.Do("tap"); Host.Frames(600); });
    }

    // More games and the ads config through the game: the list and images load at launch, the config request fails (the proxy refuses it) so the
    // defaults stay: an interstitial after the 2nd play, the popup after the 3rd, sized to the image; a click opens the store page.
    [Fact]
    public void MoreGamesLoadAtLaunchAndShowAfterThirdPlay()
    {
        Proxy(true);
        Host.Start("game");
        // Launch waits for both the images and the failed config request, in whichever order they
        // come.
        string launch = FramesUntil(Loaded);
        foreach (string game in new[] { "game1", "game2", "game3" })
            Assert.Contains(Get(game), launch);
        Assert.Contains("NetRequestUrl Err https://config.example/", launch);
        Host.Click("btn_agree");
        Frames(100);
        Assert.True(TORREREN_Helper.Instance.isLoadedMoreGame);

        // Per play: nothing after the 1st, an interstitial after the 2nd, and the popup instead of
        // one after the 3rd.
        Assert.DoesNotContain("View_", Play());
        Host.Click("btn_title");
        Frames(100);
        Assert.Contains("View_InterAds", Play());
        Host.Click("btn_title");
        Frames(100);
        string third = Play();
        Assert.Contains("View_MoreGame", third);
        Assert.DoesNotContain("View_InterAds", third);

        Assert.True(TORREREN_Helper.Instance.isShowMoreGame);
        // The height keeps the image's proportion: 340 × 600 / 680 = 300.
        Assert.Equal(340f * 600 / 680, GameObject.Find("img_MoreGame").GetComponent<LayoutElement>().minHeight, 3);
        Assert.Matches(@"Application\.OpenURL: market://details\?id=com\.example\.game[123]\n", Logged(() => Host.Click("img_MoreGame")));
        Host.Click("btn_close");
        Assert.False(TORREREN_Helper.Instance.isShowMoreGame);
    }

    // The ads config with its server answering: its turns are taken, the popup after the 2nd play, an interstitial after the 3rd.
    [Fact]
    public void ConfigServerTurnsTaken()
    {
        Proxy(true, trust: true);
        Host.Start("game");
        Assert.Contains("NetUrl Get Json Data", FramesUntil(log => Saved() && log.Contains("\"interad\": 3")));
        Host.Click("btn_agree");
        Frames(100);

        Assert.DoesNotContain("View_", Play());
        Host.Click("btn_title");
        Frames(100);
        string second = Play();
        Assert.Contains("View_MoreGame", second);
        Assert.DoesNotContain("View_InterAds", second);
        Host.Click("btn_close");
        Host.Click("btn_title");
        Frames(100);
        Assert.Contains("View_InterAds", Play());
    }

    // The images are cached: a second launch reads them from the save but downloads again the one whose update_date changed.
    [Fact]
    public void SecondLaunchReadsCachedImagesAndDownloadsChangedOne()
    {
        Proxy(true);
        Host.Start("game");
        FramesUntil(Loaded);
        // An old date under MC_2 no longer matches the list's update_date, so only game2 is
        // downloaded again.
        PlayerPrefs.SetString("MC_2", new DateTime(2020, 1, 1).ToString());

        // A second launch in the same test, with the same data folder and saves.
        Engine.Reset();
        Host.Start("game");
        string second = FramesUntil(log => Loaded(log) && PlayerPrefs.GetString("MC_2") != new DateTime(2020, 1, 1).ToString());
        Assert.Contains(Get("game2"), second);
        Assert.DoesNotContain(Get("game1"), second);
        Assert.DoesNotContain(Get("game3"), second);
        TORREREN_Helper.Instance.ShowPopup_MoreGame();
        Assert.Equal(340f * 600 / 680, GameObject.Find("img_MoreGame").GetComponent<LayoutElement>().minHeight, 3);

        // asked again, the old images go with the old list
        TORREREN_Helper.Instance.Init_MoreGame(600f);
        Assert.False(TORREREN_Helper.Instance.isLoadedMoreGame);
    }

    // A failed more-games request is asked again every 5 s until MaxCount_RetryMoreGameRequest (10), then the queue is dropped
    // with the config request behind it; a later request starts afresh. The game keeps its defaults and no popup.
    [Fact]
    public void FailedRequestRetriedUntilMaxThenDropped()
    {
        Proxy(false);
        Host.Start("game");
        Func<string, int> errors = s => Regex.Matches(s, "NetRequestUrl Err http://more-dq").Count;
        // 11 errors are the first request and 10 retries; 300 more frames bring no further retry
        // and no config request.
        string log = FramesUntil(s => errors(s) == 11) + Frames(300);
        Assert.Equal(11, errors(log));
        Assert.DoesNotContain("config.example", log);
        Assert.False(TORREREN_Helper.Instance.isLoadedMoreGame);

        // The drop leaves the queue usable: a later request is still sent.
        Assert.Contains("NetRequestUrl Err http://later.example/",
            Logged(() => { TORREREN_Helper.Instance.NetRequestUrl("http://later.example/", null); Host.Frames(1); }));
    }
}
