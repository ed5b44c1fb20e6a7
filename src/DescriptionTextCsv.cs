/*
 * Builds a text entry from one CSV row: columns 0 and 1 parse as integers, and column 2 is stored
 * as-is.
 */
using System.Collections.Generic;
/// <summary>
/// テキスト読み込み用のクラス
/// </summary>
public class DescriptionTextCsv
{
    public int DescriptionIndex;
    public int Index;
    public string TextData;

    public DescriptionTextCsv(List<string> row)
    {
        DescriptionIndex = int.Parse(row[0]);
        Index = int.Parse(row[1]);
        TextData = row[2];
    }
}
