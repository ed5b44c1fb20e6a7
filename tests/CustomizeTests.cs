/*
 * Plays scripted phone sessions in the Customize menu and checks the printed value texts and what
 * SaveData holds afterwards. Each run starts from Phone.Returning and Phone.ToMenu, and the
 * SaveData read after the run shows what the session stored.
 */
using System.Globalization;
using System.Linq;
using System.Text.RegularExpressions;
using UnityEngine;
using Xunit;

public class CustomizeTests
{
    /// <summary>
    /// Collects, in order, every number printed after "&lt;name&gt;ValueText: ", so
    /// "SpeedValueText: 150" gives "150"; the pattern has no comma, so a value written with a
    /// decimal comma is cut at the comma.
    /// </summary>
    private static string[] Values(string output, string name) => Regex.Matches(output, name + "ValueText: ([\\d.]+)").Select(m => m.Groups[1].Value).ToArray();

    [Fact]
    public void ThePlayerTunesAReleasedMachineAndItIsChosenOnLeaving()
    {
        var output = Phone.Returning(0, true, false, true).Start(Phone.ToMenu("Customize")
            + "tap LeftButton\ntexts\ntap SpeedDownButton\ntap TurnUpButton\ntexts\ntap MenuButton\ntap StageSelect\nwait 1\n");

        Assert.Equal(new[] { "100", "150", "149" }, Values(output, "Speed"));
        // The output reports the tap on TurnUpButton as having no effect.
        Assert.Contains("TurnUpButton does not respond", output);
        var save = new SaveData();
        Assert.Equal(2, save.PlayerModel);
        Assert.Equal(new float[] { 150, 5, 149, 5 }, save.MachineAbility[2]);
        Assert.Empty(Host.Errors);
    }

    [Fact]
    public void CustomizeOpensAgainOnTheMachineChosenThere()
    {
        var output = Phone.Returning(0, true, true, false).Start(Phone.ToMenu("Customize")
            + "tap RightButton\ntap MenuButton\ntap Option\nwait 1\ntap MenuButton\ntap Customize\nwait 1\ntexts\ntap MenuButton\ntap StageSelect\nwait 1\n");

        Assert.Equal("120", Values(output, "Speed").Last());
        Assert.Equal(1, new SaveData().PlayerModel);
    }

    [Fact]
    public void ATurnStepIsKeptOnAPhoneThatWritesACommaForTheDecimalPoint()
    {
        var culture = CultureInfo.CurrentCulture;
        // A German culture writes 2.9 as "2,9". The finally block puts the old culture back, so
        // later tests in the same process keep it.
        CultureInfo.CurrentCulture = new CultureInfo("de-DE");
        try
        {
            var phone = Phone.Returning(0, true, false, false);
            phone.Start(Phone.ToMenu("Customize") + "tap TurnDownButton\nquit\n");

            // A second Start on the same phone shows the value that the first session, ended by
            // quit, left behind.
            var output = phone.Start(Phone.ToMenu("Customize") + "texts\n");

            // Contains is used here because Values cannot match "2,9"; one TurnDown step takes the
            // stored turn of 3 to 2.9.
            Assert.Contains("TurnValueText: 2,9", output);
            Assert.Equal(new float[] { 100, 3, 100, 2.9f }, new SaveData().MachineAbility[0]);
            Assert.Empty(Host.Errors);
        }
        finally
        {
            CultureInfo.CurrentCulture = culture;
        }
    }

    [Fact]
    public void HoldingRepeatsAfterASecondAndStopsAtTheLimits()
    {
        var phone = Phone.Returning(0, true, false, false);
        // Stores a machine row of { 180, 7, 100, 3 } before the menu opens. The holds below should
        // then push speed only up to 180 and turn only down to 0.1, and leave both buttons shown
        // as off.
        new SaveData { MachineAbility = new() { new() { 180, 7, 100, 3 }, new() { 0, 0, 0, 0 }, new() { 0, 0, 0, 0 } } };
        PlayerPrefs.Save();

        var output = phone.Start(Phone.ToMenu("Customize")
            + "hold SpeedUpButton 0.9\ntexts\nhold SpeedUpButton 3\ntexts\nhold TurnDownButton 3\ntexts\nbuttons\n");

        Assert.Equal(new[] { "100", "101", "180", "180" }, Values(output, "Speed"));
        Assert.Equal("0.1", Values(output, "Turn").Last());
        Assert.Contains("SpeedUpButton (off)", output);
        Assert.Contains("TurnDownButton (off)", output);
    }
}
