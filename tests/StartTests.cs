using System.IO;
using Example;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public class StartTests
{
    [Fact]
    public void ANewPlayerTapsThroughTheTitleIntoStageSelect()
    {
        Host.Reset();
        Application.persistentDataPath = Directory.CreateTempSubdirectory().FullName;
        RuntimePermissionHelper.Granted.Clear();
        var output = new StringWriter();

        new Commands(output).Run(new StringReader("tap TapStart\npermission allow\ntap Agree\nwait 1\n"));

        Assert.Contains("[scene StageSelect]", output.ToString());
        Assert.Contains("StageText: Stage 1", output.ToString());
        Assert.Empty(Host.Errors);
        Host.Reset();
    }
}
