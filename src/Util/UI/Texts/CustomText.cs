/*
 * A Text component whose text setter rejects overly long strings and skips assignments that would
 * not change the value, plus a static helper that left-pads numbers with invisible zeros through
 * rich text.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

namespace Util.UI.Texts
{

    // nullの確認が無いと検知しない様子
    [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Performance", "CA1820")]
    public class CustomText : Text
    {
        /// <summary>
        /// A longer value makes the setter throw ArgumentException naming the GameObject and
        /// showing the first ten characters; null passes, because comparing with a null length is
        /// false.
        /// </summary>
        public const int MaxChara = 16249;

        /// <summary>
        /// テキスト更新時のチェック付きテキスト更新をするようにするためのオーバーライドプロパティ
        /// </summary>
        public override string text
        {
            set
            {
                if (MaxChara < value?.Length)
                {
                    throw new ArgumentException(string.Format("{0}に表示する文字列が長すぎます({1}文字) {2} = {3}(ry", gameObject.name, value?.Length, nameof(text), value?.Substring(0, 10)));
                }

                // Only the setter is overridden; reads go through Text's own getter.
                if (base.text != value)
                {
                    base.text = value;
                }
            }
        }

        /// <summary>
        /// 指定桁数になるまで前に0を挿入した値を返す
        /// 頭0色のアルファだけ0にしてごまかしてます^q^
        /// </summary>
        /// <param name="value">値</param>
        /// <param name="digit">桁数</param>
        /// <returns>整形後の値</returns>
        public static string RichBlankFill(int value, int digit)
        {
            // Digitに負の値は使えないので
            // 0はLog10計算できないので
            // 値が負の場合はfill対象外なのでそのまま返す
            if (digit <= 0 || value < 0)
            {
                // Negative values and non-positive digit counts come back unpadded.
                return value.ToString();
            }

            // 桁数計算
            int current = (int)(value == 0 ? 1.0f : Mathf.Log10(value) + 1);

            // 桁数増幅の必要がない場合はそのまま返す
            if (digit <= current)
            {
                // current counts digits through Log10, with 0 taken as one digit: 42 gives
                // (int)(1.62 + 1) = 2.
                return value.ToString();
            }

            // 桁数がたりない場合は不足分を前に挿入
            else
            {
                // Example: value 42 with digit 5 pads 3 zeros as <color=#00000000>000</color>42;
                // the zero alpha hides them while they still take up width in layout.
                return string.Format("<color=#00000000>{0}</color>{1}", new string('0', digit - current), value);
            }
        }
    }
}
