/*
 * Runs the game through Phone in VR and checks that an aimed controller ray and its trigger press
 * buttons, repeat held buttons and drag sliders, and that losing the controller ends VR. Each test
 * adds script commands after a shared prefix that reaches stage select in VR. It then searches the
 * printed output and reads saved settings.
 */
using UnityEngine;
using Xunit;

public class VRPointerTests
{
    /// <summary>
    /// These are the exact lines that "show Mesh" and similar output must contain for the mesh's
    /// material colour.
    /// </summary>
    private const string Red = "materials Mesh RGBA(1.000, 0.000, 0.000, 1.000)";
    private const string White = "materials Mesh RGBA(1.000, 1.000, 1.000, 1.000)";

    [Fact]
    public void TheControllerAimsTheRayAndItsTriggerPressesWhatTheRayHits()
    {
        var output = Phone.Returning(0, true, false, false).Start(Phone.ToStageSelect + Phone.InVR
            + "aim ViewSelectButtonRight\ntrigger down\nshow Mesh\ntrigger up\nshow Mesh\naim SupportOff\ntrigger\naim StageSelectUpButton\ntrigger\ntexts\n");

        Assert.Contains(Red, output);
        // Searching only from the first red line checks that white appears after it, once the
        // trigger is released.
        Assert.Contains(White, output.Substring(output.IndexOf(Red)));
        Assert.Contains("ViewText: TPP", output);
        Assert.Contains("StageText: Stage 1", output);
        // A new SaveData reads the stored values, so these checks cover what the triggered buttons
        // saved.
        Assert.False(new SaveData().IsSupportLine);
        Assert.Equal(2, new SaveData().ViewSelect);
    }

    [Fact]
    public void InFlightTheRayPressesTheResultButtonsByName()
    {
        var output = Phone.Returning(0, true, false, false).Start(Phone.ToStageSelect + Phone.InVR
            + "tap StartButton\nwait 4\naim Goal\ntrigger\nwait 12\naim HideButton\ntrigger\ntexts\ntrigger\naim NextButton\ntrigger\nwait 1\nscene\n");

        Assert.Contains("ResultText: Show", output);
        Assert.Contains("scene Player (loaded: DontDestroyOnLoad, Player, Stage2)", output);
    }

    [Fact]
    public void TheTriggerHeldDownRepeatsAButtonAndDragsASlider()
    {
        var output = Phone.Returning(0, true, false, false).Start(Phone.ToStageSelect + Phone.InVR
            + "tap MenuButton\ntap Customize\nwait 1\naim SpeedDownButton\ntrigger down\nwait 1.5\ntrigger up\nwait 0.5\ntexts\n"
            + "tap MenuButton\ntap Option\nwait 1\naim BGMSlider\ntrigger down\nshow BGMSlider\ntrigger up\n");

        Assert.Contains("SpeedValueText: 72", output);
        Assert.Contains("slider 0.5", output);
    }

    [Fact]
    public void AControllerLostForTenSecondsTurnsVROffAndReturnsToStageSelect()
    {
        // The 6-second loss ends before ten seconds, and reconnecting restarts the count. After
        // the second loss, 9 seconds still shows Help, and 1.5 more (10.5 in all) reaches
        // StageSelect.
        var output = Phone.Returning(0, true, false, false).Start(Phone.ToStageSelect + Phone.InVR + "tap MenuButton\ntap Help\nwait 1\n"
            + "controller off\nwait 6\ncontroller on\ntap ControllerState\nframes 1\ncontroller off\nwait 9\nscene\nwait 1.5\nscene\n");

        Assert.Contains("scene Help (loaded: DontDestroyOnLoad, Help)", output);
        Assert.Contains("scene StageSelect (loaded: DontDestroyOnLoad, StageSelect)", output);
        Assert.False(new SaveData().IsVR);
    }

    [Fact]
    public void AControllerLostInFlightLeavesAWorkingStageSelect()
    {
        var output = Phone.Returning(0, true, false, false).Start(Phone.ToStageSelect + Phone.InVR
            + "aim StartButton\ntrigger\nwait 2\ncontroller off\nwait 11\ntexts\n");

        // LastIndexOf checks the stage select reached after the controller loss, not the first
        // one.
        Assert.Contains("StageText: Stage 1", output.Substring(output.LastIndexOf("[scene StageSelect]")));
        Assert.Empty(Host.Errors);
    }
}
