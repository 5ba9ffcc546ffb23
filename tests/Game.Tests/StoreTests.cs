/*
 * Checks the promo store code against store pages served on this machine. StoreServer binds an
 * HttpListener to the first free loopback port from 18000 and points UNITY_WWW_BASE at it, so the
 * game's web requests reach it while it lives; Dispose restores the variable. Page and Png build
 * the bodies it serves. Fetch starts MarketBridge's one-shot coroutine, and RunUntil steps frames
 * until the callback fires. The tests cover the publisher button's store search and log lines, the
 * name and icon read from each store's page, and how platform and locale shape the market URLs.
 */
using System;
using System.Collections.Generic;
using System.Net;
using System.Text;
using System.Threading.Tasks;
using PromoPlugin;
using UnityEngine;
using Xunit;

/// <summary>
/// The store side of the promo: the publisher page and the app data read from a store page served on this machine.
/// </summary>
public class StoreTests : GameTest
{
    /// <summary>
    /// The icon source ends in -rw while the server holds only /icon=w300, and the test expects a
    /// 300-wide icon, so that path must be the one requested.
    /// </summary>
    const string AndroidPage = "<div class=\"id-app-title\" tabindex=\"0\">Tooth Game</div><img class=\"cover-image\" src=\"//lh3.example/icon=w300-rw\" />";

    /// <summary>
    /// Serves the given bodies by path (404 for others) on a free loopback port, which every web
    /// request of the game is sent to meanwhile.
    /// </summary>
    sealed class StoreServer : IDisposable
    {
        readonly HttpListener listener = new HttpListener();
        readonly Dictionary<string, byte[]> pages;
        /// <summary>
        /// Read when the object is made, before the constructor points the variable at this server.
        /// Dispose can then put the earlier value back, or remove the variable if there was none.
        /// </summary>
        readonly string savedBase = Environment.GetEnvironmentVariable("UNITY_WWW_BASE");

        public StoreServer(Dictionary<string, byte[]> pages)
        {
            this.pages = pages;
            // A port that fails to bind is skipped up to 18099, and the filter lets a failure at
            // 18100 escape the constructor. The prefixes are cleared first so a refused one is not
            // kept for the next try.
            for (int port = 18000; ; port++)
            {
                try
                {
                    listener.Prefixes.Clear();
                    listener.Prefixes.Add($"http://127.0.0.1:{port}/");
                    listener.Start();
                    Environment.SetEnvironmentVariable("UNITY_WWW_BASE", $"http://127.0.0.1:{port}");
                    break;
                }
                catch (HttpListenerException) when (port < 18100)
                {
                }
            }
            // Requests are answered on a thread-pool task while the test steps frames on its own
            // thread.
            Task.Run(Serve);
        }

        async Task Serve()
        {
            // The loop runs until Dispose closes the listener.
            while (listener.IsListening)
            {
                var context = await listener.GetContextAsync();
                // Only the path is matched, so query strings such as the Windows icon's size
                // parameters do not change which body is sent.
                bool found = pages.TryGetValue(context.Request.Url.AbsolutePath, out var body);
                context.Response.StatusCode = found ? 200 : 404;
                // An unknown path gets status 404 with a short text body.
                body ??= Encoding.UTF8.GetBytes("not found");
                context.Response.OutputStream.Write(body, 0, body.Length);
                context.Response.Close();
            }
        }

        public void Dispose()
        {
            Environment.SetEnvironmentVariable("UNITY_WWW_BASE", savedBase);
            listener.Close();
        }
    }

    static byte[] Page(string html) => Encoding.UTF8.GetBytes(html);

