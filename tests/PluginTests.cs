// The SelleDor plugin through PPPlugController as a game calls it, then the rules its answers rest on.
// The SDK answers on the next frame, so each call is followed by Frames(2).
using System;
using System.Collections.Generic;
using System.Linq;
using com.selledor.unity3d;
using SelleDor.Unity;
using SelleDor.Unity.Example;
using UnityEngine;
using Xunit;

public class PluginTests : HostTest
{
    /// <summary>
    /// xUnit makes a new instance for each test, so each test starts with an empty list.
    /// </summary>
    readonly List<string> got = new List<string>();

    static PPPlugController PP { get { return PPPlugController.Instance; } }

    // A callback recording "ok <answer>" or "fail <answer>".
    PPEventHandler Rec() { return new PPEventHandler(m => got.Add("ok " + m), m => got.Add("fail " + m)); }

    // The "value" object of a recorded answer.
    static Dictionary<string, object> Value(string answer)
    {
        // Recorded answers start with "ok " or "fail ", so the JSON is read from the first brace.
        return (Dictionary<string, object>)JSON.FromJson<Dictionary<string, object>>(answer.Substring(answer.IndexOf('{')))["value"];
    }

    /// <summary>
    /// Paying is static; it goes back to unpaid even when the purchase throws.
    /// </summary>
    static void Paid(Action purchase)
    {
        PPFacade.Paying = true;
        try { purchase(); }
        finally { PPFacade.Paying = false; }
    }

    // Records what the SDK sends to the "SelleDor" object, as it arrives.
    class Wire : MonoBehaviour
    {
        internal readonly List<string> raw = new List<string>();
        void OnEvent(string msg) { raw.Add(msg); }
    }

    // The settings' properties, built to JSON (unset and empty ones left out), reach the SDK by Initialize and SetProperties.
    [Fact]
    public void InitializeSendsPropertiesToSdk()
    {
        // The null third argument and the unset properties are left out; the app id is 0 and the
        // target DEV until the settings change.
        string json = new PropertyBuilder(SelleDorSettings.BribevelAppId, "key", null).TargetServer(SelleDorSettings.TargetServer).ShareUdid(false).ToJSON();
        Assert.Equal("{\"app_id\":0,\"app_key\":\"key\",\"target_server\":\"DEV\",\"share_udid\":false}", json);
        Assert.Contains("PPFacade: setProperties " + json, Logged(() => PP.Initialize(json)));
        Assert.Contains("PPFacade: setProperties {}", Logged(() => PP.SetProperties("{}")));
    }

    // Guest sign-ins answer the device's member and cache it; an SNS user signs in as that provider; the old platform has
    // no members; Google Play logout answers; LogoutByProviderSNS forgets the cached member.
    [Fact]
    public void SignInCacheAndLogout()
    {
        PP.LoginByGamePlayIdGuest(Rec());
        Frames(2);
        // got[0] is the guest sign-in; the indices after it follow the order of the calls below.
        string member = (string)((Dictionary<string, object>)Value(got[0])["member"])["member_id"];
        Assert.StartsWith("GUEST:", member);
        // The cache answers at once, with no frame needed.
        Assert.Equal(member, PP.LoginByGamePlayIdGuestCache(Rec()));
        PP.LoginByGamePlayIdGuest_DMQ(Rec());
        PP.LoginByProviderSNS("FB", "123", null, null, Rec());
        PP.CheckOldMember("old@mail.example", "pw", Rec());
        PP.LogoutWithGooglePlay(Rec());
        Frames(2);
        Assert.Contains(member, got[2]);
        Assert.Contains("\"member_id\":\"FB:123\"", got[3]);
        // The old platform has no members, so CheckOldMember fails.
        Assert.StartsWith("fail ", got[4]);
        Assert.Equal("ok {\"value\":{\"member_id\":\"FB:123\"}}", got[5]);
        PP.LogoutByProviderSNS();
        // Once the member is forgotten, the cache answers ""; a null callback is accepted.
        Assert.Equal("", PP.LoginByGamePlayIdGuestCache(null));
    }

