// The game's jobs through the host's `game` scene, driven as a person drives it.
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public abstract class GameTest : HostTest
{
    /// <summary>
    /// Looked up on each call, so they follow the instances of every new Host.Start.
    /// </summary>
    protected static InGameMgr Mgr { get { return InGameMgr.Instance; } }
    protected static AppDefine.UserData Data { get { return InGameMgr.Instance.UserGameData; } }
    protected static TORREREN_Helper Helper { get { return TORREREN_Helper.Instance; } }

    // Starts the game and runs it to the title, agreeing to the policy when the panel asks.
    protected static string Launch()
    {
        // 150 frames cover the loading; the privacy panel shows only while consent is missing, so
        // it is agreed to only then.
        string log = Logged(() => Host.Start("game")) + Frames(150);
        if (Shown("pan_privacy")) log += Click("btn_agree");
        // 100 more frames for the title to come up.
        return log + Frames(100);
    }

    // The app closed and started again on the same device.
    protected static string Relaunch()
    {
        // The relaunch tests rely on the save surviving Engine.Reset.
        Engine.Reset();
        return Launch();
    }

    // The save an earlier launch left (policy agreed), changed before this launch.
    protected static void SaveBefore(Action<AppDefine.UserData> change)
    {
        Launch();
        change(Data);
        // Saved explicitly, because the change was made in memory after the launch.
        Mgr.SaveUserGameData();
        // Reset so the next Launch reads the changed save.
        Engine.Reset();
    }

    /// <summary>
    /// Reads the save back from its file, so a test can tell what was saved from what was only
    /// changed in memory.
    /// </summary>
    protected static AppDefine.UserData Saved() { return (AppDefine.UserData)Helper.LoadBinaryData("UGDT"); }

    /// <summary>
    /// First throws when no object has the name; inactive objects are found too.
    /// </summary>
    protected static GameObject Obj(string name) { return Engine.AllObjects().First(g => g.name == name); }
    /// <summary>
    /// Active in the whole hierarchy: an active object under a hidden parent is not shown.
    /// </summary>
    protected static bool Shown(string name) { return Engine.AllObjects().Any(g => g.name == name && g.activeInHierarchy); }
    protected static string Text(string name) { return Obj(name).GetComponent<Text>().text; }
    protected static string Click(string name) { return Logged(() => Host.Click(name)); }
    protected static string Do(string line) { return Logged(() => Host.Do(line)); }

    // btn_start, then the frames until the fish is in and the run goes.
    protected static string StartRun()
    {
        // Calls the start handler on the manager directly, not through a click.
        string log = Logged(() => Mgr.BtnClick_Start());
        return log + Frames(40);
    }

    // A run whose meter stands at that many meters, played to its end.
    protected static string RunTo(float meters)
    {
        StartRun();
        // Set after the start, so the run counts on from that distance.
        Mgr.meter_swim.Number = meters;
        return EndRun();
    }

    // Runs frames until the run is over and its buttons or the continue offer show.
    protected static string EndRun()
    {
        string log = "";
        // At most 200 × 10 frames; if neither panel shows, the loop stops and the caller's
        // assertion fails instead of hanging.
        for (int i = 0; i < 200 && !Shown("pan_gameOver") && !Shown("pan_continue"); i++) log += Frames(10);
        return log;
    }

    // An object of the world put where the player's fish is, as the spawns bring them.
    protected static Transform Touch(string name, string pool, string node)
    {
        // An object still in its pool is taken from there; otherwise it is found by name anywhere.
        Transform t = Obj(pool).transform.Find(name) ?? Obj(name).transform;
        t.SetParent(Obj(node).transform);
        // Put on the player's fish so the overlap happens on the next frame.
        t.position = Mgr.CtrPlayerFish.transform.position;
        t.gameObject.SetActive(true);
        return t;
    }
}

