/*
 * Runs the machine customization screen: one unlocked model is shown at a time, arrows cycle
 * through the unlocked list with wrap-around, and speed and turn values are raised or lowered
 * between a floor and a per-model cap. Start spawns the model and one gauge per status, then
 * GaugeSet and CheckArrow bring gauges, value texts and button states in line with the ability
 * table. Pressing a value button applies one step and starts a hold that Update repeats each frame
 * after a second, until OnUp ends it. OnEnable and OnDisable register with VRController, and
 * disabling stores the chosen model back.
 */
using System.Collections.Generic;
using UnityEngine;
using Util.Guage;
using UnityEngine.UI;
using System;
using Util.Sounds;
using Util.Singleton;

/// <summary>
/// 機体カスタマイズのコントローラ
/// </summary>
public class CustomizeController : MonoBehaviour,IButtonInvokable,IButtonInvokableDown
{
    /// <summary>
    /// 機体のステータス数値
    /// </summary>
    [SerializeField]GameObject StatusGuage;

    /// <summary>
    /// ステータスゲージの親オブジェクト
    /// </summary>
    [SerializeField] Transform[] StatusGuageParent;

    /// <summary>
    /// スピードの数値のテキスト
    /// </summary>
    [SerializeField] Text SpeedValueText;

    /// <summary>
    /// ターンの数値のテキスト
    /// </summary>
    [SerializeField] Text TurnValueText;

    /// <summary>
    /// Values match the integer OnClickArrows receives: 0 moves left, 1 moves right.
    /// </summary>
    enum Arrow
    {
        Left,
        Right,
    }

    /// <summary>
    /// minSpeed and minTurn are both the lowest allowed value and the size of one step, so speed
    /// moves by 1 and turn by 0.1.
    /// </summary>
    const float minSpeed=1f;
    const float minTurn = 0.1f;
    /// <summary>
    /// A gauge is maxGaugeLength wide at the status maximum; a speed cap of 150 gives 230 / 300 ×
    /// 150 = 115 units before scaling by size.
    /// </summary>
    const float maxGaugeLength = 230f;
    const float maxSpeedStatus = 300;
    const float maxTurnStatus = 10;

    public GameObject[] Products;
    public  Transform ObjectParent;
    public Canvas CustomizeCanvas;

    [SerializeField] Button SpeedUpButton;
    [SerializeField] Button SpeedDownButton;
    [SerializeField] Button TurnUpButton;
    [SerializeField] Button TurnDownButton;

    /// <summary>
    /// インスタンス化したオブジェクト
    /// </summary>
    GameObject instanceObject;

    /// <summary>
    /// ゲージのインスタンスのList
    /// </summary>
    List<GameObject> instanceGuage;

    /// <summary>
    /// 解放されているオブジェクトのList
    /// </summary>
    List<int> releasePlayerModelList;


    /// <summary>
    /// 1 in VR, otherwise MenuInfo's CorrectionWidth; it scales gauge widths and the model parent.
    /// </summary>
    float size;
    /// <summary>
    /// Seconds the current hold has lasted; speed and turn holds share it, and only OnUp resets it.
    /// </summary>
    float time;

    bool downSpeedButton;
    bool downTurnButton;
    /// <summary>
    /// Direction of the active hold, set by OnDownSpeedButton or OnDownTurnButton.
    /// </summary>
    bool isUp;

