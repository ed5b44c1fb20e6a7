/*
 * Drives the player machine through the game states. During Game it pushes the rigidbody forward
 * each physics step and, once isClick is set, turns it toward the Pointer placed by
 * HandController. It also times its first second of steps to learn how many samples make up a
 * second. A CheckPanel trigger advances the nearest course's checkpoints, and any other trigger
 * ends the run and picks the sample where replay begins. Replay plays back the recorded poses and
 * draws a trail on the GameController's TrajectoryLine, then jumps back ReplayTime seconds and
 * enters ReplayInterval.
 */
using UnityEngine;
using Util.Singleton;
using Util.Sounds;

/// <summary>
/// プレイヤーの制御
/// </summary>
public class Player : MonoBehaviour
{
    /// <summary>
    /// カメラの視点
    /// </summary>
    private enum CameraAngle
    {
        Back, //後ろ
        Front, //前
        Right, //右
        Left, //左
    }

    public GameObject CameraParent = default;
    public Material[] material = default;
    public Transform Pointer = default; //矢印
    /// <summary>
    /// プレイヤーの速度の初期化    
    /// </summary>
    float speed; //速度
    /// <summary>
    /// speed and turnPerformance are entries 2 and 3 of the SaveData.MachineAbility row picked by
    /// PlayerModel, and they are read once in Start.
    /// </summary>
    float turnPerformance; //旋回性能

    [SerializeField]
    LineRenderer Line = default;
    /// <summary>
    /// プレイヤーの本体
    /// </summary>
    public GameObject PlayerBody = default;
    [SerializeField]
    MeshRenderer Mesh = default;

    /// <summary>
    /// ゴール時の煙
    /// </summary>
    public ParticleSystem ParticleSmoke = default;
    /// <summary>
    /// 追従ライン
    /// </summary>
    public GameObject SupportLine = default;
    /// <summary>
    /// リプレイ時の軌跡
    /// </summary>
    public ParticleSystem BlueTrajectoryLine = default;
    bool IsMouseButton;

    /// <summary>
    /// replayCount is the next sample index into the Replay lists. frameCount counts physics steps
    /// during the first second of Game.
    /// </summary>
    int replayCount, frameCount;
    // The sample the replay starts from; the trail counts its points from there.
    int replayStartCount;
    /// <summary>
    /// frameRate stays 0 until a full second has been timed, then holds the number of physics steps
    /// per second.
    /// </summary>
    float time, frameRate;
    Vector3 defaultPointerPos;

    /// <summary>
    /// Index of the first checkpoint not yet hidden. A single counter is shared by all courses.
    /// </summary>
    int beforeNum = 0;

    public bool isClick { get; set; }
    public Vector3 Direction { get; private set; }
    public Rigidbody Rigid { get; set; }

    void Init()
    {
        //マシン情報のロード
        if (SingletonMonoBehaviour<AppData>.Instance.MachineInfoDatas == null)
            SingletonMonoBehaviour<AppData>.Instance.LoadMachineInfoData();
    }

    // Start is called before the first frame update
    void Start()
    {
        Init();
        frameCount = 0;
        Rigid = GetComponent<Rigidbody>();
        int playerModel = SingletonMonoBehaviour<AppData>.Instance.SaveData.PlayerModel;

        //マシン情報の読み込み
        speed = SingletonMonoBehaviour<AppData>.Instance.SaveData.MachineAbility[playerModel][2]; //速度
        turnPerformance = SingletonMonoBehaviour<AppData>.Instance.SaveData.MachineAbility[playerModel][3]; //旋回性能

        // For ViewSelect 1 the mesh takes the inspector's material array. Any other value places
        // the camera parent 0.2 behind and 0.1 above the player.
        if (SingletonMonoBehaviour<AppData>.Instance.SaveData.ViewSelect == 1)
        {
            //マテリアルをすべて透過に
            for (int i = 0; i < Mesh.materials.Length; i++)
                Mesh.materials[i] = Instantiate(Mesh.materials[i]);
            for (int i = 0; i < Mesh.materials.Length; i++)
                Mesh.materials = material;
        }
        else
        {
            CameraParent.transform.position = transform.position + transform.forward * -0.2f + transform.up * 0.1f;
        }

        defaultPointerPos = Pointer.position;
    }

