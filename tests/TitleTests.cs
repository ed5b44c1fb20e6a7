/*
 * Checks the title screen. A phone without a gyro shows a warning, and a first-time player opens
 * the privacy and terms links before agreeing. A returning player who denies the permission sees
 * an OK prompt and reaches stage select without the terms.
 */
using UnityEngine;
using Xunit;

public class TitleTests
{
    [Fact]
    public void WithoutAGyroTheTitleWarnsAndAFirstPlayAgreesToTheTermsAfterReadingThem()
    {
        // With Gyro false, Start adds no sensors, so the warning shows and OKButton dismisses it.
        var output = new Phone { Gyro = false }.Start("sound\ntap OKButton\ntap Privacy\ntap TermsOfService\ntap Agree\nwait 1\n");

        Assert.Contains("ErrorText: This smart phone or tablet does not have / gyro sensor", output);
        Assert.Contains("BGM Start", output);
        Assert.Contains("[opened http://www.studio.example/personal-information/]", output);
        Assert.Contains("[opened http://www.games.example/products/games/TermsOfService.html]", output);
        Assert.Contains("[scene StageSelect]", output);
        Assert.DoesNotContain("? ", output);
        Assert.Empty(Host.Errors);
    }

    [Fact]
    public void ADeniedPermissionShowsTheErrorAndAReturningPlayerSkipsTheTerms()
    {
        var phone = new Phone();
        // Writing IsFirstPlay false makes this a returning player, who skips the terms.
        new SaveData { IsFirstPlay = false };
        PlayerPrefs.Save();

        var output = phone.Start("tap TapStart\npermission deny\nbuttons\ntap OKButton\nwait 1\n");

        Assert.DoesNotContain("ErrorText", output);
        // The trailing line feed makes the match require exactly these two buttons.
        Assert.Contains("buttons: TapStart, OKButton\n", output);
        Assert.Contains("[scene StageSelect]", output);
    }
}
