/*
 * Runs the stage and player-model select screen: the Start coroutine restores the saved stage,
 * model, view and VR settings, additively loads the chosen stage scene, spawns the chosen model
 * prefab and sets the arrow blink animators, then shows the tutorial on first play once the fade
 * has finished. OnClickButton turns a button index into a state change; for stage and model it
 * steps through the released lists with wraparound, saves the choice in SaveData, calls
 * PlayerPrefs.Save and writes the list position back to MenuInfo, where the next Start reads it.
 * HitInvoke maps a 2D ray hit on a named UI object to those same calls or to the
 * reset-confirmation flow of SetText, OnClickReset and OnClickCancel. The stage number, model
 * number and their list positions are fields shared by all these methods, and UpdateStageButton
 * and UpdateModelButton are re-run after each change so the arrows keep blinking in step with the
 * new-item flags.
 */
using System.Collections.Generic;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.XR;
using Util.Singleton;
using Util.Sounds;

/// <summary>
/// ステージ・モデル選択をするときのビーム側のコントローラー
/// </summary>
public class SelectHandController : MonoBehaviour, IButtonInvokable
{
    //現在のステージ番号
    private int stageNum;
    //現在のモデル番号
    private int playerModelNum;
    //視点選択番号
    private int viewSelectNum;
    //現在更新された中でのモデル番号
    private int nowReleaseModelNum;
    //現在開放されているステージの中でのステージ番号
    private int nowReleaseStageNum;
    //更新されているモデル番号
    private List<int> releasePlayerModelList = new List<int>();
    //更新されているステージ番号
    private List<int> releaseStageList = new List<int>();
    //モデルのインスタンス
    private GameObject instanceModel;
    [SerializeField]
    private Transform Canvas;
    [SerializeField]
    private MeshRenderer Mesh;
    //ステージ数表示
    [SerializeField]
    private Text StageText;
    //VRサポート選択のボタンのオンオフ
    [SerializeField]
    private Image SupportOnBackImage;
    [SerializeField]
    private Image SupportOffBackImage;
    //VR選択のボタンのオンオフ
    [SerializeField]
    private Image VROnBackImage;
    [SerializeField]
    private Image VROffBackImage;
    //人の画像
    [SerializeField]
    private GameObject[] PlayerModelImages;
    //人の親オブジェクト
    [SerializeField]
    private Transform ObjectParent;
    //視点選択テキスト
    [SerializeField]
    private Text ViewText;
    [SerializeField]
    private Canvas SelectCanvas;
    //コントローラーが入っていなかったらで出するエラーパネル
    [SerializeField]
    private GameObject ControllerErrorPanel;
    //前後左右のボタン
    [SerializeField]
    private Image PlayerSelectLeft;
    [SerializeField]
    private Image PlayerSelectRight;
    [SerializeField]
    private Image StageSelectUp;
    [SerializeField]
    private Image StageSelectDown;
    //ボタンを更新していたら点滅させる
    [SerializeField]
    private Animator UpAnim;
    [SerializeField]
    private Animator DownAnim;
    [SerializeField]
    private Animator LeftAnim;
    [SerializeField]
    private Animator RightAnim;
    //モデル位置
    [SerializeField]
    private Transform PlayerPos;
    //ステージ位置
    [SerializeField]
    private Transform _StagePos;
    //前後左右のボタン
    [SerializeField]
    private Button PlayerSelectRightButton;
    [SerializeField]
    private Button PlayerSelectLeftButton;
    [SerializeField]
    private Button StageSelectUpButton;
    [SerializeField]
    private Button StageSelectDownButton;
    //ステージ情報のテキスト
    [SerializeField]
    private Text StageInfoText;
    //文章否定ボックスの大きさ修正のためのイメージ
    [SerializeField]
    private RectTransform[] CorrectionCollider;
    //ステージ情報リセット選択時についてる警告
    [SerializeField]
    private GameObject ResetPanel;
    /// <summary>
    /// Enabled by SetText while the reset confirmation panel is shown, and disabled again by both
    /// OnClickReset and OnClickCancel.
    /// </summary>
    [SerializeField]
    private BoxCollider2D IgnoreRay;
    [SerializeField]
    private Text ConfirmationText;
    [SerializeField]
    private GameObject TutorialCanvas;
    [SerializeField]
    private Text[] Text;
    //ポインターから出てくるレイの当たり判定をプレイヤーと合わせるかどうか
    public static bool IsPlayerCollision  { get; set; } = true;


