/*
 * Runs one play session of a stage as a state machine: a countdown, the live run, the result
 * screen after a collision, then a replay loop. Update dispatches on GameStatus each frame, and
 * elapsedTime is the clock for each phase, reset as phases change. OnTrigger is the entry point
 * when the player collides: in Finish it works out the reward, stars, clear rate or failure
 * progress and saves them, and in every state it schedules ReplayStartCoroutine. That coroutine
 * fades to black, reloads the stage scene, puts the player back and enters Replay. During replay,
 * touch, mouse or VR joystick input nudges the camera around the player through JoyStickMove,
 * SwipeController and CameraMove. Result buttons arrive as UI calls or, in VR, through
 * HitInvoke3D, after OnEnable registers this object with VRController.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using Util.Sounds;
using System;
using System.Collections.Generic;
using Util.Singleton;
using Util.Guage;

/// <summary>
/// Singleton scene controller. It also acts as a button target for VRController's 2D and 3D raycast
/// lists.
/// </summary>
public class GameController : SingletonMonoBehaviour<GameController> , IButtonInvokable, IButtonInvokable3D
{
    /// <summary>
    /// Indexed first by the save data's PlayerModel and then by material slot. FadeCoroutine copies
    /// these back onto the player body before each replay.
    /// </summary>
    [SerializeField] private List<MaterialList> _materialList = new List<MaterialList>();

    public GameObject InstancePlayer { get; set; }

    /// <summary>
    /// The spawned player's Animator. It is enabled on game over, and during replay it is told to
    /// play the "Break" state.
    /// </summary>
    private Animator Anim;
    public Animator CameraAnim;

    /// <summary>
    /// Countdown length in seconds. The same value offsets the replay clock and delays the blue
    /// trail in FadeCoroutine.
    /// </summary>
    private const int countTime = 3;
    /// <summary>
    /// World units the replay camera moves per CameraMove call. The step is not scaled by
    /// Time.deltaTime.
    /// </summary>
    private const float cameraSpeed = 0.005f;
    private const float xCameraRange = 0.3f;
    private const float yCameraRange = 0.3f;
    private const float zCameraRange = 0.3f;
    private const float correction = 0.01f;
    private const int firstNum = 1000;
    /// <summary>
    /// Capacity of the trajectory line. Once it holds this many points, Update scrolls the line
    /// instead of growing it.
    /// </summary>
    public const int ListLength = 500;
    /// <summary>
    /// Longest distance the six failure rays in OnTrigger can reach.
    /// </summary>
    private const int rayLength = 30;
    /// <summary>
    /// In VR the start and pause back panels are sized to this multiple of the screen size.
    /// </summary>
    private const int panelSize = 5;
    [SerializeField]
    private int Count;

    [SerializeField] private GameObject Cube;
    [SerializeField] private GameObject[] SupportLine;
    [SerializeField] private GameObject[] PlayerModel;
    [SerializeField] private MeshRenderer PointerMesh;
    [SerializeField] private GameObject Pointer;
    [SerializeField] private GameObject ControllerSphere;
    [SerializeField] private GameObject Outline;

    [SerializeField] private Transform Goal;

    [SerializeField] private GameObject ReplayImageObject;

    [SerializeField] private Animator FinishAnim;
    [SerializeField] private Animator FailedAnim;

    [SerializeField] private GameObject FinishGame;
    [SerializeField] private GameObject FailedGameObject;
    [SerializeField] private Text TimeText;
    [SerializeField] private Text FailedTimeText;

    [SerializeField] private Text ClearRateText;
    [SerializeField] private Text GoalDistanceText;
    [SerializeField] private Text SupportText;
    [SerializeField] private Text MoneyText;
    [SerializeField] private Button FinishGameButton;
    [SerializeField] private Button FailedGameButton;

    [SerializeField] private Text CountDownText;
    [SerializeField] private GameObject StartPanel;
    [SerializeField] private Image BackImage;

    public Replay Replay { get; set; }

    [SerializeField] private Transform CameraParent;

    [SerializeField] private GameObject PanelChengeButton;

    [SerializeField] private GameObject PauseImages;
    [SerializeField] private GameObject PauseImage;
    [SerializeField] private GameObject RestartImage;

    [SerializeField] private GameObject PausePanel;

    [SerializeField] private Text ResultText;

    [SerializeField] private Text[] CorrectionText;
    [SerializeField] private RectTransform[] CorrectionCollider;

    [SerializeField] private Image FadePanel;
    [SerializeField] private LineGauge gauge;
    public Camera UICamera;

    [SerializeField] private GameObject[] Star;

    [SerializeField] private GameObject PauseBackPanel;
    [SerializeField] private GameObject StartBackPanel;

    [SerializeField] private Text ReplayTimeText;
    [SerializeField]private GameObject ReplayTimeObject;
    public LineRenderer TrajectoryLine;

    public int CameraAngleNum { get; set; }
    public Collider[] PlayerCollider { get; set; }

    public Transform SupportLinePoint;
    public Transform SupportLinePointParent;
    /// <summary>
    /// Raised by FadeCoroutine once the replay reset begins.
    /// </summary>
    public bool IsPosReset { get; set; }
    public Quaternion PointerStartRot { get; set; }
    public float MoveTime { get; set; }
    /// <summary>
    /// Set through SetCheckData. OnTrigger reads it on game over when the stage's data has
    /// isCheckRay off.
    /// </summary>
    public CheckLength CheckLength { get; set; }

    /// <summary>
    /// Reward for the current run. It is picked by clear tier, or set to 0 on failure, then scaled
    /// for the support line setting and added to Money.
    /// </summary>
    private int getMoney;
    /// <summary>
    /// Chooses which result panel OnClickSkipFinishAnimation and OnClickChangePanelActive act on.
    /// </summary>
    private bool isClear;
    private Player PlayerScript;
    private Camera camera;
    /// <summary>
    /// Stays 0 outside VR. In VR, Initialize sets it, and a non-zero value makes Update re-place
    /// the canvas in front of the camera every frame.
    /// </summary>
    private float distance = 0;
    private float dis;

    /// <summary>
    /// Static, so the gyro attitude taken by Retry and NextStage survives the scene reload they
    /// start.
    /// </summary>
    static public Quaternion GameAngleRot = new Quaternion();
    /// <summary>
    /// Counts the countdown in Start, the run time in Game and the replay clock in Replay. It is
    /// zeroed when the countdown ends and at the end of OnTrigger.
    /// </summary>
    private float elapsedTime = 0;
    /// <summary>
    /// Touch count from the previous frame. A frame that drops from two fingers to one skips the
    /// swipe branch, so lifting a finger after a pinch does not count as a swipe.
    /// </summary>
    private int lastCount = 0;


    private Vector3 lastTouchPos;
    private Vector3 nowTouchPos;

    private float lastDistance;
    private float nowDistance;

    /// <summary>
    /// Set to the spawn position in Initialize and updated only by CameraMove. CameraMove uses it
    /// to carry the camera along by the player's movement, and FadeCoroutine moves the player back
    /// here for the replay.
    /// </summary>
    private Vector3 BeforePlayerPos;

    /// <summary>
    /// Direction the replay camera is nudged each frame. None leaves the camera still.
    /// </summary>
    private enum CameraAngleIndex
    {
        None = 0,
        Up,
        Down,
        Left,
        Right,
        Forward,
        Back,
    }

    /// <summary>
    /// Kept across frames. Input code changes it only on certain events, so the camera keeps
    /// drifting until something sets None.
    /// </summary>
    private CameraAngleIndex index = CameraAngleIndex.None;

    /// <summary>
    /// Rigidbody motion saved by Pause(false) and put back by Pause(true).
    /// </summary>
    private Vector3 velocity;
    private Vector3 angularVelocity;

    private float goalDistance;

    private Vector3 startPos;
    /// <summary>
    /// Failure progress in percent, clamped to 0..99 in OnTrigger. Update fills the gauge up to
    /// this value.
    /// </summary>
    private int rate;
    /// <summary>
    /// Set while the gauge is filling toward rate, and cleared once it gets there.
    /// </summary>
    private bool isFinishAnim;
    /// <summary>
    /// Set on game over so Update waits for FailedAnim to finish before the gauge starts filling.
    /// </summary>
    private bool isCheckAnim;
    /// <summary>
    /// Spawn position, used as the trajectory line's first point when the countdown ends.
    /// </summary>
    private Vector3 behindPlayerPos;
    /// <summary>
    /// Index of the last trajectory point written. It grows by one per Game frame up to ListLength
    /// - 1.
    /// </summary>
    private int lineRendererNum;
    /// <summary>
    /// Number of countdown tick sounds played so far. It is compared with the whole seconds
    /// elapsed.
    /// </summary>
    private int time;
    /// <summary>
    /// Run time split into minutes and seconds when the result is processed. It feeds the result
    /// texts and the replay clock.
    /// </summary>
    private int minute;
    private int second;

    /// <summary>
    /// The player's six local axes, taken once in world space at spawn. OnTrigger casts its failure
    /// rays along them.
    /// </summary>
    private List<Vector3> rayDirections = new List<Vector3>();

    /// <summary>
    /// Scratch buffer for reading, shifting and writing back the trajectory points.
    /// </summary>
    public Vector3[] lineList = new Vector3[ListLength];
    /// <summary>
    /// Handlers keyed by state. The GameStatus setter calls the entry for a state only when the
    /// status actually changes to it.
    /// </summary>
    public readonly Dictionary<GameState, Action> OnStateChange = new Dictionary<GameState, Action>();
    #region GameStateLayer
    /// <summary>
    /// OnTrigger handles a collision as the run's result only when the status is already Finish. It
    /// handles replay collisions in Replay and ReplayInterval.
    /// </summary>
    public enum GameState
    {
        None,
        Start,
        Game,
        Finish,
        Replay,
        ReplayInterval,
        Pause,
    }

    /// <summary>
    /// Values are compared with GameObject.layer. By implicit numbering, GameOver is 9 and
    /// GameClear is 10.
    /// </summary>
    public enum Layer
    {
        UI = 5,
        Player = 8,
        GameOver,
        GameClear,
    }

    private GameState _GameStatus = GameState.None;
    public GameState GameStatus
    {
        get
        {
            return _GameStatus;
        }

        set
        {
            // Assigning the current value does nothing, so each transition fires its handler once.
            if (value != _GameStatus)
            {
                _GameStatus = value;

                if (OnStateChange.ContainsKey(value))
                {
                    // The null-conditional call tolerates a key that is registered with a null
                    // handler.
                    OnStateChange[value]?.Invoke();
                }
            }
        }
    }
    #endregion

    /// <summary>
    /// Runs once when the singleton is created. It fades in, starts the countdown, loads the stage
    /// scene additively, spawns the chosen player model, sets the canvas up for VR if needed, and
    /// places the player at the stage's start position.
    /// </summary>
    protected override void Initialize()
    {
        base.Initialize();
        // Collects garbage, lets pending finalizers run, then collects again, so objects released
        // by finalizers are also reclaimed before the stage is built.
        System.GC.Collect();
        System.GC.WaitForPendingFinalizers();
        System.GC.Collect();
        SingletonMonoBehaviour<MenuInfo>.Instance.IsButtonActive = true;
        SingletonMonoBehaviour<MenuInfo>.Instance.FadePanel.gameObject.SetActive(false);
        FadeOut();
        // Entering Start makes Update run the countdown. It also fires any Start handler.
        GameStatus = GameState.Start;
        SingletonMonoBehaviour<VRController>.Instance.GameStatus = VRController.GameState.Game;
        SingletonMonoBehaviour<MenuInfo>.Instance.CorrectionText(CorrectionText);
        SingletonMonoBehaviour<MenuInfo>.Instance.CorrectionBoxCollider2dSize(CorrectionCollider);
        Replay = new Replay();
        // The stage scene's build index is NowStage + 2. FadeCoroutine unloads and reloads the
        // same index.
        SingletonMonoBehaviour<SceneController>.Instance.LoadSceneAdditive(SingletonMonoBehaviour<AppData>.Instance.SaveData.NowStage + 2);

        InstancePlayer = Instantiate(PlayerModel[SingletonMonoBehaviour<AppData>.Instance.SaveData.PlayerModel]);
        PlayerScript = InstancePlayer.GetComponent<Player>();
        // Every collider on the player body. FadeCoroutine re-enables all of them before a replay.
        PlayerCollider = PlayerScript.PlayerBody.GetComponents<Collider>();
        PlayerScript.SupportLine.SetActive(SingletonMonoBehaviour<AppData>.Instance.SaveData.IsSupportLine);
        PlayerScript.SupportLine.GetComponent<SupportLine>().SetLine();

        Anim = InstancePlayer.GetComponent<Animator>();
        camera = GetComponent<Canvas>().worldCamera;

        if (!SingletonMonoBehaviour<AppData>.Instance.SaveData.IsVR)
        {
            // Outside VR the gyro is turned on so Retry and NextStage can read its attitude.
            Input.gyro.enabled = true;
        }
        else
        {
            StartBackPanel.SetActive(true);
            StartBackPanel.GetComponent<RectTransform>().sizeDelta = new Vector2(Screen.width * panelSize, Screen.height * panelSize);
            // Makes the start panel fully transparent, keeping its colour, so only the enlarged
            // back panel shows behind the countdown in VR.
            StartPanel.GetComponent<Image>().color = new Color(StartPanel.GetComponent<Image>().color.r, StartPanel.GetComponent<Image>().color.g, StartPanel.GetComponent<Image>().color.b, 0);

            PauseBackPanel.SetActive(true);
            PauseBackPanel.GetComponent<RectTransform>().sizeDelta = new Vector2(Screen.width * panelSize, Screen.height * panelSize);

            // Finds the world point under the canvas centre, then switches the canvas to world
            // space and moves it to twice that offset from the camera. The distance kept for later
            // is doubled once more. For example, if the centre is 1 unit from the camera, the
            // canvas is first placed at 2 units, and from the next Update on CanvasSetPos holds it
            // at 4.
            Vector2 screenCenter = RectTransformUtility.WorldToScreenPoint(camera, transform.position);
            Vector3 worldPoint = Vector3.zero;
            RectTransformUtility.ScreenPointToWorldPointInRectangle(GetComponent<RectTransform>(), screenCenter, camera, out worldPoint);
            GetComponent<Canvas>().renderMode = RenderMode.WorldSpace;
            worldPoint = ((worldPoint - camera.transform.position) * 2) + camera.transform.position;
            distance = (worldPoint - camera.transform.position).magnitude * 2;
            transform.position = worldPoint;

        }

        // NowStage counts from 1, so the stage's position data sits at NowStage - 1.
        PlayerPosCsv posData = SingletonMonoBehaviour<AppData>.Instance.PlayerPosDatas[SingletonMonoBehaviour<AppData>.Instance.SaveData.NowStage - 1];
        startPos = new Vector3(posData.xPos, posData.yPos, posData.zPos);
        InstancePlayer.transform.position = startPos;
        // The pointer takes the player's x and y but keeps its own z.
        Pointer.transform.position = new Vector3(InstancePlayer.transform.position.x, InstancePlayer.transform.position.y, Pointer.transform.position.z);
        PlayerScript.CameraParent.transform.position = InstancePlayer.transform.position;
        BeforePlayerPos = InstancePlayer.transform.position;

        // Scales the outline by the stage's scale value.
        Outline.transform.localScale *= posData.scale;

        elapsedTime = 0;

        rayDirections = new List<Vector3>()
        {
            InstancePlayer.transform.up,
            -InstancePlayer.transform.up,
            InstancePlayer.transform.forward,
            -InstancePlayer.transform.forward,
            InstancePlayer.transform.right,
            -InstancePlayer.transform.right
        };

        behindPlayerPos = InstancePlayer.transform.position;

        SupportLinePointParent.position = Pointer.transform.position;
    }

    /// <summary>
    /// iTween calls this by name every tween update. Only the alpha changes; the panel's colour
    /// stays the same.
    /// </summary>
    private void FadeUpdate(float fade)
    {
        FadePanel.color = new Color(FadePanel.color.r, FadePanel.color.g, FadePanel.color.b, fade);
    }

    /// <summary>
    /// Fades the panel from opaque to clear over MenuInfo.FadeTime. When done it calls PanelOff to
    /// disable the Image.
    /// </summary>
    private void FadeOut()
    {
        iTween.ValueTo(
       this.gameObject, iTween.Hash("from", 1, "to", 0, "time", MenuInfo.FadeTime, "onUpdate", "FadeUpdate", "oncomplete", "PanelOff", "oncompletetarget", this.gameObject));
    }

    private void PanelOff()
    {
        FadePanel.enabled = false;
    }

    //ステージ開始時にステージ情報のところ行ってチェックポイントとチェックポイント間の距離をあらかじめ格納しておく
    public void SetCheckData(CheckLength data)
    {
        CheckLength = data;
    }
    //UIの情報を変更

    private void CanvasSetPos()
    {
        transform.position = camera.transform.position + transform.forward * distance;
        transform.rotation = camera.transform.rotation;
        SingletonMonoBehaviour<MenuInfo>.Instance.DontDestroyCanvas.transform.rotation = transform.rotation;
        SingletonMonoBehaviour<MenuInfo>.Instance.DontDestroyCanvas.transform.position = transform.position;

    }

    //プレイヤーが何かと当たったら
    public void OnTrigger(Collider other)
    {
        PlayerScript.BlueTrajectoryLine.Stop();
        if (GameStatus == GameState.Finish)
        {
            SingletonMonoBehaviour<SoundManager>.Instance.StopBGM(BGM.Game, false);
            PauseImages.SetActive(false);

            // Zero-based stage index for the per-stage lists and the position data.
            int stageNum = SingletonMonoBehaviour<AppData>.Instance.SaveData.NowStage - 1;

            ControllerSphere.SetActive(false);
            PanelChengeButton.SetActive(true);

            // The play count goes up before either result text is built, so the shown rate
            // includes this attempt. The list is written back through the SaveData property.
            List<int> playNum = SingletonMonoBehaviour<AppData>.Instance.SaveData.PlayNum;
            playNum[SingletonMonoBehaviour<AppData>.Instance.SaveData.NowStage - 1]++;
            SingletonMonoBehaviour<AppData>.Instance.SaveData.PlayNum = playNum;

            // Truncates the run time to whole seconds. For example, 125.7 s gives minute 2 and
            // second 5. The result texts show this unpadded, as "2:5".
            minute = (int)elapsedTime / 60;
            second = (int)elapsedTime % 60;

            if (SingletonMonoBehaviour<AppData>.Instance.SaveData.IsVR)
            {
                // In VR the canvas is resized to the menu canvas size, the controller is shown for
                // the result buttons, and the persistent canvas is lined up with this one.
                GetComponent<RectTransform>().sizeDelta = new Vector2(MenuInfo.CanvasWidth, MenuInfo.CanvasHeight);
                SingletonMonoBehaviour<VRController>.Instance.ControllerObject.SetActive(true);
                SingletonMonoBehaviour<MenuInfo>.Instance.DontDestroyCanvas.transform.rotation = transform.rotation;
                SingletonMonoBehaviour<MenuInfo>.Instance.DontDestroyCanvas.transform.position = transform.position;
            }
            switch (other.gameObject.layer)
            {
                case (int)Layer.GameClear:
                    SingletonMonoBehaviour<SoundManager>.Instance.PlaySE(SE.Clear);
                    // The tiers compare truncated seconds. With fastTime 30 and slowTime 60: 29.9
                    // s earns expensiveMoney and every star, 45 s earns middleMoney and all stars
                    // but the last, and 60 s earns cheapMoney and only the first star.
                    if ((int)elapsedTime < SingletonMonoBehaviour<AppData>.Instance.PlayerPosDatas[stageNum].fastTime)
                    {
                        getMoney = SingletonMonoBehaviour<AppData>.Instance.PlayerPosDatas[stageNum].expensiveMoney;
                        for (int i = 0; i < Star.Length; i++)
                        {
                            Star[i].SetActive(true);
                        }
                    }
                    else if ((int)elapsedTime < SingletonMonoBehaviour<AppData>.Instance.PlayerPosDatas[stageNum].slowTime)
                    {
                        getMoney = SingletonMonoBehaviour<AppData>.Instance.PlayerPosDatas[stageNum].middleMoney;
                        for (int i = 0; i < Star.Length - 1; i++)
                        {
                            Star[i].SetActive(true);
                        }
                    }
                    else
                    {
                        getMoney = SingletonMonoBehaviour<AppData>.Instance.PlayerPosDatas[stageNum].cheapMoney;
                        Star[0].SetActive(true);
                    }
                    FinishGame.SetActive(true);
                    FinishGameButton.enabled = true;
                    isClear = true;
                    FinishAnim.enabled = true;

                    // Counted on every clear, so the rate below reflects it. For example, 2 clears
                    // in 4 plays followed by a clear shows "3/5(60%)".
                    List<int> clearNum = SingletonMonoBehaviour<AppData>.Instance.SaveData.ClearNum;
                    clearNum[SingletonMonoBehaviour<AppData>.Instance.SaveData.NowStage - 1]++;
                    SingletonMonoBehaviour<AppData>.Instance.SaveData.ClearNum = clearNum;

                    TimeText.text = string.Format("{0}:{1}", minute, second);

                    SupportText.text = string.Format("{0}/{1}", SingletonMonoBehaviour<AppData>.Instance.SaveData.ClearNum[stageNum], SingletonMonoBehaviour<AppData>.Instance.SaveData.PlayNum[stageNum]) +
                        string.Format("({0}%)", (int)((float)SingletonMonoBehaviour<AppData>.Instance.SaveData.ClearNum[stageNum] / SingletonMonoBehaviour<AppData>.Instance.SaveData.PlayNum[stageNum] * 100));
                    MoneyText.text = getMoney.ToString();
                    // Only the first clear of a stage marks it cleared and unlocks the next one.
                    // NowStage, which counts from 1, is the zero-based index of the next stage.
                    // When it equals the list count this is the last stage, and nothing is
                    // unlocked.
                    if (!SingletonMonoBehaviour<AppData>.Instance.SaveData.ClearInfo[SingletonMonoBehaviour<AppData>.Instance.SaveData.NowStage - 1])
                    {
                        List<bool> clearInfo = SingletonMonoBehaviour<AppData>.Instance.SaveData.ClearInfo;
                        clearInfo[SingletonMonoBehaviour<AppData>.Instance.SaveData.NowStage - 1] = true;
                        SingletonMonoBehaviour<AppData>.Instance.SaveData.ClearInfo = clearInfo;

                        List<bool> stageReleaseInfo = SingletonMonoBehaviour<AppData>.Instance.SaveData.StageReleaseInfo;
                        List<bool> newStageInfo = SingletonMonoBehaviour<AppData>.Instance.SaveData.NewStageInfo;
                        if (SingletonMonoBehaviour<AppData>.Instance.SaveData.NowStage != stageReleaseInfo.Count)
                        {
                            stageReleaseInfo[SingletonMonoBehaviour<AppData>.Instance.SaveData.NowStage] = true;
                            newStageInfo[SingletonMonoBehaviour<AppData>.Instance.SaveData.NowStage] = true;
                        }
                        SingletonMonoBehaviour<AppData>.Instance.SaveData.StageReleaseInfo = stageReleaseInfo;
                        SingletonMonoBehaviour<AppData>.Instance.SaveData.NewStageInfo = newStageInfo;
                        SingletonMonoBehaviour<MenuInfo>.Instance.SetReleaseData();
                    }
                    break;
                // Game over plays the break effect, enables the player, camera and failure
                // animators, and pays nothing. It then computes rate, how far along the course the
                // player got.
                case (int)Layer.GameOver:
                    SingletonMonoBehaviour<SoundManager>.Instance.PlaySE(SE.Break);

                    PlayerScript.StartParticle(other);

                    Anim.enabled = true;
                    CameraAnim.enabled = true;
                    FailedAnim.enabled = true;
                    getMoney = 0;
                    FailedGameObject.SetActive(true);
                    FailedGameButton.enabled = true;
                    isClear = false;
                    isCheckAnim = true;
                    // Ray mode treats the goal's x scale as the full distance. It casts six rays
                    // of up to 30 units on the CheckDistance layer and keeps the shortest hit.
                    // This local distance shadows the canvas field of the same name.
                    if (SingletonMonoBehaviour<AppData>.Instance.PlayerPosDatas[stageNum].isCheckRay)
                    {
                        goalDistance = Goal.lossyScale.x;
                        int checkDistanceMask = LayerMask.GetMask("CheckDistance");
                        RaycastHit hit;
                        float distance = 1000;
                        foreach (var direction in rayDirections)
                        {
                            Physics.Raycast(InstancePlayer.transform.position, direction, out hit, rayLength, checkDistanceMask);
                            // A ray that hits nothing leaves hit.distance at 0, so the non-zero
                            // test keeps misses from winning as the nearest hit.
                            if (distance > hit.distance && hit.distance != 0)
                            {
                                distance = hit.distance;
                            }
                        }

                        // For example, a goal scale of 10 and a nearest hit at 4 gives 60. If no
                        // ray hits, the distance stays 1000, the result is negative and it is
                        // clamped to 0.
                        rate = (int)(((goalDistance - distance) / goalDistance) * 100);
                    }
                    else
                    {
                        // Course mode updates the nearest course and its checkpoint index from the
                        // player's position. It then measures from the previous checkpoint, or, at
                        // checkpoint 0, subtracts the distance to checkpoint 0 from the last
                        // StageLength entry.
                        CheckLength.UpdateCourse(InstancePlayer.transform.position);
                        float checkPointDistance = 0;
                        if (CheckLength.CheckPointNum[CheckLength.NearCourseNum] == 0)
                        {
                            checkPointDistance = CheckLength.StageLength[CheckLength.NearCourseNum][CheckLength.StageLength[CheckLength.NearCourseNum].Count - 1] -
                           Vector3.Distance(InstancePlayer.transform.position, CheckLength.CourseList[CheckLength.NearCourseNum].CheckPoint[CheckLength.CheckPointNum[CheckLength.NearCourseNum]].position);
                        }
                        else
                        {
                            checkPointDistance = Vector3.Distance(InstancePlayer.transform.position, CheckLength.CourseList[CheckLength.NearCourseNum].CheckPoint[CheckLength.CheckPointNum[CheckLength.NearCourseNum] - 1].position);
                        }
                        // For example, with StageLength [100, 60, 20], checkpoint index 1 and 15
                        // units past checkpoint 0, the rate is (100 - (60 - 15)) / 100 * 100 = 55.
                        rate = (int)(((CheckLength.StageLength[CheckLength.NearCourseNum][0] - (CheckLength.StageLength[CheckLength.NearCourseNum][CheckLength.CheckPointNum[CheckLength.NearCourseNum]] - checkPointDistance))
                            / CheckLength.StageLength[CheckLength.NearCourseNum][0]) * 100);
                    }
                    // Capped at 99, so a failed run never shows as 100 percent.
                    if (rate > 99)
                    {
                        rate = 99;
                    }
                    else if (rate < 0)
                    {
                        rate = 0;
                    }

                    FailedTimeText.text = string.Format("{0}:{1}", minute, second);
                    // Uses the same format as the clear text, but the clear count has not been
                    // increased, so only the play count grew for this attempt.
                    ClearRateText.text = string.Format("{0}/{1}", SingletonMonoBehaviour<AppData>.Instance.SaveData.ClearNum[stageNum], SingletonMonoBehaviour<AppData>.Instance.SaveData.PlayNum[stageNum]) +
                        string.Format("({0}%)", (int)((float)SingletonMonoBehaviour<AppData>.Instance.SaveData.ClearNum[stageNum] / SingletonMonoBehaviour<AppData>.Instance.SaveData.PlayNum[stageNum] * 100));

                    // Resets the gauge. Update fills it to rate once the failure animation has
                    // finished.
                    gauge.Init(null, null);
                    break;
            }
            // The reward is 1.5 times higher with the support line off, truncated to an int. For
            // example, 25 becomes 37. A failure's 0 stays 0.
            getMoney = (int)(getMoney * (SingletonMonoBehaviour<AppData>.Instance.SaveData.IsSupportLine ? 1 : 1.5f));
            SingletonMonoBehaviour<AppData>.Instance.SaveData.Money += getMoney;
            SingletonMonoBehaviour<MenuInfo>.Instance.UpdataText();
            // Saves to PlayerPrefs right after Money is updated.
            PlayerPrefs.Save();
        }
        else if (GameStatus == GameState.Replay || GameStatus == GameState.ReplayInterval)
        {
            switch (other.gameObject.layer)
            {
                case (int)Layer.GameOver:
                    SingletonMonoBehaviour<SoundManager>.Instance.PlaySE(SE.Break);
                    PlayerScript.StartParticle(other);
                    // During replay the crash plays the "Break" state directly instead of enabling
                    // the failure UI.
                    Anim.Play("Break");

                    CameraAnim.enabled = true;
                    break;
            }
        }
        // Each collision starts its own timer, so each one leads to another fade and replay reset
        // after five seconds.
        StartCoroutine(ReplayStartCoroutine());
        elapsedTime = 0;
    }


    /// <summary>
    /// Leaves for stage select. It acts only while MenuInfo allows buttons, pauses no state, stops
    /// moving stage objects' tweens, starts a fade to black, then requests the scene load.
    /// </summary>
    public void Restart()
    {
        if (SingletonMonoBehaviour<MenuInfo>.Instance.IsButtonActive)
        {
            if (SingletonMonoBehaviour<MenuInfo>.Instance.stageManager.isMoveGimmick)
            {
                iTween.Stop(SingletonMonoBehaviour<MenuInfo>.Instance.stageManager.ObjectParent, true);
            }
            FadePanel.enabled = true;
            iTween.ValueTo(
           this.gameObject, iTween.Hash("from", 0, "to", 1, "time", MenuInfo.FadeTime, "onUpdate", "FadeUpdate"));

            SingletonMonoBehaviour<SceneController>.Instance.LoadScene(SceneController.SceneName.StageSelect);
            SingletonMonoBehaviour<VRController>.Instance.GameStatus = VRController.GameState.Select;
            if (SingletonMonoBehaviour<AppData>.Instance.SaveData.IsVR)
            {
                SingletonMonoBehaviour<VRController>.Instance.ControllerObject.SetActive(true);
            }
        }
    }

    public IEnumerator ReplayStartCoroutine()
    {
        // Leaves five seconds for the result screen or crash effect before the replay fade begins.
        yield return new WaitForSeconds(5);
        ReplayStart();
    }

    /// <summary>
    /// Starts with ReplayStart's fade to black. After FadeTime it resets the scene for the replay,
    /// then waits out the countdown before restarting the trail.
    /// </summary>
    private IEnumerator FadeCoroutine()
    {
        yield return new WaitForSeconds(MenuInfo.FadeTime);

        PlayerScript.ParticleSmoke.Stop();
        PlayerScript.ParticleSmoke.gameObject.SetActive(false);

        IsPosReset = true;
        // Unloading and reloading the stage scene resets its objects for the replay.
        SingletonMonoBehaviour<SceneController>.Instance.UnLoadSceneAdditive((SceneController.SceneName)(SingletonMonoBehaviour<AppData>.Instance.SaveData.NowStage + 2));
        SingletonMonoBehaviour<SceneController>.Instance.LoadSceneAdditive(SingletonMonoBehaviour<AppData>.Instance.SaveData.NowStage + 2);
        // The status is still Finish only on the first replay after a run, so the replay image is
        // turned on then.
        if (GameStatus == GameState.Finish)
        {
            ReplayImageObject.SetActive(true);
        }

        GameStatus = GameState.Replay;
        // Puts the camera rig 0.2 units behind the start point. That is inside CameraMove's 0.3
        // range, so the user can steer it at once.
        CameraParent.position = BeforePlayerPos-CameraParent.forward * 0.2f;
        InstancePlayer.transform.position = BeforePlayerPos;
        foreach (var item in PlayerCollider)
        {
            item.enabled = true;
        }

        Material[] mat;
        // Assigns a fresh array sized to the model's material count, reads it back, fills every
        // slot from _materialList and assigns it again. This restores the body's materials.
        PlayerScript.PlayerBody.GetComponent<MeshRenderer>().materials = new Material[SingletonMonoBehaviour<AppData>.Instance.MachineInfoDatas[SingletonMonoBehaviour<AppData>.Instance.SaveData.PlayerModel].MaterialNum];

        mat = PlayerScript.PlayerBody.GetComponent<MeshRenderer>().materials;
        for (int i = 0; i < SingletonMonoBehaviour<AppData>.Instance.MachineInfoDatas[SingletonMonoBehaviour<AppData>.Instance.SaveData.PlayerModel].MaterialNum; i++)
        {
            mat[i] = _materialList[SingletonMonoBehaviour<AppData>.Instance.SaveData.PlayerModel].List[i];
        }

        PlayerScript.PlayerBody.GetComponent<MeshRenderer>().materials = mat;

        // Cuts the trajectory down to a single point at the origin and clears the buffer.
        TrajectoryLine.positionCount = 1;
        TrajectoryLine.SetPosition(0, Vector3.zero);

        lineList = new Vector3[ListLength];
        SingletonMonoBehaviour<SoundManager>.Instance.PlayBGM(BGM.Game);
        // Waits the same countdown as a live run before the blue trail plays, matching the replay
        // clock's offset.
        yield return new WaitForSeconds(countTime);
        PlayerScript.BlueTrajectoryLine.Play();

    }

    /// <summary>
    /// Fades to black. When that finishes it chains into FadeOut, which fades back in.
    /// FadeCoroutine runs alongside, so the reset happens while the screen is dark.
    /// </summary>
    public void ReplayStart()
    {
        FadePanel.enabled = true;
        iTween.ValueTo(
        this.gameObject, iTween.Hash("from", 0, "to", 1, "time", MenuInfo.FadeTime, "onUpdate", "FadeUpdate", "oncomplete", "FadeOut", "oncompletetarget", this.gameObject));
        StartCoroutine(FadeCoroutine());
    }

    /// <summary>
    /// Reloads the Player scene to play the same stage again. It acts only while MenuInfo allows
    /// buttons, and it saves the gyro attitude into the static GameAngleRot first.
    /// </summary>
    public void Retry()
    {
        if (SingletonMonoBehaviour<MenuInfo>.Instance.IsButtonActive)
        {
            SingletonMonoBehaviour<SoundManager>.Instance.StopBGM(BGM.Game, false);
            if (SingletonMonoBehaviour<MenuInfo>.Instance.stageManager.isMoveGimmick)
            {
                iTween.Stop(SingletonMonoBehaviour<MenuInfo>.Instance.stageManager.ObjectParent, true);
            }
            FadePanel.enabled = true;
            iTween.ValueTo(
           this.gameObject, iTween.Hash("from", 0, "to", 1, "time", MenuInfo.FadeTime, "onUpdate", "FadeUpdate"));
            GameAngleRot = Input.gyro.attitude;
            SingletonMonoBehaviour<SceneController>.Instance.LoadScene(SceneController.SceneName.Player);
        }
    }

    /// <summary>
    /// Passing true resumes: the state returns to Game, the music and moving objects resume and the
    /// saved Rigidbody velocities are restored. Passing false pauses: the velocities are saved and
    /// zeroed, then the music and tweens pause. Outside VR it swaps the pause and restart images;
    /// in VR it toggles the controller.
    /// </summary>
    public void Pause(bool isPause)
    {
        if (isPause)
        {
            GameStatus = GameState.Game;
            SingletonMonoBehaviour<SoundManager>.Instance.ResumBGM();
            PlayerScript.Rigid.velocity = velocity;
            PlayerScript.Rigid.angularVelocity = angularVelocity;
            if (!SingletonMonoBehaviour<AppData>.Instance.SaveData.IsVR)
            {
                PauseImage.SetActive(true);
                RestartImage.SetActive(false);
            }
            else
            {
                SingletonMonoBehaviour<VRController>.Instance.ControllerObject.SetActive(false);
            }

            PausePanel.SetActive(false);
            if (SingletonMonoBehaviour<MenuInfo>.Instance.stageManager.isMoveGimmick)
            {
                iTween.Resume(SingletonMonoBehaviour<MenuInfo>.Instance.stageManager.ObjectParent, true);
            }
        }
        else
        {
            GameStatus = GameState.Pause;
            SingletonMonoBehaviour<SoundManager>.Instance.PauseBGM(BGM.Game);
            velocity = PlayerScript.Rigid.velocity;
            angularVelocity = PlayerScript.Rigid.angularVelocity;
            PlayerScript.Rigid.velocity = Vector3.zero;
            PlayerScript.Rigid.angularVelocity = Vector3.zero;

            if (!SingletonMonoBehaviour<AppData>.Instance.SaveData.IsVR)
            {
                PauseImage.SetActive(false);
                RestartImage.SetActive(true);
                
            }else
            {
                SingletonMonoBehaviour<VRController>.Instance.ControllerObject.SetActive(true);
            }
            PausePanel.SetActive(true);
            if (SingletonMonoBehaviour<MenuInfo>.Instance.stageManager.isMoveGimmick)
            {
                iTween.Pause(SingletonMonoBehaviour<MenuInfo>.Instance.stageManager.ObjectParent, true);
            }
        }
    }

    public void HitInvoke(RaycastHit2D hit)
    {

    }
    private void Update()
    {
        switch (GameStatus)
        {
            case GameState.Start:
                // The display counts down from countTime. For example, 1.4 s shows "2".
                elapsedTime += Time.deltaTime;
                CountDownText.text = string.Format("{0}", countTime - (int)elapsedTime);
                // Reaching 3 s zeroes elapsedTime, hides the start panel, anchors the trajectory
                // at the spawn point, and starts the trail and music in Game state.
                if (elapsedTime >= countTime)
                {
                    SingletonMonoBehaviour<SoundManager>.Instance.PlaySE(SE.Go);
                    elapsedTime = 0;
                    StartPanel.SetActive(false);
                    if (!SingletonMonoBehaviour<AppData>.Instance.SaveData.IsVR)
                        PauseImages.SetActive(true);
                    TrajectoryLine.SetPosition(0, behindPlayerPos);
                    PlayerScript.BlueTrajectoryLine.Play();

                    SingletonMonoBehaviour<SoundManager>.Instance.PlayBGM(BGM.Game);
                    GameStatus = GameState.Game;
                }
                // One tick sounds at each whole second: at 0, 1 and 2 s, which makes three ticks.
                // On the frame the countdown ends, elapsedTime has already been zeroed, so no
                // fourth tick plays.
                if ((int)elapsedTime >= time)
                {
                    SingletonMonoBehaviour<SoundManager>.Instance.PlaySE(SE.Count, false, 0.0f, true);
                    time++;
                }
                break;
            case GameState.Game:
                elapsedTime += Time.deltaTime;
                // Adds one point per frame, following the blue trail object, until the line holds
                // ListLength points.
                if (lineRendererNum < ListLength-1)
                {
                    lineRendererNum++;
                    TrajectoryLine.positionCount = lineRendererNum + 1;
                    TrajectoryLine.SetPosition(lineRendererNum, PlayerScript.BlueTrajectoryLine.transform.position);
                }
                else
                {
                    // Once full, the line scrolls: the oldest point drops off and the newest is
                    // appended, so it always shows the last ListLength frames.
                    TrajectoryLine.GetPositions(lineList);
                    for (int i = 0; i < lineList.Length - 1; i++)
                    {
                        lineList[i] = lineList[i + 1];

                    }

                    lineList[lineList.Length - 1] = PlayerScript.BlueTrajectoryLine.transform.position;
                    TrajectoryLine.SetPositions(lineList);
                }
                break;
            case GameState.Finish:
                // In VR, releasing the trigger skips the result animation.
                if((SingletonMonoBehaviour<AppData>.Instance.SaveData.IsVR && VvrController.TriggerUp(0)))
                {
                    OnClickSkipFinishAnimation(isClear);
                }
                // Each frame shifts the points one place toward the start and writes the player's
                // position as the last point. A player standing still pulls the whole trail onto
                // itself within positionCount frames.
                TrajectoryLine.GetPositions(lineList);
                for (int i = 0; i < lineList.Length - 1; i++)
                {
                    lineList[i] = lineList[i + 1];

                }

                lineList[TrajectoryLine.positionCount-1] = InstancePlayer.transform.position;
                TrajectoryLine.SetPositions(lineList);
                break;
            case GameState.Replay:
                elapsedTime += Time.deltaTime;
                // The replay starts with the same 3-second countdown (countTime) as a live run, so
                // the replay clock is elapsedTime minus countTime. It is held at the recorded time
                // once the run's length has passed. Example: a run of 1:05 shows "01:05 / 01:05"
                // from second 68 on.
                if (elapsedTime > countTime && elapsedTime - countTime <= minute * 60 + second)
                {
                    int minu = (int)(elapsedTime-countTime) / 60;
                    int sec = (int)(elapsedTime-countTime) % 60;
                    ReplayTimeText.text = string.Format("{0}:{1} / {2}:{3}", minu.ToString("D2"), sec.ToString("D2"), minute.ToString("D2"), second.ToString("D2"));
                }
                else if (elapsedTime - countTime > minute * 60 + second)
                {
                    ReplayTimeText.text = string.Format("{0}:{1} / {2}:{3}", minute.ToString("D2"), second.ToString("D2"), minute.ToString("D2"), second.ToString("D2"));
                }
                else
                {
                    ReplayTimeText.text = string.Format("00:00 / {0}:{1}", minute.ToString("D2"), second.ToString("D2"));
                }

                // The replay camera can be steered during Replay and ReplayInterval.
                JoyStickMove();

                break;
            case GameState.ReplayInterval:
                JoyStickMove();
                // ReplayInterval pins the clock at the full run time.
                ReplayTimeText.text = string.Format("{0}:{1} / {2}:{3}", minute.ToString("D2"), second.ToString("D2"), minute.ToString("D2"), second.ToString("D2"));
                break;
        }

        if (distance != 0)
        {
            CanvasSetPos();
        }

        // Adds rate per second, so the gauge reaches its target in about one second. For example,
        // a rate of 60 adds 60 per second. Filling stops once Value is at or above rate.
        if (isFinishAnim)
        {
            if (gauge.Value >= rate)
            {
                isFinishAnim = false;
            }
            else
            {
                gauge.AddValue(rate * Time.deltaTime);
                isCheckAnim = false;
            }
        }

        if (isCheckAnim)
        {
            // Waits for one full play of the failure animation on layer 0 before the gauge starts.
            if (FailedAnim.GetCurrentAnimatorStateInfo(0).normalizedTime >= 1)
            {
                isFinishAnim = true;
            }
        }
    }


    /// <summary>
    /// In VR with the trigger held, stick up or down zooms the camera forward or back. Without the
    /// trigger, the four straight directions move it up, down, left or right. Any other direction
    /// leaves index unchanged, and Neutral stops the camera. Outside VR, touch or mouse input is
    /// read instead. CameraMove runs after either.
    /// </summary>
    private void JoyStickMove()
    {
        if (SingletonMonoBehaviour<AppData>.Instance.SaveData.IsVR)
        {
            if (VvrController.Trigger(0))
            {
                switch (VvrController.JoystickAction(0))
                {
                    case VvrJoystickAction.Up:
                    case VvrJoystickAction.UpLeft:
                    case VvrJoystickAction.UpRight:
                        index = CameraAngleIndex.Forward;
                        break;
                    case VvrJoystickAction.Down:
                    case VvrJoystickAction.DownLeft:
                    case VvrJoystickAction.DownRight:
                        index = CameraAngleIndex.Back;
                        break;
                    case VvrJoystickAction.Neutral:
                        index = CameraAngleIndex.None;
                        break;
                }
            }
            else
            {
                switch (VvrController.JoystickAction(0))
                {
                    case VvrJoystickAction.Up:
                        index = CameraAngleIndex.Up;
                        break;
                    case VvrJoystickAction.Down:
                        index = CameraAngleIndex.Down;
                        break;
                    case VvrJoystickAction.Left:
                        index = CameraAngleIndex.Left;
                        break;
                    case VvrJoystickAction.Right:
                        index = CameraAngleIndex.Right;
                        break;
                    case VvrJoystickAction.Neutral:
                        index = CameraAngleIndex.None;
                        break;
                }
            }
        }else
        {
            SwipeController();
        }

        CameraMove();
    }


    /// <summary>
    /// With no touches the mouse drives swipes, one finger drives swipes, and two fingers pinch to
    /// zoom.
    /// </summary>
    private void SwipeController()
    {
        if (Input.touchCount == 0)
        {
            if (Input.GetMouseButton(0))
            {
                // On the press frame the start position is recorded first, so that frame's Swipe
                // sees no movement.
                if (Input.GetMouseButtonDown(0))
                {
                    lastTouchPos = Input.mousePosition;
                }

                Swipe(Input.mousePosition);
            }
            else if (Input.GetMouseButtonUp(0))
            {
                index = CameraAngleIndex.None;
            }
        }
        else if (Input.touchCount == 1 && lastCount <= 1)
        {
            Touch touch = Input.GetTouch(0);

            if (touch.phase == TouchPhase.Began)
            {
                lastTouchPos = touch.position;
            }
            else if (touch.phase == TouchPhase.Moved)
            {
                Swipe(touch.position);
            }
            else
            {
                index = CameraAngleIndex.None;
            }
        }
        else if (Input.touchCount >= 2)
        {
            Touch touch1 = Input.GetTouch(0);
            Touch touch2 = Input.GetTouch(1);

            // The moment the second finger touches sets the pinch baseline. Spreading the fingers
            // moves the camera forward; pinching or holding the same gap moves it back.
            if (touch2.phase == TouchPhase.Began)
            {
                lastDistance = Vector2.Distance(touch1.position, touch2.position);
            }
            else if (touch1.phase == TouchPhase.Ended || touch2.phase == TouchPhase.Ended)
            {
                index = CameraAngleIndex.None;
            }
            else if (touch1.phase == TouchPhase.Moved || touch2.phase == TouchPhase.Moved)
            {
                nowDistance = Vector2.Distance(touch1.position, touch2.position);
                if (nowDistance > lastDistance)
                {
                    index = CameraAngleIndex.Forward;
                }
                else
                {
                    index = CameraAngleIndex.Back;
                }
                lastDistance = nowDistance;
            }
        }

        lastCount = Input.touchCount;
    }

    /// <summary>
    /// The larger axis of the move since the last call picks the direction. A tie counts as
    /// horizontal. A move with no x change matches neither branch and leaves index as it was. For
    /// example, going from (100,100) to (90,130) has dy 30 &gt; dx 10 with y rising, so it is Up.
    /// The current point then becomes the base for the next call.
    /// </summary>
    private void Swipe(Vector3 pos)
    {
        nowTouchPos = pos;

        if (nowTouchPos.x < lastTouchPos.x)
        {
            if (Mathf.Abs(lastTouchPos.x - nowTouchPos.x) < Mathf.Abs(lastTouchPos.y - nowTouchPos.y))
            {
                if (nowTouchPos.y < lastTouchPos.y)
                {
                    index = CameraAngleIndex.Down;
                }
                else if (nowTouchPos.y > lastTouchPos.y)
                {
                    index = CameraAngleIndex.Up;
                }
            }
            else
            {
                index = CameraAngleIndex.Left;
            }
        }
        else if (nowTouchPos.x > lastTouchPos.x)
        {
            if (Mathf.Abs(lastTouchPos.x - nowTouchPos.x) < Mathf.Abs(lastTouchPos.y - nowTouchPos.y))
            {
                if (nowTouchPos.y < lastTouchPos.y)
                {
                    index = CameraAngleIndex.Down;
                }
                else if (nowTouchPos.y > lastTouchPos.y)
                {
                    index = CameraAngleIndex.Up;
                }
            }
            else
            {
                index = CameraAngleIndex.Right;
            }
        }
        lastTouchPos = nowTouchPos;
    }

    /// <summary>
    /// First moves the camera rig by the player's movement since the last call, so it follows the
    /// player. While it is within 0.3 units, it then takes one cameraSpeed step along the main
    /// camera's axis, but only if the step keeps it within 0.3. For example, at 0.297 a step away
    /// would reach 0.302 and is refused.
    /// </summary>
    private void CameraMove()
    {
        CameraParent.position = CameraParent.position + new Vector3(InstancePlayer.transform.position.x - BeforePlayerPos.x,
            InstancePlayer.transform.position.y - BeforePlayerPos.y, InstancePlayer.transform.position.z - BeforePlayerPos.z);
        float instanceCameraPlayer = Vector3.Distance(InstancePlayer.transform.position, CameraParent.position);

        if (instanceCameraPlayer < 0.3f)
        {
            switch (index)
            {
                case CameraAngleIndex.Up:
                    dis = Vector3.Distance(InstancePlayer.transform.position, CameraParent.position + Camera.main.transform.up * cameraSpeed);
                    if (dis < 0.3f)
                    {
                        CameraParent.position = CameraParent.position + Camera.main.transform.up * cameraSpeed;

                    }
                    break;
                case CameraAngleIndex.Down:
                    dis = Vector3.Distance(InstancePlayer.transform.position, CameraParent.position - Camera.main.transform.up * cameraSpeed);
                    if (dis < 0.3f)
                    {
                        CameraParent.position = CameraParent.position - Camera.main.transform.up * cameraSpeed;
                    }
                    break;
                case CameraAngleIndex.Left:
                    dis = Vector3.Distance(InstancePlayer.transform.position, CameraParent.position - Camera.main.transform.right * cameraSpeed);
                    if (dis < 0.3f)
                    {
                        CameraParent.position = CameraParent.position - Camera.main.transform.right * cameraSpeed;
                    }
                    break;
                case CameraAngleIndex.Right:
                    dis = Vector3.Distance(InstancePlayer.transform.position, CameraParent.position + Camera.main.transform.right * cameraSpeed);
                    if (dis < 0.3f)
                    {
                        CameraParent.position = CameraParent.position + Camera.main.transform.right * cameraSpeed;
                    }
                    break;
                case CameraAngleIndex.Forward:
                    dis = Vector3.Distance(InstancePlayer.transform.position, CameraParent.position + Camera.main.transform.forward * cameraSpeed);
                    if (dis < 0.3f)
                    {
                        CameraParent.position = CameraParent.position + Camera.main.transform.forward * cameraSpeed;
                    }
                    break;
                case CameraAngleIndex.Back:
                    dis = Vector3.Distance(InstancePlayer.transform.position, CameraParent.position - Camera.main.transform.forward * cameraSpeed);
                    if (dis < 0.3f)
                    {
                        CameraParent.position = CameraParent.position - Camera.main.transform.forward * cameraSpeed;
                    }
                    break;
            }
        }

        BeforePlayerPos = InstancePlayer.transform.position;
    }


    /// <summary>
    /// Jumps the current result animation to its end by playing layer 0 at normalized time 1. On
    /// failure it also starts the gauge fill straight away instead of waiting for the animation.
    /// </summary>
    public void OnClickSkipFinishAnimation(bool isClear)
    {
        if (isClear)
        {
            if (FinishAnim.GetCurrentAnimatorStateInfo(0).normalizedTime < 1)
            {
                FinishAnim.Play(0, 0, 1);
            }
        }
        else
        {
            if (FailedAnim.GetCurrentAnimatorStateInfo(0).normalizedTime < 1)
            {
                FailedAnim.Play(0, 0, 1);
                isFinishAnim = true;
                isCheckAnim = false;
            }
        }
    }

    /// <summary>
    /// Toggles the current result panel. The label names what the next press will do. Hiding the
    /// panel shows the replay clock. Showing it again jumps the panel's animation to the end, so it
    /// reappears without playing again.
    /// </summary>
    public void OnClickChangePanelActive()
    {
        if (isClear)
        {
            if (FinishGame.activeSelf)
            {
                FinishGame.SetActive(false);
                ResultText.text = "Show";
                ReplayTimeObject.SetActive(true);
            }
            else
            {
                FinishGame.SetActive(true);
                FinishAnim.Play(0, 0, 1);
                ResultText.text = "Hide";
                ReplayTimeObject.SetActive(false);
            }
        }
        else
        {
            if (FailedGameObject.activeSelf)
            {
                FailedGameObject.SetActive(false);
                ResultText.text = "Show";
                ReplayTimeObject.SetActive(true);
            }
            else
            {
                FailedGameObject.SetActive(true);
                FailedAnim.Play(0, 0, 1);
                ResultText.text = "Hide";
                ReplayTimeObject.SetActive(false);
            }
        }
    }

    /// <summary>
    /// Moves on to the next stage. It acts only while MenuInfo allows buttons, stops the music and
    /// moving objects, fades out and saves the gyro attitude before reloading the Player scene.
    /// </summary>
    public void NextStage()
    {
        if (SingletonMonoBehaviour<MenuInfo>.Instance.IsButtonActive)
        {
            SingletonMonoBehaviour<SoundManager>.Instance.StopBGM(BGM.Game, false);
            if (SingletonMonoBehaviour<MenuInfo>.Instance.stageManager.isMoveGimmick)
            {
                iTween.Stop(SingletonMonoBehaviour<MenuInfo>.Instance.stageManager.ObjectParent, true);
            }

            FadePanel.enabled = true;
            iTween.ValueTo(
           this.gameObject, iTween.Hash("from", 0, "to", 1, "time", MenuInfo.FadeTime, "onUpdate", "FadeUpdate"));
            GameAngleRot = Input.gyro.attitude;
            // The stage number moves forward and is saved before the scene reload, so the new
            // scene reads the next stage on Initialize. The last stage is played again.
            if (SingletonMonoBehaviour<AppData>.Instance.SaveData.NowStage != SingletonMonoBehaviour<AppData>.Instance.SaveData.StageReleaseInfo.Count)
            {
                SingletonMonoBehaviour<AppData>.Instance.SaveData.NowStage += 1;
                // The menu's count of released stages goes up together with NowStage.
                SingletonMonoBehaviour<MenuInfo>.Instance.NowReleaseStageNum += 1;
            }
            PlayerPrefs.Save();
            SingletonMonoBehaviour<SceneController>.Instance.LoadScene(SceneController.SceneName.Player);
        }
    }

    /// <summary>
    /// Registers for VRController's 2D button list and 3D raycast list. OnDisable removes both.
    /// </summary>
    public void OnEnable()
    {
        SingletonMonoBehaviour<VRController>.Instance.UpProcesses.Add(this);
        SingletonMonoBehaviour<VRController>.Instance.Processes3D.Add(this);
    }

    //シーンが切り替わったときに実行
    public void OnDisable()
    {
        // Checks that VRController still exists, since it may already be gone during teardown. It
        // then unregisters and stops this object's fade tweens.
        if (SingletonMonoBehaviour<VRController>.Instance != null)
        {
            SingletonMonoBehaviour<VRController>.Instance.UpProcesses.Remove(this);
            SingletonMonoBehaviour<VRController>.Instance.Processes3D.Remove(this);
            iTween.Stop(gameObject);
        }
    }

    /// <summary>
    /// Maps a 3D raycast hit to a result button by the exact GameObject name. Hits with no collider
    /// or any other name are ignored.
    /// </summary>
    public void HitInvoke3D(RaycastHit hit)
    {
        if (hit.collider != null)
        {
            if (hit.collider.gameObject.name == "ResetButton")
            {
                Restart();
            }
            else if (hit.collider.gameObject.name == "RetryButton")
            {
                Retry();
            }
            else if (hit.collider.gameObject.name == "HideButton")
            {
                OnClickChangePanelActive();
            }
            else if (hit.collider.gameObject.name == "NextButton")
            {
                NextStage();
            }
        }
    }
}
