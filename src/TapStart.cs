/*
 * Handles the title screen's start tap. Awake turns VR off in the saved settings and asks the
 * Android sensor service for gyroscope sensors, showing a localized warning panel when neither the
 * calibrated nor the uncalibrated list has any. OnClick applies saved volumes and calls
 * VRController.ChangeIsVR; while MenuInfo allows button input, it either proceeds to ServiceCheck
 * or requests the coarse location permission, and OnApplicationPause picks the flow up again when
 * the app resumes. ServiceCheck loads the stage select scene directly unless this is the first
 * play, where the terms panel must be agreed to first.
 */
using UnityEngine.SceneManagement;
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using Util.Singleton;
using Util.Sounds;

/// <summary>
/// タイトルの開始をタップした時の処理
/// </summary>
public class TapStart : MonoBehaviour
{
    /// <summary>
    /// Values are cast from the int passed to OpenURL, so Privacy is 0 and Service is 1.
    /// </summary>
    private enum Link
    {
        Privacy,    // プライバシーポリシー
        Service,    // サービス規約
    }

    public GameObject ErrorPanel;
    public Text errorText;
    public Transform CubeObject;
    [SerializeField] GameObject TermOfServicePanel;
    /// <summary>
    /// Set once a permission request has been sent; nothing here clears it, so each later resume
    /// repeats the permission check.
    /// </summary>
    bool permissionRequested;
    string permission = "android.permission.ACCESS_COARSE_LOCATION";
    /// <summary>
    /// Only AgreeService sets this; it is held on this component and is not written to SaveData
    /// here.
    /// </summary>
    bool isAgree;

