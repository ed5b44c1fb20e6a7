/*
 * Drives the VR pointer from the controller reported by VvrController. Each frame it applies the
 * controller orientation, casts a ray on trigger press or release, and hands the hit to the
 * registered button handlers. It also tints the pointer mesh while the trigger is held. In VR mode
 * it turns VR off and returns to stage select after about 10 seconds without a connection.
 * GameStatus chooses between a 2D ray from the main camera (Select) and a 3D ray from
 * GameController's UI camera (Game).
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Util.Singleton;
using UnityEngine.XR;

/// <summary>
/// VRで使うコントローラーを動かすスクリプト
/// </summary>
public class VRController : SingletonMonoBehaviour<VRController>
{
    /// <summary>
    /// In Update its materials turn red while the trigger is held and white otherwise.
    /// </summary>
    [SerializeField] private MeshRenderer Mesh; //見やすいように
    
    //どこに当たったか
    public RaycastHit2D hit { get; set; }
    public RaycastHit hit3D;
    //反映させるトランスフォーム
    public Transform controller { get; set; }
    public Quaternion CorrectionRotation { get; set; }
    public GameObject ControllerObject;
    //物理的な限界値
    private const float verticalLimit = 96f;
    private const float horizontalLimit = 175f;
    private const float rotxLimit = 20f;
    private const float rotyLimit = 30f;
    private enum DevicesName
    {
        None,
        Cardboard,
        Daydream
    }
    //クリックとクリック押しっぱなし
    public bool IsClick
    {
        get
        {
            return VvrController.TriggerUp();
        }
    }
    public bool IsClicking
    {
        get
        {
            return VvrController.Trigger();
        }
    }
    public bool IsClickDown
    {
        get
        {
            return VvrController.TriggerDown();
        }
    }
    private float yLimit;
    private float xLimit;
    
    //VR機器が接続されているか切断されているかを判定する　10秒経ってもだめだったらセレクトに戻る
    private float time;

    public enum GameState
    {
        None,
        Select,
        Game
    }
    public GameState GameStatus { get; set; }
    /// <summary>
    /// These lists are filled from outside; every entry is called on each matching trigger event,
    /// even when the ray hit nothing.
    /// </summary>
    public readonly List<IButtonInvokable> UpProcesses = new List<IButtonInvokable>(); //レイキャストが当たった対象のボタン押下時の処理
    public readonly List<IButtonInvokableDown> DownProcesses = new List<IButtonInvokableDown>(); //レイキャストが当たった対象のボタン押下時の処理
    public readonly List<IButtonInvokable3D> Processes3D = new List<IButtonInvokable3D>(); //レイキャストが当たった対象のボタン押下時の処理
    public Text CheckText;
    private Ray cameraRay = new Ray();

    void Start()
    {
        // Loads the device at supportedDevices index 1, the integer value of
        // DevicesName.Cardboard, so the result depends on the order of that list.
        XRSettings.LoadDeviceByName(XRSettings.supportedDevices[(int)DevicesName.Cardboard]);
        GameStatus = GameState.Select;
        controller = gameObject.transform;
        Input.gyro.enabled = true;
        for(int i = 0; i < Mesh.materials.Length; ++i)
        {
            Mesh.materials[i] = Instantiate(Mesh.materials[i]);
        }
        // The XR flag follows the saved IsVR setting, and ChangeIsVR then places the pointer at
        // the matching distance.
        XRSettings.enabled = SingletonMonoBehaviour<AppData>.Instance.SaveData.IsVR;
        ChangeIsVR();
    }

    void Update()
    {
        if (IsClick)
        {
            switch (GameStatus)
            {
                //セレクト画面での当たり判定
            case GameState.Select:
                // Rays run up to 500 units along the controller's forward direction and only hit
                // the UI layer.
                cameraRay = new Ray(Camera.main.transform.position, transform.forward);
                //カメラから伸びるレイ
                hit = Physics2D.GetRayIntersection(cameraRay, 500,
                    LayerMask.GetMask(GameController.Layer.UI.ToString()));
                foreach(IButtonInvokable process in UpProcesses)
                {
                    process.HitInvoke(hit);
                }
                break;
                //プレイ中
            case GameState.Game:
                cameraRay = new Ray(SingletonMonoBehaviour<GameController>.Instance.UICamera.transform.position, transform.forward);
                //カメラから伸びるレイ
                Physics.Raycast(cameraRay, out hit3D, 500,
                    LayerMask.GetMask(GameController.Layer.UI.ToString()));
                foreach(IButtonInvokable3D process in Processes3D)
                {
                    process.HitInvoke3D(hit3D);
                }
                break;
            }
        }

        // In Game state no new ray is cast here, so DownProcesses receive the 2D hit left over
        // from the last Select-state ray.
        if (IsClickDown)
        {
            switch (GameStatus)
            {
                //セレクト画面での当たり判定
            case GameState.Select:
                cameraRay = new Ray(Camera.main.transform.position, transform.forward);
                //カメラから伸びるレイ
                hit = Physics2D.GetRayIntersection(cameraRay, 500,
                    LayerMask.GetMask(GameController.Layer.UI.ToString()));
                break;
            }
            foreach (IButtonInvokableDown process in DownProcesses)
            {
                process.HitInvokeDown(hit);
            }
        }

        //コントローラーの反映
        switch (GameStatus)
        {
        case GameState.Select:
        case GameState.Game:
            // While disconnected the transform keeps its last rotation.
            if (VvrController.ConnectionState() == VvrConnectionState.Connected)
            {
                controller.rotation = VvrController.Orientation();
            }
            break;
        }

        //VR機能および必要な機器が使えるかどうかを判別する　使えないならセレクトに戻る
        if (SingletonMonoBehaviour<AppData>.Instance.SaveData.IsVR)
        {
            switch (VvrController.ConnectionState())
            {
            case VvrConnectionState.Error:
            case VvrConnectionState.Disconnected:
            case VvrConnectionState.Disconnecting:
            case VvrConnectionState.Scanning:
            case VvrConnectionState.Connecting:
                // At 60 fps this is about 600 frames in any non-connected state. After that the
                // request disconnects, persists IsVR as false, and loads StageSelect.
                time += Time.deltaTime;
                if (time > 10)
                {
                    VvrController.DisconnectRequest();
                    SingletonMonoBehaviour<AppData>.Instance.SaveData.IsVR = false;
                    SingletonMonoBehaviour<SceneController>.Instance.LoadScene(SceneController.SceneName.StageSelect);
                    GameStatus = GameState.Select;
                    time = 0;
                }
                break;
            case VvrConnectionState.Connected:
                time = 0;
                break;
            }
        }

        for (int i = 0; i < Mesh.materials.Length; ++i)
        {
            switch (GameStatus)
            {
            case GameState.Select:
            case GameState.Game:
                //クリックすると見た目が変わるように
                Mesh.materials[i].color = IsClicking ? Color.red : Color.white;
                break;
            }
        }

        // The pointer object is shown or hidden according to the connection only while in Select
        // state.
        if (GameStatus == GameState.Select)
        {
            SetControllerActive();
        }
    }

    public void ChangeIsVR()
    {
        if (SingletonMonoBehaviour<AppData>.Instance.SaveData.IsVR)
        {
            // Pointer depth is 40 in VR and 20 otherwise.
            ControllerObject.transform.localPosition = new Vector3(0, 0, 40);
        }
        else
        {
            ControllerObject.transform.localPosition = new Vector3(0, 0, rotxLimit);
        }
    }
    public void SetControllerActive()
    {
        if (VvrController.IsConnected())
        {
            ControllerObject.SetActive(true);
        }
        else
        {
            ControllerObject.SetActive(false);
        }
    }
    public void MovePointer(float value)
    {
        // Only local z changes, with no bound applied; for example z 40 with value -5 becomes 35.
        ControllerObject.transform.localPosition = new Vector3(0, 0, ControllerObject.transform.localPosition.z + value);
    }
}