    // A paid purchase stays unfinished until FinishPurchase; restore and restore-all then answer it; prices come from the
    // store's catalogue and a product it doesn't know fails.
    [Fact]
    public void FinishedPurchaseIsRestoredAndPriced()
    {
        Paid(() => PP.Purchase("gem", true, "load", "ci", "2024", Rec()));
        Frames(2);
        Dictionary<string, object> bought = Value(got[0]);
        PP.FinishPurchase((string)bought["transaction_id"], (string)bought["pay_id"]);
        PP.RestoreCompletedPurchases(Rec());
        PP.RestoreAllTransaction(Rec());
        // Catalogue is static, so the finally empties it for later tests.
        PPFacade.Catalogue["gem"] = "$0.99";
        try
        {
            PP.GetPriceLocalization(new[] { "gem" }, Rec());
            PP.GetPriceLocalization(new[] { "gem", "rock" }, Rec());
            Frames(2);
        }
        finally { PPFacade.Catalogue.Clear(); }
        Assert.StartsWith("ok {\"value\":[{\"transaction_id\":\"" + bought["transaction_id"], got[1]);
        // Restore and restore-all answer the same list of finished purchases.
        Assert.Equal(got[1], got[2]);
        Assert.Equal("ok {\"value\":[{\"product_id\":\"gem\",\"price\":\"$0.99\"}]}", got[3]);
        // One unknown product fails the whole call, even though gem is known.
        Assert.StartsWith("fail {\"message\":\"unknown products: rock\"", got[4]);
    }

    // Retrying unfinished purchases counts them, sends start, an onRetryPurchase each and end, then answers the list.
    [Fact]
    public void RetryUnfinishedPurchaseSendsItsEvents()
    {
        Paid(() => PP.Purchase("gem", true, Rec()));
        PP.OnUnfinishPurchaseCount += m => got.Add("count " + m);
        PP.OnRetryUnfinishedPurchaseStart += m => got.Add("start");
        PP.OnRetryPurchase += m => got.Add("retry " + m);
        PP.OnRetryUnfinishedPurchaseEnd += m => got.Add("end");
        PP.RetryUnfinishedPurchase(Rec());
        Frames(2);
        // One unfinished purchase gives one retry event, between start and end; the last "ok" is
        // the retry's own answer.
        Assert.Equal(new[] { "ok", "count", "start", "retry", "end", "ok" }, got.Select(g => g.Split(' ')[0]));
        Assert.Equal("count {\"value\":1}", got[1]);
        Assert.Equal("gem", Value(got[3])["product_id"]);
        Assert.Contains("\"product_id\":\"gem\"", got[5]);
    }

    // A center request is answered with what it sent; the WSA rank list, needing an access token, fails before a sign-in.
    [Fact]
    public void RequestNeedsTokenOnlyWhenAsked()
    {
        // No token is needed here: the answer echoes the path and parameters sent.
        PP.Request("/geoip/country/code/info", "{\"ip\":\"1.2.3.4\"}", "GET", false, null, Rec());
        PP.Request(PPWSAExample.PP_REQ_RANK_LIST, PPWSAExample.PP_REQ_RANK_LIST_PARAM, "GET", true, "", Rec());
        Frames(2);
        // A guest sign-in gives the token the rank list needs; its own answer isn't recorded.
        PP.LoginByGamePlayIdGuest(null);
        PP.Request(PPWSAExample.PP_REQ_RANK_LIST, PPWSAExample.PP_REQ_RANK_LIST_PARAM, "GET", true, "", Rec());
        Frames(2);
        Assert.Equal("1.2.3.4", ((Dictionary<string, object>)Value(got[0])["parameters"])["ip"]);
        Assert.StartsWith("fail {\"message\":\"an access token is needed", got[1]);
        Assert.Equal(PPWSAExample.PP_REQ_RANK_LIST, Value(got[2])["path"]);
    }

    // Customer center (with or without a nation), terms and a web view close with onViewClose; a web view with no
    // address fails and sends onViewError.
    [Fact]
    public void ViewsCloseOrReportError()
    {
        PP.OnViewClose += m => got.Add("close " + m);
        PP.OnViewError += m => got.Add("error " + m);
        // OpenCustomerCenter answers true; these three calls give the first three closes, with
        // terms third.
        string log = Logged(() => { Assert.True(PP.OpenCustomerCenter()); Assert.True(PP.OpenCustomerCenter("kr")); PP.OpenTermsAndPolicy(); });
        Assert.Contains("customer center shown (nation kr)", log);
        PP.OpenWebView("http://example.com", Rec());
        PP.OpenWebView("", Rec());
        Frames(2);
        // A web view sends its close before its answer; one with an empty address answers fail,
        // then sends onViewError.
        Assert.Equal(new[] { "close", "close", "close", "close", "ok", "fail", "error" }, got.Select(g => g.Split(' ')[0]));
        Assert.Contains("terms_and_policy", got[2]);
        Assert.Contains("http://example.com", got[4]);
    }

    // The publisher policy is to be shown until it is set agreed; the nation asked comes back, else the device's.
    [Fact]
    public void PublisherPolicyShownUntilAgreed()
    {
        PP.CheckPublisherPolicy(Rec());
        PP.CheckPublisherPolicy("kr", Rec());
        Frames(2);
        PP.SetPublisherPolicy(true);
        // A null nation counts as none, so the device's nation comes back.
        PP.CheckPublisherPolicy(null, Rec());
        Frames(2);
        // show stays true until SetPublisherPolicy(true).
        Assert.Equal(true, Value(got[0])["show"]);
        Assert.Equal("kr", Value(got[1])["nation"]);
        Assert.Equal(false, Value(got[2])["show"]);
        Assert.Equal(Value(got[0])["nation"], Value(got[2])["nation"]);
    }

