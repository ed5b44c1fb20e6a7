/*
 * Persists the player's progress and settings in Unity PlayerPrefs, using one key per PrefKey
 * member, named by its ToString. Scalar properties read PlayerPrefs on every get and write on
 * every set, and their private field only mirrors the last value. List properties parse their
 * stored string once into a cached field, and their setter serializes the whole list back.
 * Per-stage lists hold stageCount entries and per-model lists hold modelCount entries. A list
 * changed in place stays in memory only, until it is assigned back through its setter.
 */
using System.Collections.Generic;
using UnityEngine;

///<summary>
/// Playerのセーブ
///</summary>
public class SaveData
{
    /// <summary>
    /// Length of every per-model list (NewModelInfo, PlayerModelRelease, MachineAbility,
    /// SpeedLevel, TurnLevel) and the number of entries each setter writes. A saved string holding
    /// fewer models than this makes those getters throw.
    /// </summary>
    private const int modelCount = 3;
    /// <summary>
    /// Each model stores 2 * abilityCount = 4 floats in MachineAbility, in the order speed, max
    /// speed, turn, max turn.
    /// </summary>
    private const int abilityCount = 2;
    /// <summary>
    /// Length of every per-stage list (ClearInfo, StageReleaseInfo, NewStageInfo, ClearNum,
    /// PlayNum) and the number of characters or fields their setters write.
    /// </summary>
    private const int stageCount = 10;
    /// <summary>
    /// Upper bound the Money setter clamps to, about half of int.MaxValue (2,147,483,647).
    /// </summary>
    private const int MaxInt = 1000000000;
    /// <summary>
    /// Member names become the PlayerPrefs key strings through ToString, so renaming a member
    /// changes its key and leaves data saved under the old name unread.
    /// </summary>
    public enum PrefKey
    {
        IsFirstPlay,
        NowStage,
        ClearInfo,
        StageReleaseInfo,
        NewStageInfo,
        NewModelInfo,
        IsSupportLine,
        PlayerModel,
        IsVR,
        ViewSelect,
        Money,
        PlayerModelRelease,
        MachineAbility,
        SpeedLevel,
        TurnLevel,
        ReplayTime,
        PlayNum,
        ClearNum,
        VolumeBGM,
        VolumeSE,
        IsBGM,
        IsSE,
        IsSoldOut
    }

    private bool isFirstPlay;
    /// <summary>
    /// 起動後のロゴが出たかどうか
    /// </summary>
    public bool IsFirstPlay
    {
        get
        {
            // The default of 1 means a missing key reads as true; any stored nonzero value also
            // reads as true.
            int savedFlag = UnityEngine.PlayerPrefs.GetInt(PrefKey.IsFirstPlay.ToString(), 1);
            if (savedFlag == 0)
            {
                isFirstPlay = false;
            }
            else
            {
                isFirstPlay = true;
            }
            return isFirstPlay;
        }

        set
        {
            // Stored as 0 or 1, so the getter's nonzero test round-trips it.
            UnityEngine.PlayerPrefs.SetInt(PrefKey.IsFirstPlay.ToString(), (value == false ? 0 : 1));
            isFirstPlay = value;
        }
    }

    private int nowStage;
    /// <summary>
    /// 現在のステージ
    /// </summary>
    public int NowStage
    {
        get
        {
            // Defaults to stage 1 when nothing is saved.
            nowStage = UnityEngine.PlayerPrefs.GetInt(PrefKey.NowStage.ToString(), 1);
            return nowStage;
        }

        set
        {
            UnityEngine.PlayerPrefs.SetInt(PrefKey.NowStage.ToString(), value);
            nowStage = value;
        }
    }