    /// <summary>
    /// Per model, the entry at a status index is that status's cap and the entry two further on is
    /// the current value, which the buttons change.
    /// </summary>
    List<List<float>> machineData;

    
    /// <summary>
    /// productIndex indexes Products and the ability table, while nowReleaseModelNum is the
    /// position inside releasePlayerModelList; with list 0, 2, 5 and position 1, productIndex is 2.
    /// </summary>
    int productIndex;
    int nowReleaseModelNum;
    private void Start()
    {
        SingletonMonoBehaviour<MenuInfo>.Instance.IsButtonActive = true;
        if (SingletonMonoBehaviour<AppData>.Instance.SaveData.IsVR)
        {
            CustomizeCanvas.renderMode = RenderMode.WorldSpace;
            size = 1;
        }
        else
        {
            CustomizeCanvas.renderMode = RenderMode.ScreenSpaceOverlay;

            size = SingletonMonoBehaviour<MenuInfo>.Instance.CorrectionWidth;
            // In screen space the model parent is scaled by the same width correction as the
            // gauges.
            ObjectParent.localScale *= size;

        }

        //Applicationから情報をもらう
        nowReleaseModelNum = SingletonMonoBehaviour<MenuInfo>.Instance.NowReleaseModelNum;
        releasePlayerModelList = SingletonMonoBehaviour<MenuInfo>.Instance.ReleasePlayerModelList;
        productIndex = releasePlayerModelList[nowReleaseModelNum];

        instanceObject = Instantiate(Products[productIndex], ObjectParent);
        instanceGuage = new List<GameObject>();
        // Gauges are added in enum order under the parent with the same index, so
        // instanceGuage[(int)status] is that status's gauge and StatusGuageParent needs an entry
        // per status.
        foreach (MenuInfo.StatusEnum status in Enum.GetValues(typeof(MenuInfo.StatusEnum)))
        {
            instanceGuage.Add(Instantiate(StatusGuage, StatusGuageParent[(int)status]));
        }
        // GaugeSet reads SaveData directly, so it can run before machineData is assigned;
        // CheckArrow reads machineData and must come after.
        GaugeSet();
        //機体の能力値を取ってくる
        machineData = SingletonMonoBehaviour<AppData>.Instance.SaveData.MachineAbility;
        
        //強化不可能になったときにボタンを押せないようにする
        CheckArrow();
    }
    /// <summary>
    /// 強化不可能になったときにボタンを押せないようにする
    /// </summary>
    public void CheckArrow()
    {
        // Up is disabled once the current value (status + 2) has reached the cap (status).
        if (machineData[productIndex][(int)MenuInfo.StatusEnum.Speed + 2] >= machineData[productIndex][(int)MenuInfo.StatusEnum.Speed])
        {
            SpeedUpButton.interactable = false;
        }
        else
        {
            SpeedUpButton.interactable = true;
        }

        // Down is disabled at or below the floor, e.g. a speed of 1 or a turn value of 0.1.
        if (machineData[productIndex][(int)MenuInfo.StatusEnum.Speed + 2] <= minSpeed)
        {
            SpeedDownButton.interactable = false;
        }
        else
        {
            SpeedDownButton.interactable = true;
        }
        if (machineData[productIndex][(int)MenuInfo.StatusEnum.Turn + 2] >= machineData[productIndex][(int)MenuInfo.StatusEnum.Turn])
        {
            TurnUpButton.interactable = false;
        }
        else
        {
            TurnUpButton.interactable = true;
        }

        if (machineData[productIndex][(int)MenuInfo.StatusEnum.Turn + 2] <= minTurn)
        {
            TurnDownButton.interactable = false;
        }
        else
        {
            TurnDownButton.interactable = true;
        }

    }
    /// <summary>
    /// ゲージをセットする
    /// </summary>
    void GaugeSet()
    {
        foreach (MenuInfo.StatusEnum status in Enum.GetValues(typeof(MenuInfo.StatusEnum)))
        {
            // sizeDelta is a Vector2 copy, so the width is changed here and assigned back at the
            // end of the loop.
            Vector2 gaugeSize = instanceGuage[(int)status].GetComponent<RectTransform>().sizeDelta;
            LineGauge gauge = instanceGuage[(int)status].GetComponent<LineGauge>();

            switch (status)
            {
                case MenuInfo.StatusEnum.Speed:
                    // The gauge is initialised with the current value first and the cap second.
                    gauge.Init(SingletonMonoBehaviour<AppData>.Instance.SaveData.MachineAbility[productIndex][(int)status + 2], SingletonMonoBehaviour<AppData>.Instance.SaveData.MachineAbility[productIndex][(int)status]);
                    // The width depends on the cap alone; the current value only goes to Init and
                    // the text.
                    gaugeSize.x = (maxGaugeLength / maxSpeedStatus) * SingletonMonoBehaviour<AppData>.Instance.SaveData.MachineAbility[productIndex][(int)status];
                    SpeedValueText.text = SingletonMonoBehaviour<AppData>.Instance.SaveData.MachineAbility[productIndex][(int)status+2].ToString();
                    break;
                case MenuInfo.StatusEnum.Turn:
                    gauge.Init(SingletonMonoBehaviour<AppData>.Instance.SaveData.MachineAbility[productIndex][(int)status+2], SingletonMonoBehaviour<AppData>.Instance.SaveData.MachineAbility[productIndex][(int)status]);
                    gaugeSize.x = (maxGaugeLength / maxTurnStatus) * SingletonMonoBehaviour<AppData>.Instance.SaveData.MachineAbility[productIndex][(int)status];
                    TurnValueText.text = SingletonMonoBehaviour<AppData>.Instance.SaveData.MachineAbility[productIndex][(int)status+2].ToString();
                    break;
            }

            // Statuses other than Speed and Turn fall through the switch and keep their prefab
            // width, still scaled here.
            gaugeSize.x *= size;

            instanceGuage[(int)status].GetComponent<RectTransform>().sizeDelta = gaugeSize;

        }
    }