public class GameTests : GameTest
{
    // The first launch makes the save, shows the loading text and the privacy panel, and goes on to the title
    // with the guest and game-services sign-ins once agreed; a later launch loads the save and skips the panel.
    [Fact]
    public void FirstLaunchAsksConsentLaterLaunchSkipsIt()
    {
        Host.Start("game");
        Frames(20);
        // Trimming the dots keeps the check from depending on the frame.
        Assert.StartsWith("LOADING", Text("lbl_loading").Trim('.'));
        Frames(130);
        Assert.True(Shown("pan_privacy"));
        Assert.False(Shown("btn_start"));
        // The save already exists before consent: the first launch writes it.
        AppDefine.UserData saved = Saved();
        Assert.Equal(0, saved.UserCoin.Number);
        Assert.Equal(new[] { "F010" }, saved.List_GotFishId);
        Assert.Equal("TOY FISH", saved.DIc_FishName["F010"]);
        Assert.Equal("RANDOM", saved.SelectFish);

        string log = Click("btn_agree") + Frames(100);
        Assert.False(Shown("pan_privacy"));
        Assert.True(Shown("btn_start") && Shown("btn_fish"));
        Assert.Contains("loginByGamePlayIdGuestCache", log);
        Assert.StartsWith("GUEST:", Helper.PP_GuestID);
        Assert.True(Helper.isLoginGPGS_AGC);
        Assert.Equal("com.obberex.toyfishrun", AppsFlyer.appID);

        saved.Meter_Best.Number = 12.5f;
        saved.UserCoin.Number = 42;
        Helper.SaveBinaryFile(saved, "UGDT");
        Engine.Reset();
        // On iOS the other app id is expected, so the id follows the platform.
        Application.platform = RuntimePlatform.IPhonePlayer;
        Host.Start("game");
        bool asked = false;
        // Checked every 10 frames over 250, so a panel shown only briefly is still caught.
        for (int i = 0; i < 25; i++) { Frames(10); asked |= Shown("pan_privacy"); }
        Assert.False(asked);
        Assert.True(Shown("btn_start"));
        Assert.Equal("12.50M", Text("lbl_best"));
        Assert.Equal("42", Text("lbl_coin"));
        Assert.Equal("YOUR_APPSTORE_APP_ID", AppsFlyer.appID);
    }

    // The fish dives in, a tap flips it, left alone it turns up at the bottom line and is caught above the top one;
    // the world scrolls, the meter counts, the best flag shows near the best, and the run is recorded.
    [Fact]
    public void RunFlipsOnTapAndEndsAboveTheTopLine()
    {
        Launch();
        // A best of 6 m is passed early, so the best flag shows in this short run.
        Data.Meter_Best.Number = 6f;
        StartRun();
        Assert.True(Shown("btn_pause") && Mgr.isMoveDown);
        // Kept to prove the world scrolls after the taps.
        float wave = Obj("Wave").transform.position.x;
        Do("tap");
        Assert.False(Mgr.isMoveDown);
        Frames(20);
        Do("tap");
        Assert.True(Mgr.isMoveDown);
        Assert.True(Obj("Wave").transform.position.x < wave);
        float lowest = 0;
        // Up to 100 frames while the fish is below y 40; the lowest point must pass below -40.
        for (int i = 0; i < 100 && Mgr.CtrPlayerFish.transform.position.y < 40; i++) { Frames(1); lowest = Math.Min(lowest, Mgr.CtrPlayerFish.transform.position.y); }
        Assert.True(lowest < -40);
        Assert.True(Shown("FlagBest"));
        Assert.StartsWith(string.Format("{0:F2}", Mgr.meter_swim.Number), Text("lbl_meter"));
        EndRun();
        Assert.True(Shown("pan_gameOver") && Shown("btn_title"));
        // The caught fish is moved under Catcher.
        Assert.Equal(Mgr.CtrPlayerFish.transform.parent, Obj("Catcher").transform);
        Assert.Equal(string.Format("{0:F2}M", Mgr.meter_swim.Number), Text("lbl_record"));
        Assert.Equal(1, Saved().TotalPlay);
        Assert.Equal(Mgr.meter_swim.Number, Saved().Meter_Total.Number);
    }

