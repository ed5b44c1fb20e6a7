/*
 * Runs a help screen with a top panel, a rules view and an operation panel that leads on to VR or
 * tap help. Start copies every description text list from AppData into textData and, in tap mode,
 * scales the controller model and page-number fonts. While the object is enabled, it is registered
 * in VRController's UpProcesses, so ray hits on release reach HitInvoke. HitInvoke maps each
 * collider name to a page turn on TextController or to a view in OnClickChoiceMode. Start must run
 * before a text view is opened, because the text views read textData.
 */
using System.Collections.Generic;
using Util.Sounds;
using Util.Singleton;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

/// <summary>
///     HelpControllerのクラス
/// </summary>
public class HelpController : MonoBehaviour, IButtonInvokable {
    /// <summary>
    ///     フォントサイズ
    /// </summary>
    private const int defaultFontSize = 50;

    /// <summary>
    ///     ヘルプの種類
    /// </summary>
    private enum HelpNumber : int {
        //VR
        VR,

        //Tap
        Tap,

        //戻る
        Back,

        //ルール
        Rule,

        //操作方法
        Operation
    }

    /// <summary>
    ///     テキストの種類
    /// </summary>
    public enum TextType : int {
        //VR
        VR,

        //Tap
        Tap,

        //ルール
        Rule
    }

    /// <summary>
    ///     TextMeshProの読込
    /// </summary>
    [SerializeField]
    private TextController textController;

    /// <summary>
    ///     コントローラーの3Dモデル読込
    /// </summary>
    [SerializeField]
    private Transform ControllerModelParent;

    /// <summary>
    ///     上ヘルプ用パネル読込
    /// </summary>
    [SerializeField]
    private GameObject TopPanel;

    /// <summary>
    ///     操作方法ヘルプ用パネル読込
    /// </summary>
    [SerializeField]
    private GameObject OperationPanel;

    /// <summary>
    ///     VRヘルプ用パネル読込
    /// </summary>
    [SerializeField]
    private GameObject VRPanel;

    /// <summary>
    ///     Tapヘルプ用パネル読込
    /// </summary>
    [SerializeField]
    private GameObject TapPanel;

    /// <summary>
    ///     矢印読込
    /// </summary>
    [SerializeField]
    private GameObject Arrows;

    /// <summary>
    ///     戻るボタンの読込
    /// </summary>
    [SerializeField]
    private GameObject BackButton;

    /// <summary>
    ///     ルール説明詰め込む用
    /// </summary>
    [SerializeField]
    private GameObject RulePanel;

    /// <summary>
    ///     ページ表示のテキストの読込
    /// </summary>
    [SerializeField]
    private Text[] Text;

    /// <summary>
    ///     当たり判定の修正読込
    /// </summary>
    [SerializeField]
    private RectTransform[] CorrectionCollider;

    /// <summary>
    ///     表示するテキスト
    /// </summary>
    private Dictionary<int, List<string>> textData = new Dictionary<int, List<string>>();

    /// <summary>
    ///     初期化
    /// </summary>
    private void Start() {
        // Raises the shared MenuInfo button flag as soon as the help screen starts.
        SingletonMonoBehaviour<MenuInfo>.Instance.IsButtonActive = true;

        // Keeps the same keys as DescriptionTextDatas and keeps only each entry's TextData string,
        // in order. Add would throw on a key that is already present, but textData starts empty
        // and Start runs once per component.
        foreach (var item in SingletonMonoBehaviour<AppData>.Instance.DescriptionTextDatas) {
            textData.Add(item.Key, new List<string>());
            foreach (var value in item.Value) {
                textData[item.Key].Add(value.TextData);
            }
        }


        // Scaling applies only in tap mode. With CorrectionWidth 0.8 the font becomes 50 * 0.8 =
        // 40, and with 0.75 it becomes 37.5, which the int cast truncates to 37.
        if (!SingletonMonoBehaviour<AppData>.Instance.SaveData.IsVR) {
            ControllerModelParent.localScale *= SingletonMonoBehaviour<MenuInfo>.Instance.CorrectionWidth;
            foreach (var item in Text) {
                item.fontSize = (int) (defaultFontSize * SingletonMonoBehaviour<MenuInfo>.Instance.CorrectionWidth);
            }
        }

        // Collider correction runs in both VR and tap mode.
        SingletonMonoBehaviour<MenuInfo>.Instance.CorrectionBoxCollider2dSize(CorrectionCollider);
    }

