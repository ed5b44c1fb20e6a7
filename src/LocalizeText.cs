/*
 * Fills the attached Text component in Awake with one entry of the inspector-filled Texts list,
 * chosen by the device's system language. English and the three Chinese variants get their own
 * entries, and every other language falls back to the Japanese entry.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using System.Runtime.CompilerServices;
using Util.Singleton;

[RequireComponent(typeof(Text))]
public class LocalizeText : MonoBehaviour
{
    [SerializeField, Multiline]
    List<string> Texts;

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    void Awake()
    {
        switch (Application.systemLanguage)
        {
            case SystemLanguage.English:
                GetComponent<Text>().text = Texts[(int)Language.English];
                break;

            case SystemLanguage.ChineseSimplified:
            case SystemLanguage.ChineseTraditional:
            case SystemLanguage.Chinese:
                GetComponent<Text>().text = Texts[(int)Language.Chinese];
                // Only the Chinese case replaces the font, taking it from the AppData singleton.
                GetComponent<Text>().font = SingletonMonoBehaviour<AppData>.Instance.ChineseFont;
                break;

            default:
                GetComponent<Text>().text = Texts[(int)Language.Japanese];
                break;
        }
    }
}
