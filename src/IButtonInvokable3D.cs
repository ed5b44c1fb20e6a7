using UnityEngine;

/// <summary>
/// VRのレイが3Dのボタンに当たってトリガーを離した時の処理
/// </summary>
public interface IButtonInvokable3D
{
    void HitInvoke3D(RaycastHit hit);
}
