// The rules the game's jobs rest on: gacha limits, the after-run buttons, the back key, push, free coins, the coin fish.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class GameRulesTests : GameTest
{
    // The fish a gacha can give: F{01..14}{0,1,2} but F020 (41 of them).
    static List<string> PlainFish(int count)
    {
        return Scenes.FishIds(true).Where(id => id != "F020" && !id.StartsWith("F15")).Take(count).ToList();
    }

    // Under 40 fish a new one can always come; from 40, while fewer than 41 are other than F020 and F15x; never at 45.
    [Theory]
    [InlineData(39, false, true)]
    [InlineData(40, true, true)]
    [InlineData(41, false, false)]
    [InlineData(41, true, false)]
    public void AbleGetNewFishLimits(int plain, bool withRare, bool able)
    {
        InGameMgr mgr = new GameObject("InGameMgr").AddComponent<InGameMgr>();
        mgr.UserGameData = new AppDefine.UserData { List_GotFishId = PlainFish(plain) };
        // The four rare ids make 44 with 40 plain fish and 45 with 41, so the table shows that the
        // plain count decides.
        if (withRare) mgr.UserGameData.List_GotFishId.AddRange(new[] { "F020", "F155", "F156", "F157" });
        // AbleGetNewFish is private, so it is reached by reflection; renaming it breaks this test
        // when it runs, not when it compiles.
        MethodInfo m = typeof(InGameMgr).GetMethod("AbleGetNewFish", BindingFlags.Instance | BindingFlags.NonPublic);
        Assert.Equal(able, (bool)m.Invoke(mgr, null));
    }

    // With every gacha fish owned but one (and F020 not owned), the gacha gives that one.
    [Fact]
    public void GachaGivesAFishNeverOwnedNorF020()
    {
        Launch();
        // F131 is left as the only plain fish not owned, so the gacha has exactly one outcome.
        Data.List_GotFishId = PlainFish(41).Where(id => id != "F131").ToList();
        // Exactly one gacha's price, so the coins must end at 0.
        Data.UserCoin.Number = 100;
        StartRun();
        EndRun();
        Click("btn_gacha");
        Assert.Equal("F131", Data.SelectFish);
        Assert.Equal(0, Data.UserCoin.Number);
    }

    static string[] AfterRunButtons()
    {
        return new[] { "btn_gacha", "btn_ads", "btn_title" }.Where(Shown).ToArray();
    }

    // After a run: the gacha (100 coins and a fish left) before the coins video (after 4 plays, under 10 a day), before the title.
    [Fact]
    public void AfterRunButtonsGachaThenVideoThenTitle()
    {
        Launch();
        Data.UserCoin.Number = 150;
        // Three plays are already counted, so this run's end makes the video possible; the gacha
        // still comes first.
        Scenes.Set(Mgr, "Cnt_noAdsPlay", 3);
        StartRun();
        EndRun();
        Assert.Equal(new[] { "btn_gacha" }, AfterRunButtons());

        // All 45 owned leaves the gacha nothing to give, so the video takes its place.
        Data.List_GotFishId = PlainFish(41).Concat(new[] { "F020", "F155", "F156", "F157" }).ToList();
        StartRun();
        EndRun();
        Assert.Equal(new[] { "btn_ads" }, AfterRunButtons());

        // 10 is the daily cap, so no video is offered.
        Data.TodayAdsView = 10;
        StartRun();
        EndRun();
        Assert.Equal(new[] { "btn_title" }, AfterRunButtons());

        // A fresh launch with no coins and the play count not preset leaves only the title.
        Engine.Reset();
        Launch();
        StartRun();
        EndRun();
        Assert.Equal(new[] { "btn_title" }, AfterRunButtons());
    }

    // Past 40 m and short of the best the continue video is offered, and the after-run buttons come 4 s later;
    // a new best is not offered it.
    [Fact]
    public void ContinueOfferedOnceBelowTheBest()
    {
        Launch();
        Data.Meter_Best.Number = 100f;
        RunTo(45f);
        Assert.True(Shown("pan_continue"));
        Assert.False(Shown("pan_gameOver"));
        // Long enough to pass the 4 s wait after the offer.
        Frames(210);
        Assert.False(Shown("pan_continue"));
        Assert.True(Shown("pan_gameOver"));

        // A best below the run's 45 m makes this run a new best, so no continue is offered.
        Data.Meter_Best.Number = 30f;
        RunTo(45f);
        Assert.True(Shown("pan_gameOver"));
    }

    // The back key closes, in order: more games, options, the video coins panel (taking the coins, then the title button), the fish list; then pauses.
    [Fact]
    public void BackKeyOrder()
    {
        Launch();
        Click("btn_fish");
        Obj("pan_adsCoin").SetActive(true);
        Click("btn_set");
        // The field is private, so reflection opens the more-games popup.
        Transform moreGame = (Transform)typeof(TORREREN_Helper).GetField("Trans_PopupMoreGame", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(Helper);
        moreGame.gameObject.SetActive(true);
        string[] panels = { "pan_option", "pan_adsCoin", "pan_selectFish" };

        Do("key Escape");
        Assert.False(Helper.isShowMoreGame);
        Assert.True(panels.All(Shown));
        for (int i = 0; i < panels.Length; i++)
        {
            Do("key Escape");
            Assert.False(Shown(panels[i]));
            Assert.True(panels.Skip(i + 1).All(Shown));
        }
        // 20 is the video coins panel's reward, taken when the back key closes it.
        Assert.Equal(20, Saved().UserCoin.Number);
        Assert.True(Obj("btn_title").activeSelf);
        Assert.False(Shown("pan_pause"));
        Do("key Escape");
        Assert.True(Shown("pan_pause"));
        Assert.Equal(0f, Time.timeScale);
    }

    // In Korean the local push is turned off: leaving the app schedules none.
    [Fact]
    public void NoLocalPushInKorean()
    {
        // Set before Launch, whose log is checked for the push setting.
        Application.systemLanguage = SystemLanguage.Korean;
        Assert.Contains("setLocalPushAllow", Launch());
        Assert.DoesNotContain("registerAlarm", Do("pause"));
        Assert.DoesNotContain("registerAlarm", Click("btn_pause") + Click("btn_exit"));
    }

    // A launch short of 24 hours after the last save gives no free coins.
    [Fact]
    public void NoFreeCoinsBeforeADay()
    {
        // One minute short of 24 hours, against DayLaterLaunchGivesFreeCoins, which is one minute
        // past.
        SaveBefore(d => d.DateTime_Leave = DateTime.UtcNow.AddHours(-24).AddMinutes(1));
        Launch();
        Assert.False(Shown("btn_getFreeCoin"));
        Assert.True(Shown("btn_start"));
        Assert.Equal(0, Data.UserCoin.Number);
    }

    // An F15x fish: its button is off and its purchase refused under 5000 coins; at 5000 it is bought.
    [Fact]
    public void CoinFishNeeds5000Coins()
    {
        Launch();
        Data.UserCoin.Number = 4999;
        Click("btn_fish");
        // The same drag is used below, so both halves reach the same fish.
        Do("drag Scroll_Fish -34400");
        Frames(150);
        Button buy = Obj("btn_buyCoin").GetComponent<Button>();
        Assert.True(Shown("btn_buyCoin"));
        Assert.False(buy.interactable);
        // Called directly so the handler's own coin check is tested, not only the button's
        // interactable flag.
        Obj("pan_selectFish").GetComponent<Ctr_FishSelect>().BtnClicked(buy);
        Assert.Equal(4999, Data.UserCoin.Number);
        Assert.True(Shown("pan_selectFish"));

        Click("btn_closeFishSelect");
        Data.UserCoin.Number = 5000;
        Click("btn_fish");
        Do("drag Scroll_Fish -34400");
        Frames(150);
        Click("btn_buyCoin");
        // The 5000 coins are spent whole, so the saved count falls to 0.
        Assert.Equal(0, Saved().UserCoin.Number);
        Assert.StartsWith("F15", Data.SelectFish);
        Assert.Contains(Data.SelectFish, Saved().List_GotFishId);
        Assert.True(Shown("pan_gacha"));
    }
}
