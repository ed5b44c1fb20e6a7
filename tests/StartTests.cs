/*
 * Checks that a new player with no save goes through the title, the permission and the Agree tap
 * into stage select at stage 1. Tests in the assembly run one at a time because each phone
 * rewrites shared static state.
 */
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public class StartTests
{
    [Fact]
    public void ANewPlayerTapsThroughTheTitleIntoStageSelect()
    {
        var output = new Phone().Start("tap TapStart\npermission allow\ntap Agree\nwait 1\n");

        Assert.Contains("[scene StageSelect]", output);
        Assert.Contains("StageText: Stage 1", output);
        Assert.Empty(Host.Errors);
    }
}