    // A coin touched adds one, shows its get animation and goes back to the pool, and its labels follow; the first two
    // fever bubbles only fill the gauge, the third starts fever, in which a fish doesn't hit and which streams coins; then it ends.
    [Fact]
    public void CoinAddsOneAndFeverStreamsCoins()
    {
        Launch();
        StartRun();
        Transform coin = Touch("Coin0", "PoolCoin", "NodeBonus");
        Frames(1);
        Assert.True(coin.gameObject.activeSelf);
        // Waits up to 200 frames for the get animation to put the coin back in its pool.
        for (int i = 0; i < 200 && coin.parent != Obj("PoolCoin").transform; i++) Frames(1);
        Assert.False(coin.gameObject.activeSelf);
        Assert.Equal(Obj("PoolCoin").transform, coin.parent);
        Assert.Equal(1, Data.UserCoin.Number);
        Assert.Equal("1", Text("lbl_coin"));
        // 99 more reach 100 coins, the gacha's price (150 becomes 50 in
        // GachaBuysAFishAndKeepsItsName).
        Assert.Equal("99\n<size=20>MORE COIN</size>", Text("lbl_moreCoin"));
        for (int i = 0; i < 3; i++)
        {
            Assert.False(Shown("pan_feverUiEffect"));
            Touch("Fever", "PoolFever", "NodeBonus");
            Frames(1);
            Assert.True(Shown("fever_gauge" + i));
            // Moved off the fish so each of the three touches is a new contact.
            Obj("Fever").transform.position = new Vector3(200, 0, 0);
            Frames(1);
        }
        Assert.True(Shown("pan_feverUiEffect"));
        // Fever doubles the speed: 90 against the 45 after it.
        Assert.Equal(90f, Mgr.speed_Fish);
        Touch("F020", "PoolFish", "NodeFish");
        Frames(5);
        // In fever the fish passes through: no hit bubble, and the time scale stays 1.
        Assert.False(Shown("HitBubble"));
        Assert.Equal(1f, Time.timeScale);
        Frames(145);
        // At least 3: the coin picked up and at least 2 from the stream.
        Assert.True(Data.UserCoin.Number >= 3);
        // The rest of the fever; after it the gauge is empty and the speed back to 45.
        Frames(105);
        Assert.False(Shown("pan_feverUiEffect") || Shown("fever_gauge0"));
        Assert.Equal(45f, Mgr.speed_Fish);
    }

    // A fish touched knocks the player's fish up and out of the run; the touched fish shakes and comes back to size.
    [Fact]
    public void HitKnocksTheFishOut()
    {
        Launch();
        StartRun();
        Transform other = Touch("F020", "PoolFish", "NodeFish");
        string log = Frames(1);
        // Split count minus one is the number of times OverlapFish was logged: once for each fish.
        Assert.Equal(2, log.Split("OverlapFish").Length - 1);
        Frames(3);
        Assert.True(Shown("HitBubble"));
        // The shake changes the scale; by the run's end it is back to one.
        Assert.NotEqual(Vector3.one, other.localScale);
        EndRun();
        Assert.True(Shown("pan_gameOver"));
        Assert.Equal(Vector3.one, other.localScale);
    }

    // After a first run the record is the new best, saved and shown, scores go to game services, then the title.
    [Fact]
    public void AfterRunBestIsSavedAndSent()
    {
        Launch();
        StartRun();
        string log = EndRun();
        float best = Saved().Meter_Best.Number;
        Assert.True(best > 0);
        // A first run's distance is always the best.
        Assert.Equal(Mgr.meter_swim.Number, best);
        Assert.True(Shown("obj_resultBestNew"));
        Assert.Equal(string.Format("{0:F2}M", best), Text("lbl_best"));
        Assert.Contains("reported to board YOUR_LEADERBOARD_MAX_RANGE_ID", log);
        Assert.Contains("reported to board YOUR_LEADERBOARD_TOTAL_SCORE_ID", log);
        Click("btn_title");
        Assert.True(Shown("btn_start"));
        Assert.False(Shown("pan_gameOver"));
    }

