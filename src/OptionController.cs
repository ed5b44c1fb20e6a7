/*
 * Runs an options screen with replay-time toggles, BGM and SE volume sliders, on/off buttons and a
 * help overlay. Start loads each control from AppData.SaveData and applies muting to SoundManager,
 * and each handler writes changes back to SaveData. Slider dragging spans three steps:
 * HitInvokeDown handles the press on a slider and sets a drag flag, Update follows the pointer ray
 * while the flag is set, and OnUp clears the flags and calls PlayerPrefs.Save once the trigger is
 * released. HitInvoke handles buttons on release and ignores all of them except HelpClose while
 * help is open. ToggleInfo gives each replay-time toggle its stored number and the image that is
 * lit or dimmed.
 */
using System.Linq;
using Util.Sounds;
using Util.Singleton;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
///     オプションコントローラ
/// </summary>
public class OptionController : MonoBehaviour, IButtonInvokable, IButtonInvokableDown {
    /// <summary>
    ///     Y角度
    /// </summary>
    private const float yRot = 100.0f;

    /// <summary>
    ///     VolumeSlider
    /// </summary>
    private const float sliderScale = 7.2f;

    /// <summary>
    ///     リプレイ時間変更ボタンの図
    /// </summary>
    [SerializeField]
    private Image AllImage;

    /// <summary>
    ///     リプレイ時間変更ボタンの図
    /// </summary>
    [SerializeField]
    private Image ShortImage;

    /// <summary>
    ///     リプレイ時間変更ボタンの図
    /// </summary>
    [SerializeField]
    private Image LongImage;

    /// <summary>
    ///     トグルのグループ
    /// </summary>
    [SerializeField]
    private ToggleGroup ToggleGroup;

    /// <summary>
    ///     全て時間切り替えボタン
    /// </summary>
    [SerializeField]
    private Toggle AllToggle;

    /// <summary>
    ///     短い時間切り替えボタン
    /// </summary>
    [SerializeField]
    private Toggle ShortToggle;

    /// <summary>
    ///     長い時間切り替えボタン
    /// </summary>
    [SerializeField]
    private Toggle LongToggle;

    /// <summary>
    ///     BGM音量調節
    /// </summary>
    [SerializeField]
    private Slider VolumeBGM;

    /// <summary>
    ///     SE音量調節
    /// </summary>
    [SerializeField]
    private Slider VolumeSE;

    /// <summary>
    ///     BGMオン／オフ切り替え画像
    /// </summary>
    [SerializeField]
    private Image BGMImage;

    /// <summary>
    ///     SEオン／オフ切り替え画像
    /// </summary>
    [SerializeField]
    private Image SEImage;

    /// <summary>
    ///     BGM再生しているかしていないかの表示テキスト
    /// </summary>
    [SerializeField]
    private Text BGMText;

    /// <summary>
    ///     SE再生しているかしていないかの表示テキスト
    /// </summary>
    [SerializeField]
    private Text SEText;

    /// <summary>
    ///     BGMスライダーのTransform読込用
    /// </summary>
    [SerializeField]
    private RectTransform BGMSliderTransform;

    /// <summary>
    ///     SEスライダーのTransform読込用
    /// </summary>
    [SerializeField]
    private RectTransform SESliderTransform;

    /// <summary>
    ///     当たり判定の修正
    /// </summary>
    [SerializeField]
    private RectTransform[] Collider;

    /// <summary>
    ///     文字量の変更
    /// </summary>
    [SerializeField]
    private Text[] CorrectionText;

    /// <summary>
    ///     ヘルプ読込
    /// </summary>
    [SerializeField]
    private GameObject HelpObject;

    /// <summary>
    ///     SEの音が鳴っているか
    /// </summary>
    private bool isOnSE = false;

    /// <summary>
    ///     BGMスライダーを触っているか
    /// </summary>
    private bool isClickBGM;

    /// <summary>
    ///     SEスライダーを触っているか
    /// </summary>
    private bool isClickSE;

    /// <summary>
    ///     回転値
    /// </summary>
    private float beforeRotY;

    /// <summary>
    ///     Sliderの幅
    /// </summary>
    private float sliderWidth;

    /// <summary>
    ///     修正幅
    /// </summary>
    private float correctionSlider;

