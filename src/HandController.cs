/*
 * Turns the player's input into a steering target. On a VR trigger press or a mouse press it
 * places the Pointer 20 units from the world origin along the aimed direction and sets
 * Player.isClick, so Player.FixedUpdate turns toward it. Each new target also resets the timing
 * that SupportLine.Update uses to swing its marker. In the Game and Start states every physics
 * step appends the player's pose to the GameController's Replay lists, which Player later plays
 * back.
 */
using UnityEngine;
using Util.Singleton;
using UnityEngine.EventSystems;

/// <summary>
/// 操作の矢印の生成
/// スタート位置の設定
/// </summary>
public class HandController : MonoBehaviour
{
    //操作する矢印
    [SerializeField]
    Transform Pointer = default;
    [SerializeField]
    GameObject ControllerObject = default;

    /// <summary>
    /// Controllerの角度
    /// </summary>
    private float posx, posy;
    /// <summary>
    /// プレイヤーの座標
    /// </summary>
    Transform PlayerTransform;
    Player Player;
    float time;
    bool isCount;
    int startFrame;
    Vector3 MoveTarget; //矢印のスタート位置記録用

    // Start is called before the first frame update
    void Start()
    {
        PlayerTransform = SingletonMonoBehaviour<GameController>.Instance.InstancePlayer.transform;
        Player = SingletonMonoBehaviour<GameController>.Instance.InstancePlayer.GetComponent<Player>();
        if (!SingletonMonoBehaviour<AppData>.Instance.SaveData.IsVR)
        {
            ControllerObject.SetActive(false);
        }
        startFrame = Time.frameCount;
        isCount = true;
    }


    // Update is called once per frame
    void Update()
    {
        if (SingletonMonoBehaviour<AppData>.Instance.SaveData.IsVR)
        {
            switch (SingletonMonoBehaviour<GameController>.Instance.GameStatus)
            {
                case GameController.GameState.Game:
                    transform.rotation = VvrController.Orientation(); //コントローラの向きに合わせて矢印を動かす
                    if (VvrController.Trigger())
                    {
                        MoveTarget = transform.position + transform.forward * 20;
                        Pointer.position = MoveTarget;
                        // LookRotation of a position treats it as a direction from the world
                        // origin, so the next line puts the Pointer exactly 20 units from the
                        // origin along that line. For example, a target at (0, 0, 40) ends at (0,
                        // 0, 20).
                        Pointer.rotation = Quaternion.LookRotation(Pointer.position);
                        Pointer.position = Pointer.forward * 20;
                        Player.isClick = true;
                        SetSupportPos();
                    }
                    // The same button calls Pause with false during Game and with true during
                    // Pause.
                    if (VvrController.AppButtonDown())
                        SingletonMonoBehaviour<GameController>.Instance.Pause(false);
                    break;
                case GameController.GameState.Pause:
                    if (VvrController.AppButtonDown())
                        SingletonMonoBehaviour<GameController>.Instance.Pause(true);
                    break;
                    
            }
        }
        else
        {
            switch (SingletonMonoBehaviour<GameController>.Instance.GameStatus)
            {
                case GameController.GameState.Finish:
                    Player.isClick = false;
                    // Once this object is inactive, its Update and FixedUpdate stop, so pose
                    // recording also ends here.
                    gameObject.SetActive(false); //ゴール後矢印の非表示(迷路上にあるため)
                    break;
                case GameController.GameState.Game:
                    if (Input.GetMouseButton(0)&& Input.GetMouseButtonDown(0))
                    {
                        // A press on a UI element returns early, which also skips the follow step
                        // at the end of Update for that frame.
                        if (EventSystem.current.IsPointerOverGameObject(Input.GetTouch(0).fingerId))return;
                        Vector3 pos = Input.mousePosition;
                        pos.z = 20f;
                        Vector3 target = Camera.main.ScreenToWorldPoint(pos);
                        Pointer.position = target;
                        Pointer.rotation = Quaternion.LookRotation(Pointer.position);
                        Pointer.position = Pointer.forward * 20;
                        SetSupportPos();
                    }
                    // isClick is set on every Game frame here, whether or not a press happened.
                    Player.isClick = true;
                    break;
            }   
        }
        transform.position = PlayerTransform.position; //矢印の位置をプレイヤーに合わせる
    }

    private void FixedUpdate()
    {
        // One sample is recorded per physics step, so Player turns ReplayTime seconds into a
        // sample count using its measured step rate.
        if (SingletonMonoBehaviour<GameController>.Instance.GameStatus == GameController.GameState.Game || SingletonMonoBehaviour<GameController>.Instance.GameStatus == GameController.GameState.Start)
        {
            //ゲーム中のプレイヤーの位置と回転を記録
            SingletonMonoBehaviour<GameController>.Instance.Replay.InputPlayerPos.Add(Player.transform.position);
            SingletonMonoBehaviour<GameController>.Instance.Replay.InputPlayerRot.Add(Player.transform.rotation);
        }
    }

    bool isFirst = true; //最初のポインタの回転をとるための判別
    /// <summary>
    /// ポインターの追従に使用
    /// </summary>
    void SetSupportPos()
    {
        // Only the first target zeroes the marker parent's position. Every target records the
        // parent's current rotation as the slerp start and restarts MoveTime, so SupportLine
        // swings from there toward the new Pointer rotation.
        if (isFirst) //最初のポインタの回転をとる
        {
            SingletonMonoBehaviour<GameController>.Instance.SupportLinePointParent.position = Vector3.zero;
            isFirst = false;
        }

        SingletonMonoBehaviour<GameController>.Instance.PointerStartRot = SingletonMonoBehaviour<GameController>.Instance.SupportLinePointParent.rotation;
        SingletonMonoBehaviour<GameController>.Instance.MoveTime = 0f;
    }
}
