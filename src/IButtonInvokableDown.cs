/*
 * Declares the callback that receives the 2D hit when a press lands.
 */
using UnityEngine;

/// <summary>
/// VRのレイが2Dのボタンに当たってトリガーを押した時の処理
/// </summary>
public interface IButtonInvokableDown
{
    void HitInvokeDown(RaycastHit2D hit);
}
