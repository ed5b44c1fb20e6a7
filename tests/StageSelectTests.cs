/*
 * Checks stage select from saves written by Unlocked. It covers starting an unlocked stage, stage
 * arrows wrapping over unlocked stages only, and unresponsive arrows when only one stage is
 * unlocked. It also checks that machine arrows skip unreleased models and that VR is refused until
 * the controller connects.
 */
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using UnityEngine;
using Xunit;

public class StageSelectTests
{
    /// <summary>A returning player's phone with these stages unlocked, the first one chosen.</summary>
    private static Phone Unlocked(params int[] stages)
    {
        var phone = new Phone();
        new SaveData
        {
            IsFirstPlay = false,
            NowStage = stages[0],
            StageReleaseInfo = Enumerable.Range(1, 10).Select(stages.Contains).ToList(),
            PlayerModelRelease = new List<bool> { true, false, true },
        };
        PlayerPrefs.Save();
        return phone;
    }

    [Fact]
    public void ThePlayerChoosesTheNextUnlockedStageAndStartsIt()
    {
        var output = Unlocked(1, 2).Start(Phone.ToStageSelect + "tap StageSelectUpButton\ntap StartButton\nwait 1\nscene\n");

        Assert.Contains("scene Player (loaded: DontDestroyOnLoad, Player, Stage2)", output);
        Assert.Equal(2, new SaveData().NowStage);
        Assert.Empty(Host.Errors);
    }

    [Fact]
    public void StageArrowsWrapAmongTheUnlockedStagesOnly()
    {
        var output = Unlocked(4, 1, 2).Start(Phone.ToStageSelect
            + "tap StageSelectUpButton\ntexts\ntap StageSelectUpButton\ntexts\ntap StageSelectDownButton\ntexts\ntap StageSelectDownButton\ntexts\n");

        // Starting at 4, up wraps to 1 and then goes to 2. Down goes back to 1 and wraps to 4, and
        // stage 3 never appears.
        Assert.Equal(new[] { "4", "1", "2", "1", "4" }, Regex.Matches(output, "StageText: Stage (\\d+)").Select(m => m.Groups[1].Value));
    }

    [Fact]
    public void WithOneStageTheArrowsDoNotRespondAndModelsWrapAmongTheReleasedOnes()
    {
        // The first right tap skips unreleased model 1 to reach 2, and the second wraps back to 0.
        var output = Unlocked(1).Start(Phone.ToStageSelect + "tap StageSelectUpButton\ntap PlayerSelectRightButton\nsave\ntap PlayerSelectRightButton\nsave\n");

        Assert.Contains("StageSelectUpButton does not respond", output);
        Assert.Equal(new[] { "2", "0" }, Regex.Matches(output, "PlayerModel: (\\d+)").Select(m => m.Groups[1].Value));
    }

    [Fact]
    public void VRIsRefusedUntilAControllerIsConnected()
    {
        // VR tapped before connecting shows the controller error. After closing it, InVR connects
        // the controller and turns VR on.
        var output = Unlocked(1).Start(Phone.ToStageSelect + "tap VROn\nshow ControllerErrorPanel\ntap CloseControllerError\n"
            + Phone.InVR);

        Assert.Contains("ControllerErrorPanel shown", output);
        Assert.Contains("ControllerStateText: Connected", output);
        Assert.True(new SaveData().IsVR);
    }
}