    /// <summary>
    /// プレイヤーの制御
    /// </summary>
    private void FixedUpdate()
    {
        switch (SingletonMonoBehaviour<GameController>.Instance.GameStatus)
        {
            //スタートゲーム画面では速度の加速の制御はなし
            case GameController.GameState.None:
            case GameController.GameState.Finish:
                // Clearing both velocities every step holds the body still outside play.
                Rigid.velocity = Vector3.zero;
                Rigid.angularVelocity = Vector3.zero;
                break;
            case GameController.GameState.Game:
                // Applies a force of speed × 0.1 along the facing each step. Direction keeps the
                // unit velocity, which SupportLine uses to draw its lines, and it is zero while
                // the body is still.
                Rigid.AddForce(transform.forward * speed * 0.1f, ForceMode.Force);
                Direction = Rigid.velocity.normalized;
                if (isClick)
                {
                    Quaternion targetRotation = Quaternion.LookRotation(Pointer.position - transform.position);
                    // Inside FixedUpdate, Time.deltaTime is the fixed step. With a 0.02 step and
                    // turnPerformance 5, each step covers 10% of the remaining angle.
                    transform.rotation = Quaternion.Slerp(transform.rotation, targetRotation, Time.deltaTime * turnPerformance);
                    // Within one unit, the Pointer is pushed one unit further along its own
                    // forward, so the target keeps moving ahead rather than being reached.
                    if (Vector3.Distance(transform.position, Pointer.position) < 1)
                    {
                        Pointer.position = Pointer.position + Pointer.forward;
                    }



                    //ラインの追従
                    Line.SetPosition(0, Line.transform.position);
                    Line.SetPosition(1, Pointer.position);
                }

                // Counts steps until more than one second has built up, then divides; for example,
                // 51 steps over 1.02 seconds gives 50. If the run ends sooner, frameRate stays 0
                // and any number of seconds converts to zero samples.
                if (frameRate == 0f)
                {
                    if (time <= 1)
                    {
                        time += Time.deltaTime;
                        frameCount++;
                    }
                    else
                    {
                        frameRate = frameCount / time;
                    }
                }
                break;
            case GameController.GameState.Replay:
                //記録しておいたデータの再生
                transform.position = SingletonMonoBehaviour<GameController>.Instance.Replay.InputPlayerPos[replayCount];
                transform.rotation = SingletonMonoBehaviour<GameController>.Instance.Replay.InputPlayerRot[replayCount];

                // The trail grows for the first 500 samples of the replay. After that it keeps its
                // length and scrolls, dropping the oldest point and appending the newest.
                if (replayCount - replayStartCount < 500)
                {
                    // The point count is one more than the number of samples played since
                    // replayStartCount. With a start of 100 and replayCount 105, the line has 6
                    // points and the newest is at index 5.
                    SingletonMonoBehaviour<GameController>.Instance.TrajectoryLine.positionCount = replayCount - replayStartCount + 1;
                    //軌跡のラインの可視化
                    SingletonMonoBehaviour<GameController>.Instance.TrajectoryLine.SetPosition(replayCount - replayStartCount, BlueTrajectoryLine.transform.position);
                }
                else
                {
                    //配列の一番左を捨て、一番右にプレイヤーの座標を格納する
                    SingletonMonoBehaviour<GameController>.Instance.TrajectoryLine.GetPositions(SingletonMonoBehaviour<GameController>.Instance.lineList);
                    // The shift works on the GameController's shared lineList buffer, which is
                    // copied out of the line and written back after the newest point goes into the
                    // last slot.
                    for (int i = 0; i < SingletonMonoBehaviour<GameController>.Instance.lineList.Length - 1; i++)
                        SingletonMonoBehaviour<GameController>.Instance.lineList[i] = SingletonMonoBehaviour<GameController>.Instance.lineList[i + 1];
                    SingletonMonoBehaviour<GameController>.Instance.lineList[SingletonMonoBehaviour<GameController>.Instance.lineList.Length - 1] = BlueTrajectoryLine.transform.position;
                    SingletonMonoBehaviour<GameController>.Instance.TrajectoryLine.SetPositions(SingletonMonoBehaviour<GameController>.Instance.lineList);
                }
                replayCount++;

                // At the end of the recording, replay restarts ReplayTime seconds before the end;
                // 1000 samples, ReplayTime 3 and frameRate 50 give 850. A negative result, or
                // Count itself when the product is 0, becomes 0 so the whole run plays.
                // replayStartCount restarts the trail's point count.
                if (replayCount == SingletonMonoBehaviour<GameController>.Instance.Replay.InputPlayerPos.Count)
                {
                    replayCount = SingletonMonoBehaviour<GameController>.Instance.Replay.InputPlayerPos.Count - (int)(SingletonMonoBehaviour<AppData>.Instance.SaveData.ReplayTime * frameRate);

                    if (replayCount < 0 || replayCount == SingletonMonoBehaviour<GameController>.Instance.Replay.InputPlayerPos.Count) replayCount = 0;
                    replayStartCount = replayCount;
                    SingletonMonoBehaviour<GameController>.Instance.GameStatus = GameController.GameState.ReplayInterval;
                }
                break;
            case GameController.GameState.ReplayInterval:
                //配列の一番左を捨て、一番右にプレイヤーの座標を格納する
                SingletonMonoBehaviour<GameController>.Instance.TrajectoryLine.GetPositions(SingletonMonoBehaviour<GameController>.Instance.lineList);
                // Between replays the trail keeps scrolling, appending the player's current
                // position each step at the slot given by the line's point count.
                for (int i = 0; i < SingletonMonoBehaviour<GameController>.Instance.lineList.Length - 1; i++)
                    SingletonMonoBehaviour<GameController>.Instance.lineList[i] = SingletonMonoBehaviour<GameController>.Instance.lineList[i + 1];
                SingletonMonoBehaviour<GameController>.Instance.lineList[SingletonMonoBehaviour<GameController>.Instance.TrajectoryLine.positionCount - 1] = transform.position;
                SingletonMonoBehaviour<GameController>.Instance.TrajectoryLine.SetPositions(SingletonMonoBehaviour<GameController>.Instance.lineList);
                break;
        }
    }
    /// <summary>
    /// プレイヤーの制御
    /// </summary>
    private void Update()
    {
        // Start and Replay only update the camera from the gyro. Game also moves the camera
        // parent, offset behind and above for ViewSelect 2 and placed at the player's position
        // otherwise.
        switch (SingletonMonoBehaviour<GameController>.Instance.GameStatus)
        {
            case GameController.GameState.Start:
                GyroControll();
                break;
            case GameController.GameState.Game:
                IsMouseButton = Input.GetMouseButton(0);
                if (SingletonMonoBehaviour<AppData>.Instance.SaveData.ViewSelect == 2)
                {
                    CameraParent.transform.position = transform.position + transform.forward * -0.2f + transform.up * 0.1f;

                }
                else CameraParent.transform.position = transform.position;
                GyroControll();
                break;
            case GameController.GameState.Replay:
                GyroControll();
                break;
        }
    }
    /// <summary>
    /// ゲームオーバーorゴール判定
    /// </summary>
    private void OnTriggerEnter(Collider other)
    {
        string layerName = LayerMask.LayerToName(other.gameObject.layer);
        if (layerName == "CheckPanel")
        {


            if (SingletonMonoBehaviour<GameController>.Instance.GameStatus == GameController.GameState.Game)
            {
                CheckLength CheckLength = SingletonMonoBehaviour<GameController>.Instance.CheckLength;
                CheckLength.UpdateCourse(transform.position);
                // Checkpoints advance only during Game, on the course that UpdateCourse picks from
                // the player's position. Below the last checkpoint, the count becomes the panel's
                // index + 1 and every checkpoint from beforeNum up to it is hidden; beforeNum 2
                // and panel index 4 give a count of 5 and hide 2, 3 and 4. At or past the last
                // checkpoint, the count is pinned to the last index.
                if (CheckLength.CheckPointNum[CheckLength.NearCourseNum] < CheckLength.CourseList[CheckLength.NearCourseNum].CheckPoint.Count - 1)
                {
                    CheckLength.CheckPointNum[CheckLength.NearCourseNum] = other.GetComponent<CheckPanelInfo>().index + 1;
                    for (int i = beforeNum; i < CheckLength.CheckPointNum[CheckLength.NearCourseNum]; i++)
                    {
                        CheckLength.CourseList[CheckLength.NearCourseNum].CheckPoint[i].gameObject.SetActive(false);


                    }
                    beforeNum = CheckLength.CheckPointNum[CheckLength.NearCourseNum];
                }
                else
                {
                    CheckLength.CheckPointNum[CheckLength.NearCourseNum] = CheckLength.CourseList[CheckLength.NearCourseNum].CheckPoint.Count - 1;
                }
            }
        }
        else
        {
            // Any non-CheckPanel trigger during Game switches the state to Finish and picks the
            // replay start.
            if (SingletonMonoBehaviour<GameController>.Instance.GameStatus == GameController.GameState.Game)
            {
                SingletonMonoBehaviour<GameController>.Instance.GameStatus = GameController.GameState.Finish;

                //リプレイ時間を秒からフレーム数に換算
                switch (SingletonMonoBehaviour<AppData>.Instance.SaveData.ReplayTime)
                {
                    case 0: replayCount = (int)(0 * frameRate); break;
                    case 3: replayCount = SingletonMonoBehaviour<GameController>.Instance.Replay.InputPlayerPos.Count - (int)(3 * frameRate); break;
                    case 10: replayCount = SingletonMonoBehaviour<GameController>.Instance.Replay.InputPlayerPos.Count - (int)(10 * frameRate); break;
                }

                if (replayCount < 0) replayCount = 0;
                replayStartCount = replayCount;
            }
            // OnTrigger runs in any state. Afterwards every listed player collider is disabled, so
            // those colliders raise no further triggers.
            SingletonMonoBehaviour<GameController>.Instance.OnTrigger(other);
            foreach (Collider playerCollider in SingletonMonoBehaviour<GameController>.Instance.PlayerCollider)
            {
                playerCollider.enabled = false;
            }
        }
    }