    /// <summary>
    ///     初期化
    /// </summary>
    private void Start() {

        // Raises the shared MenuInfo button flag when the options screen starts.
        SingletonMonoBehaviour<MenuInfo>.Instance.IsButtonActive = true;

        // MenuInfo.ReplayTime's All, ShortTime and LongTime map to the All, Short and Long
        // toggles. Any other saved value leaves all three toggles off.
        switch (SingletonMonoBehaviour<AppData>.Instance.SaveData.ReplayTime) {
            //全てのTime
            case (int) MenuInfo.ReplayTime.All:
                // Only the saved choice's image is made fully opaque here; the other images keep
                // their scene colour until ChangeToggle dims them.
                AllImage.color = new Color(1.0f, 1.0f, 1.0f, 1.0f);
                AllToggle.isOn = true;
                break;
            //短いTime
            case (int) MenuInfo.ReplayTime.ShortTime:
                ShortImage.color = new Color(1.0f, 1.0f, 1.0f, 1.0f);
                ShortToggle.isOn = true;
                break;
            //長いTime
            case (int) MenuInfo.ReplayTime.LongTime:
                LongImage.color = new Color(1.0f, 1.0f, 1.0f, 1.0f);
                LongToggle.isOn = true;
                break;
            default:
                break;
        }

        //BGM音量決定
        VolumeBGM.value = SingletonMonoBehaviour<AppData>.Instance.SaveData.VolumeBGM;

        //SE音量決定
        VolumeSE.value = SingletonMonoBehaviour<AppData>.Instance.SaveData.VolumeSE;

        //BGMが流れているか
        if (SingletonMonoBehaviour<AppData>.Instance.SaveData.IsBGM) {
            // When BGM is on, the image is at full alpha and reads On, and SoundManager is left
            // untouched. When BGM is off, SoundManager's BGM volume is forced to 0 while
            // SaveData.VolumeBGM keeps the level for when BGM is turned back on.
            var color = BGMImage.color;
            color.a = 1.0f;
            BGMImage.color = color;
            BGMText.text = "On";
        } else {
            var color = BGMImage.color;
            color.a = 0.5f;
            BGMImage.color = color;
            BGMText.text = "Off";
            SingletonMonoBehaviour<SoundManager>.Instance.BGMVolume = 0;
        }

        //SEがなっているかどうか
        if (SingletonMonoBehaviour<AppData>.Instance.SaveData.IsSE) {
            // The SE on/off display works the same way: half alpha and a volume of 0 when off,
            // while the saved level is kept.
            var color = SEImage.color;
            color.a = 1.0f;
            SEImage.color = color;
            SEText.text = "On";
        } else {
            var color = SEImage.color;
            color.a = 0.5f;
            SEImage.color = color;
            SEText.text = "Off";
            SingletonMonoBehaviour<SoundManager>.Instance.SEVolume = 0;
        }

        //スライダー修正
        if (!SingletonMonoBehaviour<AppData>.Instance.SaveData.IsVR) {
            // sliderScale is a multiplier from world-space x offset to slider pixels. In tap mode it
            // is also scaled by CorrectionWidth, for example 7.2 * 0.8 = 5.76.
            correctionSlider = sliderScale * SingletonMonoBehaviour<MenuInfo>.Instance.CorrectionWidth;
        } else {
            // VR mode uses the unscaled 7.2.
            correctionSlider = sliderScale;
        }

        // sliderWidth is read after MenuInfo has adjusted colliders and text sizes. The BGM
        // slider's rect width is used for the maths of both sliders.
        SingletonMonoBehaviour<MenuInfo>.Instance.CorrectionBoxCollider2dSize(Collider);
        SingletonMonoBehaviour<MenuInfo>.Instance.CorrectionText(CorrectionText);
        sliderWidth = (VolumeBGM.GetComponent<RectTransform>()).rect.width;

        // isOnSE stays false until here, so any ChangeToggle or ChangeSESlider call caused by the
        // value assignments above plays no sound.
        isOnSE = true;
    }

    /// <summary>
    ///     時間変更用チェックボックス
    /// </summary>
    /// <param name="toggle">選択したもの</param>
    public void ChangeToggle(Toggle toggle) {
        // The Num and the image come from the toggle's ToggleInfo. The comparison holds when the
        // toggle passed in is the group's first active toggle, which is the case for the toggle
        // being switched on. A toggle being switched off takes the else branch and is dimmed to
        // alpha 0.2.
        var toggleInfo = toggle.GetComponent<ToggleInfo>();
        if (ToggleGroup.ActiveToggles().FirstOrDefault() == toggle) {
            toggleInfo.Image.color = new Color(1.0f, 1.0f, 1.0f, 1.0f);
            // The chosen Num becomes the saved ReplayTime and PlayerPrefs is flushed at once.
            SingletonMonoBehaviour<AppData>.Instance.SaveData.ReplayTime = toggleInfo.Num;
            PlayerPrefs.Save();
            if (isOnSE) {
                SingletonMonoBehaviour<SoundManager>.Instance.PlaySE(SE.decision,false,0,false);
            }
        } else {
            toggleInfo.Image.color = new Color(1.0f, 1.0f, 1.0f, 0.2f);
        }
    }

