using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Util;
using Util.Singleton;

/// <summary>
/// ゲーム全体で使うデータ
/// </summary>
public class AppData : SingletonMonoBehaviour<AppData>
{
    private const string MachineInfoPath = "CSV/MachineInfo";
    private const string LevelPath = "CSV/Level";
    private const string PlayerPosPath = "CSV/PlayerPos";
    private const string DescriptionTextPath = "CSV/DescriptionText";

    /// <summary>
    /// 中国語のフォント
    /// </summary>
    public Font ChineseFont;

    public SaveData SaveData { get; } = new SaveData();

    /// <summary>
    /// One row per machine, in machine order
    /// </summary>
    public List<MachineInfoCsv> MachineInfoDatas { get; private set; }

    /// <summary>
    /// One list per machine, its levels in level order
    /// </summary>
    public List<List<LevelCsv>> LevelDatas { get; private set; }

    /// <summary>
    /// One row per stage, in stage order
    /// </summary>
    public List<PlayerPosCsv> PlayerPosDatas { get; private set; }

    /// <summary>
    /// Help pages keyed by HelpController.TextType, each in page order
    /// </summary>
    public Dictionary<int, List<DescriptionTextCsv>> DescriptionTextDatas { get; private set; }

    public void LoadMachineInfoData()
    {
        MachineInfoDatas = CSVUtil.LoadCSVData(MachineInfoPath).Select(row => new MachineInfoCsv(row)).ToList();
    }

    public void LoadLevelData()
    {
        LevelDatas = CSVUtil.LoadCSVData(LevelPath).Select(row => new LevelCsv(row))
            .GroupBy(level => level.MachineNum).OrderBy(machine => machine.Key)
            .Select(machine => machine.OrderBy(level => level.level).ToList()).ToList();
    }

    public void LoadPlayerPosData()
    {
        PlayerPosDatas = CSVUtil.LoadCSVData(PlayerPosPath).Select(row => new PlayerPosCsv(row)).OrderBy(stage => stage.stageNum).ToList();
    }

    public void LoadDescriptionTextData()
    {
        DescriptionTextDatas = CSVUtil.LoadCSVData(DescriptionTextPath).Select(row => new DescriptionTextCsv(row))
            .GroupBy(text => text.DescriptionIndex)
            .ToDictionary(description => description.Key, description => description.OrderBy(text => text.Index).ToList());
    }
}
