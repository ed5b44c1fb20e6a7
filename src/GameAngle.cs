/*
 * Enables the gyroscope on start; a click stores its attitude in GameController.GameAngleRot and
 * loads the Player scene.
 */
using UnityEngine;
using Util.Singleton;

/// <summary>
/// ゲーム開始時に自機向けの角度に調整するための関数
/// </summary>
public class GameAngle : MonoBehaviour
{

    void Start()
    {
        Input.gyro.enabled = true;
    }

    public void OnClick()
    {
        GameController.GameAngleRot = UnityEngine.Input.gyro.attitude;
        SingletonMonoBehaviour<SceneController>.Instance.LoadScene(SceneController.SceneName.Player);
    }
}
