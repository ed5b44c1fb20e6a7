using System.Collections.Generic;
using System.Globalization;

/// <summary>
/// レベル読み込み用クラス
/// </summary>
public class LevelCsv
{
    public int MachineNum;
    public int level;
    public float Speed;
    public float Turn;
    public int Cost;

    public LevelCsv(List<string> row)
    {
        // Row layout: machine, level, speed, turn, cost. The floats are parsed with a dot as the
        // decimal separator, whatever the device's culture.
        MachineNum = int.Parse(row[0]);
        level = int.Parse(row[1]);
        Speed = float.Parse(row[2], CultureInfo.InvariantCulture);
        Turn = float.Parse(row[3], CultureInfo.InvariantCulture);
        Cost = int.Parse(row[4]);
    }
}