    // With 100 coins the gacha gives a new fish under its default name; an empty name is refused, a typed one kept.
    [Fact]
    public void GachaBuysAFishAndKeepsItsName()
    {
        Launch();
        Data.UserCoin.Number = 150;
        StartRun();
        EndRun();
        Assert.True(Shown("btn_gacha"));
        Click("btn_gacha");
        string fish = Data.SelectFish;
        Assert.Equal(new[] { "F010", fish }, Saved().List_GotFishId);
        // 150 minus the gacha's 100.
        Assert.Equal(50, Data.UserCoin.Number);
        Assert.True(Shown("pan_gacha"));
        // The default name is TOY with the id's leading F dropped: F131 gives TOY131.
        Assert.Equal("TOY" + fish.Substring(1), Obj("ipl_gachaFishName").GetComponent<InputField>().text);
        // Typing nothing empties the field; the end button then keeps the panel and the default
        // name stays saved.
        Do("type ipl_gachaFishName");
        Click("btn_gachaEnd");
        Assert.True(Shown("pan_gacha"));
        Assert.Equal("TOY" + fish.Substring(1), Saved().DIc_FishName[fish]);
        Do("type ipl_gachaFishName BUBBLES");
        Click("btn_gachaEnd");
        Assert.False(Shown("pan_gacha"));
        Assert.True(Shown("btn_start"));
        Assert.Equal("BUBBLES", Saved().DIc_FishName[fish]);
    }

    // The fish list shows the save's locks, scrolls, selects an owned fish and unlocks F020 by a video.
    [Fact]
    public void FishListSelectsAndUnlocksByVideo()
    {
        Launch();
        Data.List_GotFishId.Add("F011");
        Click("btn_fish");
        Assert.False(Obj("F011").transform.Find("lock").gameObject.activeSelf);
        Assert.True(Obj("F012").transform.Find("lock").gameObject.activeSelf);
        Do("drag Scroll_Fish -1600");
        Frames(100);
        Click("btn_select");
        Assert.Equal("F011", Data.SelectFish);
        Assert.False(Shown("pan_selectFish"));

        Click("btn_fish");
        Do("drag Scroll_Fish -1600");
        Frames(100);
        Assert.False(Shown("btn_select"));
        Click("btn_buyAds");
        // 60 frames for the video to finish.
        Frames(60);
        Assert.Contains("F020", Saved().List_GotFishId);
        Assert.Equal("F020", Data.SelectFish);
        Assert.True(Shown("pan_gacha"));
        Assert.False(Shown("pan_selectFish"));
    }

    // The video after a run gives 20 coins; the continue video puts the fish back in the run, whose next end goes straight
    // to the after-run buttons.
    [Fact]
    public void VideosGiveCoinsAndContinue()
    {
        Launch();
        // Three plays are already counted, so this run's end offers the coins video.
        Scenes.Set(Mgr, "Cnt_noAdsPlay", 3);
        StartRun();
        EndRun();
        Click("btn_ads");
        Assert.True(Shown("pan_loading"));
        Frames(60);
        Assert.True(Shown("pan_adsCoin"));
        Click("btn_closeAdsCoin");
        // 20 coins from 0, and one view counted for today.
        Assert.Equal(20, Saved().UserCoin.Number);
        Assert.Equal(1, Saved().TodayAdsView);
        Assert.True(Shown("btn_title"));

        Click("btn_title");
        Data.Meter_Best.Number = 100f;
        RunTo(45f);
        Assert.True(Shown("pan_continue"));
        Click("btn_continue");
        Frames(100);
        Assert.True(Shown("btn_pause"));
        Assert.False(Shown("pan_gameOver"));
        // Over 45 m shows the run went on from where it stopped, not from 0.
        Assert.True(Mgr.meter_swim.Number > 45f);
        EndRun();
        Assert.True(Shown("pan_gameOver"));
        // A continued run is not offered the continue again.
        Assert.False(Shown("pan_continue"));
    }

