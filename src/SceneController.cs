/*
 * Changes scenes for the menus, and SceneName values double as build indexes. LoadScene records
 * the current scene, plays the select sound, disables MenuInfo buttons, runs the fade, and loads
 * the target after MenuInfo.FadeTime. Additive loading and unloading stack and remove scenes
 * without fading.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using Util.Singleton;
using Util.Sounds;

/// <summary>
/// シーン移動を制御
/// </summary>
public class SceneController : SingletonMonoBehaviour<SceneController>
{
    public enum SceneName
    {
        Start,
        StageSelect,
        Player,
        Stage1,
        Stage2,
        Stage3,
        Stage4,
        Stage5,
        Stage6,
        Stage7,
        Stage8,
        Stage9,
        Stage10,
        Customize,
        Shop,
        Option,
        Help
    }

    public SceneName BeforeScene { get; set; }

    /// <summary>
    /// シーン移動
    /// 演出が組み込まれているメニューシーンでは使わないでね
    /// </summary>
    public void LoadScene(SceneName scene)
    {
        int index = SceneManager.GetActiveScene().buildIndex;
        // Casting the active build index back to SceneName assumes enum order matches build order;
        // build index 1, for example, becomes StageSelect.
        BeforeScene = (SceneName)index;
        SoundManager.Instance.PlaySE(SE.Select);
        StartCoroutine(WaitFade(scene));
    }

    IEnumerator WaitFade(SceneName scene)
    {
        // Buttons are disabled before the fade starts, so no further input can fire during the
        // fade before the scene loads.
        SingletonMonoBehaviour<MenuInfo>.Instance.IsButtonActive = false;
        SingletonMonoBehaviour<MenuInfo>.Instance.FadeAnimation();
        yield return new WaitForSeconds(MenuInfo.FadeTime);
        SceneManager.LoadScene((int)scene);
    }

    /// <summary>
    /// シーンを上に重ねたいとき
    /// </summary>
    public void LoadSceneAdditive(int scene)
    {
        // Loads by the enum member's name rather than its index, so the scene asset must carry
        // that exact name.
        SceneManager.LoadScene(((SceneName)scene).ToString(), LoadSceneMode.Additive);
    }

    public void UnLoadSceneAdditive(SceneName scene)
    {
        SceneManager.UnloadSceneAsync((int)scene);
    }
}