    /// <summary>
    /// 機体との詳細画面の切り替え用
    /// </summary>
    /// <param name="index"></param>
    public void OnClickArrows(int index)
    {
        SingletonMonoBehaviour<SoundManager>.Instance.PlaySE(SE.SE_UI_02);
        switch (index)
        {
            case (int)Arrow.Left:
                // Moving left from position 0 wraps to the last unlocked model; with three models
                // it goes to position 2.
                if (nowReleaseModelNum > 0)
                {
                    nowReleaseModelNum--;
                    productIndex = releasePlayerModelList[nowReleaseModelNum];
                }
                else
                {
                    nowReleaseModelNum = releasePlayerModelList.Count - 1;
                    productIndex = releasePlayerModelList[nowReleaseModelNum];
                }
                // The old model is destroyed before the new one is spawned, then gauges and
                // buttons are refreshed for it.
                Destroy(instanceObject);
                instanceObject = Instantiate(Products[productIndex], ObjectParent);
                GaugeSet();

                //強化不可能になったときにボタンを押せないようにする
                CheckArrow();
                break;
            case (int)Arrow.Right:
                // Moving right from the last position wraps to 0.
                if (nowReleaseModelNum < releasePlayerModelList.Count - 1)
                {
                    nowReleaseModelNum++;
                    productIndex = releasePlayerModelList[nowReleaseModelNum];
                }
                else
                {
                    nowReleaseModelNum = 0;
                    productIndex = releasePlayerModelList[nowReleaseModelNum];
                }
                Destroy(instanceObject);
                instanceObject = Instantiate(Products[productIndex], ObjectParent);
                GaugeSet();
                //強化不可能になったときにボタンを押せないようにする
                CheckArrow();
                break;
        }
    }

    private void Update()
    {
        // While held, nothing repeats during the first second; after that one step is applied
        // every frame until release.
        if (downSpeedButton)
        {
            time += Time.deltaTime;
            if (time > 1f)
            {
                // Reaching the cap ends the hold through OnUp, yet the call below still runs once
                // this frame; only the cap is checked here, so a downward hold at the floor keeps
                // calling SpeedChange, which then just keeps Down disabled.
                if (machineData[productIndex][(int)MenuInfo.StatusEnum.Speed + 2] >= machineData[productIndex][(int)MenuInfo.StatusEnum.Speed])
                {
                    OnUp();
                }
                SpeedChange(isUp);
            }
            // Releasing the trigger ends the hold for both values.
            if (VvrController.TriggerUp(0))
            {
                OnUp();
            }
        }

        if (downTurnButton)
        {
            // The turn hold adds to the same timer as the speed hold.
            time += Time.deltaTime;
            if (time > 1f)
            {
                if (machineData[productIndex][(int)MenuInfo.StatusEnum.Turn + 2] >= machineData[productIndex][(int)MenuInfo.StatusEnum.Turn])
                {
                    OnUp();
                }
                TurnChange(isUp);
            }
            if (VvrController.TriggerUp(0))
            {
                OnUp();
            }
        }
    }

