/*
 * Loads CSV text from Resources and splits it into rows and cells, keeping a newline or comma
 * inside double quotes in its cell and collapsing doubled quotes into one. Three loaders
 * (blocking, Task-based and a frame-stepped enumerator) each trim a single trailing line break so
 * the split yields no empty last row. LoadCSVData chains LoadCSV, SplitRow and SplitColumn.
 * SplitColumn must receive one already rebuilt row, since SplitRow is what rejoins lines broken
 * inside quoted cells.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using System.Threading.Tasks;
using System.Threading;

namespace Util
{
    public static class CSVUtil
    {
        /// <summary>
        /// CSVを読み込み 末尾の改行を除いた文字列を返す
        /// </summary>
        /// <param name="path"></param>
        /// <returns></returns>
        public static string LoadCSV(string path)
        {
            string csvData = UnityEngine.Resources.Load<UnityEngine.TextAsset>(path).text;

            // Only one trailing break is removed: text of a, newline, b, newline becomes a,
            // newline, b, which SplitRow turns into two rows instead of two plus an empty one.
            if (csvData.EndsWith("\r\n"))
            {
                return csvData.Substring(0, csvData.Length - "\r\n".Length);
            }
            else if (csvData.EndsWith("\n"))
            {
                return csvData.Substring(0, csvData.Length - "\n".Length);
            }
            else
            {
                return csvData;
            }
        }

        /// <summary>
        /// CSVを読み込み 末尾の改行を除いた文字列を返す
        /// </summary>
        /// <param name="path"></param>
        /// <returns></returns>
        public static async Task<string> LoadCSVAsync(string path, CancellationTokenSource cancelToken)
        {
            // Cancellation inside ResourcesUtil.LoadAsync surfaces here as an
            // OperationCanceledException from the await.
            string csvData = (await ResourcesUtil.LoadAsync<UnityEngine.TextAsset>(path, cancelToken)).text;

            if (csvData.EndsWith("\r\n"))
            {
                return csvData.Substring(0, csvData.Length - "\r\n".Length);
            }
            else if (csvData.EndsWith("\n"))
            {
                return csvData.Substring(0, csvData.Length - "\n".Length);
            }
            else
            {
                return csvData;
            }
        }

        /// <summary>
        /// CSVを読み込み 末尾の改行を除いた文字列を返す
        /// 読み込み中はnullを返す
        /// </summary>
        /// <param name="path"></param>
        /// <returns></returns>
        public static System.Collections.Generic.IEnumerator<string> LoadCSVAsync(string path)
        {
            // Callers step this enumerator once per frame: it yields null while the resource loads
            // and then yields the trimmed text once.
            IEnumerator<UnityEngine.TextAsset> loader = ResourcesUtil.LoadAsync<UnityEngine.TextAsset>(path);

            while (loader.MoveNext())
            {
                yield return null;
            }

            string csvData = loader.Current.text;

            if (csvData.EndsWith("\r\n"))
            {
                yield return (csvData.Substring(0, csvData.Length - "\r\n".Length));
            }
            else if (csvData.EndsWith("\n"))
            {
                yield return (csvData.Substring(0, csvData.Length - "\n".Length));
            }
            else
            {
                yield return (csvData);
            }
        }

        /// <summary>
        /// CSVを読み込み、調整してから返す
        /// </summary>
        /// <param name="path"></param>
        /// <param name="isCheckLineFeed">セル内の改行調整フラグ</param>
        /// <param name="isCheckData">セル内の余計なデータ調整</param>
        /// <returns></returns>
        public static List<List<string>> LoadCSVData(string path, bool isCheckLineFeed = true, bool isCheckData = true)
        {
            List<List<string>> csv = new List<List<string>>();

            foreach (string row in SplitRow(LoadCSV(path), isCheckLineFeed))
            {
                csv.Add(SplitColumn(row, isCheckData));
            }

            return csv;
        }

        /// <summary>
        /// CSVの文字列を行で分割して返す
        /// </summary>
        /// <param name="csv"></param>
        /// <param name="isCheckLineFeed">セル内の改行調整フラグ</param>
        /// <returns></returns>
        public static List<string> SplitRow(string csv, bool isCheckLineFeed = true)
        {
            List<string> csvRow = new List<string>();

            // Both CRLF and LF count as row breaks; with isCheckLineFeed off, each physical line
            // is a row.
            string[] csvSplitRow = csv.Split(new string[] { "\r\n", "\n" }, StringSplitOptions.None);

            // セル内に改行がある場合
            if (isCheckLineFeed)
            {
                // 複合
                string joined = string.Empty;

                // csvで分けた行数分ループ
                for (int i = 0; i < csvSplitRow.Length; i++)
                {
                    // Rows are rebuilt by quote parity: an odd running quote count means the line
                    // ends inside a quoted cell, so it is joined to the next line with a newline.
                    // Example: lines a,"b and c",d give one row a,"b newline c",d, whose two
                    // quotes make the count even.
                    joined += csvSplitRow[i];

                    // セル内の「"」が偶数かチェック
                    if (joined.CountChar('"') % 2 == 0)
                    {
                        csvRow.Add(joined);
                        joined = string.Empty;
                    }
                    // 奇数だったらセル内に改行を追加
                    else
                    {
                        // A CRLF inside a quoted cell comes out as a single newline after this
                        // rejoin.
                        joined += "\n";
                    }
                }

                // のこってたら追加
                if (!string.IsNullOrEmpty(joined))
                {
                    // Reached only when quotes stay unbalanced to the end; the leftover keeps its
                    // trailing newline.
                    csvRow.Add(joined);
                }
            }
            else
            {
                csvRow = csvSplitRow.ToList();
            }

            return csvRow;
        }

        /// <summary>
        /// CSVの文字列を列で分割して返す
        /// 行のCSVの文字列で呼び出さないとダメ
        /// </summary>
        /// <param name="row"></param>
        /// <param name="isCheckData">セル内の余計なデータ調整</param>
        /// <returns></returns>
        public static List<string> SplitColumn(string row, bool isCheckData = true)
        {
            List<string> csvColumn = new List<string>();

            // Splitting on every comma breaks quoted cells apart; the parity loop below glues them
            // back.
            string[] csvSplitColumn = row.Split(new char[] { ',' });

            if (isCheckData)
            {
                // 複合
                string joined = string.Empty;

                // csvで行に分けた行数分ループ
                for (int i = 0; i < csvSplitColumn.Length; i++)
                {
                    // Example: "x,y",z splits into "x, y" and z; "x has one quote, so a comma is
                    // re-added, and "x,y" then has two and strips to x,y.
                    joined += csvSplitColumn[i];

                    // セル内の「"」が偶数かチェック
                    if (joined.CountChar('"') % 2 == 0)
                    {
                        // 「"」を削除
                        if (joined.StartsWith("\"") && joined.EndsWith("\""))
                        {
                            // Outer quotes are removed only when both ends have one; the
                            // doubled-quote collapse below runs either way.
                            joined = joined.Substring(1, joined.Length - 2);
                        }

                        // セル内の「""」を「"」に変換
                        csvColumn.Add(joined.Replace("\"\"", "\""));
                        joined = string.Empty;
                    }
                    // 奇数だったらセル内にカンマを追加
                    else
                    {
                        joined += ",";
                    }
                }

                // のこってたら追加
                if (!string.IsNullOrEmpty(joined))
                {
                    // An unbalanced quoted cell is added as is, keeping its quotes and trailing
                    // comma, with no doubled-quote collapse.
                    csvColumn.Add(joined);
                }
            }
            else
            {
                csvColumn = csvSplitColumn.ToList();
            }

            return csvColumn;
        }
    }
}