    // The advertise policy, set or set locally, is what IsAdvertiseTerm / IsAdvertiseNightTerm read (both off at install).
    [Fact]
    public void AdvertisePolicySetThenRead()
    {
        Assert.False(PP.IsAdvertiseTerm() || PP.IsAdvertiseNightTerm());
        // Set and set-locally both take the term first, then the night term.
        PP.SetAdvertisePolicy(true, false);
        Assert.True(PP.IsAdvertiseTerm());
        Assert.False(PP.IsAdvertiseNightTerm());
        PP.SetAdvertisePolicyLocal(false, true);
        Assert.False(PP.IsAdvertiseTerm());
        Assert.True(PP.IsAdvertiseNightTerm());
        // The three-argument form sets the term as well.
        PP.SetAdvertisePolicy(true, true, false);
        Assert.True(PP.IsAdvertiseTerm());
    }

    // Push allows switch off; a push goes to the members given; an alarm rings as a notification when its time comes, a
    // cancelled one never; the push group set is the one read.
    [Fact]
    public void PushAlarmsAndGroup()
    {
        // Both are allowed at install.
        Assert.True(PP.IsPushAllow() && PP.IsLocalPushAllow());
        PP.SetPushAllow(false);
        PP.SetLocalPushAllow(false);
        Assert.False(PP.IsPushAllow() || PP.IsLocalPushAllow());
        PP.OnReceiveNotification += m => got.Add("note " + m);
        PP.PushPublish(new[] { "m1", "m2" }, "hi", Rec());
        PP.RegisterAlarm(1, 100, "{\"msg\":\"one\"}");
        PP.RegisterAlarm(2, 100, "{\"msg\":\"two\"}");
        PP.CancelAlarm(2);
        PP.SetPushGroup("g1", "ko", Rec());
        PP.GetPushGroup(Rec());
        Frames(2);
        Assert.Equal("ok {\"value\":{\"member_ids\":[\"m1\",\"m2\"],\"message\":\"hi\"}}", got[0]);
        Assert.Equal("ok {\"value\":{\"push_group\":\"g1\",\"locale\":\"ko\"}}", got[2]);
        // Only the push and the two group calls have answered; no alarm has rung within two
        // frames.
        Assert.Equal(3, got.Count);
        Frames(6);
        // Alarm 1 rings even with local push switched off above; cancelled alarm 2 never does.
        Assert.Equal("note {\"msg\":\"one\"}", got.Single(g => g.StartsWith("note")));
    }

    // HasPermissions answers those not held; GrantPermissions asks for them by their Android names and answers the
    // granted ones; then none is missing.
    [Fact]
    public void PermissionsAskedThenGranted()
    {
        Constants.Android.Permission[] asked = { Constants.Android.Permission.CAMERA, Constants.Android.Permission.GET_ACCOUNTS };
        Constants.Android.Permission[] missing = PP.HasPermissions(asked);
        // At install none is held, so all come back in the order asked.
        Assert.Equal(asked, missing);
        PP.GrantPermissions(missing, Rec());
        Frames(2);
        Assert.Equal("ok {\"value\":[\"android.permission.CAMERA\",\"android.permission.GET_ACCOUNTS\"]}", got.Single());
        Assert.Empty(PP.HasPermissions(asked));
    }

    // An answer to a registered id reaches its callback once, then the id is gone; "main" answers go to the handler the
    // last call set (Success, or Fail for a method ending in Fail) or to the event; a message it can't parse is logged and dropped.
    [Fact]
    public void OnEventRouting()
    {
        // Added to the plugin's own object, it records each raw answer alongside the controller.
        Wire wire = PP.gameObject.AddComponent<Wire>();
        PP.LoginByGamePlayIdGuest(Rec());
        Frames(2);
        string answer = wire.raw.Single();
        // An answer to a registered id carries no "main|" prefix.
        Assert.False(answer.StartsWith("main|"));
        PP.OnViewClose += m => got.Add("close " + m);
        // Replayed, the same answer reaches nothing, because its id was removed on first delivery.
        PP.OnEvent(answer);
        // "main" answers go to the handler the login set; onLoginFail goes to its Fail.
        PP.OnEvent("main|onLogin|again");
        PP.OnEvent("main|onLoginFail|denied");
        PP.OnEvent("main|onViewClose|v");
        // Neither has the method|payload shape, so each is logged as a parse error and dropped.
        string log = Logged(() => { PP.OnEvent("main|onLogin"); PP.OnEvent("garbage"); });
        Assert.Equal(new[] { "ok again", "fail denied", "close v" }, got.Skip(1));
        // The number of pieces from Split, minus one, is the number of errors logged.
        Assert.Equal(2, log.Split("PPListener parse error").Length - 1);
    }