    /// <summary>
    ///     選択をしたときの処理
    /// </summary>
    /// <param name="index">選択したモードの列挙型</param>
    public void OnClickChoiceMode(int index) {
        // index is a HelpNumber value from 0 to 4. Any other number reaches default and changes
        // nothing.
        switch (index) {
            //VR
            case (int) HelpNumber.VR:
                // Entered from the operation panel: it swaps that panel for the VR panel and page
                // arrows. TextIndex is set before StartText because StartText uses it to choose
                // the text slot and the page total.
                SingletonMonoBehaviour<SoundManager>.Instance.PlaySE(SE.decision);
                OperationPanel.SetActive(false);
                Arrows.SetActive(true);
                VRPanel.SetActive(true);
                textController.TextIndex = (int) TextType.VR;
                // textData is keyed by TextType, so the Rule case below uses TextType.Rule, not
                // HelpNumber.Rule (3). A missing key throws KeyNotFoundException.
                textController.StartText(textData[(int) TextType.VR]);
                break;
            //Tap
            case (int) HelpNumber.Tap:
                SingletonMonoBehaviour<SoundManager>.Instance.PlaySE(SE.decision);
                OperationPanel.SetActive(false);
                Arrows.SetActive(true);
                TapPanel.SetActive(true);
                textController.TextIndex = (int) TextType.Tap;
                textController.StartText(textData[(int) TextType.Tap]);
                break;
            //Back
            case (int) HelpNumber.Back:
                // Back returns to the top panel from any view by hiding every other panel.
                // StopAnim halts the VR blink and leaves the controller material red.
                SingletonMonoBehaviour<SoundManager>.Instance.PlaySE(SE.cancel);
                TopPanel.SetActive(true);
                RulePanel.SetActive(false);
                OperationPanel.SetActive(false);
                Arrows.SetActive(false);
                TapPanel.SetActive(false);
                VRPanel.SetActive(false);
                BackButton.SetActive(false);
                textController.StopAnim();
                break;
            //Rule
            case (int) HelpNumber.Rule:
                // Rules are opened straight from the top panel, so the top panel is hidden and the
                // back button shown here.
                SingletonMonoBehaviour<SoundManager>.Instance.PlaySE(SE.decision);
                Arrows.SetActive(true);
                TopPanel.SetActive(false);
                RulePanel.SetActive(true);
                BackButton.SetActive(true);
                textController.TextIndex = (int) TextType.Rule;
                textController.StartText(textData[(int) TextType.Rule]);
                break;
            //Oparation
            case (int) HelpNumber.Operation:
                // Only swaps panels; no text starts until VR or Tap is chosen from the operation
                // panel.
                SingletonMonoBehaviour<SoundManager>.Instance.PlaySE(SE.decision);
                TopPanel.SetActive(false);
                OperationPanel.SetActive(true);
                BackButton.SetActive(true);
                break;
            default:
                break;
        }
    }

    /// <summary>
    ///     レイが何かに当たったら
    /// </summary>
    /// <param name="hit">レイの情報</param>
    public void HitInvoke(RaycastHit2D hit) {
        // A RaycastHit2D without a collider converts to false, so misses are ignored, as are
        // collider names not listed. RightButton and LeftButton turn pages forward and back, with
        // wrap-around done in TextController.
        if (hit) {
            switch (hit.collider.gameObject.name) {
                case "RightButton":
                    textController.OnClick(true);
                    break;
                case "LeftButton":
                    textController.OnClick(false);
                    break;
                //VR
                case "VR":
                    OnClickChoiceMode((int) HelpNumber.VR);
                    break;
                //Tap
                case "Tap":
                    OnClickChoiceMode((int) HelpNumber.Tap);
                    break;
                //Back
                case "BackButton":
                    OnClickChoiceMode((int) HelpNumber.Back);
                    break;
                case "Rule":
                    OnClickChoiceMode((int) HelpNumber.Rule);
                    break;
                //操作方法説明
                case "Operation":
                    OnClickChoiceMode((int) HelpNumber.Operation);
                    break;
            }
        }
    }

    /// <summary>
    ///     オブジェクトが有効の時
    /// </summary>
    public void OnEnable() {
        // Puts this screen in VRController's release list so HitInvoke receives hits while the
        // screen is visible.
        SingletonMonoBehaviour<VRController>.Instance.UpProcesses.Add(this);
    }

    /// <summary>
    ///     オブジェクトが無効になるとき
    /// </summary>
    public void OnDisable() {
        // Removal is skipped when no VRController instance exists.
        if (SingletonMonoBehaviour<VRController>.Instance != null) {
            SingletonMonoBehaviour<VRController>.Instance.UpProcesses.Remove(this);
        }
    }
}
