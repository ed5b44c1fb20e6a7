using System.Collections.Generic;
using UnityEngine;
using Util.Singleton;

namespace Util.Sounds
{
    /// <summary>
    /// 効果音
    /// </summary>
    public enum SE
    {
        BUY_SE,
        CHOICE,
        ERROR,
        Break,
        Button,
        Clear,
        Count,
        Go,
        SE_UI_02,
        SE_UI_04,
        Select,
        cancel,
        decision,
        CloseMenuSE,
        OpenMenuSE
    }

    /// <summary>
    /// BGM
    /// </summary>
    public enum BGM
    {
        Game,
        Select,
        Start,
        Title
    }

    /// <summary>
    /// Keeps what plays and at what volume. The sound output itself is the device's part.
    /// </summary>
    public class SoundManager : SingletonMonoBehaviour<SoundManager>
    {
        public float BGMVolume { get; set; } = 1f;
        public float SEVolume { get; set; } = 1f;

        /// <summary>
        /// True once the start BGM can be played
        /// </summary>
        public bool IsCompleteLoadStartBGM { get; private set; }

        /// <summary>
        /// The BGM that plays, or null
        /// </summary>
        public BGM? PlayingBGM { get; private set; }
        public bool IsLoopBGM { get; private set; }
        public bool IsPauseBGM { get; private set; }

        /// <summary>
        /// Each SE played, with the volume it was played at, until the host reads and clears them
        /// </summary>
        public List<(SE se, float volume)> PlayedSEs { get; } = new List<(SE se, float volume)>();

        protected override void Initialize()
        {
            base.Initialize();
            SaveData saveData = SingletonMonoBehaviour<AppData>.Instance.SaveData;
            BGMVolume = saveData.IsBGM ? saveData.VolumeBGM : 0;
            SEVolume = saveData.IsSE ? saveData.VolumeSE : 0;
            // There is no clip to load here: the start BGM is ready as soon as the manager starts.
            IsCompleteLoadStartBGM = true;
        }

        public void PlaySE(SE se)
        {
            PlaySE(se, false, 0f, true);
        }

        /// <summary>
        /// Keeps the SE at the SE volume. Looping, delay and overlap are how the device plays it.
        /// </summary>
        public void PlaySE(SE se, bool isLoop, float delay, bool isOverlap)
        {
            PlayedSEs.Add((se, SEVolume));
        }

        public void PlayBGM(BGM bgm)
        {
            PlayBGM(bgm, true);
        }

        /// <param name="isLoop">starts the BGM again when it ends</param>
        public void PlayBGM(BGM bgm, bool isLoop)
        {
            PlayingBGM = bgm;
            IsLoopBGM = isLoop;
            IsPauseBGM = false;
        }

        /// <summary>
        /// Stops the BGM if it is the one that plays
        /// </summary>
        /// <param name="isFade">fading out is the device's part; the BGM stops at once here</param>
        public void StopBGM(BGM bgm, bool isFade)
        {
            if (PlayingBGM == bgm)
            {
                PlayingBGM = null;
                IsPauseBGM = false;
            }
        }

        public void PauseBGM(BGM bgm)
        {
            if (PlayingBGM == bgm)
            {
                IsPauseBGM = true;
            }
        }

        public void ResumBGM()
        {
            IsPauseBGM = false;
        }
    }
}