    /// <summary>
    /// Null means not yet loaded; the getter fills it on first access and then keeps returning the
    /// same list object.
    /// </summary>
    private List<bool> clearInfo;
    /// <summary>
    /// ステージをクリアしたかどうか
    /// </summary>
    public List<bool> ClearInfo
    {
        get
        {
            if (clearInfo == null)
            {
                // Encoding is one character per stage, where '1' means cleared. For example
                // "1100000000" yields true for stages 0 and 1 and false for the other eight.
                string prefData = UnityEngine.PlayerPrefs.GetString(PrefKey.ClearInfo.ToString());
                clearInfo = new List<bool>();
                for (int i = 0; i < stageCount; ++i)
                {
                    // With nothing saved, all stages start uncleared.
                    if (string.IsNullOrEmpty(prefData))
                    {
                        clearInfo.Add(false); //全ステージ
                    }
                    else
                    {
                        bool releaseData = false;
                        // A stored string shorter than stageCount is padded with false. For
                        // example "11" gives two true entries and then eight false ones.
                        if (i < prefData.Length)
                        {
                            // A digit other than 1 reads as false, while a non-digit character
                            // makes int.Parse throw a FormatException.
                            int clear = int.Parse(prefData.Substring(i, 1));
                            if (clear == 1)
                            {
                                releaseData = true;
                            }
                            clearInfo.Add(releaseData);
                        }
                        else
                        {
                            clearInfo.Add(false);
                        }
                    }
                }
            }
            return clearInfo;
        }

        set
        {
            // Assigning null writes nothing but still clears the cache, so the next get reparses
            // whatever string is stored.
            if (value != null)
            {
                System.Text.StringBuilder saveDataSb = new System.Text.StringBuilder();
                // Only the first stageCount items are written; a shorter list makes the indexer
                // throw before SetString runs, so the stored value is left unchanged.
                for (int i = 0; i < stageCount; ++i)
                {
                    int saveData = 0;
                    if (value[i])
                    {
                        saveData = 1;
                    }
                    saveDataSb.Append(saveData.ToString());
                }
                UnityEngine.PlayerPrefs.SetString(PrefKey.ClearInfo.ToString(), saveDataSb.ToString());
            }
            clearInfo = value;
        }
    }
    private List<bool> stageReleaseInfo;
    /// <summary>
    /// ステージが解放されているかどうか
    /// </summary>
    public List<bool> StageReleaseInfo
    {
        get
        {
            // Same one-character-per-stage encoding and padding as ClearInfo; only the default for
            // an empty save differs.
            if (stageReleaseInfo == null)
            {
                string prefData = UnityEngine.PlayerPrefs.GetString(PrefKey.StageReleaseInfo.ToString());
                stageReleaseInfo = new List<bool>();
                for (int i = 0; i < stageCount; ++i)
                {
                    if (string.IsNullOrEmpty(prefData))
                    {
                        // An empty save unlocks only stage 0, the same as a stored "1000000000".
                        if (i == 0)
                        {
                            stageReleaseInfo.Add(true); //最初のステージだけ解放
                        }
                        else
                        {
                            stageReleaseInfo.Add(false); //最初以外は未開放
                        }
                    }
                    else
                    {
                        bool releaseData = false;
                        if (i < prefData.Length)
                        {
                            int release = int.Parse(prefData.Substring(i, 1));
                            if (release == 1)
                            {
                                releaseData = true;
                            }
                            stageReleaseInfo.Add(releaseData);
                        }
                        else
                        {
                            stageReleaseInfo.Add(false);
                        }
                    }
                }
            }
            return stageReleaseInfo;
        }

        set
        {
            if (value != null)
            {
                System.Text.StringBuilder saveDataSb = new System.Text.StringBuilder();
                for (int i = 0; i < stageCount; ++i)
                {
                    int saveData = 0;
                    if (value[i])
                    {
                        saveData = 1;
                    }
                    saveDataSb.Append(saveData.ToString());
                }
                UnityEngine.PlayerPrefs.SetString(PrefKey.StageReleaseInfo.ToString(), saveDataSb.ToString());
            }
            stageReleaseInfo = value;
        }
    }