    /// <summary>
    /// ジャイロセンサー
    /// </summary>
    void GyroControll()
    {
        if (!SingletonMonoBehaviour<AppData>.Instance.SaveData.IsVR)
        {
            // Negating x and y and rotating 90° about X turns the gyro attitude into Unity's
            // left-handed camera frame. GameAngleRot, with its y and z swapped, is combined in
            // before the final −90° turn.
            Quaternion att = Input.gyro.attitude;
            Camera camera = Camera.main;
            Quaternion rot = Quaternion.Euler(90, 0, 0) * new Quaternion(-att.x, -att.y, att.z, att.w);
            Quaternion inv_rot = new Quaternion(GameController.GameAngleRot.x, GameController.GameAngleRot.z, GameController.GameAngleRot.y, GameController.GameAngleRot.w);
            camera.transform.localRotation = Quaternion.Euler(-90, 0, 0) * inv_rot * rot;
        }
    }

    public void StartParticle(Collider other)
    {
        ParticleSmoke.gameObject.SetActive(true);
        // The smoke sits at the point on other's bounds closest to the player and is aimed at the
        // world point (0, 90, 0).
        ParticleSmoke.transform.position = other.ClosestPointOnBounds(transform.position);
        ParticleSmoke.transform.LookAt(new Vector3(0, 90, 0));
        ParticleSmoke.Play();
    }
}
