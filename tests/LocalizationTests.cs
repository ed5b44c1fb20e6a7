/*
 * Starts the phone under different system languages and checks which title, error and confirmation
 * texts are printed and which fonts the texts are given.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Util.Singleton;
using Xunit;

public class LocalizationTests
{
    [Fact]
    public void AChinesePhoneShowsChineseTextsInTheChineseFont()
    {
        var output = new Phone { Language = SystemLanguage.ChineseSimplified, Gyro = false }.Start("");

        Assert.Contains("TapText: 点击屏幕开始", output);
        Assert.Contains("ErrorText: 该终端没有陀螺仪传感器", output);
        // Assert.Same requires the very font object held by the AppData singleton, not just an
        // equal one.
        Assert.Same(SingletonMonoBehaviour<AppData>.Instance.ChineseFont, Host.Find("TapText").GetComponent<Text>().font);
    }

    /// <summary>
    /// The title's text and the stage reset question follow the system language, Japanese for any other; English and Chinese
    /// swap the help pages' font.
    /// </summary>
    [Theory]
    [InlineData(SystemLanguage.English, "Tap the screen to start", "Are you sure you want to / reset the game data of stage1?", true)]
    [InlineData(SystemLanguage.Chinese, "点击屏幕开始", "确定要清除stage1的游戏数据么", true)]
    [InlineData(SystemLanguage.French, "画面をタップしてスタート", "Stage1のプレイデータを削除しますか？", false)]
    public void TextsAndFontsFollowTheSystemLanguage(SystemLanguage language, string tapText, string resetText, bool helpFont)
    {
        // Gets past the title, permission, agreement and tutorial, opens the stage reset question,
        // cancels it and then goes to Help.
        var output = new Phone { Language = language }.Start("tap TapStart\npermission allow\ntap Agree\nwait 1\ntap CloseTutorial\n"
            + "tap StageInfoReset\ntexts\ntap CancelDeleteButton\ntap MenuButton\ntap Help\nwait 1\n");

        Assert.Contains("TapText: " + tapText, output);
        Assert.Contains("ConfirmationText: " + resetText, output);
        Assert.Contains("[scene Help]", output);
        // True means every TextMeshProUGUI object present has a font. False means at least one has
        // none, so the French case also needs such objects to exist.
        Assert.Equal(helpFont, Host.Objects.Select(o => o.GetComponent<TMPro.TextMeshProUGUI>()).Where(t => t != null).All(t => t.font != null));
        Assert.Empty(Host.Errors);
    }
}
