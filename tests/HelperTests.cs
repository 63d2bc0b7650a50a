// TORREREN_Helper's calls the game itself doesn't make, as a game would make them once the helper is up.
using System.Collections.Generic;
using System.IO;
using com.selledor.unity3d;
using UnityEngine;
using Xunit;

/// <summary>
/// Each test starts from HostTest's fresh engine and empty data folder, so the helper singleton and
/// any saved files never carry over from another test.
/// </summary>
public class HelperTests : HostTest
{
    /// <summary>
    /// Fetches the singleton and runs one frame before calling PPPlug_Init(true). Every test goes
    /// through this, so setup happens in the same order each time.
    /// </summary>
    static TORREREN_Helper Up()
    {
        TORREREN_Helper helper = TORREREN_Helper.Instance;
        Frames(1);
        helper.PPPlug_Init(true);
        return helper;
    }

    // Guest, Facebook and sync logins; then the game-services name, picture, increment and sign-out.
    [Fact]
    public void LoginsAndGameServices()
    {
        TORREREN_Helper helper = Up();
        bool? guest = null, sync = null;
        helper.PPPlug_LoginGuest(ok => guest = ok);
        // Plugin answers arrive on a later frame, so two frames must run before the callback has
        // set the nullable result. If the callback never fires, the value stays null and the
        // assertion fails.
        Frames(2);
        Assert.True(guest);
        Assert.StartsWith("GUEST", helper.PP_GuestID);
        Assert.NotEmpty(helper.PP_AC_Token);

        // A Facebook login replaces the guest id with one that contains the Facebook id.
        helper.PPPlugin_LoginFB("fb-4711");
        Frames(2);
        Assert.Contains("fb-4711", helper.PP_GuestID);

        helper.PPPlugin_SyncLoginGamePlayIdGuest(ok => sync = ok);
        Frames(2);
        Assert.True(sync);
        Assert.True(helper.isLoginGPGS_AGC);

        string name = null;
        Sprite picture = null;
        helper.GPGS_AGC_GetUserNickName(n => name = n);
        helper.GPGS_AGC_GetUserPic(p => picture = p);
        Frames(2);
        Assert.Equal(System.Environment.UserName, name);
        Assert.NotNull(picture);
        // Logged captures console output, so achievements and sign-out are checked by the messages
        // they print.
        Assert.Contains("incremented by 2", Logged(() => helper.GPGS_AddAchievement("ACH", 2)));
        Assert.Contains("signed out", Logged(() => helper.GPGS_SignOut()));
    }

    // A purchase fails while the store is unpaid; paid, it stays unfinished (retried) until consumed; finish by ids.
    [Fact]
    public void StorePurchaseConsumeRetryFinish()
    {
        TORREREN_Helper helper = Up();
        helper.PPPlug_LoginGuest();
        Frames(2);
        // Nullable, so a callback that never runs stays distinguishable from one that reported
        // failure.
        bool? bought = null;
        Dictionary<string, object> purchase = null;
        helper.IAP_PurchaseItem("coins_100", (ok, p) => { bought = ok; purchase = p; });
        Frames(2);
        Assert.False(bought);

        // Paying is static, and the finally resets it so later tests find the store unpaid again.
        PPFacade.Paying = true;
        try
        {
            helper.IAP_PurchaseItem("coins_100", (ok, p) => { bought = ok; purchase = p; });
            Frames(2);
            Assert.True(bought);
            Assert.Equal("coins_100", purchase["product_id"]);
            List<object> unfinished = null;
            helper.IAP_RetryPurchase((ok, list) => unfinished = list);
            Frames(3);
            Assert.Single(unfinished);
            // Consuming the current purchase takes it off the unfinished list, so the next retry
            // answers an empty list.
            helper.IAP_Consume_NowPurchase();
            helper.IAP_RetryPurchase((ok, list) => unfinished = list);
            Frames(3);
            Assert.Empty(unfinished);

            helper.IAP_PurchaseItem("coins_500", (ok, p) => purchase = p);
            Frames(2);
            // Finishing needs both the transaction_id and the pay_id from the purchase answer.
            // Afterwards the retry finds nothing unfinished.
            helper.IAP_FinishPurchase(purchase["transaction_id"].ToString(), purchase["pay_id"].ToString());
            helper.IAP_RetryPurchase((ok, list) => unfinished = list);
            Frames(3);
            Assert.Empty(unfinished);
        }
        finally { PPFacade.Paying = false; }
    }

    // Mail to support opens a mailto with the title and user; the file helpers write, find and delete files.
    [Fact]
    public void MailAndFiles()
    {
        TORREREN_Helper helper = Up();
        string log = Logged(() => helper.TORREREN_MailCS("Toy Fish Run", "U42", "1.0"));
        // The subject "[Toy Fish Run] U42" is URL-encoded: "[" becomes %5B, "]" becomes %5D and
        // each space becomes %20.
        Assert.Contains("Application.OpenURL: mailto:support@helpdesk.example?subject=%5BToy%20Fish%20Run%5D%20U42&body=", log);

        helper.SaveFilePersistentDataPath(new byte[] { 1, 2, 3 }, "raw.bin");
        // The file is written under persistentDataPath, which HostTest points at a per-test
        // temporary folder.
        Assert.Equal(new byte[] { 1, 2, 3 }, File.ReadAllBytes(Path.Combine(Application.persistentDataPath, "raw.bin")));
        helper.DeletePersistentDataPathFile("raw.bin");
        Assert.False(File.Exists(Path.Combine(Application.persistentDataPath, "raw.bin")));

        helper.SaveBinaryFile(new List<string> { "a" }, "LIST");
        Assert.True(helper.ExistBinaryFile("LIST"));
        Assert.Equal(new List<string> { "a" }, helper.LoadBinaryData("LIST"));
        helper.DeleteBinaryFile("LIST");
        Assert.False(helper.ExistBinaryFile("LIST"));
        // Once the file is deleted, loading returns null rather than throwing.
        Assert.Null(helper.LoadBinaryData("LIST"));
    }
}
