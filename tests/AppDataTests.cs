/*
 * Loads the four shipped tables through the AppData component, then reads the same CSV files again
 * with a plain comma split and checks the loaded counts and columns against those rows.
 */
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

public class AppDataTests
{
    /// <summary>
    /// The rows of a shipped table, split as the file is written
    /// </summary>
    private static string[][] Rows(string name)
    {
        // Blank lines are dropped so that a trailing newline adds no row; the split does not
        // handle quotes, so a field with a comma in it would give extra columns.
        return File.ReadAllLines(Path.Combine(Resources.Root, "CSV", name + ".csv"))
            .Where(line => line.Length > 0).Select(line => line.Split(',')).ToArray();
    }

    [Fact]
    public void LoadsTheShippedTablesThroughCSVUtil()
    {
        Host.Reset();
        var appData = new GameObject("AppData").AddComponent<AppData>();
        appData.LoadMachineInfoData();
        appData.LoadLevelData();
        appData.LoadPlayerPosData();
        appData.LoadDescriptionTextData();

        var machines = Rows("MachineInfo");
        Assert.Equal(3, appData.MachineInfoDatas.Count);
        Assert.Equal(machines.Select(row => int.Parse(row[5])), appData.MachineInfoDatas.Select(machine => machine.MoneyCost));
        Assert.Equal(machines.Select(row => float.Parse(row[1])), appData.MachineInfoDatas.Select(machine => machine.Speed));

        Assert.Equal(3, appData.LevelDatas.Count);
        // The level rows are spread over three lists, so only their total is compared with the
        // number of rows in the file.
        Assert.Equal(Rows("Level").Length, appData.LevelDatas.Sum(levels => levels.Count));

        var stages = Rows("PlayerPos");
        // Comparing with 1 to 10 also means PlayerPos.csv must hold exactly ten rows in that
        // order, since the next two asserts pair rows with stages one by one.
        Assert.Equal(Enumerable.Range(1, 10), appData.PlayerPosDatas.Select(stage => stage.stageNum));
        Assert.Equal(stages.Select(row => int.Parse(row[8])), appData.PlayerPosDatas.Select(stage => stage.expensiveMoney));
        Assert.Equal(stages.Select(row => int.Parse(row[9])), appData.PlayerPosDatas.Select(stage => stage.slowTime));

        var texts = Rows("DescriptionText");
        Assert.Equal(new[] { 0, 1, 2 }, appData.DescriptionTextDatas.Keys.OrderBy(key => key));
        foreach (var row in texts)
        {
            // The first two columns index the nested table, so a row starting "1,0," must appear
            // as DescriptionTextDatas[1][0].
            Assert.Equal(row[2], appData.DescriptionTextDatas[int.Parse(row[0])][int.Parse(row[1])].TextData);
        }
    }
}