    /// <summary>
    /// The PNG signature and IHDR chunk of an image of that size.
    /// </summary>
    static byte[] Png(int width, int height)
    {
        // Of the 33 bytes, the first 16 are the fixed header copied in, followed by the size and
        // two more set bytes; the rest stay zero.
        var b = new byte[33];
        new byte[] { 137, 80, 78, 71, 13, 10, 26, 10, 0, 0, 0, 13, (byte)'I', (byte)'H', (byte)'D', (byte)'R' }.CopyTo(b, 0);
        // BitConverter writes in the machine's byte order, and reversing each four bytes gives
        // big-endian on a little-endian machine: 300 becomes 00 00 01 2C.
        BitConverter.GetBytes(width).CopyTo(b, 16);
        BitConverter.GetBytes(height).CopyTo(b, 20);
        Array.Reverse(b, 16, 4);
        Array.Reverse(b, 20, 4);
        b[24] = 8;
        b[25] = 6;
        return b;
    }

    static void RunUntil(Func<bool> condition)
    {
        // Steps at most 120 frames and stops early once the condition holds. If it never holds, it
        // returns anyway and the caller's assertions fail.
        for (int i = 0; i < 120 && !condition(); i++)
        {
            Host.Frame();
        }
    }

    static PackageData Fetch(MarketBridge bridge, PackageInfo app)
    {
        PackageData data = null;
        // data stays null if the callback does not run within those frames.
        bridge.StartCoroutine(bridge.GetPackageDataOneShot(app, d => data = d));
        RunUntil(() => data != null);
        return data;
    }

    /// <summary>
    /// Each platform opens its own store search with the publisher name appended, and the visit is
    /// also logged as an analytics event.
    /// </summary>
    [Theory]
    [InlineData(RuntimePlatform.Android, "market://search?q=pub:")]
    [InlineData(RuntimePlatform.IPhonePlayer, "itms-apps://itunes.apple.com/developer/")]
    [InlineData(RuntimePlatform.WSAPlayerARM, "ms-windows-store:search?publisher=")]
    public void PublisherButtonOpensTheStoreSearchAndLogsTheVisit(RuntimePlatform platform, string search)
    {
        Host.SetPlatform(platform);
        Load("InitScene");
        Load("MainMenu");

        Get<OpenPublishserAccount>("Canvas/PublisherButton").Action();

        Assert.True(Logged("OpenURL: " + search + "example-publisher"));
        Assert.True(Logged("Analytics: OpenPub example-publisher"));
    }

    [Fact]
    public void MarketBridgeReportsTheNameAndIconOfTheStorePage()
    {
        Load("InitScene");
        var received = new List<PackageData>();
        // The event is static, so the handler is removed in the finally block to stop it
        // collecting data in later tests.
        MarketBridge.Action handler = (bundle, data) => received.Add(data);
        MarketBridge.OnDataReceived += handler;
        try
        {
            using (new StoreServer(new Dictionary<string, byte[]>
            {
                ["/store/apps/details"] = Page(AndroidPage),
                ["/icon=w300"] = Png(300, 300),
            }))
            {
                // One queued package must report exactly one result, which is checked after the
                // server is gone.
                MarketBridge.Instance.EnqueItems(new[] { new PackageInfo("com.test.bundle", "com.test.app") });
                RunUntil(() => received.Count > 0);
            }
        }
        finally
        {
            MarketBridge.OnDataReceived -= handler;
        }

        var app = Assert.Single(received);
        Assert.Equal("com.test.bundle", app.app_bundle);
        Assert.Equal("Tooth Game", app.app_name);
        Assert.Equal(300, app.app_icon.width);
    }