    /// <summary>
    /// Returning IEnumerator makes Unity run Start as a coroutine: everything up to the first yield
    /// runs in the first frame, the model parent is placed one frame later, and the tutorial check
    /// waits for the fade to end.
    /// </summary>
    private IEnumerator Start()
    {
        //ステージの位置が要求されたときの処置としてステージの親を返す
        StageManager.StagePos = _StagePos;
        //セレクトで流れている音の変更
        SoundManager.Instance.StopBGM(BGM.Title, false);
        SoundManager.Instance.PlayBGM(BGM.Select, false);
        // The Start case of OnClickButton checks this flag, so leaving the screen to the Player
        // scene only works while it is true.
        MenuInfo.Instance.IsButtonActive = true;
        //ステージ選択中のビーム操作時の位置調整
        MenuInfo.Instance.DontDestroyCanvas.transform.position = new Vector3(0, 0, MenuInfo.CanvasPos);
        MenuInfo.Instance.DontDestroyCanvas.transform.rotation = Quaternion.identity;
        //ステージ選択の前にフェード用のパネルを有効にする
        if(!MenuInfo.Instance.FadePanel.gameObject.activeSelf)
        {
            MenuInfo.Instance.FadePanel.gameObject.SetActive(true);
        }
        //セレクト画面のステージを表示
        StageManager.isSelectScene = true;
        //選択しているステージ読み込み(+2はプレイヤーのシーンとゲームオーバーとStageを合わせた分の数)
        SceneController.Instance.LoadSceneAdditive(AppData.Instance.SaveData.NowStage + 2);
        //セーブファイルの情報を取る
        XRSettings.enabled = AppData.Instance.SaveData.IsVR;
        //VRの場合
        if (AppData.Instance.SaveData.IsVR)
        {
            //ボタンの色
            VROffBackImage.color = new Color(1, 1, 1, 0.2f);
            //レンダリングの設定
            SelectCanvas.renderMode = RenderMode.WorldSpace;
            // A world-space canvas has no automatic screen fit, so its scale, position and size
            // are set explicitly from MenuInfo's constants.
            RectTransform rt = SelectCanvas.GetComponent<RectTransform>();
            //レンダリングの位置調整
            rt.localScale = new Vector3(MenuInfo.CanvasScale, MenuInfo.CanvasScale, MenuInfo.CanvasScale);
            rt.position = new Vector3(0, 0, MenuInfo.CanvasPos);
            rt.sizeDelta = new Vector2(MenuInfo.CanvasWidth, MenuInfo.CanvasHeight);
        }else
        {
            // Throughout this class an alpha of 0.2 marks the unselected option of a pair and full
            // white the selected one; the VR, support-line and arrow images all follow that rule.
            VROnBackImage.color = new Color(1, 1, 1, 0.2f);
            //メニュー画面のレンダリング設定
            SelectCanvas.renderMode = RenderMode.ScreenSpaceOverlay;
            //モデルが見えないから視界の位置を下げる
            if (MenuInfo.Instance.DeviceScale > 1)
            {
                // The model parent is shrunk by the inverse of the device scale, e.g. DeviceScale
                // 2 halves its localScale; scales of 1 or less leave it untouched.
                ObjectParent.transform.localScale = ObjectParent.transform.localScale * (1 / MenuInfo.Instance.DeviceScale);
            }
        }
        //ビームのモードを見て位置の調整
        MenuInfo.Instance.ChangeVRMode();
        //セーブファイルの情報を持ってくる
        stageNum = AppData.Instance.SaveData.NowStage;
        viewSelectNum = AppData.Instance.SaveData.ViewSelect;
        playerModelNum = AppData.Instance.SaveData.PlayerModel;
        //現在解放されている数を確認
        nowReleaseModelNum = MenuInfo.Instance.NowReleaseModelNum;
        // These are positions inside the release lists, not stage or model numbers; they come from
        // MenuInfo so a reload of this scene (for example after a VR toggle) keeps the same place
        // in the list.
        nowReleaseStageNum = MenuInfo.Instance.NowReleaseStageNum;
        //ビームと共通管理してるシングルトンのstaticのリストをとってくる
        releasePlayerModelList = MenuInfo.Instance.ReleasePlayerModelList;
        // Every later lookup indexes these lists with nowReleaseStageNum or nowReleaseModelNum, so
        // both positions must stay below the list's Count.
        releaseStageList = MenuInfo.Instance.ReleaseStageList;
        //ステージ数表示
        StageText.text = string.Format("Stage {0}", stageNum);
        //視界の表示
        ViewText.text = string.Format("{0}",(ViewType)viewSelectNum);
        //VRサポートのボタンの色
        if(AppData.Instance.SaveData.IsSupportLine)
        {
            SupportOffBackImage.color = new Color(1, 1, 1, 0.2f);
        }else
        {
            SupportOnBackImage.color = new Color(1, 1, 1, 0.2f);
        }
        //モデルのインスタンス
        instanceModel = Instantiate(PlayerModelImages[playerModelNum], ObjectParent);
        // Both arrow updates run before the first yield, so the blink state is already correct in
        // the first frame.
        UpdateStageButton();
        UpdateModelButton();
        // Waits one frame before the model parent is moved to PlayerPos and activated.
        yield return null;
        //モデルの位置
        ObjectParent.transform.position = PlayerPos.position;
        ObjectParent.gameObject.SetActive(true);
        //解放されてるものが一個しかなかったら選択できないようにする
        if (releasePlayerModelList.Count == 1)
        {
            // Only the uGUI buttons are disabled here; OnClickButton still repeats the Count != 1
            // check itself because HitInvoke calls it directly without consulting interactable.
            PlayerSelectLeftButton.interactable = false;
            PlayerSelectRightButton.interactable = false;
        }
        if (releaseStageList.Count == 1)
        {
            StageSelectUpButton.interactable = false;
            StageSelectDownButton.interactable = false;
        }
        MenuInfo.Instance.BatteryUpdate();
        SetStageInfo();
        //パネルが赤い色が片方にずれるからBoxColliderの位置を修正
        MenuInfo.Instance.CorrectionBoxCollider2dSize(CorrectionCollider);
        // WaitWhile re-checks every frame until the fade panel's Image is disabled, so the
        // tutorial never opens over the fade.
        yield return new WaitWhile(() => MenuInfo.Instance.FadePanel.GetComponent<Image>().enabled);
        if (AppData.Instance.SaveData.IsFirstPlay)
        {
            TutorialCanvas.SetActive(true);
            // The flag is cleared right after the tutorial is shown, so later entries to this
            // screen skip it.
            AppData.Instance.SaveData.IsFirstPlay = false;
        }
    }
    /// <summary>
    /// Sets the up and down arrow blink from the NewStageInfo flags of the neighbouring stages;
    /// NewStageInfo is indexed by stage number minus 1, as OnClickButton shows when it clears it.
    /// For current stage s, up reads index s (stage s+1) and down reads index s-2 (stage s-1),
    /// wrapping at the ends: with released stages {1,2,3}, stage 2 reads [2] and [0], stage 3 reads
    /// [0] and [1].
    /// </summary>
    private void UpdateStageButton()
    {
        //最初に解放されているステージ数はステージ２なので１から始まるがリストのため１からスタート
        if (releaseStageList[nowReleaseStageNum] < releaseStageList.Count)
        {
            //ステージ番号がアップデートされていた場合
            if (AppData.Instance.SaveData.NewStageInfo[releaseStageList[nowReleaseStageNum]])
            {
                // A set flag on the neighbour makes the up arrow blink until that stage is
                // visited.
                UpAnim.enabled = true;
            }
            else
            {
                UpAnim.enabled = false;
                // After the Animator is turned off, the arrow image is set back to plain white.
                StageSelectUp.color = Color.white;
            }
        }
        else
        {
            // At the top end the up arrow wraps to the first stage, whose flag is at index 0.
            if (AppData.Instance.SaveData.NewStageInfo[0])
            {
                UpAnim.enabled = true;
            }
            else
            {
                UpAnim.enabled = false;
                StageSelectUp.color = Color.white;
            }

        }
        //最初に解放されているステージ数はステージ２なので１から始まるが配列は０からのためマイナス１
        //リストの１番目はnullが入っているので-2
        if (releaseStageList[nowReleaseStageNum] > 1)
        {
            // Index s-2 is the flag of stage s-1 under the stage-minus-1 indexing.
            if (AppData.Instance.SaveData.NewStageInfo[releaseStageList[nowReleaseStageNum] - 2])
            {
                DownAnim.enabled = true;
            }
            else
            {
                DownAnim.enabled = false;
                StageSelectDown.color = Color.white;
            }
        }
        else
        {
            // At stage 1 the down arrow wraps to the last stage, whose flag is at index Count-1.
            if (AppData.Instance.SaveData.NewStageInfo[releaseStageList.Count - 1])
            {
                DownAnim.enabled = true;
            }
            else
            {
                DownAnim.enabled = false;
                StageSelectDown.color = Color.white;
            }
        }
    }
    /// <summary>
    /// 人更新ボタンのアップデートをしているか
    /// </summary>
    private void UpdateModelButton()
    {
        // Unlike the stage arrows, the neighbours here are the previous and next entries of
        // releasePlayerModelList, and the model number found there indexes NewModelInfo directly.
        // With the list {0,2,5} at position 0, left wraps to entry 2 (model 5) and right reads
        // entry 1 (model 2).
        if (nowReleaseModelNum > 0)
        {
            if (AppData.Instance.SaveData.NewModelInfo[releasePlayerModelList[nowReleaseModelNum - 1]])
            {
                LeftAnim.enabled = true;
            }
            else
            {
                LeftAnim.enabled = false;
                PlayerSelectLeft.color = Color.white;
            }
        }
        else
        {
            if (AppData.Instance.SaveData.NewModelInfo[releasePlayerModelList[releasePlayerModelList.Count - 1]])
            {
                LeftAnim.enabled = true;
            }
            else
            {
                LeftAnim.enabled = false;
                PlayerSelectLeft.color = Color.white;
            }
        }
        // The right neighbour exists only while the position is below the last index, Count-1.
        if (nowReleaseModelNum < releasePlayerModelList.Count -1)
        {
            if (AppData.Instance.SaveData.NewModelInfo[releasePlayerModelList[nowReleaseModelNum + 1]])
            {
                RightAnim.enabled = true;
            }
            else
            {
                RightAnim.enabled = false;
                PlayerSelectRight.color = Color.white;
            }
        }
        else
        {
            // On the last entry the right arrow reads the flag of model number 0.
            if (AppData.Instance.SaveData.NewModelInfo[0])
            {
                RightAnim.enabled = true;
            }
            else
            {
                RightAnim.enabled = false;
                PlayerSelectRight.color = Color.white;
            }
        }
    }
    /// <summary>
    ///  ボタンのサウンド設定と処置
    /// </summary>
    public void OnClickButton(int index)
    {
        // The int is cast to the private ButtonIndex enum; Menu, like any value outside the enum,
        // matches no case and does nothing.
        switch ((ButtonIndex)index)
        {
            // The steps run in a fixed order: stop the gimmick tweens, unload the current stage
            // scene, move the position, save, clear the new flag, refresh the arrows, load the new
            // stage scene and refresh the info text.
            case ButtonIndex.StageUp:
                //解放されたステージが一個しかなかったら弾く
                if (releaseStageList.Count != 1)
                {
                    SoundManager.Instance.PlaySE(SE.Button, false, 0, true);
                    //ギミックを消す
                    if (MenuInfo.Instance.stageManager.isMoveGimmick)
                    { 
                        // Passing true to iTween.Stop also stops the tweens on the object's
                        // children.
                        iTween.Stop(MenuInfo.Instance.stageManager.ObjectParent, true);
                    }
                    //読み込んでるステージを一回アンロード
                    SceneController.Instance.UnLoadSceneAdditive((SceneController.SceneName)AppData.Instance.SaveData.NowStage + 2);
                    //解放されたステージを一つスライドさせて選択
                    if (nowReleaseStageNum < releaseStageList.Count - 1)
                    {
                        // Moves one entry forward; from the last entry it wraps, e.g. with {1,2,3}
                        // at position 2 the next press selects position 0, stage 1.
                        nowReleaseStageNum++;
                        stageNum = releaseStageList[nowReleaseStageNum];
                    }
                    else
                    {
                        nowReleaseStageNum = 0;
                        stageNum = releaseStageList[nowReleaseStageNum];
                    }
                    //テキスト情報更新
                    StageText.text = string.Format("Stage {0}", stageNum);
                    //セーブ
                    AppData.Instance.SaveData.NowStage = stageNum;
                    // Flushes PlayerPrefs as soon as the selection changes.
                    PlayerPrefs.Save();
                    //解放されたステージの配列内での位置を保存
                    MenuInfo.Instance.NowReleaseStageNum = nowReleaseStageNum;
                    //新しくステージを解放したときのエフェクト
                    if (AppData.Instance.SaveData.NewStageInfo[stageNum - 1])
                    {
                        // The list is read, changed and assigned back through the property so that
                        // SaveData's setter runs, instead of only changing the returned list.
                        List<bool> newstageInfo = AppData.Instance.SaveData.NewStageInfo;
                        newstageInfo[stageNum - 1] = false;
                        AppData.Instance.SaveData.NewStageInfo = newstageInfo;
                    }
                    //アップデートの更新
                    UpdateStageButton();
                    //ステージ情報読み込み
                    SceneController.Instance.LoadSceneAdditive(AppData.Instance.SaveData.NowStage + 2);
                    // SetStageInfo reads the stageNum field that was just updated, so it has to
                    // come after the new stage has been chosen.
                    SetStageInfo();
                }
                break;

            // Same sequence as StageUp, but the position moves backwards.
            case ButtonIndex.StageDown:
                //解放されたステージが一個しかなかったら弾く
                if (releaseStageList.Count != 1)
                {
                    SoundManager.Instance.PlaySE(SE.Button, false, 0, true);
                    //ギミックを消す
                    if (MenuInfo.Instance.stageManager.isMoveGimmick)
                    { 
                        // The old stage scene is unloaded while SaveData.NowStage still holds the
                        // old number, which is why this comes before NowStage is overwritten.
                        iTween.Stop(MenuInfo.Instance.stageManager.ObjectParent, true);
                    }
                    //読み込んでるステージを一回アンロード
                    SceneController.Instance.UnLoadSceneAdditive((SceneController.SceneName)AppData.Instance.SaveData.NowStage + 2);
                    //解放されたステージを一つスライドさせて選択
                    if (nowReleaseStageNum > 0)
                    {
                        nowReleaseStageNum--;
                        stageNum = releaseStageList[nowReleaseStageNum];
                    }
                    else
                    {
                        // Going below the first entry wraps to the last, e.g. with three released
                        // stages position 0 becomes 2.
                        nowReleaseStageNum = releaseStageList.Count - 1;
                        stageNum = releaseStageList[nowReleaseStageNum];
                    }
                    //テキスト情報更新
                    StageText.text = string.Format("Stage {0}", stageNum);
                    //セーブ
                    AppData.Instance.SaveData.NowStage = stageNum;
                    PlayerPrefs.Save();
                    //解放されたステージの配列内での位置を保存
                    MenuInfo.Instance.NowReleaseStageNum = nowReleaseStageNum;
                    //新しくステージを解放したときのエフェクト
                    if (AppData.Instance.SaveData.NewStageInfo[stageNum - 1])
                    {
                        List<bool> newstageInfo = AppData.Instance.SaveData.NewStageInfo;
                        newstageInfo[stageNum - 1] = false;
                        AppData.Instance.SaveData.NewStageInfo = newstageInfo;
                    }
                    //アップデートの更新
                    UpdateStageButton();
                    //ステージ情報読み込み
                    SceneController.Instance.LoadSceneAdditive(AppData.Instance.SaveData.NowStage + 2);
                    SetStageInfo();
                }
                break;
            //UIのボタンの処置(特に記述してないやつは表示するだけなので、省略)
            case ButtonIndex.PlayerLeft:
                // Steps backwards through the released models with wraparound, swaps the displayed
                // prefab, saves the model number, clears its new flag and writes the list position
                // back to MenuInfo.
                if (releasePlayerModelList.Count != 1)
                {
                    SoundManager.Instance.PlaySE(SE.Button, false, 0, true);
                    if (nowReleaseModelNum > 0)
                    {
                        nowReleaseModelNum -=  1;
                        playerModelNum = releasePlayerModelList[nowReleaseModelNum];
                    }
                    else
                    {
                        nowReleaseModelNum = releasePlayerModelList.Count - 1;
                        playerModelNum = releasePlayerModelList[nowReleaseModelNum];
                    }
                    //モデルのインスタンス化
                    Destroy(instanceModel);
                    // Unity's Destroy takes effect at the end of the frame, so the old and new
                    // model both exist until then.
                    instanceModel = Instantiate(PlayerModelImages[playerModelNum], ObjectParent);
                    AppData.Instance.SaveData.PlayerModel = playerModelNum;
                    PlayerPrefs.Save();
                    //解放されたモデル番号のアップデートがされていたら
                    if (AppData.Instance.SaveData.NewModelInfo[playerModelNum])
                    {
                        // Clears the new flag of the model just chosen, so the arrow that points
                        // to it stops blinking on the next update.
                        List<bool> newModelInfo = AppData.Instance.SaveData.NewModelInfo;
                        newModelInfo[playerModelNum] = false;
                        AppData.Instance.SaveData.NewModelInfo = newModelInfo;
                    }
                    // Called after the flag is cleared so the arrows reflect the new state.
                    UpdateModelButton();
                    //解放されたモデルの配列内での位置を保存
                    MenuInfo.Instance.NowReleaseModelNum = nowReleaseModelNum;
                    // Logs the chosen model number together with the prefab it picked.
                    Debug.Log(string.Format("{0} : {1}", playerModelNum, PlayerModelImages[playerModelNum]));
                }
                break;

            // Mirror of PlayerLeft, moving forwards and wrapping from the last entry back to
            // position 0.
            case ButtonIndex.PlayerRight:
                if (releasePlayerModelList.Count != 1)
                {
                    SoundManager.Instance.PlaySE(SE.Button, false, 0, true);
                    if (nowReleaseModelNum < releasePlayerModelList.Count - 1)
                    {
                        nowReleaseModelNum += 1;
                        playerModelNum = releasePlayerModelList[nowReleaseModelNum];
                    }
                    else
                    {
                        nowReleaseModelNum = 0;
                        playerModelNum = releasePlayerModelList[nowReleaseModelNum];
                    }
                    //モデルのインスタンス化
                    Destroy(instanceModel);
                    instanceModel = Instantiate(PlayerModelImages[playerModelNum], ObjectParent);
                    AppData.Instance.SaveData.PlayerModel = playerModelNum;
                    PlayerPrefs.Save();
                    //解放されたモデル番号のアップデートがされていたら
                    if (AppData.Instance.SaveData.NewModelInfo[playerModelNum])
                    {
                        List<bool> newModelInfo = AppData.Instance.SaveData.NewModelInfo;
                        newModelInfo[playerModelNum] = false;
                        AppData.Instance.SaveData.NewModelInfo = newModelInfo;
                    }
                    UpdateModelButton();
                    //解放されたモデルの配列内での位置を保存
                    MenuInfo.Instance.NowReleaseModelNum = nowReleaseModelNum;
                    Debug.Log(string.Format("{0} : {1}", playerModelNum, PlayerModelImages[playerModelNum]));
                }
                break;

            case ButtonIndex.ViewLeft:
                SoundManager.Instance.PlaySE(SE.Button, false, 0, true);
                // The view wraps within FPP..TPP: pressing left on FPP gives TPP.
                if (viewSelectNum > (int)ViewType.FPP)
                {
                    viewSelectNum--;
                }else
                {
                    viewSelectNum = (int)ViewType.TPP;
                }
                // Formatting the enum prints its name, so the label reads FPP or TPP.
                ViewText.text = string.Format("{0}", (ViewType)viewSelectNum);
                AppData.Instance.SaveData.ViewSelect = viewSelectNum;
                PlayerPrefs.Save();
                break;

            case ButtonIndex.ViewRight:
                SoundManager.Instance.PlaySE(SE.Button, false, 0, true);
                // The view wraps within FPP..TPP: pressing right on TPP gives FPP.
                if (viewSelectNum < (int)ViewType.TPP)
                {
                    viewSelectNum++;
                }
                else
                {
                    viewSelectNum = (int)ViewType.FPP;
                }
                ViewText.text = string.Format("{0}", (ViewType)viewSelectNum);
                AppData.Instance.SaveData.ViewSelect = viewSelectNum;
                PlayerPrefs.Save();
                break;

            // Acts only when the setting actually changes, so pressing the already-selected option
            // plays no sound and changes nothing.
            case ButtonIndex.SupportOn:
                if(!AppData.Instance.SaveData.IsSupportLine)
                {
                    SoundManager.Instance.PlaySE(SE.Button, false, 0, true);
                    AppData.Instance.SaveData.IsSupportLine = true;
                    SupportOnBackImage.color = Color.white;
                    SupportOffBackImage.color = new Color(1, 1, 1, 0.2f);
                }
                break;

            case ButtonIndex.SupportOff:
                if (AppData.Instance.SaveData.IsSupportLine)
                {
                    SoundManager.Instance.PlaySE(SE.Button, false, 0, true);
                    AppData.Instance.SaveData.IsSupportLine = false;
                    SupportOnBackImage.color = new Color(1, 1, 1, 0.2f);
                    SupportOffBackImage.color = Color.white;
                }
                break;

            // Switching to VR requires controller 0 to be connected; otherwise the error panel is
            // shown and IsVR stays false.
            case ButtonIndex.VROn:
                if (!AppData.Instance.SaveData.IsVR)
                {
                    //コントローラーがつながってるか判定
                    if (VvrController.IsConnected(0))
                    {
                        AppData.Instance.SaveData.IsVR = true;
                        VROnBackImage.color = Color.white;
                        VROffBackImage.color = new Color(1, 1, 1, 0.2f);
                        // Reloading this scene makes Start run again and apply the new IsVR value
                        // to XRSettings and the canvas render mode.
                        SceneController.Instance.LoadScene(SceneController.SceneName.StageSelect);
                    }else
                    {
                        ControllerErrorPanel.SetActive(true);
                    }
                }
                break;

            // Switching VR off needs no controller check and reloads the scene in the same way.
            case ButtonIndex.VROff:
                if (AppData.Instance.SaveData.IsVR)
                {
                    AppData.Instance.SaveData.IsVR = false;
                    VROnBackImage.color = new Color(1, 1, 1, 0.2f);
                    VROffBackImage.color = Color.white;
                    SceneController.Instance.LoadScene(SceneController.SceneName.StageSelect);
                }
                break;

            // Leaves the select screen for the Player scene after stopping the select BGM and
            // gimmick tweens and clearing the select-scene flag.
            case ButtonIndex.Start:
                //ボタンが反応しているかどうかのフラグをとる
                if (MenuInfo.Instance.IsButtonActive)
                {
                    //セレクトのBGMを切る
                    SoundManager.Instance.StopBGM(BGM.Select, false);
                    //ギミックを元に戻す
                    if (MenuInfo.Instance.stageManager.isMoveGimmick)
                    { 
                        iTween.Stop(MenuInfo.Instance.stageManager.ObjectParent, true);
                    }
                    // Cleared before the Player scene loads, since Start set it to true while the
                    // select screen was showing.
                    StageManager.isSelectScene = false;
                    //ジャイロを自分の首の角度に調整
                    GameController.GameAngleRot = Input.gyro.attitude;
                    // The arrows object is hidden only in VR mode.
                    if(AppData.Instance.SaveData.IsVR)
                    {
                        MenuInfo.Instance.Arrows.SetActive(false);
                    }
                    SceneController.Instance.LoadScene(SceneController.SceneName.Player);
                }
                break;
        }
    }
    /// <summary>
    /// 描画状態なら操作できるようにする
    /// </summary>
    public void OnEnable()
    {
        // Adds this instance to VRController's UpProcesses list while it is enabled; OnDisable
        // removes it again.
        VRController.Instance.UpProcesses.Add(this);
    }
    /// <summary>
    /// 描画オフになったら操作不可にする
    /// </summary>
    public void OnDisable()
    {
        //シーン移動の際にビームが消えた場合エラーを吐くから一応できるようにした
        if (VRController.Instance != null)
        {
            VRController.Instance.UpProcesses.Remove(this);
        }
    }
    /// <summary>
    /// UIの当たり判定にポインターのレイが当たったらこっちにデータが飛んでくるので判定
    /// </summary>
    public void HitInvoke(RaycastHit2D hit)
    {
        // RaycastHit2D converts to true only when a collider was hit, so misses are ignored.
        if(hit)
        {
            // Buttons are identified by GameObject name, so renaming a button object in the scene
            // silently detaches it from this mapping; names that are not listed do nothing.
            if(hit.collider.gameObject.name == "StartButton")
            {
                OnClickButton((int)ButtonIndex.Start);
            }
            else if (hit.collider.gameObject.name == "StageSelectUpButton")
            {
                OnClickButton((int)ButtonIndex.StageUp);
            }
            else if (hit.collider.gameObject.name == "StageSelectDownButton")
            {
                OnClickButton((int)ButtonIndex.StageDown);
            }
            else if (hit.collider.gameObject.name == "SupportOn")
            {
                OnClickButton((int)ButtonIndex.SupportOn);
            }
            else if (hit.collider.gameObject.name == "SupportOff")
            {
                OnClickButton((int)ButtonIndex.SupportOff);
            }
            else if (hit.collider.gameObject.name == "VROn")
            {
                OnClickButton((int)ButtonIndex.VROn);
            }
            else if (hit.collider.gameObject.name == "VROff")
            {
                OnClickButton((int)ButtonIndex.VROff);
            }
            else if (hit.collider.gameObject.name == "PlayerSelectLeftButton")
            {
                OnClickButton((int)ButtonIndex.PlayerLeft);
            }
            else if (hit.collider.gameObject.name == "PlayerSelectRightButton")
            {
                OnClickButton((int)ButtonIndex.PlayerRight);
            }
            else if (hit.collider.gameObject.name == "ViewSelectButtonLeft")
            {
                OnClickButton((int)ButtonIndex.ViewLeft);
            }
            else if (hit.collider.gameObject.name == "ViewSelectButtonRight")
            {
                OnClickButton((int)ButtonIndex.ViewRight);
            }
            else if (hit.collider.gameObject.name == "StageInfoReset")
            {
                // StageInfoReset opens the confirmation; DeleteButton and CancelDeleteButton then
                // close it through OnClickReset or OnClickCancel.
                SetText();
            }
            else if (hit.collider.gameObject.name == "CancelDeleteButton")
            {
                OnClickCancel();
            }
            else if (hit.collider.gameObject.name == "DeleteButton")
            {
                OnClickReset();
            }
        }
    }
    /// <summary>
    /// ステージ情報表示
    /// </summary>
    public void SetStageInfo()
    {
        // The division is in float, so 0 plays gives NaN or infinity instead of a
        // divide-by-zero exception. The result is truncated, not rounded: 3 clears out of 8 plays
        // shows 37%.
        int clear = (int)((float)AppData.Instance.SaveData.ClearNum[stageNum - 1] / AppData.Instance.SaveData.PlayNum[stageNum - 1] * 100);
            // Any negative result of that cast is shown as 0.
            if(clear < 0)
            clear = 0;
        // For example, 8 plays and 3 clears display as "Play 8 : Clear 3 : Rate 37%".
        StageInfoText.text = string.Format("Play {0} : Clear {1}", AppData.Instance.SaveData.PlayNum[stageNum - 1], AppData.Instance.SaveData.ClearNum[stageNum - 1]) + string.Format(" : Rate {0}%", clear);
    }
    /// <summary>
    /// ステージ情報を破棄する
    /// </summary>
    public void OnClickReset()
    {
        // Both counters for the current stage are set to 0 and written back through their
        // properties; the following SetStageInfo then divides 0 by 0.
        List<int> counts = AppData.Instance.SaveData.PlayNum;
        counts[stageNum - 1] = 0;
        AppData.Instance.SaveData.PlayNum = counts;
        counts = AppData.Instance.SaveData.ClearNum;
        counts[stageNum - 1] = 0;
        AppData.Instance.SaveData.ClearNum = counts;
        PlayerPrefs.Save();
        SetStageInfo();
        ResetPanel.SetActive(false);
        // Moving the pointer by 5 reverses the -5 shift that SetText applied when it opened the
        // panel.
        VRController.Instance.MovePointer(5);
        IgnoreRay.enabled = false;
    }
    /// <summary>
    /// ステージ情報を破棄するのをキャンセルする
    /// </summary>
    public void OnClickCancel()
    {
        // Closes the panel and restores the pointer and IgnoreRay exactly as OnClickReset does,
        // but leaves the counts unchanged.
        ResetPanel.SetActive(false);
        VRController.Instance.MovePointer(5);
        IgnoreRay.enabled = false;
    }
    /// <summary>
    /// ステージを破棄するか選ぶ文章を出す
    /// </summary>
    public void SetText()
    {
        // Shifts the pointer by -5 and enables IgnoreRay while the confirmation panel is open;
        // both are undone by OnClickReset or OnClickCancel.
        VRController.Instance.MovePointer(-5);
        ResetPanel.SetActive(true);
        IgnoreRay.enabled = true;
        // The message follows the device language: English gets English text, the three Chinese
        // variants also switch to AppData's Chinese font, and every other language falls through
        // to the Japanese text.
        switch (Application.systemLanguage)
        {
            case SystemLanguage.English:
                ConfirmationText.text = string.Format("Are you sure you want to\nreset the game data of stage{0}?", stageNum);
                break;
            case SystemLanguage.ChineseSimplified:
            case SystemLanguage.ChineseTraditional:
            case SystemLanguage.Chinese:
                ConfirmationText.text = string.Format("确定要清除stage{0}的游戏数据么", stageNum);
                ConfirmationText.font = AppData.Instance.ChineseFont;
                break;
            default:
                ConfirmationText.text = string.Format("Stage{0}のプレイデータを削除しますか？", stageNum);
                break;
        }
    }

    //ビームのボタンindex
    private enum ButtonIndex
    {
        /// <summary>
        /// OnClickButton receives a plain int and casts it to this enum, so each member's position
        /// fixes the number callers pass, from StageUp 0 to Menu 11.
        /// </summary>
        StageUp,
        StageDown,
        PlayerLeft,
        PlayerRight,
        ViewLeft,
        ViewRight,
        SupportOn,
        SupportOff,
        VROn,
        VROff,
        Start,
        Menu,
    }
    //視点のindex
    private enum ViewType
    {
        /// <summary>
        /// FPP is 1 and TPP is 2; these are the values stored in SaveData.ViewSelect, and the view
        /// buttons wrap between them.
        /// </summary>
        FPP = 1,
        TPP,
    }
}