    /// <summary>
    /// 初期化
    /// </summary>
    void Awake()
    {
        // VRをOFFにする
        SingletonMonoBehaviour<AppData>.Instance.SaveData.IsVR = false;

        // ジャイロセンサー検索
        using (AndroidJavaClass unityPlayerController = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
        using (AndroidJavaClass sensorEventClass = new AndroidJavaClass("android.hardware.Sensor"))
        using (AndroidJavaClass ContextClass = new AndroidJavaClass("android.content.Context"))
        using (AndroidJavaObject activityClass = unityPlayerController.GetStatic<AndroidJavaObject>("currentActivity"))
        using (AndroidJavaObject appContext = activityClass.Call<AndroidJavaObject>("getApplicationContext"))
        using (AndroidJavaObject sensorService = activityClass.Call<AndroidJavaObject>("getSystemService", ContextClass.GetStatic<string>("SENSOR_SERVICE")))
        using (AndroidJavaObject gyro = sensorService.Call<AndroidJavaObject>("getSensorList", sensorEventClass.GetStatic<int>("TYPE_GYROSCOPE")))
        using (AndroidJavaObject gyroRaw = sensorService.Call<AndroidJavaObject>("getSensorList", sensorEventClass.GetStatic<int>("TYPE_GYROSCOPE_UNCALIBRATED")))
            // センサーが見つからなかったら
            if (gyro.Call<int>("size") <= 0 && gyroRaw.Call<int>("size") <= 0)
            {
                // エラーパネル表示
                ErrorPanel.SetActive(true);

                // 言語切り替え
                switch (Application.systemLanguage)
                {
                    case SystemLanguage.English:
                        errorText.text = "This smart phone or tablet does not have\ngyro sensor which may cause\nsome problem for playing.";
                        break;

                    case SystemLanguage.ChineseSimplified:
                    case SystemLanguage.ChineseTraditional:
                    case SystemLanguage.Chinese:
                        errorText.text = "该终端没有陀螺仪传感器\n浙江有可能导致游戏无法正常运行。";
                        break;

                    default:
                        errorText.text = "この端末はジャイロセンサーが搭載されていないため\n正常に動作しない可能性があります。";
                        break;
                }
            }
    }

    /// <summary>
    /// 開始処理
    /// </summary>
    /// <returns></returns>
    IEnumerator Start()
    {
        // Waits one frame before checking whether the start BGM has finished loading.
        yield return null;

        // BGM再生
        if (SingletonMonoBehaviour<SoundManager>.Instance.IsCompleteLoadStartBGM)
        {
            SingletonMonoBehaviour<SoundManager>.Instance.PlayBGM(BGM.Start, false);
        }
    }

    /// <summary>
    /// クリックした時の処理
    /// </summary>
    public void OnClick()
    {
        //// BGMのボリューム調整
        if (SingletonMonoBehaviour<AppData>.Instance.SaveData.IsBGM)
        {
            SingletonMonoBehaviour<SoundManager>.Instance.BGMVolume = SingletonMonoBehaviour<AppData>.Instance.SaveData.VolumeBGM;
        }
        else
        {
            // A disabled BGM setting is applied as volume 0 rather than by stopping playback; SE
            // below follows the same rule.
            SingletonMonoBehaviour<SoundManager>.Instance.BGMVolume = 0;
        }

        // SEのボリューム調整
        if (SingletonMonoBehaviour<AppData>.Instance.SaveData.IsSE)
        {
            SingletonMonoBehaviour<SoundManager>.Instance.SEVolume = SingletonMonoBehaviour<AppData>.Instance.SaveData.VolumeSE;
        }
        else
        {
            SingletonMonoBehaviour<SoundManager>.Instance.SEVolume = 0;
        }

        // VR表示切り替え
        SingletonMonoBehaviour<VRController>.Instance.ChangeIsVR();

        // Volumes and the VR switch are applied even when button input is blocked; only the
        // permission and scene flow depends on IsButtonActive.
        if (SingletonMonoBehaviour<MenuInfo>.Instance.IsButtonActive)
        {
            if (RuntimePermissionHelper.HasPermission(permission))
            {
                ServiceCheck();
            }
            else
            {
                // The request's outcome is not read here; OnApplicationPause checks it once the
                // app resumes.
                RuntimePermissionHelper.RequestPermission(new string[] { permission });
                permissionRequested = true;
            }
        }
    }

    /// <summary>
    /// On a first play, StageSelect loads only when isAgree is true; otherwise the terms panel
    /// opens and AgreeService or OnClickOK continues from there.
    /// </summary>
    private void ServiceCheck()
    {
        // 初めての起動
        if (SingletonMonoBehaviour<AppData>.Instance.SaveData.IsFirstPlay)
        {
            // 利用規約に同意しているか
            if (isAgree)
            {
                SingletonMonoBehaviour<SceneController>.Instance.LoadScene(SceneController.SceneName.StageSelect);
            }
            else
            {
                TermOfServicePanel.SetActive(true);

            }
        }
        else
        {
            SingletonMonoBehaviour<SceneController>.Instance.LoadScene(SceneController.SceneName.StageSelect);
        }
    }

    void OnApplicationPause(bool pause)
    {
        // Only resuming (pause false) is handled; a granted permission re-runs the whole OnClick,
        // including the volume setup and the ChangeIsVR call, while a refusal shows the error
        // panel.
        if (!pause)
        {
            if (permissionRequested)
            {
                if (RuntimePermissionHelper.HasPermission(permission))
                {
                    OnClick();
                }
                else
                {
                    // エラーパネル表示
                    ErrorPanel.SetActive(true);
                }
            }
        }
    }

    // OKボタンクリック
    public void OnClickOK()
    {
        ServiceCheck();
    }

    // URLを開く
    public void OpenURL(int index)
    {
        string url = string.Empty;

        switch ((Link)index)
        {
            case Link.Privacy:
                url = "http://www.studio.example/personal-information/";
                break;

            case Link.Service:
                url = "http://www.games.example/products/games/TermsOfService.html";
                break;
        }

        Application.OpenURL(url);
    }

    // 利用規約に同意する
    public void AgreeService()
    {
        // Setting isAgree before loading means a later ServiceCheck on this component also passes
        // the first-play check.
        isAgree = true;
        SingletonMonoBehaviour<SceneController>.Instance.LoadScene(SceneController.SceneName.StageSelect);
    }
}