    /// <summary>
    /// An unserved path gives an empty name and no icon. On Android, a title div with no closing
    /// tag still yields the icon but no name, and a cover image ahead of the title yields the name
    /// without the icon. On iPhone only the image inside the lockup block gives the 300-wide icon;
    /// without that block the name comes alone. On Windows the title heading and the og:image
    /// address are read.
    /// </summary>
    [Theory]
    [InlineData(RuntimePlatform.Android, "/none", "", "", 0)]
    [InlineData(RuntimePlatform.Android, "/store/apps/details", "<div class=\"id-app-title\" tabindex=\"0\">Tooth Game<img class=\"cover-image\" src=\"//lh3.example/icon=w300-rw\" />", "", 300)]
    [InlineData(RuntimePlatform.Android, "/store/apps/details", "<img class=\"cover-image\" src=\"//lh3.example/small\" /><div class=\"id-app-title\" tabindex=\"0\">Tooth Game</div>", "Tooth Game", 0)]
    [InlineData(RuntimePlatform.IPhonePlayer, "/app/com.test.app", "<img src-swap-high-dpi=\"http://x/small\"/><div class=\"lockup product application\"><img src-swap-high-dpi=\"http://x/icon=w300\"/><h1 itemprop=\"name\">Tooth Game</h1>", "Tooth Game", 300)]
    [InlineData(RuntimePlatform.IPhonePlayer, "/app/com.test.app", "<img src-swap-high-dpi=\"http://x/icon=w300\"/><h1 itemprop=\"name\">Tooth Game</h1>", "Tooth Game", 0)]
    [InlineData(RuntimePlatform.WSAPlayerARM, "/store/phoneappid/com.test.app", "<h1 id=\"page-title\" class=\"header-small m-v-n srv_title srv_microdata\" itemprop=\"name\">Tooth Game</h1><meta property=\"og:image\" content=\"//x/icon=w300?w=150&amp;h=150&amp;q=60\"/>", "Tooth Game", 300)]
    public void StorePageGivesTheNameAndIconItHolds(RuntimePlatform platform, string path, string html, string name, int iconWidth)
    {
        Host.SetPlatform(platform);
        Load("InitScene");
        PackageData data;
        using (new StoreServer(new Dictionary<string, byte[]>
        {
            [path] = Page(html),
            ["/icon=w300"] = Png(300, 300),
            ["/small"] = Png(64, 64),
        }))
        {
            data = Fetch(MarketBridge.Instance, new PackageInfo("com.test.bundle", "com.test.app"));
        }

        Assert.NotNull(data);
        Assert.Equal(name, data.app_name);
        // A missing icon counts as width 0, through Unity's object truth test.
        Assert.Equal(iconWidth, data.app_icon ? data.app_icon.width : 0);
    }

    /// <summary>
    /// With localeOverride the page URL carries the device language, as hl=ru on Android or a /ru/
    /// segment on iPhone and Windows, while the app link never does. A Linux player gets the
    /// Android forms.
    /// </summary>
    [Theory]
    [InlineData(RuntimePlatform.Android, false, "https://play.google.com/store/apps/details?id=app", "market://details?id=app")]
    [InlineData(RuntimePlatform.Android, true, "https://play.google.com/store/apps/details?id=app&hl=ru", "market://details?id=app")]
    [InlineData(RuntimePlatform.LinuxPlayer, false, "https://play.google.com/store/apps/details?id=app", "market://details?id=app")]
    [InlineData(RuntimePlatform.IPhonePlayer, false, "https://itunes.apple.com/app/app", "itms-apps://itunes.apple.com/app/app")]
    [InlineData(RuntimePlatform.IPhonePlayer, true, "https://itunes.apple.com/ru/app/app", "itms-apps://itunes.apple.com/app/app")]
    [InlineData(RuntimePlatform.WSAPlayerARM, false, "https://www.microsoft.com/store/phoneappid/app", "ms-windows-store:navigate?appid=app")]
    [InlineData(RuntimePlatform.WSAPlayerARM, true, "https://www.microsoft.com/ru/store/phoneappid/app", "ms-windows-store:navigate?appid=app")]
    public void MarketUrlsFollowThePlatformAndLocale(RuntimePlatform platform, bool localeOverride, string page, string app)
    {
        Host.SetPlatform(platform);
        // Every row uses a Russian device, so the override has a language to add.
        Host.SetSystemLanguage(SystemLanguage.Russian);

        Assert.Equal(page, MarketBridge.GetMarketURL("app", localeOverride));
        Assert.Equal(app, MarketBridge.GetAppMarketURL("app"));
    }
}
