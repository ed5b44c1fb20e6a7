/*
 * Checks the Option screen. Sound, mute and replay choices are kept in the save across two starts
 * of the same phone. A muted sound stays at zero while its slider moves and returns at the
 * slider's new volume when unmuted.
 */
using UnityEngine;
using Xunit;

public class OptionTests
{
    [Fact]
    public void ThePlayersSoundAndReplayChoicesAreKeptForTheNextStart()
    {
        var phone = Phone.Returning(0, true, false, false);
        var output = phone.Start(Phone.ToMenu("Option")
            + "tap ShortToggle\nslide BGMSlider 0.4\nslide SESlider 0.3\ntap SEButton\ntap HelpOpen\nshow HelpObject\ntap HelpClose\nshow HelpObject\n");
        // This second start of the same phone reads the save the first one wrote.
        var again = phone.Start(Phone.ToMenu("Option") + "sound\nshow ShortToggle\n");

        Assert.Contains("HelpObject shown", output);
        Assert.Contains("HelpObject hidden", output);
        // Tapping ShortToggle is what sets the saved replay time to 3.
        Assert.Equal(3, new SaveData().ReplayTime);
        Assert.Contains("SEText: Off", again);
        // SE was muted by the SEButton tap, so it plays at 0 even though its slider was moved to
        // 0.3.
        Assert.Contains("BGM Select at 0.4, SE at 0;", again);
        Assert.Contains("  toggle on", again);
        Assert.Empty(Host.Errors);
    }

    [Theory]
    [InlineData("BGM", "BGM Select at 0, SE at 1;", "BGM Select at 0.5, SE at 1;")]
    [InlineData("SE", "BGM Select at 1, SE at 0;", "BGM Select at 1, SE at 0.5;")]
    public void AMutedSoundStaysSilentWhileItsSliderMovesAndComesBackAtTheNewVolume(string sound, string muted, string back)
    {
        // The first tap mutes, the slide changes the volume while muted, and the second tap
        // unmutes.
        var output = Phone.Returning(0, true, false, false).Start(Phone.ToMenu("Option")
            + $"tap {sound}Button\nslide {sound}Slider 0.5\nsound\ntap {sound}Button\nsound\n");

        Assert.Contains(muted, output);
        Assert.Contains(back, output);
    }
}
