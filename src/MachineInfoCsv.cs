/*
 * Builds one machine's settings from a seven-column CSV row: id, speed, max speed, turn, max turn,
 * money cost and material count. The four floats are read in the invariant culture, so a dot is
 * the decimal separator.
 */
using System.Collections.Generic;
using System.Globalization;

/// <summary>
/// 変数読み込み用クラス
/// </summary>
public class MachineInfoCsv
{
    public int Id;
    public float Speed;
    public float MaxSpeed;
    public float Turn;
    public float MaxTurn;
    public int MoneyCost;
    public int MaterialNum;

    public MachineInfoCsv(List<string> row)
    {
        Id = int.Parse(row[0]);
        Speed = float.Parse(row[1], CultureInfo.InvariantCulture);
        MaxSpeed = float.Parse(row[2], CultureInfo.InvariantCulture);
        Turn = float.Parse(row[3], CultureInfo.InvariantCulture);
        MaxTurn = float.Parse(row[4], CultureInfo.InvariantCulture);
        MoneyCost = int.Parse(row[5]);
        MaterialNum = int.Parse(row[6]);
    }
}
