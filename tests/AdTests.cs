using System.IO;
using System.Linq;
using SA.Common.Pattern;
using UnityEngine;
using Xunit;

public class AdTests
{
    /// <summary>
    /// Relative to the web root; its first folder is the host name that WWW maps to a directory.
    /// </summary>
    const string List = "banners.example/AndroidBannerGames/ZigZagPortal";

    static string WebRoot(string list)
    {
        // Copies every banner PNG from the shared web root, so deleting or replacing one here
        // leaves the shared files alone.
        string root = Directory.CreateTempSubdirectory().FullName;
        Directory.CreateDirectory(Path.Combine(root, "banners.example/AndroidBannerGames"));
        foreach (string png in Directory.GetFiles(Path.Combine(Game.WebRoot, "banners.example/AndroidBannerGames"), "*.png"))
            File.Copy(png, Path.Combine(root, "banners.example/AndroidBannerGames", Path.GetFileName(png)));
        File.WriteAllText(Path.Combine(root, List), list);
        return root;
    }

    [Fact]
    public void BannerShowsAtEveryThirdGameOverOpensItsGameAndCloses()
    {
        Scene s = Game.Start();
        // Game overs one and two open no banner; the third does.
        Game.Over(s);
        Game.Over(s);
        Assert.False(WindowBanner.OpenBanner);
        Game.Press(s, "Play");
        Game.Crash();
        Assert.True(WindowBanner.OpenBanner);
        Assert.Contains(s.banner.identifierBanner, new[] { "JumpyBlock", "BlockPuzzle" });
        Game.Press(s, "Banner");
        Assert.False(WindowBanner.OpenBanner);
        // Opening the banner prints its store link, built from the shown identifier, exactly once.
        Assert.Equal(1, Game.Printed("open market://details?id=com.examplestudio." + s.banner.identifierBanner));
        Game.Press(s, "Restart");
        // Three more game overs open it again at the sixth, so the count runs on from the last
        // banner.
        Game.Over(s);
        Game.Over(s);
        Game.Press(s, "Play");
        Game.Crash();
        Game.Press(s, "BannerClose");
        Assert.False(WindowBanner.OpenBanner);
        // Once closed, the banner no longer takes clicks.
        Assert.False(s.Click("Banner"));
    }

    [Fact]
    public void BannerListSkipsThisGameAndMalformedLinesAndAMissingListShowsNone()
    {
        string list = File.ReadAllText(Path.Combine(Game.WebRoot, List));
        // Drops the BlockPuzzle lines, leaving JumpyBlock as the only banner to choose.
        Scene s = Game.Start(web: WebRoot(string.Join("\n", list.Split('\n').Where(l => !l.StartsWith("BlockPuzzle")))));
        Game.Run(0.1f);
        Assert.Equal("JumpyBlock", s.banner.identifierBanner);
        Assert.Equal(6, s.banner.GetComponent<SpriteRenderer>().sprite.bounds.size.x);
        // An empty web root makes the list request fail: its error is printed once and no sprite
        // is set.
        s = Game.Start(web: Directory.CreateTempSubdirectory().FullName);
        Game.Run(0.1f);
        Assert.Equal(1, Game.Printed("404 Not Found"));
        Assert.Null(s.banner.GetComponent<SpriteRenderer>().sprite);
    }

    [Fact]
    public void BannerComesFromTheCacheUntilItsVersionChanges()
    {
        // List lines hold identifier, version, image URL and store link, separated by ^.
        string prefs = Path.GetTempFileName(), line = "JumpyBlock^{0}^http://banners.example/AndroidBannerGames/{1}.png^market://x";
        string web = WebRoot(string.Format(line, 1, "JumpyBlock"));
        Game.Start(prefs, web);
        Game.Run(0.1f);
        // With the image deleted, the second start can only get its 600-pixel-wide banner from the
        // cache in the shared prefs file.
        File.Delete(Path.Combine(web, "banners.example/AndroidBannerGames/JumpyBlock.png"));
        Scene s = Game.Start(prefs, web);
        Game.Run(0.1f);
        Assert.Equal(600, s.banner.BannerSize.width);
        // Puts the 800-pixel-wide image in its place and raises the version to 2, so the cached
        // copy must be replaced.
        File.Copy(Path.Combine(web, "banners.example/AndroidBannerGames/BlockPuzzle.png"), Path.Combine(web, "banners.example/AndroidBannerGames/JumpyBlock.png"));
        File.WriteAllText(Path.Combine(web, List), string.Format(line, 2, "JumpyBlock"));
        s = Game.Start(prefs, web);
        Game.Run(0.1f);
        Assert.Equal(800, s.banner.BannerSize.width);
        // Scaled down to the screen, the banner keeps its close button at its corner, moved in by half the button's size.
        Assert.Equal(4 - 0.32f, s.banner.ob_Close.transform.localPosition.x, 0.001f);
        Assert.Equal("2", PlayerPrefs.GetString("VER_0"));
        Assert.Equal(1, PlayerPrefs.GetInt("NumberBanner"));
    }

    [Fact]
    public void AdMobInterstitialIsShownInsteadWhenOneIsLoaded()
    {
        // Fill is on only before the game loads. The third game over then shows the interstitial
        // and not the banner, and the sixth, with fill off, falls back to the banner.
        Scene s = Game.Start(before: _ => Singleton<AndroidAdMobController>.Instance.HasFill = true);
        Singleton<AndroidAdMobController>.Instance.HasFill = false;
        Game.Over(s);
        Game.Over(s);
        Game.Press(s, "Play");
        Game.Crash();
        Assert.Equal(1, Game.Printed("admob interstitial shown"));
        Assert.False(WindowBanner.OpenBanner);
        Game.Press(s, "Restart");
        Game.Over(s);
        Game.Over(s);
        Game.Press(s, "Play");
        Game.Crash();
        Assert.True(WindowBanner.OpenBanner);
    }

    [Fact]
    public void AdMobBannerCallsReachTheStandIn()
    {
        Game.Start();
        GoogleAdMobManager ads = GoogleAdMobManager.GetInstance();
        ads.CreateBannerCustomPos(0, 10);
        ads.CreateBannerCustomPos(5, 20);
        ads.BannerHide();
        ads.BannerDestroy();
        // Compares only the trimmed admob lines, in order. A second CreateBannerCustomPos moves
        // the one banner, and show and refresh lines appear that the test never calls directly.
        Assert.Equal(new[] { "admob banner 1 created at 0,10", "admob banner 1 at 5,20", "admob banner 1 shown", "admob banner 1 hidden", "admob banner 1 refreshed", "admob banner 1 destroyed" },
            Game.Output.ToString().Split('\n').Select(l => l.Trim()).Where(l => l.StartsWith("admob")));
    }
}
