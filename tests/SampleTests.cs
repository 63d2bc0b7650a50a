// The SelleDor sample scenes: the real scenes built by the host, driven by their buttons.
using System.Linq;
using com.selledor.unity3d;
using SelleDor.Unity;
using SelleDor.Unity.Example;
using UnityEngine;
using Xunit;

public class SampleTests : HostTest
{
    static PPPlugController PP { get { return PPPlugController.Instance; } }

    static PPAndroidExample StartExample()
    {
        Host.Start("PPExample");
        // One frame lets the scene's scripts start before the example is looked up.
        Frames(1);
        return Object.FindObjectOfType<PPAndroidExample>();
    }

    static string Shown(PPExampleBase s)
    {
        // The names of the active panels, joined with commas in this fixed order.
        return string.Join(",", new[] { s.MainPanel, s.MemberShipPanel, s.PurchasePanel, s.ETCPanel, s.InputPanel }.Where(p => p.activeSelf).Select(p => p.name));
    }

    // PPSampleScene: "init" sends the SDK the settings' properties as the menu builds them.
    [Fact]
    public void MenuInitSendsSettingsProperties()
    {
        Host.Start("PPSampleScene");
        Frames(1);
        // Set after the scene starts, because the properties are built when init is clicked.
        SelleDorSettings.BribevelAppId = 77;
        SelleDorSettings.BribevelAppKey = "key";
        try
        {
            // Only the start of the JSON is checked.
            Assert.Contains("PPFacade: setProperties {\"app_id\":77,\"app_key\":\"key\",\"target_server\":\"DEV\",\"log_level\":\"DEBUG\",\"share_udid\":false,",
                Logged(() => Host.Click("init")));
        }
        finally
        {
            SelleDorSettings.BribevelAppId = 0;
            SelleDorSettings.BribevelAppKey = "";
        }
    }

    // The menus change scene both ways; the plugin object stays, and the menu left behind no longer hears its events.
    [Fact]
    public void MenusChangeSceneBothWays()
    {
        Host.Start("PPSampleScene");
        Frames(1);
        Host.Click("change scene to another scene");
        Frames(1);
        Assert.NotNull(Object.FindObjectOfType<PPAnotherMenuScript>());
        Assert.Null(Object.FindObjectOfType<PPMenuScript>());
        Host.Click("change scene to main scene");
        Frames(1);
        Assert.NotNull(Object.FindObjectOfType<PPMenuScript>());
        string log = Logged(() => { Host.Click("openCustomerCenter"); Host.Frames(1); });
        // There is exactly one OnViewClose line; a menu left behind that still listened would log
        // another.
        Assert.Single(log.Split('\n'), l => l.StartsWith("OnViewClose"));
    }

    // PPSampleAnotherScene: a paid purchase left unfinished comes back as a retried purchase, which the menu finishes.
    [Fact]
    public void AnotherMenuFinishesRetriedPurchase()
    {
        Host.Start("PPSampleAnotherScene");
        Frames(1);
        PPFacade.Paying = true;
        // A handler without callbacks: nothing here finishes the purchase, so it stays unfinished.
        try { PP.Purchase("gem", new PPEventHandler(null, null)); }
        finally { PPFacade.Paying = false; }
        Frames(2);
        PP.RetryUnfinishedPurchase(null);
        // The retried purchase reaches the scene's menu, which finishes it; a second retry then
        // finds none.
        Assert.Contains(": finished gem", Frames(2));
        Assert.Contains("retryUnfinishedPurchase: 0 unfinished", Logged(() => PP.RetryUnfinishedPurchase(null)));
    }

    // PPSampleAnotherScene: "setAdvertisePolicy" flips both terms each click.
    [Fact]
    public void AnotherMenuTogglesAdPolicy()
    {
        Host.Start("PPSampleAnotherScene");
        Frames(1);
        Host.Click("setAdvertisePolicy");
        // Both terms are off at install, so the first click turns both on.
        Assert.True(PP.IsAdvertiseTerm() && PP.IsAdvertiseNightTerm());
        Host.Click("setAdvertisePolicy");
        Assert.False(PP.IsAdvertiseTerm() || PP.IsAdvertiseNightTerm());
    }

    // PPExample: the input panel hands the typed text to the call its button chose (an empty GeoIP address too), then hides
    // and clears.
    [Theory]
    [InlineData("OpenCustomerCenterDelegate", "kr", "customer center shown (nation kr)")]
    [InlineData("CheckPublisherPolicyDelegate", "jp", "checkPublisherPolicy (nation jp)")]
    [InlineData("GeoIPRequestDelegate", "", "request GET /geoip/country/code/info parameters {\"ip\":\"\"}")]
    public void InputPanelHandsTextToChosenCall(string button, string text, string expected)
    {
        PPAndroidExample s = StartExample();
        Host.Do("call PPAndroidExample." + button);
        Assert.Equal("MainPanel,InputPanel", Shown(s));
        // With nothing typed the field stays empty, so the GeoIP call sends an empty ip.
        if (text != "") Host.Do("type InputParameter " + text);
        Assert.Contains(expected, Logged(() => Host.Do("call PPAndroidExample.input_ok")));
        Assert.Equal("MainPanel", Shown(s));
        Assert.Equal("", s.InputParameter.text);
    }

    // PPExample: each panel button shows its panel and BacktoMain returns to the main one; cancel hides the input panel
    // and calls nothing; the callback window opens and its Exit closes it.
    [Fact]
    public void PanelsNavigate()
    {
        PPAndroidExample s = StartExample();
        Assert.Equal("MainPanel", Shown(s));
        foreach (string panel in new[] { "Membership", "Purchase", "ETC" })
        {
            Host.Do("call PPAndroidExample." + panel);
            // The Membership button's panel is named MemberShipPanel.
            Assert.Equal(panel == "Membership" ? "MemberShipPanel" : panel + "Panel", Shown(s));
            Host.Do("call PPAndroidExample.BacktoMain");
            Assert.Equal("MainPanel", Shown(s));
        }
        Host.Do("call PPAndroidExample.GeoIPRequestDelegate");
        Host.Do("type InputParameter 1.2.3.4");
        // Cancel reaches nothing in PPFacade, however much was typed.
        Assert.DoesNotContain("PPFacade", Logged(() => Host.Do("call PPAndroidExample.input_cancel")));
        Assert.Equal("MainPanel", Shown(s));
        Assert.Equal("", s.InputParameter.text);
        Host.Do("call PPAndroidExample.Open");
        Assert.Contains("[Exit]", GUI.shown);
        Host.Click("Exit");
        // Checked after a frame, once the window would have been drawn again.
        Frames(1);
        Assert.DoesNotContain("[Exit]", GUI.shown);
    }
}