    private List<bool> newStageInfo;
    /// <summary>
    /// ステージが解放されたかどうかのフラグ
    /// </summary>
    public List<bool> NewStageInfo
    {
        get
        {
            if (newStageInfo == null)
            {
                // Same encoding as ClearInfo, and all entries default to false.
                string prefData = UnityEngine.PlayerPrefs.GetString(PrefKey.NewStageInfo.ToString());
                newStageInfo = new List<bool>();
                for (int i = 0; i < stageCount; ++i)
                {
                    if (string.IsNullOrEmpty(prefData))
                    {
                        newStageInfo.Add(false);
                    }
                    else
                    {
                        bool releaseData = false;
                        if (i < prefData.Length)
                        {
                            int release = int.Parse(prefData.Substring(i, 1));
                            if (release == 1)
                            {
                                releaseData = true;
                            }
                            newStageInfo.Add(releaseData);
                        }
                        else
                        {
                            newStageInfo.Add(false);
                        }
                    }
                }
            }
            return newStageInfo;
        }

        set
        {
            if (value != null)
            {
                System.Text.StringBuilder saveDataSb = new System.Text.StringBuilder();
                for (int i = 0; i < stageCount; ++i)
                {
                    int saveData = 0;
                    if (value[i])
                    {
                        saveData = 1;
                    }
                    saveDataSb.Append(saveData.ToString());
                }
                UnityEngine.PlayerPrefs.SetString(PrefKey.NewStageInfo.ToString(), saveDataSb.ToString());
            }
            newStageInfo = value;
        }
    }
    
    private List<bool> newModelInfo;
    /// <summary>
    /// モデルが解放されたかどうかのフラグ
    /// </summary>
    public List<bool> NewModelInfo
    {
        get
        {
            if (newModelInfo == null)
            {
                // One character per model, where '1' means set; the default is all false.
                string prefData = UnityEngine.PlayerPrefs.GetString(PrefKey.NewModelInfo.ToString());
                newModelInfo = new List<bool>();
                for (int i = 0; i < modelCount; ++i)
                {
                    if (string.IsNullOrEmpty(prefData))
                    {
                        newModelInfo.Add(false); 
                    }
                    else
                    {
                        bool releaseData = false;
                        // Unlike the stage lists, there is no length check here: a stored string
                        // shorter than modelCount makes Substring throw
                        // ArgumentOutOfRangeException.
                        int release = int.Parse(prefData.Substring(i, 1));
                        if (release == 1)
                        {
                            releaseData = true;
                        }
                        newModelInfo.Add(releaseData);
                    }
                }
            }
            return newModelInfo;
        }

        set
        {
            if (value != null)
            {
                System.Text.StringBuilder saveDataSb = new System.Text.StringBuilder();
                // Writes exactly modelCount characters, for example "010" for a list of false,
                // true, false.
                for (int i = 0; i < modelCount; ++i)
                {
                    int saveData = 0;
                    if (value[i])
                    {
                        saveData = 1;
                    }
                    saveDataSb.Append(saveData.ToString());
                }
                UnityEngine.PlayerPrefs.SetString(PrefKey.NewModelInfo.ToString(), saveDataSb.ToString());
            }
            newModelInfo = value;
        }
    }

    private bool isSupportLine;
    /// <summary>
    /// 補助線が引かれるかどうか
    /// </summary>
    public bool IsSupportLine
    {
        get
        {
            // Defaults to on when nothing is saved.
            int savedFlag = UnityEngine.PlayerPrefs.GetInt(PrefKey.IsSupportLine.ToString(), 1);
            if (savedFlag == 0)
            {
                isSupportLine = false;
            }
            else
            {
                isSupportLine = true;
            }
            return isSupportLine;
        }

        set
        {
            UnityEngine.PlayerPrefs.SetInt(PrefKey.IsSupportLine.ToString(), (value == false ? 0 : 1));
            isSupportLine = value;
        }
    }

    private int playerModel;
    /// <summary>
    /// プレーヤーの外見
    /// </summary>
    public int PlayerModel
    {
        get
        {
            // Defaults to 0 when nothing is saved.
            playerModel = UnityEngine.PlayerPrefs.GetInt(PrefKey.PlayerModel.ToString(), 0);
            return playerModel;
        }

        set
        {
            UnityEngine.PlayerPrefs.SetInt(PrefKey.PlayerModel.ToString(), value);
            playerModel = value;
        }
    }