    /// <summary>
    /// スピードの数値をいじる
    /// </summary>
    /// <param name="isUp"></param>
    public void SpeedChange(bool isUp)
    {
        if (isUp)
        {
            // Raising only happens below the cap; at the cap the Up button is disabled instead.
            if (machineData[productIndex][(int)MenuInfo.StatusEnum.Speed +2] < machineData[productIndex][(int)MenuInfo.StatusEnum.Speed])
            {
                machineData[productIndex][(int)MenuInfo.StatusEnum.Speed + 2]++;

                SingletonMonoBehaviour<SoundManager>.Instance.PlaySE(SE.SE_UI_04);
                // Assigning the table back to SaveData.MachineAbility keeps the saved abilities in
                // step with machineData.
                SingletonMonoBehaviour<AppData>.Instance.SaveData.MachineAbility = machineData;
                // The gauge moves by one step, the same amount the value just changed.
                instanceGuage[(int)(MenuInfo.StatusEnum.Speed)].GetComponent<LineGauge>().AddValue(minSpeed);
                SpeedValueText.text = machineData[productIndex][(int)MenuInfo.StatusEnum.Speed + 2].ToString();
                // Hitting the cap exactly disables Up right away rather than on the next press.
                if (machineData[productIndex][(int)MenuInfo.StatusEnum.Speed + 2] == machineData[productIndex][(int)MenuInfo.StatusEnum.Speed])
                {
                    SpeedUpButton.interactable = false;
                }

            }
            else
            {
                SpeedUpButton.interactable = false;
            }
            // Any upward press re-enables Down; if the value still sits at the floor, the next
            // Down press only disables it again.
            if (!SpeedDownButton.interactable)
            {
                SpeedDownButton.interactable = true;
            }
        }
        else
        {
            // machineAbility here is the same list object that machineData refers to.
            var machineAbility = SingletonMonoBehaviour<AppData>.Instance.SaveData.MachineAbility;
            // Lowering only happens above the floor, so a speed of 1 cannot go lower.
            if (machineAbility[productIndex][(int)MenuInfo.StatusEnum.Speed + 2] > minSpeed)
            {
                machineAbility[productIndex][(int)MenuInfo.StatusEnum.Speed + 2]--;
                SingletonMonoBehaviour<SoundManager>.Instance.PlaySE(SE.SE_UI_04);
                SingletonMonoBehaviour<AppData>.Instance.SaveData.MachineAbility = machineAbility;
                instanceGuage[(int)(MenuInfo.StatusEnum.Speed)].GetComponent<LineGauge>().AddValue(-minSpeed);
                SpeedValueText.text = machineAbility[productIndex][(int)MenuInfo.StatusEnum.Speed + 2].ToString();
                if (machineAbility[productIndex][(int)MenuInfo.StatusEnum.Speed + 2] == minSpeed)
                {
                    SpeedDownButton.interactable = false;
                }
            }
            else
            {
                SpeedDownButton.interactable = false;
            }
            // Any downward press re-enables Up.
            if (!SpeedUpButton.interactable)
            {
                SpeedUpButton.interactable = true;
            }

        }
    }

    /// <summary>
    /// ターンの数値をいじる
    /// </summary>
    /// <param name="isUp"></param>
    public void TurnChange(bool isUp)
    {
        if (isUp)
        {
            if (machineData[productIndex][(int)MenuInfo.StatusEnum.Turn + 2] < machineData[productIndex][(int)MenuInfo.StatusEnum.Turn])
            {

                // Float addition of 0.1 can leave a value slightly off one decimal place; rounding
                // to one decimal puts it back so the == checks against cap and floor can match.
                machineData[productIndex][(int)MenuInfo.StatusEnum.Turn + 2] += minTurn;
                machineData[productIndex][(int)MenuInfo.StatusEnum.Turn + 2] = (float)Math.Round(machineData[productIndex][(int)MenuInfo.StatusEnum.Turn + 2], 1);
                SingletonMonoBehaviour<SoundManager>.Instance.PlaySE(SE.SE_UI_04);
                SingletonMonoBehaviour<AppData>.Instance.SaveData.MachineAbility = machineData;
                instanceGuage[(int)(MenuInfo.StatusEnum.Turn)].GetComponent<LineGauge>().AddValue(minTurn);
                TurnValueText.text = machineData[productIndex][(int)MenuInfo.StatusEnum.Turn + 2].ToString();
                if (machineData[productIndex][(int)MenuInfo.StatusEnum.Turn + 2] == machineData[productIndex][(int)MenuInfo.StatusEnum.Turn])
                {
                    TurnUpButton.interactable = false;
                }
            }
            else
            {
                TurnUpButton.interactable = false;
            }
            if (!TurnDownButton.interactable)
            {
                TurnDownButton.interactable = true;
            }
        }
        else
        {
            var machineAbility = SingletonMonoBehaviour<AppData>.Instance.SaveData.MachineAbility;
            if (machineAbility[productIndex][(int)MenuInfo.StatusEnum.Turn + 2] > minTurn)
            {
                // Lowering mirrors raising: subtract one step, then round to one decimal.
                machineAbility[productIndex][(int)MenuInfo.StatusEnum.Turn + 2] -= minTurn ;
                machineAbility[productIndex][(int)MenuInfo.StatusEnum.Turn + 2] = (float)Math.Round(machineAbility[productIndex][(int)MenuInfo.StatusEnum.Turn + 2], 1);
                SingletonMonoBehaviour<SoundManager>.Instance.PlaySE(SE.SE_UI_04);
                SingletonMonoBehaviour<AppData>.Instance.SaveData.MachineAbility = machineAbility;
                instanceGuage[(int)(MenuInfo.StatusEnum.Turn)].GetComponent<LineGauge>().AddValue(-minTurn);
                TurnValueText.text = machineAbility[productIndex][(int)MenuInfo.StatusEnum.Turn + 2].ToString();
                // Reaching exactly 0.1 disables Down at once.
                if (machineAbility[productIndex][(int)MenuInfo.StatusEnum.Turn + 2] == minTurn)
                {
                    TurnDownButton.interactable = false;
                }
            }
            else
            {
                TurnDownButton.interactable = false;
            }
            if (!TurnUpButton.interactable)
            {
                TurnUpButton.interactable = true;
            }
        }
    }