    // Parts are put together in order whatever order they arrive in, and delivered once all are in.
    [Fact]
    public void OnEvent2JoinsPartsInOrder()
    {
        PP.OnViewClose += m => got.Add(m);
        // A part reads main|method|index|count|data; indexes start at 1.
        PP.OnEvent2("main|onViewClose|3|3|C");
        PP.OnEvent2("main|onViewClose|1|3|A");
        Assert.Empty(got);
        PP.OnEvent2("main|onViewClose|2|3|B");
        // Delivered once, when the third part arrives, joined A, B, C by index.
        Assert.Equal(new[] { "ABC" }, got);
    }

    // The store is unpaid by use: the purchase fails.
    [Fact]
    public void PurchaseUnpaidFails()
    {
        PP.Purchase("gem", Rec());
        Frames(2);
        Assert.StartsWith("fail ", got.Single());
    }

    // A purchase answer with no purchase handler set goes to OnRetryPurchase.
    [Fact]
    public void PurchaseAnswerWithoutHandlerGoesToRetry()
    {
        PP.OnRetryPurchase += m => got.Add(m);
        // A purchase with a payload and no handler.
        Paid(() => PP.Purchase("gem", "payload"));
        Frames(2);
        Assert.Equal("gem", Value(got.Single())["product_id"]);
    }

    // ArrangeJSON indents a step a level and breaks after commas; PPUtils.Log(message, json) logs it under the message.
    [Fact]
    public void ArrangeJsonIndents()
    {
        // Each level indents three spaces; null gives "".
        Assert.Equal("{\n   \"a\":[\n      1,\n      2\n   ]\n}", PPUtils.ArrangeJSON("{\"a\":[1,2]}"));
        Assert.Equal("", PPUtils.ArrangeJSON(null));
        // Carriage returns are dropped so the check holds whatever line ending Console writes.
        Assert.Equal("title\n{\n   \"a\":1\n}\n", Logged(() => PPUtils.Log("title", "{\"a\":1}")).Replace("\r", ""));
    }

    // ScaleTexture samples the source bilinearly over the new size, never above 300 pixels a side.
    [Fact]
    public void ScaleTextureSamplesAndCaps()
    {
        Texture2D source = new Texture2D(2, 1);
        source.SetPixels(new[] { new Color(1, 0, 0), new Color(0, 0, 1) });
        source.Apply();
        // A width of 500 is capped at 300; the height of 2 is kept.
        Texture2D big = PPPlugController.ScaleTexture(source, 500, 2);
        Assert.Equal(300, big.width);
        Assert.Equal(2, big.height);
        Color[] px = PPPlugController.ScaleTexture(source, 4, 1).GetPixels(0);
        // Each new pixel blends the two source pixels: red and blue add up to 1 in every one.
        Assert.Equal(new[] { 0.5f, 1f, 0.5f, 0f }, px.Select(c => c.r));
        Assert.Equal(new[] { 0.5f, 0f, 0.5f, 1f }, px.Select(c => c.b));
    }

    // The request parameters carry each value set on the builder, the item title too.
    [Fact]
    public void ParamBuilderAddsItemTitle()
    {
        Assert.Equal("Gold", new ParamBuilder("token").Score(3).ItemTitle("Gold").Build()["item_title"]);
    }

    // Settings are valid only with an app id, key and secret; the base URL follows the target server.
    [Fact]
    public void SettingsValidityAndBaseUrl()
    {
        try
        {
            // The message names the first missing setting: App ID first, then, with the ID and key
            // set, App Secret.
            Assert.Contains("App ID", Logged(() => Assert.False(SelleDorSettings.IsValid())));
            SelleDorSettings.BribevelAppId = 7;
            SelleDorSettings.BribevelAppKey = "k";
            Assert.Contains("App Secret", Logged(() => Assert.False(SelleDorSettings.IsValid())));
            SelleDorSettings.BribevelAppSecret = "s";
            Assert.True(SelleDorSettings.IsValid());
            Assert.Equal("https://dev.gameplatform.example", SelleDorSettings.GetBaseUrl());
            SelleDorSettings.TargetServer = Constants.TargetServer.NEON_REAL;
            Assert.Equal("https://api.gameservice.example/api", SelleDorSettings.GetBaseUrl());
        }
        finally
        {
            // The settings are static; putting back 0, "" and DEV keeps later tests on the
            // defaults.
            SelleDorSettings.BribevelAppId = 0;
            SelleDorSettings.BribevelAppKey = "";
            SelleDorSettings.BribevelAppSecret = "";
            SelleDorSettings.TargetServer = Constants.TargetServer.DEV;
        }
    }
}