    private bool isVR;
    /// <summary>
    /// VRで起動しているかどうか
    /// </summary>
    public bool IsVR
    {
        get
        {
            int vr = UnityEngine.PlayerPrefs.GetInt(PrefKey.IsVR.ToString(), 0);
            // Defaults to 0 (off); any nonzero stored value reads as on.
            isVR = vr == 0 ? false : true;
            return isVR;
        }

        set
        {
            UnityEngine.PlayerPrefs.SetInt(PrefKey.IsVR.ToString(), (value == false ? 0 : 1));
            isVR = value;
        }
    }

    /// <summary>
    /// プレイヤー視点かマシン視点か
    /// </summary>
    private int viewSelect;
    public int ViewSelect
    {
        get
        {
            // Defaults to 1 when nothing is saved.
            viewSelect = UnityEngine.PlayerPrefs.GetInt(PrefKey.ViewSelect.ToString(), 1);
            return viewSelect;
        }

        set
        {
            UnityEngine.PlayerPrefs.SetInt(PrefKey.ViewSelect.ToString(), value);
            viewSelect = value;
        }
    }

    /// <summary>
    /// 手持ち金
    /// </summary>
    private int money;
    public int Money
    {
        get
        {
            money = UnityEngine.PlayerPrefs.GetInt(PrefKey.Money.ToString(), 0);
            return money;
        }

        set
        {
            // Only the upper end is clamped. For example 1,200,000,000 is saved as 1,000,000,000,
            // while negative values are stored unchanged.
            if(value > MaxInt)
            {
                value = MaxInt;
            }
            UnityEngine.PlayerPrefs.SetInt(PrefKey.Money.ToString(), value);
            money = value;
        }
    }

    private List<bool> playerModelRelease;
    /// <summary>
    /// 見た目アビリティ開放フラグ
    /// </summary>
    public List<bool> PlayerModelRelease
    {
        get
        {
            if (playerModelRelease == null)
            {
                // Same one-character-per-model encoding as NewModelInfo, including the exception
                // on a string shorter than modelCount.
                string savedata = UnityEngine.PlayerPrefs.GetString(PrefKey.PlayerModelRelease.ToString());
                playerModelRelease = new List<bool>();

                for (int i = 0; i < modelCount; ++i)
                {
                    if (string.IsNullOrEmpty(savedata))
                    {
                        // An empty save unlocks only model 0, equivalent to a stored "100".
                        if(i == 0)
                        {
                            playerModelRelease.Add(true); //最初のモデルだけ解放
                        }
                        else
                        {
                            playerModelRelease.Add(false); //最初以外は未開放
                        }
                    }
                    else
                    {
                        bool releaseData = false;
                        int release = int.Parse(savedata.Substring(i, 1));
                        if (release == 1)
                        {
                            releaseData = true;
                        }
                        playerModelRelease.Add(releaseData);
                    }
                }
            }
            return playerModelRelease;
        }
        set
        {
            if(value != null)
            {
                System.Text.StringBuilder saveDataSb = new System.Text.StringBuilder();
                for (int i = 0; i < modelCount; ++i)
                {
                    int saveData = 0;
                    if (value[i])
                    {
                        saveData = 1;
                    }
                    saveDataSb.Append(saveData.ToString());
                }
                UnityEngine.PlayerPrefs.SetString(PrefKey.PlayerModelRelease.ToString(), saveDataSb.ToString());
            }
            playerModelRelease = value;
        }
    }

