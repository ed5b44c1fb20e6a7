/*
 * Shows paged help text in one of several TextMeshPro slots, chosen by TextIndex, together with a
 * page counter. StartText must be called after TextIndex is set and before OnClick, because
 * OnClick pages through the list that StartText stores. Each page turn wraps at the ends, moves
 * the Animator step to the page index and, on the VR help, starts or stops a red-to-white blink on
 * one controller material.
 */
using System.Collections.Generic;
using TMPro;
using Util.Sounds;
using Util.Singleton;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
///     Textを動かすために使うクラス
/// </summary>
public class TextController : MonoBehaviour {
    /// <summary>
    ///     フォントサイズ
    /// </summary>
    private const int defaultFontSize = 40;

    /// <summary>
    ///     アニメーションの数
    /// </summary>
    private const int iTweenAnimNum = 5;

    /// <summary>
    ///     マテリアルを操作する用
    /// </summary>
    private const int iTweenChangeMaterialNum = 2;

    /// <summary>
    /// Set by HelpController before StartText. It indexes both the TextMeshPro slots and AppData's
    /// description lists for the page total.
    /// </summary>
    public int TextIndex { get; set; }

    /// <summary>
    ///     TextMeshProを格納
    /// </summary>
    [SerializeField]
    private TextMeshProUGUI[] TextMeshPro;

    /// <summary>
    ///     アニメーション読込
    /// </summary>
    [SerializeField]
    private Animator Anim;

    /// <summary>
    ///     ページ表示用のTextMeshPro読込
    /// </summary>
    [SerializeField]
    private Text PageText;

    /// <summary>
    ///     説明で動かすマテリアルのメッシュ
    /// </summary>
    [SerializeField]
    private SkinnedMeshRenderer ControllerMesh;

    /// <summary>
    ///     スクリプトを紐づけ
    /// </summary>
    [SerializeField]
    private HelpController helpController;

    /// <summary>
    ///    フォントの読込
    /// </summary>
    [SerializeField]
    private TMPro.TMP_FontAsset font;

    /// <summary>
    ///     ID
    /// </summary>
    private int index = 0;

    /// <summary>
    ///     TextMeshPro内のテキスト
    /// </summary>
    private List<string> textData;

    /// <summary>
    /// For English and the Chinese variants, every text slot switches to the serialized font; other
    /// languages keep the font already assigned.
    /// </summary>
    private void Awake() {
        switch (Application.systemLanguage) {
            case SystemLanguage.English:
            case SystemLanguage.Chinese:
            case SystemLanguage.ChineseTraditional:
            case SystemLanguage.ChineseSimplified:
                foreach (var item in TextMeshPro) {
                    item.font = font;
                }
                break;
            default:
                break;
        }
    }

    /// <summary>
    ///     テキスト開始を開始させる用間数
    /// </summary>
    /// <param name="data">TextMeshりに入れるテキスト</param>
    public void StartText(List<string> data) {
        // In tap mode only the slot in use is resized, for example 40 * 0.8 = 32.
        if (!SingletonMonoBehaviour<AppData>.Instance.SaveData.IsVR) {
            TextMeshPro[TextIndex].fontSize = (int) (defaultFontSize * SingletonMonoBehaviour<MenuInfo>.Instance.CorrectionWidth);
        }
        // Always starts on the first page, so data needs at least one entry.
        index = 0;
        textData = data;
        TextMeshPro[TextIndex].text = data[index];
        // The page total comes from AppData's list for TextIndex, not from the data argument.
        PageText.text = string.Format("{0}/{1}", index + 1, SingletonMonoBehaviour<AppData>.Instance.DescriptionTextDatas[TextIndex].Count);
    }

    /// <summary>
    ///     次のページへ
    /// </summary>
    public void OnClick(bool isForward) {
        SingletonMonoBehaviour<SoundManager>.Instance.PlaySE(SE.decision);
        //ページ進める
        if (isForward) {
            // Pages wrap around: with 3 pages, going forward from index 2 returns to 0, and going
            // back from 0 jumps to 2, which shows as 3/3.
            if (index < textData.Count - 1) {
                index++;
            } else {
                index = 0;
            }
        }
        //ページ戻る
        else {
            if (index > 0) {
                index--;
            } else {
                index = textData.Count - 1;
            }
        }
        MoveAnimationStep();
        PageText.text = string.Format("{0}/{1}", index + 1, SingletonMonoBehaviour<AppData>.Instance.DescriptionTextDatas[TextIndex].Count);
    }

    /// <summary>
    ///     アニメーションを動かすメソッド
    /// </summary>
    private void MoveAnimationStep() {
        // The Animator's AnimationStep is set to the new page index.
        Anim.SetInteger("AnimationStep", index);
        TextMeshPro[TextIndex].text = textData[index];

        //コントローラ周期アニメーションのイベント
        if (TextIndex == (int) HelpController.TextType.VR) {
            // Only on the VR help, page index 5 starts the blinking material. Any
            // other page stops it and restores red.
            if (index == iTweenAnimNum) {
                StartChangeColorAnimation();
            } else {
                StopAnim();
            }
        }
    }

    /// <summary>
    ///     赤->白色アニメーション
    /// </summary>
    private void StartChangeColorAnimation() {
        // Tweens from red to white over 0.01 seconds after a 0.5 second delay, ping-ponging
        // without end. On each update it calls ChangeMaterialColor, which colours the controller
        // material.
        iTween.ValueTo(this.gameObject, iTween.Hash("from", Color.red, "to", Color.white, "time", 0.01f, "delay", 0.5f, "loopType", "pingPong",
            "easeType", iTween.EaseType.linear, "onupdate", "ChangeMaterialColor", "onupdatetarget", this.gameObject));
    }

    /// <summary>
    ///     マテリアルの色を変更
    /// </summary>
    /// <param name="value">実行タイミング</param>
    private void ChangeMaterialColor(Color value) {
        // Only the material at index 2 of the controller mesh is recoloured.
        ControllerMesh.materials[iTweenChangeMaterialNum].color = value;
    }

    /// <summary>
    ///     アニメーションストップ
    /// </summary>
    public void StopAnim() {
        // Stops every iTween on this object and resets the blinking material to red.
        iTween.Stop(this.gameObject);
        ControllerMesh.materials[iTweenChangeMaterialNum].color = Color.red;
    }
}