    /// <summary>
    ///     BGMボリューム変更用
    /// </summary>
    public void ChangeBGMSlider() {
        // The slider value is always stored, but it reaches SoundManager only while BGM is
        // enabled. A muted BGM stays at volume 0 and still remembers the new level.
        SingletonMonoBehaviour<AppData>.Instance.SaveData.VolumeBGM = VolumeBGM.value;
        if (SingletonMonoBehaviour<AppData>.Instance.SaveData.IsBGM) {
            SingletonMonoBehaviour<SoundManager>.Instance.BGMVolume = SingletonMonoBehaviour<AppData>.Instance.SaveData.VolumeBGM;
        }
    }

    /// <summary>
    ///     SEボリューム変更用
    /// </summary>
    public void ChangeSESlider() {
        // The SE level follows the same rule as BGM: it is always saved and applied only while SE
        // is enabled.
        SingletonMonoBehaviour<AppData>.Instance.SaveData.VolumeSE = VolumeSE.value;
        if (SingletonMonoBehaviour<AppData>.Instance.SaveData.IsSE) {
            SingletonMonoBehaviour<SoundManager>.Instance.SEVolume = SingletonMonoBehaviour<AppData>.Instance.SaveData.VolumeSE;
        }
        // Plays a preview sound at the new level on each change once Start has finished, but only
        // while SE is on.
        if (SingletonMonoBehaviour<AppData>.Instance.SaveData.IsSE && isOnSE) {
            SingletonMonoBehaviour<SoundManager>.Instance.PlaySE(SE.decision, false, 0, false);
        }
    }

    /// <summary>
    ///     BGM流すかどうか
    /// </summary>
    public void BGMButton() {
        // The click sound is requested before the flag flips.
        SingletonMonoBehaviour<SoundManager>.Instance.PlaySE(SE.decision, false, 0, false);
        // Turning BGM off sets half alpha, Off and volume 0. Turning it on sets full alpha, On and
        // restores the saved VolumeBGM.
        if (SingletonMonoBehaviour<AppData>.Instance.SaveData.IsBGM) {
            SingletonMonoBehaviour<AppData>.Instance.SaveData.IsBGM = false;
            var color = BGMImage.color;
            color.a = 0.5f;
            BGMImage.color = color;
            BGMText.text = "Off";
            SingletonMonoBehaviour<SoundManager>.Instance.BGMVolume = 0;
        } else {
            SingletonMonoBehaviour<AppData>.Instance.SaveData.IsBGM = true;
            var color = BGMImage.color;
            color.a = 1.0f;
            BGMImage.color = color;
            BGMText.text = "On";
            SingletonMonoBehaviour<SoundManager>.Instance.BGMVolume = SingletonMonoBehaviour<AppData>.Instance.SaveData.VolumeBGM;
        }
    }

    /// <summary>
    ///     SE流すかどうか
    /// </summary>
    public void SEButton() {
        // The click is requested while the previous SE volume is still set, before SEVolume
        // changes below.
        SingletonMonoBehaviour<SoundManager>.Instance.PlaySE(SE.decision, false, 0, false);
        if (SingletonMonoBehaviour<AppData>.Instance.SaveData.IsSE) {
            SingletonMonoBehaviour<AppData>.Instance.SaveData.IsSE = false;
            var color = SEImage.color;
            color.a = 0.5f;
            SEImage.color = color;
            SEText.text = "Off";
            SingletonMonoBehaviour<SoundManager>.Instance.SEVolume = 0;
        } else {
            SingletonMonoBehaviour<AppData>.Instance.SaveData.IsSE = true;
            var color = SEImage.color;
            color.a = 1.0f;
            SEImage.color = color;
            SEText.text = "On";
            SingletonMonoBehaviour<SoundManager>.Instance.SEVolume = SingletonMonoBehaviour<AppData>.Instance.SaveData.VolumeSE;
        }
    }