    /// <summary>
    /// マシンのアビリティ
    /// </summary>
    private List<List<float>> machineAbility;
    public List<List<float>> MachineAbility
    {
        get
        {
            // Models are separated by ',' and the four floats of a model by ' ', written in
            // invariant culture. For example "1.5 2 0.5 1,0 0 0 0,0 0 0 0" gives model 0 speed
            // 1.5, max speed 2, turn 0.5, max turn 1.
            if (machineAbility == null)
            {
                //スピード、最大スピード、旋回、最大旋回
                string savedata = UnityEngine.PlayerPrefs.GetString(PrefKey.MachineAbility.ToString());
                // Splitting an empty string yields one empty element, but that array is only read
                // in the non-empty branch.
                string[] machineAbilityRow = savedata.Split(',');
                machineAbility = new List<List<float>>();
                for (int i = 0; i < modelCount; ++i)
                {
                    List<float> oneModelAbility = new List<float>();
                    if (string.IsNullOrEmpty(savedata))
                    {
                        // With nothing saved, each of the modelCount models gets four zeros.
                        for (int j = 0; j < 2 * abilityCount; ++j)
                        {
                            oneModelAbility.Add(0);
                        }
                    }
                    else
                    {
                        // Needs at least modelCount groups, each with at least four
                        // single-space-separated numbers. Fewer throws IndexOutOfRangeException, a
                        // doubled space yields an empty field that float.Parse rejects, and extra
                        // fields are ignored.
                        string[] modelAbility = machineAbilityRow[i].Split(' ');
                        for (int j = 0; j < 2 * abilityCount; ++j)
                        {
                            oneModelAbility.Add(float.Parse(modelAbility[j], System.Globalization.CultureInfo.InvariantCulture));
                        }
                    }
                    machineAbility.Add(oneModelAbility);
                }
            }
            return machineAbility;
        }
        set
        {
            if (value != null)
            {
                //書き込む
                System.Text.StringBuilder saveDataSb = new System.Text.StringBuilder();
                for (int i = 0; i < modelCount; ++i)
                {
                    // Each inner list must hold at least 2 * abilityCount entries, or its indexer
                    // throws part-way through building the string.
                    List<float> oneModelAbility = value[i];
                    for (int j = 0; j < 2 * abilityCount; ++j)
                    {
                        // A space follows every float except the model's last, and a comma
                        // separates models, matching what the getter splits on.
                        if (j == 2 * abilityCount - 1)
                        {
                            saveDataSb.Append(oneModelAbility[j].ToString(System.Globalization.CultureInfo.InvariantCulture));
                        }
                        else
                        {
                            saveDataSb.Append(oneModelAbility[j].ToString(System.Globalization.CultureInfo.InvariantCulture) + ' ');
                        }
                    }
                    if (i != modelCount - 1)
                    {
                        saveDataSb.Append(',');
                    }
                }
                UnityEngine.PlayerPrefs.SetString(PrefKey.MachineAbility.ToString(), saveDataSb.ToString());
            }
            machineAbility = value;
        }
    }

    /// <summary>
    /// マシンのスピードレベル
    /// </summary>
    private List<int> speedLevel;
    public List<int> SpeedLevel
    {
        get
        {
            if (speedLevel == null)
            {
                // Comma-separated level per model, for example "1,1,1"; every model starts at
                // level 1 when nothing is saved.
                string savedata = UnityEngine.PlayerPrefs.GetString(PrefKey.SpeedLevel.ToString());
                speedLevel = new List<int>();
                for (int i = 0; i < modelCount; ++i)
                {
                    if (string.IsNullOrEmpty(savedata))
                    {
                        speedLevel.Add(1);
                    }
                    else
                    {
                        // Split is repeated for each model; a string with fewer than modelCount
                        // fields throws on level[i], and a non-integer field throws in int.Parse.
                        string[] level = savedata.Split(',');
                        speedLevel.Add(int.Parse(level[i]));
                    }
                }
            }
            return speedLevel;
        }
        set
        {
            if (value != null)
            {
                System.Text.StringBuilder saveDataSb = new System.Text.StringBuilder();
                for (int i = 0; i < modelCount; ++i)
                {
                    // A comma follows every value except the last, so three models are written as
                    // "a,b,c".
                    if (i == modelCount - 1)
                    {
                        saveDataSb.Append(value[i].ToString());
                    }
                    else
                    {
                        saveDataSb.Append(value[i].ToString() + ',');
                    }
                }
                UnityEngine.PlayerPrefs.SetString(PrefKey.SpeedLevel.ToString(), saveDataSb.ToString());
            }
            speedLevel = value;
        }
    }

