/*
 * Sets up a stage at startup. It registers with MenuInfo and reads the PlayerPosCsv entry for
 * SaveData.NowStage. It then either fits the stage into the selection view or turns its Animator
 * off for play.
 */
using UnityEngine;
using Util.Singleton;

public class StageManager : MonoBehaviour
{
    /// <summary>
    /// These fields are static and shared, so the selection scene must set isSelectScene and
    /// StagePos before this Start runs.
    /// </summary>
    public static bool isSelectScene;
    public static Transform StagePos;
    public const float StageSize = 3f;
    [SerializeField]
    GameObject InvisibleObject = default;
    public GameObject ObjectParent = default;

    public bool isMoveGimmick = false;

    // Start is called before the first frame update
    void Start()
    {
        SingletonMonoBehaviour<MenuInfo>.Instance.SetStageData(this);

        // NowStage counts from 1, so stage 1 reads entry 0.
        PlayerPosCsv playerPos = SingletonMonoBehaviour<AppData>.Instance.PlayerPosDatas[(SingletonMonoBehaviour<AppData>.Instance.SaveData.NowStage - 1)];

        //ステージセレクト時のステージのサイズの設定
        if (isSelectScene)
        {
            transform.position = StagePos.position;
            // The scale is StageSize divided by the stage's scale. Off VR with a DeviceScale of 1
            // or more, it is also divided by DeviceScale; scale 2 and DeviceScale 1.5 give 3 ×
            // 1/1.5 × 1/2 = 1.
            if(SingletonMonoBehaviour<AppData>.Instance.SaveData.IsVR)
            transform.localScale = new Vector3(StageSize * (1f/ playerPos.scale), StageSize * (1f / playerPos.scale), StageSize * (1f / playerPos.scale));
            else
            {
                //デバイスのサイズが１以下の時は修正しない
                if (SingletonMonoBehaviour<MenuInfo>.Instance.DeviceScale < 1)
                {
                    transform.localScale = new Vector3(StageSize * (1f / playerPos.scale), StageSize * (1f / playerPos.scale), StageSize *(1f / playerPos.scale));
                }
                else
                {
                    transform.localScale = new Vector3(StageSize *(1f / SingletonMonoBehaviour<MenuInfo>.Instance.DeviceScale) * (1f / playerPos.scale), StageSize * (1f / SingletonMonoBehaviour<MenuInfo>.Instance.DeviceScale) * (1f / playerPos.scale), StageSize * (1f / SingletonMonoBehaviour<MenuInfo>.Instance.DeviceScale) * (1f / playerPos.scale));
                }
            }
            if(InvisibleObject != null)
                InvisibleObject.SetActive(false);
        }
        else
        {
            gameObject.GetComponent<Animator>().enabled = false;
        }
    }
}