    /// <summary>
    ///     Updateの処理
    /// </summary>
    private void Update() {
        //BGM
        if (isClickBGM) {
            //レイ
            var ray = new Ray(Camera.main.transform.position, SingletonMonoBehaviour<VRController>.Instance.transform.forward);
            // Casts from the main camera's position along the VRController's forward direction for
            // 500 units, testing only 2D colliders on the UI layer.
            RaycastHit2D hit = Physics2D.GetRayIntersection(ray, 500f, LayerMask.GetMask(GameController.Layer.UI.ToString()));

            //レイの情報がnullじゃないか
            if (hit) {
                // beforeRotY is updated only while the ray is still on the BGM slider. If the
                // pointer leaves, the last x is kept and the value holds. The same field also
                // serves the SE drag.
                if (hit.collider.name == "BGMSlider") {
                    //コライダーの回転値取得
                    beforeRotY = hit.point.x;
                }
            }

            //角度によって変化を入れる
            var bgmPosition = ((beforeRotY - VolumeBGM.transform.position.x) * correctionSlider) + sliderWidth / 2;

            //スライダー格納する
            var bgmValue = bgmPosition / sliderWidth;

            //最大値チェック
            if (bgmValue > VolumeBGM.maxValue) {
                // The hit's x offset from the slider centre is turned into pixels and then into a
                // fraction of the width. With sliderWidth 400 and correctionSlider 7.2, an offset
                // of 10 gives 10 * 7.2 + 200 = 272, and 272 / 400 = 0.68. The centre gives 0.5,
                // and an offset of 40 gives 488 / 400 = 1.22, which is clamped to maxValue.
                bgmValue = VolumeBGM.maxValue;
            } else if (bgmValue < VolumeBGM.minValue) {
                bgmValue = VolumeBGM.minValue;
            }
            // Each frame of the drag writes a new value to the slider.
            VolumeBGM.value = bgmValue;
            // Releasing the trigger ends the drag through OnUp.
            if (VvrController.TriggerUp()) {
                OnUp();
            }
        }

        //SE
        if (isClickSE) {
            //レイ
            var ray = new Ray(Camera.main.transform.position, SingletonMonoBehaviour<VRController>.Instance.transform.forward);
            // The SE drag uses the same ray test as the BGM drag.
            RaycastHit2D hit = Physics2D.GetRayIntersection(ray, 500f, LayerMask.GetMask(GameController.Layer.UI.ToString()));

            //レイの情報がnullじゃないか
            if (hit) {
                // beforeRotY is updated only while the ray is on the SE slider.
                if (hit.collider.name == "SESlider") {
                    //コライダーの回転値取得
                    beforeRotY = hit.point.x;
                }
            }

            //角度によって変化を入れる
            var sePosition = ((beforeRotY - VolumeSE.transform.position.x) * correctionSlider) + sliderWidth / 2;

            //スライダー格納する
            var seValue = sePosition / sliderWidth;
            //最大値チェック
            if (seValue > VolumeSE.maxValue) {
                // The clamping uses the SE slider's own minimum and maximum, but the width used
                // above comes from the BGM slider.
                seValue = VolumeSE.maxValue;
            } else if (seValue < VolumeSE.minValue) {
                seValue = VolumeSE.minValue;
            }
            VolumeSE.value = seValue;
            // Releasing the trigger ends the SE drag in the same way as the BGM drag.
            if (VvrController.TriggerUp()) {
                OnUp();
            }
        }
    }

    /// <summary>
    ///     スライダーから手を離した時
    /// </summary>
    public void OnUp() {
        // Both flags are cleared, so any drag in progress stops. Saving happens once here rather
        // than on every frame of the drag.
        isClickBGM = false;
        isClickSE = false;
        PlayerPrefs.Save();
    }

    /// <summary>
    ///     ヘルプを開くときに呼び出される
    /// </summary>
    public void OnClickHelp() {
        // Setting IsOpenHelp makes HitInvoke ignore every other button while help is shown.
        HelpObject.SetActive(true);
        SingletonMonoBehaviour<MenuInfo>.Instance.IsOpenHelp = true;
    }

    /// <summary>
    ///     ヘルプを閉じるときに呼ばれる
    /// </summary>
    public void OnClickOK() {
        HelpObject.SetActive(false);
        SingletonMonoBehaviour<MenuInfo>.Instance.IsOpenHelp = false;
    }

