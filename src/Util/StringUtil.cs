/*
 * Extension helpers for case conversion and for counting matches, where a count is taken from how
 * much the string shrinks when every match is removed.
 */
using System.Text;
using System.Linq;
namespace Util
{
    public static class StringUtil
    {
        /// <summary>
        /// 大文字が出てきたら_を挿入しつつ大文字を小文字に変換する
        /// </summary>
        public static string ConvertToLowerCaseAndUnderscores(this string str)
        {
            StringBuilder builder = new StringBuilder();
            var charArray = str.ToCharArray();

            for (int ii = 0; ii < charArray.Length; ii++)
            {
                // Example: HelloWorld becomes hello_world; each uppercase letter after the first
                // position gets its own underscore, so ABC becomes a_b_c.
                if (char.IsUpper(charArray[ii]))
                {
                    // 先頭文字は大文字でもアンダースコアを挿入しない
                    if (0 < ii)
                    {
                        builder.Append("_");
                    }
                    builder.Append(char.ToLower(charArray[ii]));
                }
                else
                {
                    builder.Append(charArray[ii]);
                }
            }

            return builder.ToString();
        }

        /// <summary>
        /// 指定した文字の数を取得する
        /// </summary>
        public static int CountChar(this string str, char c)
        {
            // CSVUtil uses this on double quotes, where a doubled quote adds two and keeps the
            // parity unchanged.
            return str.Length - str.Replace(c.ToString(), string.Empty).Length;
        }

        /// <param name="str"></param>
        /// <param name="c"></param>
        /// <returns></returns>
        public static int CountStr(this string str, string c)
        {
            // Dividing the removed length by the pattern length gives non-overlapping matches:
            // aaaa with aa gives 4 / 2 = 2. An empty c makes string.Replace throw
            // ArgumentException.
            return ((str.Length - str.Replace(c, string.Empty).Length) / c.Length);
        }
    }
}
