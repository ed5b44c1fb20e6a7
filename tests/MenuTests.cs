/*
 * Drives the stage-select menu through typed commands and checks the printed output. Opening and
 * closing the menu changes which buttons are listed, and a menu entry loads its scene. In VR the
 * menu and the screen it opens use world-space canvases. The controller state text and battery
 * gauge follow connection and charge, and a home press recenters only when it is long and outside
 * a flight.
 */
using UnityEngine;
using System.Linq;
using System.Text.RegularExpressions;
using Xunit;

public class MenuTests
{
    [Fact]
    public void TheMenuOpensClosesAndTakesThePlayerToAScreenClosed()
    {
        // The first tap opens the menu, the second closes it, and the third opens it again before
        // Option. That is why the sound log expects OpenMenuSE, CloseMenuSE, OpenMenuSE in that
        // order.
        var output = Phone.Returning(1234, true, false, false).Start(Phone.ToStageSelect
            + "tap MenuButton\nbuttons\ntap MenuButton\nbuttons\ntap MenuButton\ntap Option\nwait 1\nbuttons\nsound\n");

        Assert.Contains("MoneyText: 1234", output);
        Assert.Contains("buttons: MenuButton, StageSelect, Customize, Shop, Option, Help, ControllerState, StageSelectUpButton", output);
        // With the menu closed, only the menu button, the controller state and the stage arrow
        // stay listed.
        Assert.Contains("buttons: MenuButton, ControllerState, StageSelectUpButton", output);
        Assert.Contains("[scene Option]", output);
        Assert.Contains("buttons: MenuButton, ControllerState, BGMButton", output);
        Assert.Contains("played: Select, OpenMenuSE, CloseMenuSE, OpenMenuSE", output);
        Assert.Empty(Host.Errors);
    }

    [Fact]
    public void InVRTheMenuAndTheScreenItOpensArePlacedInTheWorld()
    {
        var output = Phone.Returning(0, true, false, false).Start(Phone.ToStageSelect + Phone.InVR
            + "tap MenuButton\ntap Help\nwait 1\nshow MenuCanvas\nshow HelpCanvas\n");

        // Matches follow print order, so both shown canvases, menu first and help second, must be
        // in world space.
        Assert.Equal(new[] { "WorldSpace", "WorldSpace" }, Regex.Matches(output, "canvas (\\w+)").Select(m => m.Groups[1].Value));
    }

    [Fact]
    public void TheControllerConnectsWhenInReachAndShowsItsBattery()
    {
        var output = Phone.Returning(0, true, false, false).Start(Phone.ToStageSelect
            + "tap ControllerState\ntexts\nframes 1\ntexts\nshow BatteryGaugeObject\ncontroller on\ntap ControllerState\nbattery 20\ntexts\nshow BatteryGaugeObjectImage\n");

        // A tap with the controller out of reach goes to Connecting and falls back to Disconnected
        // after a frame. Once the controller is on, a tap leaves it Connected.
        Assert.Equal(new[] { "Disconnected", "Connecting", "Disconnected", "Connected" },
            Regex.Matches(output, "ControllerStateText: (\\w+)").Select(m => m.Groups[1].Value));
        Assert.Contains("BatteryGaugeObject hidden", output);
        // A battery level of 20 gives fill 0.2 and red, being below the 30 percent boundary.
        Assert.Contains("image: color RGBA(1.000, 0.000, 0.000, 1.000), fill 0.2", output);
    }

    [Fact]
    public void OnlyALongHomePressOutsideAFlightRecentersAndBackQuits()
    {
        // The 0.5 second press is too short. The first 1.2 second press recenters. The last one
        // falls inside a flight, so exactly one recenter is printed.
        var output = Phone.Returning(0, true, false, false).Start(Phone.ToStageSelect
            + "controller on\ntap ControllerState\nhome 0.5\nhome 1.2\ntap StartButton\nwait 4\nhome 1.2\nkey Escape\n");

        Assert.Single(Regex.Matches(output, "the view is recentered"));
        Assert.Contains("The game quit.", output);
    }
}