    /// <summary>
    ///     Hit判定
    /// </summary>
    /// <param name="hit">命中物</param>
    public void HitInvoke(RaycastHit2D hit) {
        // While help is open, none of the buttons in this switch respond; only HelpClose, checked
        // below, still acts.
        if (!SingletonMonoBehaviour<MenuInfo>.Instance.IsOpenHelp) {
            if (hit) {
                switch (hit.collider.gameObject.name) {
                    // Collider names differ from the field names: FullToggle sets AllToggle and
                    // NormalToggle sets LongToggle.
                    case "FullToggle":
                        AllToggle.isOn = true;
                        break;
                    case "ShortToggle":
                        ShortToggle.isOn = true;
                        break;
                    case "NormalToggle":
                        LongToggle.isOn = true;
                        break;
                    case "BGMButton":
                        BGMButton();
                        break;
                    case "SEButton":
                        SEButton();
                        break;
                    case "HelpOpen":
                        OnClickHelp();
                        break;
                    default:
                        break;
                }
            }
        }
        // HelpClose is checked outside the IsOpenHelp gate, so it works while the help overlay is
        // open.
        if (hit) {
            if (hit.collider.gameObject.name == "HelpClose") {
                OnClickOK();
            }
        }
    }

    /// <summary>
    ///     オブジェクトが無効化される時の処理
    /// </summary>
    public void OnDisable() {
        // Removes this screen from both the press list and the release list.
        if (SingletonMonoBehaviour<VRController>.Instance != null) {
            SingletonMonoBehaviour<VRController>.Instance.UpProcesses.Remove(this);
            SingletonMonoBehaviour<VRController>.Instance.DownProcesses.Remove(this);
        }
    }

    /// <summary>
    ///     オブジェクトが有効になるときの処理
    /// </summary>
    public void OnEnable() {
        // Registers for both lists: presses reach HitInvokeDown and releases reach HitInvoke.
        SingletonMonoBehaviour<VRController>.Instance.UpProcesses.Add(this);
        SingletonMonoBehaviour<VRController>.Instance.DownProcesses.Add(this);
    }

    /// <summary>
    /// On a press over a slider, the value jumps straight to the press point with the same formula
    /// and clamp that Update uses, and the matching drag flag is set so Update follows the pointer
    /// until release. Presses on anything else do nothing.
    /// </summary>
    public void HitInvokeDown(RaycastHit2D hit) {
        if (hit) {
            switch (hit.collider.gameObject.name) {
                //BGM変更
                case "BGMSlider":
                    //コライダーの回転値取得
                    beforeRotY = hit.point.x;

                    //角度によって変化を入れる
                    var bgmPosition = ((beforeRotY - this.VolumeBGM.transform.position.x) * correctionSlider) + sliderWidth / 2;

                    //スライダー格納する
                    var bgmValue = bgmPosition / sliderWidth;

                    //最大値チェック
                    if (bgmValue > this.VolumeBGM.maxValue) {
                        bgmValue = this.VolumeBGM.maxValue;
                    } else if (bgmValue < this.VolumeBGM.minValue) {
                        bgmValue = this.VolumeBGM.minValue;
                    }
                    VolumeBGM.value = bgmValue;
                    //スライダー推し始めた時用
                    isClickBGM = true;
                    // Writes the computed position, value and hit point to the Unity console on
                    // each BGM press.
                    Debug.Log($"{bgmPosition} {bgmValue} {hit.point}");
                    break;
                //SE変更
                case "SESlider":
                    //コライダーの回転値取得
                    beforeRotY = hit.point.x;

                    //角度によって変化を入れる
                    var sePosition = ((beforeRotY - this.VolumeSE.transform.position.x) * correctionSlider) + sliderWidth / 2;

                    //スライダー格納する
                    var seValue = sePosition / sliderWidth;

                    //最大値チェック
                    if (seValue > VolumeSE.maxValue) {
                        seValue = VolumeSE.maxValue;
                    } else if (seValue < VolumeSE.minValue) {
                        seValue = VolumeSE.minValue;
                    }
                    // A press on the SE slider sets its value in the same way, and the SE drag
                    // flag follows.
                    VolumeSE.value = seValue;
                    //スライダー推し始めた時用
                    isClickSE = true;
                    break;
            }
        }
    }
}

/// <summary>
///     トグル情報クラス
/// </summary>
public class ToggleInfo : MonoBehaviour {
    /// <summary>
    ///     タイム数
    /// </summary>
    public int Num;

    /// <summary>
    ///     イメージ
    /// </summary>
    public Image Image;
}
