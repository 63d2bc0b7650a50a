using UnityEngine;
using Xunit;

public class GameTests : HostTest
{
    // G1: a first launch makes the save of a new user, and the save comes back the same from the file.
    [Fact]
    public void FirstLaunchSavesNewUser()
    {
        Host.Start("game");
        Frames(30);
        AppDefine.UserData saved = TORREREN_Helper.Instance.LoadBinaryData("UGDT") as AppDefine.UserData;
        Assert.NotNull(saved);
        Assert.Equal(0, saved.UserCoin.Number);
        Assert.Equal(0f, saved.Meter_Best.Number);
        Assert.Equal(new[] { "F010" }, saved.List_GotFishId);
        Assert.Equal("TOY FISH", saved.DIc_FishName["F010"]);
        Assert.Equal("RANDOM", saved.SelectFish);
    }
}
