/*
 * Builds one stage's settings from an eleven-column CSV row: stage number, x/y/z start position,
 * scale, a ray-check flag, three money amounts and two times. The position floats are parsed in
 * the invariant culture.
 */
using System.Collections.Generic;
using System.Globalization;

/// <summary>
/// プレーヤーポジションCSV読み込み用クラス
/// </summary>
public class PlayerPosCsv
{
    public int stageNum;
    public float xPos;
    public float yPos;
    public float zPos;
    public int scale;
    public bool isCheckRay;
    public int cheapMoney;
    public int middleMoney;
    public int expensiveMoney;
    public int fastTime;
    public int slowTime;

    public PlayerPosCsv(List<string> row)
    {
        stageNum = int.Parse(row[0]);
        xPos = float.Parse(row[1], CultureInfo.InvariantCulture);
        yPos = float.Parse(row[2], CultureInfo.InvariantCulture);
        zPos = float.Parse(row[3], CultureInfo.InvariantCulture);
        scale = int.Parse(row[4]);
        // Only the integer 1 sets the flag; 0 or any other number clears it.
        if(int.Parse(row[5]) == 1)
        {
            isCheckRay = true;
        }
        else
        {
            isCheckRay = false;
        }
        cheapMoney = int.Parse(row[6]);
        middleMoney = int.Parse(row[7]);
        expensiveMoney = int.Parse(row[8]);
        // Column 9 feeds slowTime and column 10 feeds fastTime.
        slowTime = int.Parse(row[9]);
        fastTime = int.Parse(row[10]);
    }
}