    /// <summary>
    /// One step is applied on press; Update repeats it only after the hold passes one second.
    /// </summary>
    public void OnDownSpeedButton(bool isUp)
    {
        SpeedChange(isUp);
        downSpeedButton = true;
        this.isUp = isUp;
    }

    public void OnDownTurnButton(bool isUp)
    {
        TurnChange(isUp);
        downTurnButton = true;
        // isUp is shared by both holds and records the direction of the most recent press.
        this.isUp = isUp;
    }

    /// <summary>
    /// 長押し用
    /// </summary>
    public void OnUp()
    {
        // Clears both holds and the timer, then writes PlayerPrefs to disk.
        downSpeedButton = false;
        downTurnButton = false;
        time = 0;
        PlayerPrefs.Save();
    }

    /// <summary>
    /// 3D用のものを押したとき
    /// </summary>
    /// <param name="hit"></param>
    public void HitInvoke(RaycastHit2D hit)
    {
        // RaycastHit2D converts to true only when the ray hit a collider.
        if (hit)
        {
            // Buttons in 3D are told apart by GameObject name; RightButton steps forward with
            // wrap-around like the right arrow.
            if (hit.collider.gameObject.name == "RightButton")
            {
                if (nowReleaseModelNum < releasePlayerModelList.Count - 1)
                {
                    nowReleaseModelNum++;
                    productIndex = releasePlayerModelList[nowReleaseModelNum];
                }
                else
                {
                    nowReleaseModelNum = 0;
                    productIndex = releasePlayerModelList[nowReleaseModelNum];
                }
                Destroy(instanceObject);
                instanceObject = Instantiate(Products[productIndex], ObjectParent);
                GaugeSet();
                //強化不可能になったときにボタンを押せないようにする
                CheckArrow();
            }

            // LeftButton steps back, wrapping from the first model to the last.
            if (hit.collider.gameObject.name == "LeftButton")
            {
                if (nowReleaseModelNum > 0)
                {
                    nowReleaseModelNum--;
                    productIndex = releasePlayerModelList[nowReleaseModelNum];
                }
                else
                {
                    nowReleaseModelNum = releasePlayerModelList.Count - 1;
                    productIndex = releasePlayerModelList[nowReleaseModelNum];
                }
                Destroy(instanceObject);
                instanceObject = Instantiate(Products[productIndex], ObjectParent);
                GaugeSet();
                //強化不可能になったときにボタンを押せないようにする
                CheckArrow();
            }
        }
    }

    /// <summary>
    /// ボタンの登録
    /// </summary>
    public void OnEnable()
    {
        // Registers in VRController's up and down lists; OnDisable removes it from both.
        SingletonMonoBehaviour<VRController>.Instance.UpProcesses.Add(this);
        SingletonMonoBehaviour<VRController>.Instance.DownProcesses.Add(this);

    }
    /// <summary>
    /// ボタンの解除
    /// </summary>
    public void OnDisable()
    {
        // The check covers teardown when the VRController singleton is already gone; saving the
        // model choice is skipped then too.
        if (SingletonMonoBehaviour<VRController>.Instance != null)
        {
            SingletonMonoBehaviour<VRController>.Instance.UpProcesses.Remove(this);
            SingletonMonoBehaviour<VRController>.Instance.DownProcesses.Remove(this);
            // The shown model becomes the saved PlayerModel, and its list position goes back to
            // MenuInfo, where Start reads it on the next visit.
            SingletonMonoBehaviour<AppData>.Instance.SaveData.PlayerModel = productIndex;
            SingletonMonoBehaviour<MenuInfo>.Instance.NowReleaseModelNum = nowReleaseModelNum;
            PlayerPrefs.Save();
        }
    }

    public void HitInvokeDown(RaycastHit2D hit)
    {
        if (hit)
        {
            // Each value button applies one step and starts a hold, which Update ends when the
            // trigger is released.
            if (hit.collider.gameObject.name == "SpeedUpButton")
            {
                OnDownSpeedButton(true);
            }
            if (hit.collider.gameObject.name == "SpeedDownButton")
            {
                OnDownSpeedButton(false);
            }
            if (hit.collider.gameObject.name == "TurnUpButton")
            {
                OnDownTurnButton(true);
            }
            if (hit.collider.gameObject.name == "TurnDownButton")
            {
                OnDownTurnButton(false);
            }

        }
    }
}
