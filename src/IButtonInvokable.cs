using UnityEngine;

/// <summary>
/// VRのレイが2Dのボタンに当たってトリガーを離した時の処理
/// </summary>
public interface IButtonInvokable
{
    void HitInvoke(RaycastHit2D hit);
}
