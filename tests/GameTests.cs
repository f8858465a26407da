/*
 * Gameplay tests that drive the scene through the Game helpers and check its objects, the printed
 * output and the saved PlayerPrefs. They cover running and steering, level building and block
 * reuse, tile sprites and borders, portals, bonuses, game over and the best score. They also cover
 * Escape, sound, the coin shop, the in-app store, ad removal, sharing, store links and the camera.
 * Tests that pass the same prefs file to a second Start check what survives a restart.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

public class GameTests
{
    /// <summary>
    /// Averages x and z, so a step of 2 along either axis adds 1; for example, (4, 0, 6) gives 5.
    /// </summary>
    static float Progress(Vector3 p) { return (p.x + p.z) / 2; }

    static List<Vector3> LevelPositions(Scene s)
    {
        // Active block positions, the positions in ListObjMapPos and the origin.
        return s.map.Bloc.Where(b => b.Active).Select(b => b.myTransform.position).Concat(s.map.ListObjMapPos).Append(Vector3.zero).ToList();
    }

    [Fact]
    public void PlayClosesTheMenuAndRollsTheBall()
    {
        Scene s = Game.Start();
        Game.Press(s, "Play");
        // The game menu shows right after Play; the main menu is checked as closed only after a
        // second of steering.
        Assert.True(s.core.GameMenuObject.activeSelf);
        Assert.Equal("Score: 0", s.core.GameLabelScore.text);
        Game.Steer(s, 1);
        Assert.False(s.core.MainMenuObject.activeSelf);
        Assert.True(s.ball.GetDistOfZero > 1.5f);
    }

    [Fact]
    public void TapTurnsTheBallAndScoresAtOnce()
    {
        Scene s = Game.Start();
        Game.Press(s, "Play");
        // One tap both scores and turns: on the next frame the ball moves along +x with z
        // unchanged.
        Game.Tap();
        Assert.Equal("Score: 1", s.core.GameLabelScore.text);
        Vector3 before = s.ball.transform.position;
        Engine.Frame();
        Assert.True(s.ball.transform.position.x > before.x);
        Assert.Equal(before.z, s.ball.transform.position.z);
    }

    [Fact]
    public void LevelGoesOnAsTheBallAdvancesAndBlocksBehindFallAndAreReused()
    {
        Scene s = Game.Start();
        // A fresh level has 60 active blocks and at least one active portal and one active bonus.
        Assert.Equal(60, s.map.Bloc.Count(b => b.Active));
        Assert.Contains(s.map.Teleport, t => t.Active);
        Assert.Contains(s.map.Bonus, b => b.Active);
        // The block with the lowest Progress must fall behind the ball and later come back further
        // on.
        InfoBloc first = s.map.Bloc.OrderBy(b => Progress(b.myTransform.position)).First();
        float start = Progress(first.myTransform.position);
        Game.Press(s, "Play");
        Game.Steer(s, 2);
        Assert.True(first.myTransform.position.y < 0);
        for (int i = 0; i < 10; i++)
        {
            Game.Steer(s, 3);
            List<Vector3> portals = s.map.Teleport.Where(t => t.Active).Select(t => t.transform.position).ToList();
            // After each 3 s of steering, no two active portals share a position.
            Assert.Equal(portals.Count, portals.Distinct().Count());
        }
        Assert.Equal(CoreGame.StatusGame.Game, CoreGame.curStatusGame);
        Assert.True(s.ball.GetDistOfZero > 30);
        // After 32 s the run is still going, and that same first block is active again more than
        // 20 ahead of where it began, so blocks are reused.
        Assert.True(first.Active && Progress(first.myTransform.position) > start + 20);
    }

    [Fact]
    public void BlockTileAndBordersFollowItsNeighbours()
    {
        Scene s = Game.Start();
        List<Vector3> level = LevelPositions(s);
        // Neighbour offsets in the order +z, -x, +x, -z, each one block apart on a 2-unit grid.
        Vector3[] sides = { new Vector3(0, 0, 2), new Vector3(-2, 0, 0), new Vector3(2, 0, 0), new Vector3(0, 0, -2) };
        foreach (InfoBloc b in s.map.Bloc.Where(b => b.Active))
        {
            bool[] near = sides.Select(d => level.Contains(b.myTransform.position + d)).ToArray();
            // Sides give bits 8, 4, 2 and 1 in that order; for example, neighbours on +z and +x
            // give 8 + 2 = 10, the index into ListTBSprite.
            int index = near.Select((n, i) => n ? 8 >> i : 0).Sum();
            Assert.Same(s.dataBloc.ListTBSprite[index], b.TileSprite.sprite);
            // Border i shows exactly when side i has no neighbour.
            for (int i = 0; i < 4; i++) Assert.Equal(!near[i], b.blocBorder.ListBorder[i].gameObject.activeSelf);
        }
    }

    [Fact]
    public void MoreLevelIsMadeWhenFewPositionsAreLeft()
    {
        // The hook sets HowManyStartBloc to 40 before the load; then at most 25 positions may be
        // left, and within a second over 30 more must appear.
        Scene s = Game.Start(before: scene => scene.map.HowManyStartBloc = 40);
        int left = s.map.ListObjMapPos.Count;
        Assert.True(left <= 25);
        Game.Run(1);
        Assert.True(s.map.ListObjMapPos.Count > left + 30);
    }

    [Fact]
    public void PortalEndsInTheDirectionOfTheBlockAfterIt()
    {
        Scene s = Game.Start();
        List<Vector3> level = LevelPositions(s);
        // EndDir must be 1 when a block follows the portal's end at +2 on x, and 0 otherwise.
        foreach (TeleportCore t in s.map.Teleport.Where(t => t.Active))
            Assert.Equal(level.Contains(t.EndPos + new Vector3(2, 0, 0)) ? 1 : 0, t.EndDir);
    }

    [Fact]
    public void BonusTouchedGivesACoinForTheRun()
    {
        Scene s = Game.Start();
        InfoBonus bonus = s.map.Bonus.First(b => b.Active);
        // Placed beside the ball's start so it is collected in the frame run by the Play press.
        bonus.myTransform.position = new Vector3(0, 0, 0.5f);
        Game.Press(s, "Play");
        Assert.False(bonus.Active);
        Assert.Equal(1, s.ball.Money);
        Assert.Equal(1, Game.Printed("sound CrystalUp"));
        Game.Crash();
        // The run's coin is saved to Money once the run ends.
        Assert.Equal(1, PlayerPrefs.GetInt("Money"));
    }

    [Fact]
    public void PortalCarriesTheBallOnInItsDirectionAndTheCameraGlides()
    {
        Scene s = Game.Start();
        Vector3 end = s.map.Bloc.Where(b => b.Active).Select(b => b.myTransform.position).Last();
        TeleportCore portal = s.map.Teleport.First();
        portal.transform.position = Vector3.zero;
        // The portal is put where the ball starts and leads to the last active block.
        portal.Init(end, 0, 1);
        Game.Press(s, "Play");
        Game.Run(0.1f);
        Assert.Equal(end.z, s.ball.transform.position.z);
        // Within 0.1 s the ball comes out on the end's z and 0.1 to 1 unit past it on x, so it
        // carries on along +x.
        Assert.InRange(s.ball.transform.position.x, end.x + 0.1f, end.x + 1);
        Vector3 glide = s.cam.transform.position;
        Game.Run(1.3f);
        // The camera keeps gliding after the ball, and then the used portal goes inactive.
        Assert.True(s.cam.transform.position.x > glide.x);
        Game.Run(0.5f);
        Assert.False(portal.Active);
    }

    [Fact]
    public void LeavingTheBlocksEndsTheRunOnceAndKeepsTheBestScore()
    {
        Scene s = Game.Start();
        Game.Press(s, "Play");
        Game.Steer(s, 3);
        Game.Crash();
        // Extra frames after game over must not end the run again, so exactly one GameOver sound
        // is printed.
        Game.Run(0.5f);
        int best = s.ball.Score;
        Assert.True(best > 1);
        Assert.True(s.core.GOverMenuObject.activeSelf);
        Assert.False(s.core.GameMenuObject.activeSelf);
        Assert.Equal(1, Game.Printed("sound GameOver"));
        Assert.Equal(best, PlayerPrefs.GetInt("BestScore"));
        Game.Press(s, "Restart");
        Assert.Equal("Best score: " + best, s.core.BestScoreLabel.text);
        Game.Over(s);
        // The quick lost run that follows must not change the saved best.
        Assert.Equal(best, PlayerPrefs.GetInt("BestScore"));
    }

    [Fact]
    public void RestartOrEscapeGoesBackToTheMenuAndEscapeInTheMenuClosesTheShopThenQuits()
    {
        Scene s = Game.Start();
        Vector3 camera = s.cam.transform.position;
        Game.Press(s, "Play");
        Game.Steer(s, 3);
        Game.Crash();
        Game.Press(s, "Restart");
        Assert.True(s.core.MainMenuObject.activeSelf);
        Assert.False(s.core.GOverMenuObject.activeSelf);
        // Restart puts the ball back at (0, 1, 0) with score 0, returns the camera to where it
        // began and lays out 60 ground blocks within Progress 60.
        Assert.Equal(new Vector3(0, 1, 0), s.ball.transform.position);
        Assert.Equal(0, s.ball.Score);
        Assert.Equal(camera, s.cam.transform.position);
        Assert.True(s.map.StartBloc.Active);
        Assert.Equal(60, s.map.Bloc.Count(b => b.Active && b.myTransform.position.y == 0 && Progress(b.myTransform.position) < 60));
        Game.Press(s, "Play");
        Game.Steer(s, 1);
        // Escape during a run returns to the menu; in the menu, the first Escape only closes the
        // shop and the second quits.
        Input.key = KeyCode.Escape;
        Engine.Frame();
        Assert.Equal(CoreGame.StatusGame.Menu, CoreGame.curStatusGame);
        Assert.True(s.core.MainMenuObject.activeSelf);
        Game.Press(s, "Shop");
        Input.key = KeyCode.Escape;
        Engine.Frame();
        Assert.False(s.shop.ShopObject.activeSelf);
        Assert.False(Application.quit);
        Input.key = KeyCode.Escape;
        Engine.Frame();
        Assert.True(Application.quit);
    }

    [Fact]
    public void SoundButtonMutesAndIsRemembered()
    {
        string prefs = Path.GetTempFileName();
        Scene s = Game.Start(prefs);
        Game.Press(s, "Sound");
        Assert.Equal(1, Game.Printed("sound Button"));
        Assert.Equal("SoundOff", s.audio.Button_Sound.sprite.name);
        Game.Press(s, "Like");
        Assert.Equal(1, Game.Printed("sound Button"));
        s = Game.Start(prefs);
        // Each Start replaces Output, so the counts below cover this start only; the mute was
        // restored from the prefs file.
        Assert.Equal(0, AudioListener.volume);
        Assert.Equal("SoundOff", s.audio.Button_Sound.sprite.name);
        Game.Press(s, "Sound");
        Game.Press(s, "Like");
        Assert.Equal("SoundOn", s.audio.Button_Sound.sprite.name);
        Assert.Equal(1, Game.Printed("sound Button"));
    }

    [Fact]
    public void ShopSellsForCoinsRefusesWithoutAndRemembers()
    {
        string prefs = Path.GetTempFileName();
        // Seeds the prefs file in the key=value form the stub reads, so the game starts with 120
        // coins.
        File.WriteAllText(prefs, "Money=120\n");
        Scene s = Game.Start(prefs);
        Game.Press(s, "Shop");
        ButtonProduct[] products = s.shop.ListButtonProduct.ToArray();
        // Alpha 1 means the price shows while the shop is open; ShopClose sets it to 0.
        Assert.Equal(1, products[1].TextCost.color.a);
        Assert.Equal(new[] { false, true, true, false }, products.Select(p => p.NewProduct.activeSelf));
        // Product_3 is refused at 120 coins; Product_1 costs 50, leaving 70.
        Game.Press(s, "Product_3");
        Assert.Equal(1, Game.Printed("sound purchaseNo"));
        Game.Press(s, "Product_1");
        Assert.Equal(70, CoreGame.Money);
        Assert.Equal("x 70", s.core.HowMuchMoneyLabel.text);
        Assert.Equal(1, Game.Printed("sound purchaseYes"));
        Assert.Equal("", products[1].TextCost.text);
        Assert.Equal("Ball_1", s.shop.PlayerSprite.sprite.name);
        Game.Press(s, "Product_0");
        // Picking the owned ball again costs nothing and marks it active.
        Game.Press(s, "Product_1");
        Assert.Equal(70, CoreGame.Money);
        Assert.True(products[1].Active.activeSelf);
        Game.Press(s, "ShopClose");
        Assert.Equal(0, products[1].TextCost.color.a);
        s = Game.Start(prefs);
        Assert.Equal("Ball_1", s.shop.PlayerSprite.sprite.name);
        Assert.Equal("", s.shop.ListButtonProduct[1].TextCost.text);
        // After a restart the owned ball stays bought, while an unbought one still shows its
        // price.
        Assert.Equal("100", s.shop.ListButtonProduct[2].TextCost.text);
    }

    [Fact]
    public void StoreRefusesUnlessPaidThenCreditsAPackOnceAndBuysAll()
    {
        Scene s = Game.Start();
        Game.Press(s, "Shop");
        // Without payment, neither button changes the coins or the prices.
        Game.Press(s, "purchase_800");
        Game.Press(s, "buy_all");
        Assert.Equal(0, CoreGame.Money);
        Assert.Equal("50", s.shop.ListButtonProduct[1].TextCost.text);
        // With payment on, the 800 pack credits exactly 800 coins and buy_all clears every price.
        AndroidInAppPurchaseManager.Client.Paying = true;
        Game.Press(s, "purchase_800");
        Assert.Equal(800, CoreGame.Money);
        Game.Press(s, "buy_all");
        Assert.All(s.shop.ListButtonProduct, p => Assert.Equal("", p.TextCost.text));
    }

    [Fact]
    public void RemoveAdTurnsTheAdsOffAtTheNextStart()
    {
        string prefs = Path.GetTempFileName();
        Scene s = Game.Start(prefs);
        Game.Press(s, "Shop");
        Game.Press(s, "remove_ad");
        Assert.Equal(0, PlayerPrefs.GetInt("Ads"));
        AndroidInAppPurchaseManager.Client.Paying = true;
        Game.Press(s, "remove_ad");
        Assert.Equal(1, PlayerPrefs.GetInt("Ads"));
        // Plants a cached banner so the next start, with ads removed, can be checked for deleting
        // it.
        PlayerPrefs.SetString("URL_0", "http://banners.example/AndroidBannerGames/JumpyBlock.png");
        PlayerPrefs.SetInt("NumberBanner", 1);
        s = Game.Start(prefs, before: _ => SA.Common.Pattern.Singleton<AndroidAdMobController>.Instance.HasFill = true);
        Assert.False(PlayerPrefs.HasKey("URL_0"));
        // Even with fill, three game overs show no interstitial and no banner sprite is set.
        for (int i = 0; i < 3; i++) Game.Over(s);
        Assert.Equal(0, Game.Printed("admob interstitial shown"));
        Assert.Null(s.banner.GetComponent<SpriteRenderer>().sprite);
    }

    [Fact]
    public void ShareGivesFifteenCoinsOnceADay()
    {
        Scene s = Game.Start();
        Assert.Equal("ShareBonus", s.share.ButtonImage.sprite.name);
        Game.Press(s, "Share");
        // One share line is printed, and the 15 coins arrive within 10 s.
        Assert.Equal(1, Game.Output.ToString().Split('\n').Count(l => l.StartsWith("share: ")));
        Game.Run(10);
        Assert.Equal(15, CoreGame.Money);
        Assert.Equal("Share", s.share.ButtonImage.sprite.name);
        Game.Press(s, "Share");
        Game.Run(10);
        // A second share the same day adds nothing, and the button has lost its bonus sprite.
        Assert.Equal(15, CoreGame.Money);
    }

    [Fact]
    public void LinksOpenTheirStorePages()
    {
        Scene s = Game.Start();
        foreach (string link in new[] { "Like", "MoreGame", "Banner_1", "Banner_2" }) Game.Press(s, link);
        Assert.Equal(4, Game.Output.ToString().Split('\n').Count(l => l.StartsWith("open market://")));
    }

    [Fact]
    public void CameraFollowsTheBallAndPausesItsParticlesAtGameOver()
    {
        Scene s = Game.Start();
        Vector3 offset = s.cam.transform.position;
        Game.Press(s, "Play");
        Game.Steer(s, 2);
        float p = s.ball.GetDistOfZero;
        // The camera keeps its start offset, moved by the ball's distance p on both x and z.
        Assert.Equal(new Vector3(p, 0, p) + offset, s.cam.transform.position);
        Game.Crash();
        Engine.Frame();
        // The particles pause one frame after game over and play again on Restart.
        Assert.True(s.cam.particle_1.isPaused && s.cam.particle_2.isPaused);
        Game.Press(s, "Restart");
        Assert.False(s.cam.particle_1.isPaused || s.cam.particle_2.isPaused);
    }
}