    /// <summary>
    /// マシンの旋回レベル
    /// </summary>
    private List<int> turnLevel;
    public List<int> TurnLevel
    {
        get
        {
            if (turnLevel == null)
            {
                // Same comma-separated layout, default of 1 and failure cases as SpeedLevel.
                string savedata = UnityEngine.PlayerPrefs.GetString(PrefKey.TurnLevel.ToString());
                turnLevel = new List<int>();
                for (int i = 0; i < modelCount; ++i)
                {
                    if (string.IsNullOrEmpty(savedata))
                    {
                        turnLevel.Add(1);
                    }
                    else
                    {
                        string[] level = savedata.Split(',');
                        turnLevel.Add(int.Parse(level[i]));
                    }
                }
            }
            return turnLevel;
        }
        set
        {
            if (value != null)
            {
                System.Text.StringBuilder saveDataSb = new System.Text.StringBuilder();
                for (int i = 0; i < modelCount; ++i)
                {
                    if (i == modelCount - 1)
                    {
                        saveDataSb.Append(value[i].ToString());
                    }
                    else
                    {
                        saveDataSb.Append(value[i].ToString() + ',');
                    }
                }
                UnityEngine.PlayerPrefs.SetString(PrefKey.TurnLevel.ToString(), saveDataSb.ToString());
            }
            turnLevel = value;
        }
    }

    /// <summary>
    /// リプレイを保存した回数
    /// </summary>
    private int replayTime;
    public int ReplayTime
    {
        get
        {
            // Defaults to 0 when nothing is saved.
            replayTime = UnityEngine.PlayerPrefs.GetInt(PrefKey.ReplayTime.ToString(), 0);
            return replayTime;
        }

        set
        {
            UnityEngine.PlayerPrefs.SetInt(PrefKey.ReplayTime.ToString(), value);
            replayTime = value;
        }
    }

    /// <summary>
    /// ステージ(スタート～ステージ10)をクリアした回数
    /// </summary>
    private List<int> clearNum;
    public List<int> ClearNum
    {
        get
        {
            if (clearNum == null)
            {
                // Comma-separated count per stage. A saved string with fewer than stageCount
                // fields makes counts[i] throw.
                string savedata = UnityEngine.PlayerPrefs.GetString(PrefKey.ClearNum.ToString());
                clearNum = new List<int>();
                for (int i = 0; i < stageCount; ++i)
                {
                    if (string.IsNullOrEmpty(savedata))
                    {
                        clearNum.Add(0);
                    }
                    else
                    {
                        string[] counts = savedata.Split(',');
                        clearNum.Add(int.Parse(counts[i]));
                    }
                }
            }
            return clearNum;
        }

        set
        {
            if (value != null)
            {
                System.Text.StringBuilder saveDataSb = new System.Text.StringBuilder();
                // Writes stageCount comma-separated counts, for example "3,1,0,0,0,0,0,0,0,0"; a
                // list shorter than stageCount throws before saving.
                for (int i = 0; i < stageCount; ++i)
                {
                    if (i == stageCount - 1)
                    {
                        saveDataSb.Append(value[i].ToString());
                    }
                    else
                    {
                        saveDataSb.Append(value[i].ToString() + ',');
                    }
                }
                UnityEngine.PlayerPrefs.SetString(PrefKey.ClearNum.ToString(), saveDataSb.ToString());
            }
            clearNum = value;
        }
    }

