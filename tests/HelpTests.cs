/*
 * Steps through the help menu's pages by taps and waits, and reads the printed page texts, rule
 * texts, button lists and the controller mesh's trigger colour.
 */
using UnityEngine;
using System.Linq;
using System.Text.RegularExpressions;
using Xunit;

public class HelpTests
{
    [Fact]
    public void TheRulePagesTurnBothWaysRoundAndBackReturnsToTheTop()
    {
        var output = Phone.Returning(0, true, false, false).Start(Phone.ToMenu("Help")
            + "tap Rule\ntexts\ntap RightButton\ntap RightButton\ntap RightButton\ntap RightButton\ntexts\ntap LeftButton\ntexts\ntap BackButton\nbuttons\n");

        // Four RightButton taps from page 1 of 4 wrap back round to 1/4, and a LeftButton tap from
        // page 1 wraps to 4/4.
        Assert.Equal(new[] { "1/4", "1/4", "4/4" }, Regex.Matches(output, "PageText: (\\d+/\\d+)").Select(m => m.Groups[1].Value));
        Assert.Contains("RulePanelText: Fly through the checkpoints and reach the goal.", output);
        Assert.Contains("RulePanelText: Spend the money in the shop on new machines and on their speed and turn.", output);
        // After BackButton, the last buttons listing must end with the top-level help choices.
        Assert.EndsWith("ControllerState, Rule, Operation", output.TrimEnd());
        Assert.Empty(Host.Errors);
    }

    [Fact]
    public void TheVRHelpsLastPageBlinksTheTriggerUntilThePageTurns()
    {
        var output = Phone.Returning(0, true, false, false).Start(Phone.ToMenu("Help")
            + "tap Operation\ntap VR\ntap LeftButton\ntexts\nwait 0.52\nshow ControllerMesh\nframes 1\nshow ControllerMesh\ntap RightButton\nwait 0.6\nshow ControllerMesh\n");

        Assert.Contains("PageText: 6/6", output);
        // Captures the green channel printed after "Trigger RGBA(1.000, ". It is 0 when first
        // shown, 1 one frame after 0.52 s, and back to 0 once the page has turned.
        Assert.Equal(new[] { "0.000", "1.000", "0.000" }, Regex.Matches(output, "Trigger RGBA\\(1.000, ([\\d.]+),").Select(m => m.Groups[1].Value));
    }
}