    // Pause and resume stop and restart the run; leaving the app saves and schedules the push a day later, coming back
    // cancels it and pauses the run; the back key takes the pause away; exit saves, schedules and quits; leaving while loading keeps the save.
    [Fact]
    public void PauseLeaveComeBackAndExit()
    {
        Launch();
        StartRun();
        Click("btn_pause");
        Assert.True(Shown("pan_pause"));
        float meter = Mgr.meter_swim.Number;
        Frames(20);
        // The meter stands still while paused.
        Assert.Equal(meter, Mgr.meter_swim.Number);
        Click("btn_resume");
        Frames(5);
        Assert.True(Mgr.meter_swim.Number > meter);

        DateTime before = DateTime.UtcNow.AddSeconds(-1);
        // 86400000 ms is 24 hours.
        Assert.Contains("registerAlarm " + SelleDor.Unity.SelleDorSettings.BribevelAppId + " in 86400000 ms", Do("pause"));
        Assert.True(Saved().DateTime_Leave > before);
        Assert.Contains(": cancelled", Do("resume"));
        Assert.True(Shown("pan_pause"));
        Assert.Equal(0f, Time.timeScale);
        Do("key Escape");
        Assert.False(Shown("pan_pause"));
        Assert.Equal(1f, Time.timeScale);

        Click("btn_pause");
        string log = Click("btn_exit");
        Assert.Contains("registerAlarm", log);
        Assert.Contains("Application.Quit", log);
        Assert.True(Engine.quitRequested);

        // leaving before the save is read keeps the save and still schedules the push
        Engine.Reset();
        Host.Start("game");
        // Paused right after the start, before the loading is done.
        Assert.Contains("registerAlarm", Do("pause"));
        Assert.NotNull(Saved().UserCoin);
        for (int i = 0; i < 50 && !Shown("btn_start"); i++) Frames(10);
        Assert.True(Shown("btn_start"));
    }

    // Options: sound off and on, kept across launches; review page, leaderboard and achievements.
    [Fact]
    public void OptionsSoundKeptAcrossLaunches()
    {
        Launch();
        Click("btn_set");
        Assert.True(Shown("pan_option"));
        Click("btn_soundOff");
        Assert.Equal(0f, AudioMgr.Instance.volume);
        Assert.True(Shown("btn_soundOn"));
        Assert.Contains("Application.OpenURL: market://details?id=com.obberex.toyfishrun", Click("btn_review"));
        Assert.Contains("leaderboards shown", Click("btn_leader"));
        Assert.Contains("achievements shown", Click("btn_achiev"));
        Click("btn_closeOption");
        Assert.False(Shown("pan_option"));

        Relaunch();
        // Still 0 after a relaunch, so the setting is stored, not just held in memory.
        Assert.Equal(0f, AudioMgr.Instance.volume);
        Click("btn_set");
        Click("btn_soundOff");
        Click("btn_soundOn");
        Relaunch();
        Assert.Equal(1f, AudioMgr.Instance.volume);
    }

    // A launch a day after the last save gives 99 free coins before the title.
    [Fact]
    public void DayLaterLaunchGivesFreeCoins()
    {
        // One minute past 24 hours.
        SaveBefore(d => d.DateTime_Leave = DateTime.UtcNow.AddHours(-24).AddMinutes(-1));
        Launch();
        Assert.True(Shown("btn_getFreeCoin"));
        Assert.False(Shown("btn_start"));
        Click("btn_getFreeCoin");
        Assert.Equal(99, Saved().UserCoin.Number);
        // Collecting stamps the leave time anew, so an immediate relaunch gives none.
        Assert.True(Saved().DateTime_Leave > DateTime.UtcNow.AddMinutes(-1));
        Assert.True(Shown("btn_start"));
        Assert.Equal("99", Text("lbl_coin"));
    }

    // The dev ad panels close as a real ad would: the video one rewards coins, or continues a run.
    [Fact]
    public void DevAdPanelsCloseAndReward()
    {
        Launch();
        Obj("dev_interAds").SetActive(true);
        Click("btn_closeDevInterAds");
        Assert.False(Shown("dev_interAds"));
        Obj("dev_videoAds").SetActive(true);
        Click("btn_closeDevVideoAds");
        Assert.False(Shown("dev_videoAds"));
        Assert.True(Shown("pan_adsCoin"));

        Click("btn_closeAdsCoin");
        Data.Meter_Best.Number = 100f;
        RunTo(45f);
        // Marks the run as continuing, so closing the video panel continues it instead of giving
        // coins.
        Scenes.Set(Mgr, "isContinue", true);
        // The offer is hidden so only the dev video panel is up when it closes.
        Obj("pan_continue").SetActive(false);
        Obj("dev_videoAds").SetActive(true);
        Click("btn_closeDevVideoAds");
        Frames(40);
        Assert.True(Shown("btn_pause"));
        Assert.False(Shown("pan_adsCoin"));
    }
}