    /// <summary>
    /// ステージ(スタート～ステージ10)を遊んだ回数
    /// </summary>
    private List<int> playNum;
    public List<int> PlayNum
    {
        get
        {
            if (playNum == null)
            {
                // Same layout as ClearNum: stageCount comma-separated counts defaulting to 0, and
                // a string with fewer fields makes counts[i] throw.
                string savedata = UnityEngine.PlayerPrefs.GetString(PrefKey.PlayNum.ToString());
                playNum = new List<int>();
                for (int i = 0; i < stageCount; ++i)
                {
                    if (string.IsNullOrEmpty(savedata))
                    {
                        playNum.Add(0);
                    }
                    else
                    {
                        string[] counts = savedata.Split(',');
                        playNum.Add(int.Parse(counts[i]));
                    }
                }
            }
            return playNum;
        }

        set
        {
            if (value != null)
            {
                System.Text.StringBuilder saveDataSb = new System.Text.StringBuilder();
                for (int i = 0; i < stageCount; ++i)
                {
                    if (i == stageCount - 1)
                    {
                        saveDataSb.Append(value[i].ToString());
                    }
                    else
                    {
                        saveDataSb.Append(value[i].ToString() + ',');
                    }
                }
                UnityEngine.PlayerPrefs.SetString(PrefKey.PlayNum.ToString(), saveDataSb.ToString());
            }
            playNum = value;
        }
    }

    /// <summary>
    /// BGM音量
    /// </summary>
    private float volumeBGM;
    public float VolumeBGM
    {
        get
        {
            // Defaults to 1 when nothing is saved; the setter stores any float without clamping it
            // to a range.
            volumeBGM = UnityEngine.PlayerPrefs.GetFloat(PrefKey.VolumeBGM.ToString(), 1);
            return volumeBGM;
        }

        set
        {
            UnityEngine.PlayerPrefs.SetFloat(PrefKey.VolumeBGM.ToString(), value);
            volumeBGM = value;
        }
    }

    /// <summary>
    /// SE音量
    /// </summary>
    private float volumeSE;
    public float VolumeSE
    {
        get
        {
            // Same default of 1 and unclamped storage as VolumeBGM.
            volumeSE = UnityEngine.PlayerPrefs.GetFloat(PrefKey.VolumeSE.ToString(), 1);
            return volumeSE;
        }

        set
        {
            UnityEngine.PlayerPrefs.SetFloat(PrefKey.VolumeSE.ToString(), value);
            volumeSE = value;
        }
    }

    private bool isBGM;
    /// <summary>
    /// BGMがなるかどうか
    /// </summary>
    public bool IsBGM
    {
        get
        {
            // Defaults to on; only a stored 0 turns it off.
            int savedFlag = UnityEngine.PlayerPrefs.GetInt(PrefKey.IsBGM.ToString(), 1);
            if (savedFlag == 0)
            {
                isBGM = false;
            }
            else
            {
                isBGM = true;
            }
            return isBGM;
        }

        set
        {
            UnityEngine.PlayerPrefs.SetInt(PrefKey.IsBGM.ToString(), (value == false ? 0 : 1));
            isBGM = value;
        }
    }

    private bool isSE;
    /// <summary>
    /// SEがなるかどうか
    /// </summary>
    public bool IsSE
    {
        get
        {
            // Defaults to on; only a stored 0 turns it off.
            int savedFlag = UnityEngine.PlayerPrefs.GetInt(PrefKey.IsSE.ToString(), 1);
            if (savedFlag == 0)
            {
                isSE = false;
            }
            else
            {
                isSE = true;
            }
            return isSE;
        }

        set
        {
            UnityEngine.PlayerPrefs.SetInt(PrefKey.IsSE.ToString(), (value == false ? 0 : 1));
            isSE = value;
        }
    }

    private bool isSoldOut;
    /// <summary>
    /// 売却フラグ
    /// </summary>
    public bool IsSoldOut
    {
        get
        {
            // Defaults to 0, so the flag starts false when nothing is saved.
            int savedFlag = UnityEngine.PlayerPrefs.GetInt(PrefKey.IsSoldOut.ToString(), 0);
            if (savedFlag == 0)
            {
                isSoldOut = false;
            }
            else
            {
                isSoldOut = true;
            }
            return isSoldOut;
        }

        set
        {
            UnityEngine.PlayerPrefs.SetInt(PrefKey.IsSoldOut.ToString(), (value == false ? 0 : 1));
            isSoldOut = value;
        }
    }
}
