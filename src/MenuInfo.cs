/*
 * Runs the menu overlay that is shared across scenes. Initialize loads any missing AppData tables,
 * derives screen correction factors, lays out the canvas for VR world space or screen overlay, and
 * builds the lists of released models and stages; the scene-change handler then shows or hides
 * panels for each scene. Button presses reach OnClick, either directly or from a raycast through
 * HitInvoke, and either load a scene or toggle the menu. Every frame Update shows controller 0's
 * connection state and battery, tracks a long home-button hold for recentering, and shows a wait
 * panel while connecting in VR. Most state it reads and writes lives in AppData's SaveData.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// Implements IButtonInvokable through HitInvoke, the entry point for raycast clicks.
/// </summary>
public class MenuInfo : Util.Singleton.SingletonMonoBehaviour<MenuInfo>, IButtonInvokable
{
    /// <summary>
    /// 列挙子を定義
    /// </summary>
    public enum StatusEnum
    {
        /// <summary>
        /// Values index the inner lists of SaveData.MachineAbility: Speed is slot 0, Turn slot 1.
        /// </summary>
        Speed,   //速度
        Turn     //旋回
    }
    /// <summary>
    /// Values are the ints passed to OnClick; HitInvoke maps collider names onto them.
    /// </summary>
    public enum ButtonIndex
    {
        StageSelect,
        Customize,
        Shop,
        Menu,
        Controller,
        Ok,
        Cancel,
        Option,
        Help
    }
    /// <summary>
    /// Explicit values set the layer numbers; CheckPanel and CheckDistance continue implicitly as
    /// 12 and 13.
    /// </summary>
    public enum Layer
    {
        UI = 5,
        PostProcesing = 8,
        GameOver = 9,
        GameClear = 10,
        StageModel = 11,
        CheckPanel,
        CheckDistance
    }
    public enum ReplayTime
    {
        All = 0,
        ShortTime = 3,
        LongTime = 10,
    }

    //フィールド=================================================
    public const float CanvasScale = 0.1539601f;
    /// <summary>
    /// Reference layout aspect, 1334/750 ≈ 1.779; together with the width and height below it is
    /// the base for every correction factor.
    /// </summary>
    public const float DevelopAspect = 1334f / 750f;
    public const float CanvasPos = 200f;
    public const float CanvasWidth = 1334f;
    public const float CanvasHeight = 750f;

    /// <summary>
    /// Seconds for each half of FadeAnimation, so a full fade in and out takes 1 second.
    /// </summary>
    public const float FadeTime = 0.5f;

    public UnityEngine.UI.Text MoneyText;
    public GameObject Panel;
    public Canvas DontDestroyCanvas;
    public GameObject MenuPanel;
    public GameObject MenuButton;
    public UnityEngine.UI.Image ControllerState;
    public GameObject Reconnection;
    public GameObject ReconnectionButtons;
    public UnityEngine.UI.Text ReconnectionText;
    public BoxCollider2D ControllerStateParent;
    public Material[] StageMaterial;
    public Material[] TransStageMaterial;
    public UnityEngine.UI.Text[] MenuText;
    public RectTransform[] Collider;
    public UnityEngine.UI.Image FadePanel;
    public Transform Parent;
    public GameObject SoldOutImage;
    public GameObject WaitPanel;
    [SerializeField]
    Util.Guage.LineGauge BatteryGauge = null;
    [SerializeField]
    GameObject BatteryGaugeObject = null;
    public GameObject Arrows;

    /// <summary>
    /// Font sizes of MenuText recorded at startup, in the same order; ChangeVRMode always scales
    /// from these, so switching modes repeatedly does not compound.
    /// </summary>
    private int[] defaultMenuTextSize;

    /// <summary>
    /// 在籍中のモデル総数
    /// </summary>
    public int NowReleaseModelNum { get; set; }

    /// <summary>
    /// 在籍中のステージ総数
    /// </summary>
    public int NowReleaseStageNum { get; set; }

    /// <summary>
    /// True while the menu panel is open; OnClick clears it when a menu button loads a scene, so
    /// the panel is closed on arrival.
    /// </summary>
    private bool isMenuOpen;

    public UnityEngine.UI.Text ControllerStateText;

    public float DeviceAspect { get; set; }

    public float DeviceScale { get; set; }

    public float CorrectionWidth { get; set; }

    public float CorrectionHeight { get; set; }

    private string defaultText;

    public StageManager stageManager { get; set; }

    public bool IsButtonActive { get; set; }

    public bool IsOpenHelp { get; set; }

    public List<int> ReleasePlayerModelList { get; set; }

    public List<int> ReleaseStageList { get; set; }

    /// <summary>
    /// Seconds the home button has been held, accumulated by ControllerReset and zeroed on release.
    /// </summary>
    private float time = 0;

    /// <summary>
    /// State for CheckSoldOut: isCheck gates the turn-level pass, and productNum walks LevelDatas
    /// in step with the level lists.
    /// </summary>
    private bool isCheck = true;
    private bool isSoldOut = true;
    int productNum = 0;

    //メソッド===================================================
    protected override void Initialize()
    {
        // The base call runs first, then Init, so the level and machine tables exist before
        // CheckSoldOut and DataSet read them.
        base.Initialize();

        Init();

        // Example at 1920×1080: DeviceAspect ≈ 1.778, DeviceScale ≈ 1.0005, CorrectionWidth =
        // 1920/1334 ≈ 1.439, CorrectionHeight = 1080/750 = 1.44.
        DeviceAspect = (float)Screen.width / Screen.height;
        DeviceScale = DevelopAspect / DeviceAspect;
        CorrectionWidth = Screen.width / CanvasWidth;
        CorrectionHeight = Screen.height / CanvasHeight;
        // Unsubscribed in DestroyEvent, so the handler does not outlive this object.
        SceneManager.activeSceneChanged += OnActiveSceneChanged;

        UpdataText();

        // Must be filled before ChangeVRMode runs, since it reads these sizes.
        defaultMenuTextSize = new int[MenuText.Length];

        for (int i = 0; i < MenuText.Length; i++)
        {
            defaultMenuTextSize[i] = MenuText[i].fontSize;
        }

        DontDestroyCanvas.worldCamera = Camera.main;

        ChangeVRMode();

        SetReleaseData();

        if(Util.Singleton.SingletonMonoBehaviour<AppData>.Instance.SaveData.IsFirstPlay)
        {
            DataSet(0);
        }

        // The status collider is stretched by the same ratios the screen has against the 1334×750
        // layout.
        ControllerStateParent.size = new Vector2(ControllerStateParent.size.x * CorrectionWidth, ControllerStateParent.size.y * CorrectionHeight);
        for (int i = 0; i < StageMaterial.Length; i++)
        {
            // Each material is replaced by a runtime copy, so later changes to these entries leave
            // the project assets untouched.
            StageMaterial[i] = Instantiate(StageMaterial[i]);
        }

        IsButtonActive = true;

        CheckSoldOut();
        if(Util.Singleton.SingletonMonoBehaviour<AppData>.Instance.SaveData.IsSoldOut)
        {
            // Spawned under Parent and scaled uniformly by the width factor.
            GameObject soldOut = Instantiate(SoldOutImage, Parent.position, SoldOutImage.transform.rotation,Parent);
            soldOut.transform.localScale = new Vector3(CorrectionWidth, CorrectionWidth, CorrectionWidth);
        }

        BatteryUpdate();
    }

    private void Init()
    {
        // Each AppData table is loaded only while still null, so repeated calls do not reload data
        // already present.
        if (Util.Singleton.SingletonMonoBehaviour<AppData>.Instance.MachineInfoDatas == null)
        {
            Util.Singleton.SingletonMonoBehaviour<AppData>.Instance.LoadMachineInfoData();
        }

        if (Util.Singleton.SingletonMonoBehaviour<AppData>.Instance.LevelDatas == null)
        {
            Util.Singleton.SingletonMonoBehaviour<AppData>.Instance.LoadLevelData();
        }

        if (Util.Singleton.SingletonMonoBehaviour<AppData>.Instance.PlayerPosDatas == null)
        {
            Util.Singleton.SingletonMonoBehaviour<AppData>.Instance.LoadPlayerPosData();
        }

        if(Util.Singleton.SingletonMonoBehaviour<AppData>.Instance.DescriptionTextDatas == null)
        {
            Util.Singleton.SingletonMonoBehaviour<AppData>.Instance.LoadDescriptionTextData();
        }
    }



    public void OnEnable()
    {
        // Registers with VRController's UpProcesses list; OnDisable removes it again.
        Util.Singleton.SingletonMonoBehaviour<VRController>.Instance.UpProcesses.Add(this);
    }

    public void OnDisable()
    {
        // The VRController singleton can already be gone, so removal is skipped instead of
        // dereferencing null.
        if (Util.Singleton.SingletonMonoBehaviour<VRController>.Instance != null)
        {
            Util.Singleton.SingletonMonoBehaviour<VRController>.Instance.UpProcesses.Remove(this);
        }
    }

    protected override void DestroyEvent()
    {
        base.DestroyEvent();
        SceneManager.activeSceneChanged -= OnActiveSceneChanged;
    }


    private void OnActiveSceneChanged(Scene prevScene, Scene nextScene)
    {
        // Scene names are compared with SceneController.SceneName member names, so each scene must
        // be named exactly like its enum member.
        string scene = nextScene.name;

        if (scene == SceneController.SceneName.StageSelect.ToString())
        {
            Util.Singleton.SingletonMonoBehaviour<VRController>.Instance.gameObject.SetActive(true);
            Panel.SetActive(true);
            Util.Singleton.SingletonMonoBehaviour<VRController>.Instance.ControllerObject.SetActive(true);
        }

        if (scene == SceneController.SceneName.Shop.ToString())
        {
            MoneyText.enabled = true;
        }

        if (scene == SceneController.SceneName.Customize.ToString())
        {
            MoneyText.enabled = true;
        }

        if (scene == SceneController.SceneName.Player.ToString())
        {
            // The Player scene hides the panel and the VR controller object; StageSelect turns
            // them back on.
            Panel.SetActive(false);
            Util.Singleton.SingletonMonoBehaviour<VRController>.Instance.ControllerObject.SetActive(false);
        }
        // A menu button that changed the scene closed the menu.
        MenuPanel.SetActive(isMenuOpen);
        // The main camera can differ per scene, so the canvas is pointed at the current one.
        DontDestroyCanvas.worldCamera = Camera.main;
    }

    public void UpdataText()
    {
        // Shows Money as plain text; call again whenever Money changes.
        MoneyText.text = string.Format("{0}", Util.Singleton.SingletonMonoBehaviour<AppData>.Instance.SaveData.Money.ToString());
    }

    public void ChangeVRMode()
    {

        // VR branch: world-space canvas at the shared position, scale and size, with fonts
        // restored to their recorded sizes.
        if (Util.Singleton.SingletonMonoBehaviour<AppData>.Instance.SaveData.IsVR)
        {
            DontDestroyCanvas.renderMode = RenderMode.WorldSpace;
            DontDestroyCanvas.transform.position = new Vector3(0, 0, CanvasPos);
            DontDestroyCanvas.transform.localScale = new Vector3(CanvasScale, CanvasScale, CanvasScale);
            DontDestroyCanvas.GetComponent<RectTransform>().sizeDelta = new Vector2(CanvasWidth, CanvasHeight);
            for (int i = 0; i < MenuText.Length; i++)
            {
                MenuText[i].fontSize = defaultMenuTextSize[i];
            }

            CorrectionBoxCollider2dSize(Collider);
            Arrows.SetActive(true);
        }
        else
        {
            // Overlay branch: fonts are multiplied by CorrectionWidth, e.g. 30 × 1.439 = 43.17,
            // truncated to 43.
            DontDestroyCanvas.renderMode = RenderMode.ScreenSpaceOverlay;

            for (int i = 0; i < MenuText.Length; i++)
            {
                MenuText[i].fontSize = (int)(defaultMenuTextSize[i] * CorrectionWidth);
            }
            // Colliders are refitted after the layout change so they match each rect's width and
            // height.
            CorrectionBoxCollider2dSize(Collider);

            Arrows.SetActive(false);
        }
        // ChangeIsVR is called in both modes, after the canvas is set up.
        Util.Singleton.SingletonMonoBehaviour<VRController>.Instance.ChangeIsVR();
    }


    private void Update()
    {
        // Polls controller 0 every frame; Disconnecting leaves the icon alpha as it was, and
        // Scanning leaves the text colour unchanged.
        switch (VvrController.ConnectionState(0))
        {
            case VvrConnectionState.Scanning://スキャン中
                ControllerStateText.text = "Scanning";
                ControllerState.color = new Color(1, 1, 1, 0.5f);
                break;
            case VvrConnectionState.Connecting://接続中
                ControllerStateText.text = "Connecting";
                ControllerStateText.color = Color.white;
                ControllerState.color = new Color(1, 1, 1, 0.8f);
                break;
            case VvrConnectionState.Connected://接続済み
                ControllerStateText.text = "Connected";
                ControllerStateText.color = Color.white;
                ControllerState.color = new Color(1, 1, 1, 1f);
                break;
            case VvrConnectionState.Disconnected://切断
                ControllerStateText.text = "Disconnected";
                ControllerStateText.color = Color.red;
                ControllerState.color = new Color(1, 1, 1, 0.3f);
                break;
            case VvrConnectionState.Disconnecting://切断中
                ControllerStateText.text = "Disconnecting";
                ControllerStateText.color = Color.red;
                break;
        }

        ControllerReset();

        // On Android the back button reports as Escape, so it also quits.
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            Application.Quit();
        }

        // The wait panel appears only in VR and only while Connecting; the activeSelf checks avoid
        // calling SetActive when nothing changes.
        if (Util.Singleton.SingletonMonoBehaviour<AppData>.Instance.SaveData.IsVR)
        {
            if (VvrController.ConnectionState(0) == VvrConnectionState.Connecting)
            {
                if (!WaitPanel.activeSelf)
                {
                    WaitPanel.SetActive(true);
                }
            }
            else
            {
                if (WaitPanel.activeSelf)
                {
                    WaitPanel.SetActive(false);
                }
            }
        }
        else
        {
            WaitPanel.SetActive(false);
        }
        BatteryUpdate();
    }

    public void SetReleaseData()
    {
        // Both lists are rebuilt on each call. Models are stored by 0-based index, stages as i +
        // 1. Example: PlayerModelRelease [true, false, true] with PlayerModel 2 gives [0, 2] and
        // NowReleaseModelNum 1.
        ReleasePlayerModelList = new List<int>();
        ReleaseStageList = new List<int>();
        for (int i = 0; i < Util.Singleton.SingletonMonoBehaviour<AppData>.Instance.SaveData.PlayerModelRelease.Count; i++)
        {
            if (Util.Singleton.SingletonMonoBehaviour<AppData>.Instance.SaveData.PlayerModelRelease[i] == true)
            {
                ReleasePlayerModelList.Add(i);

                if (Util.Singleton.SingletonMonoBehaviour<AppData>.Instance.SaveData.PlayerModel == i)
                {
                    // Position of the selected model inside the released list; if the selected
                    // model is not released, the previous value stays.
                    NowReleaseModelNum = ReleasePlayerModelList.Count - 1;
                }
            }
        }

        for (int i = 0; i < Util.Singleton.SingletonMonoBehaviour<AppData>.Instance.SaveData.StageReleaseInfo.Count; i++)
        {
            if (Util.Singleton.SingletonMonoBehaviour<AppData>.Instance.SaveData.StageReleaseInfo[i] == true)
            {
                // Stage numbers start at 1, so NowStage is compared with i + 1.
                ReleaseStageList.Add(i + 1);

                if (Util.Singleton.SingletonMonoBehaviour<AppData>.Instance.SaveData.NowStage == i + 1)
                {
                    NowReleaseStageNum = ReleaseStageList.Count - 1;
                }
            }
        }
    }

    /// <summary>
    /// ステージセレクトで選択したモデルに対応する能力値に
    /// 選ばれてる車種(選べるもの)フラグを立てている
    /// </summary>
    /// <param name="index"></param>
    public void DataSet(int index)
    {
        List<List<float>> machineAbility = Util.Singleton.SingletonMonoBehaviour<AppData>.Instance.SaveData.MachineAbility;

        // Catalog Speed and Turn fill slots 0 and 1 and are copied again into slots 2 and 3, so
        // each inner list needs at least four entries.
        machineAbility[index][(int)StatusEnum.Speed] = Util.Singleton.SingletonMonoBehaviour<AppData>.Instance.MachineInfoDatas[index].Speed;
        machineAbility[index][(int)StatusEnum.Turn] = Util.Singleton.SingletonMonoBehaviour<AppData>.Instance.MachineInfoDatas[index].Turn;
        machineAbility[index][2] = Util.Singleton.SingletonMonoBehaviour<AppData>.Instance.MachineInfoDatas[index].Speed;
        machineAbility[index][3] = Util.Singleton.SingletonMonoBehaviour<AppData>.Instance.MachineInfoDatas[index].Turn;

        Util.Singleton.SingletonMonoBehaviour<AppData>.Instance.SaveData.MachineAbility = machineAbility;

        // Flushes PlayerPrefs to disk after the write.
        PlayerPrefs.Save();
    }

    /// <summary>
    /// Buttonをクリックしたら呼ばれる
    /// </summary>
    /// <param name="index"></param>
    public void OnClick(int index)
    {
        switch (index)
        {
            case (int)ButtonIndex.StageSelect://Stageボタン
                // Each scene button loads only when that scene is not already active; otherwise
                // nothing happens and the menu stays open.
                if (SceneManager.GetActiveScene().name != SceneController.SceneName.StageSelect.ToString())
                {
                    Util.Singleton.SingletonMonoBehaviour<SceneController>.Instance.LoadScene(SceneController.SceneName.StageSelect);
                    isMenuOpen = false;
                }
                break;
            case (int)ButtonIndex.Customize://Customizeボタン
                if (SceneManager.GetActiveScene().name != SceneController.SceneName.Customize.ToString())
                {
                    Util.Singleton.SingletonMonoBehaviour<SceneController>.Instance.LoadScene(SceneController.SceneName.Customize);
                    isMenuOpen = false;
                }
                break;
            case (int)ButtonIndex.Shop://Shopボタン
                // The Shop also stays closed once SaveData.IsSoldOut is set.
                if (SceneManager.GetActiveScene().name != SceneController.SceneName.Shop.ToString() && !Util.Singleton.SingletonMonoBehaviour<AppData>.Instance.SaveData.IsSoldOut)
                {
                    Util.Singleton.SingletonMonoBehaviour<SceneController>.Instance.LoadScene(SceneController.SceneName.Shop);
                    isMenuOpen = false;
                }
                break;
            case (int)ButtonIndex.Option://Optionボタン
                if (SceneManager.GetActiveScene().name != SceneController.SceneName.Option.ToString())
                {
                    Util.Singleton.SingletonMonoBehaviour<SceneController>.Instance.LoadScene(SceneController.SceneName.Option);
                    isMenuOpen = false;
                }
                break;
            case (int)ButtonIndex.Help://Helpボタン
                if (SceneManager.GetActiveScene().name != SceneController.SceneName.Help.ToString())
                {
                    Util.Singleton.SingletonMonoBehaviour<SceneController>.Instance.LoadScene(SceneController.SceneName.Help);
                    isMenuOpen = false;
                }
                break;
            case (int)ButtonIndex.Menu://MenuButton
                // Toggles the panel, playing the close or open sound first.
                if (isMenuOpen)
                {
                    Util.Singleton.SingletonMonoBehaviour<Util.Sounds.SoundManager>.Instance.PlaySE(Util.Sounds.SE.CloseMenuSE, false, 0f, true);

                    MenuPanel.SetActive(false);
                    isMenuOpen = false;
                }
                else
                {
                    Util.Singleton.SingletonMonoBehaviour<Util.Sounds.SoundManager>.Instance.PlaySE(Util.Sounds.SE.OpenMenuSE, false, 0f, true);

                    MenuPanel.SetActive(true);
                    isMenuOpen = true;
                }
                break;
            case (int)ButtonIndex.Controller:
                // A connect request is sent only from Disconnected or Disconnecting; other states
                // are left alone.
                if (VvrController.ConnectionState(0) == VvrConnectionState.Disconnected || VvrController.ConnectionState(0) == VvrConnectionState.Disconnecting)
                {
                    VvrController.ConnectRequest(0, null);
                }
                break;
        }
    }

    /// <summary>
    /// Run through StartCoroutine: disconnects controller 0, checks each frame until it reports
    /// Disconnected, then asks to connect again.
    /// </summary>
    public IEnumerator ReconnectionCoroutine()
    {
        VvrController.DisconnectRequest(0);
        yield return new WaitWhile(() => VvrController.ConnectionState(0) != VvrConnectionState.Disconnected);
        VvrController.ConnectRequest(0, null);
    }

    /// <summary>
    /// コントローラーの再接続
    /// </summary>
    public void ControllerReset()
    {
        // While VRController is in its Game state and GameController is None, Start, Game or
        // Pause, the home button is ignored; any other GameController state falls through.
        if (Util.Singleton.SingletonMonoBehaviour<VRController>.Instance.GameStatus == VRController.GameState.Game)
        {
            switch (Util.Singleton.SingletonMonoBehaviour<GameController>.Instance.GameStatus)
            {
                case GameController.GameState.None:
                case GameController.GameState.Start:
                case GameController.GameState.Game:
                case GameController.GameState.Pause:
                    return;
            }
        }

        // Hold time builds up while the button is down; on release a hold of at least 1 second
        // recenters tracking (1.2 s recenters, 0.6 s does not), and the count resets either way.
        if (VvrController.HomeButton(0))
        {
            time += Time.deltaTime;
        }
        if (VvrController.HomeButtonUp(0))
        {
            if (time >= 1f)
            {
                UnityEngine.XR.InputTracking.Recenter();
            }
            time = 0f;
        }
    }

    public void CorrectionText(UnityEngine.UI.Text[] correctionText)
    {
        if (!Util.Singleton.SingletonMonoBehaviour<AppData>.Instance.SaveData.IsVR)
        {
            // Unlike ChangeVRMode this scales the current size, so calling it twice on the same
            // texts applies the factor twice; in VR the texts are left as they are.
            for (int i = 0; i < correctionText.Length; i++)
            {
                correctionText[i].fontSize = (int)(correctionText[i].fontSize * CorrectionWidth);
            }
        }
    }

    public void CorrectionBoxCollider2dSize(RectTransform[] objectSize)
    {
        // In VRController's Game state the rects carry 3D BoxColliders, sized with zero depth;
        // elsewhere BoxCollider2D. Each rect must have the matching component.
        if (Util.Singleton.SingletonMonoBehaviour<VRController>.Instance.GameStatus == VRController.GameState.Game)
        {
            foreach (RectTransform rectTransform in objectSize)
            {
                rectTransform.GetComponent<BoxCollider>().size = new Vector3(rectTransform.rect.width, rectTransform.rect.height, 0);
            }
        }
        else
        {
            foreach (RectTransform rectTransform in objectSize)
            {
                rectTransform.GetComponent<BoxCollider2D>().size = new Vector2(rectTransform.rect.width, rectTransform.rect.height);
            }
        }
    }

    public void FadeAnimation()
    {
        FadePanel.enabled = true;

        // iTween calls FadeUpdate, FadeOut and PanelOff by name, so renaming them breaks the
        // chain: fade in to full alpha, then back out, then hide the panel.
        iTween.ValueTo(gameObject, iTween.Hash("from", 0, "to", 1, "time", FadeTime, "onUpdate", "FadeUpdate", "oncomplete", "FadeOut", "oncompletetarget", gameObject));
    }
    void FadeOut()
    {
        iTween.ValueTo(gameObject, iTween.Hash("from", 1, "to", 0, "time", FadeTime, "onUpdate", "FadeUpdate", "oncomplete", "PanelOff", "oncompletetarget", gameObject));
    }

    void FadeUpdate(float fade)
    {
        // Only alpha changes; the panel keeps its colour.
        FadePanel.color = new Color(FadePanel.color.r, FadePanel.color.g, FadePanel.color.b, fade);
    }
    void PanelOff()
    {
        FadePanel.enabled = false;
    }

    /// <summary>
    /// ステージデータを格納
    /// </summary>
    /// <param name="data"></param>
    public void SetStageData(StageManager data)
    {
        stageManager = data;
    }

    /// <summary>
    /// プレイヤーのレベルが上がり尽くしたか調べるメソッド
    /// </summary>
    public void CheckSoldOut()
    {
        // Speed levels are checked first; any entry that differs from the matching LevelDatas
        // count marks the shop as not sold out and stops. Example: SpeedLevel [3, 5] against
        // counts [3, 5] moves on to turn levels; TurnLevel [3, 4] then fails at the second entry.
        foreach (var level in Util.Singleton.SingletonMonoBehaviour<AppData>.Instance.SaveData.SpeedLevel)
        {
            if (level != Util.Singleton.SingletonMonoBehaviour<AppData>.Instance.LevelDatas[productNum].Count)
            {
                isCheck = false;
                isSoldOut = false;
                Util.Singleton.SingletonMonoBehaviour<AppData>.Instance.SaveData.IsSoldOut = false;
                break;
            }
            productNum += 1;
        }

        if (isCheck == true)
        {
            productNum = 0;
            // Turn levels are compared with the same LevelDatas entry per product as speed levels.
            foreach (var level in Util.Singleton.SingletonMonoBehaviour<AppData>.Instance.SaveData.TurnLevel)
            {
                if (level != Util.Singleton.SingletonMonoBehaviour<AppData>.Instance.LevelDatas[productNum].Count)
                {
                    isSoldOut = false;
                    Util.Singleton.SingletonMonoBehaviour<AppData>.Instance.SaveData.IsSoldOut = false;
                    break;
                }
                productNum += 1;
            }

            // Sold out is set only when every speed and turn level equals its count.
            if (isSoldOut == true)
            {
                Util.Singleton.SingletonMonoBehaviour<AppData>.Instance.SaveData.IsSoldOut = true;
            }
        }
        
        PlayerPrefs.Save();
    }

    public void BatteryUpdate()
    {
        // The gauge is shown only while controller 0 is connected, and is reset before each new
        // value.
        if(VvrController.IsConnected(0))
        {
            if(!BatteryGaugeObject.activeSelf)
            {
                BatteryGaugeObject.SetActive(true);
            }

            BatteryGauge.GuageReset();
            float level = VvrController.BatteryLevel(0);
            BatteryGauge.SetValue(level);

            // At 30 or below, the first gauge image is tinted red.
            if(level <= 30)
            {
                BatteryGauge.GuageImages[0].GetComponent<UnityEngine.UI.Image>().color = Color.red;
            }
        }
        else
        {
            BatteryGaugeObject.SetActive(false);
        }
    }

    public void HitInvoke(RaycastHit2D hit)
    {
        // RaycastHit2D converts to false when nothing was hit; clicks are also dropped while help
        // is open.
        if (IsOpenHelp == false && hit)
        {
            // Routing goes by GameObject name, so the collider objects must keep these exact
            // names.
            if (hit.collider.gameObject.name == "StageSelect")
            {
                OnClick((int)MenuInfo.ButtonIndex.StageSelect);
            }

            if (hit.collider.gameObject.name == "Customize")
            {
                OnClick((int)MenuInfo.ButtonIndex.Customize);
            }

            if (hit.collider.gameObject.name == "Shop")
            {
                OnClick((int)MenuInfo.ButtonIndex.Shop);
            }

            if (hit.collider.gameObject.name == "Option")
            {
                OnClick((int)MenuInfo.ButtonIndex.Option);
            }

            if (hit.collider.gameObject.name == "MenuButton")
            {
                OnClick((int)MenuInfo.ButtonIndex.Menu);
            }

            if (hit.collider.gameObject.name == "ControllerState")
            {
                OnClick((int)MenuInfo.ButtonIndex.Controller);
            }

            if (hit.collider.gameObject.name == "OKButton")
            {
                OnClick((int)MenuInfo.ButtonIndex.Ok);
            }

            if (hit.collider.gameObject.name == "CancelButton")
            {
                OnClick((int)MenuInfo.ButtonIndex.Cancel);
            }

            if (hit.collider.gameObject.name == "Help")
            {
                OnClick((int)MenuInfo.ButtonIndex.Help);
            }
        }
    }
}
