using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// One entry per recorded physics step. Position and rotation share an index and must stay the same
/// length.
/// </summary>
public class Replay
{
    /// <summary>
    /// 座標
    /// </summary>
    public List<Vector3> InputPlayerPos = new List<Vector3>();
    /// <summary>
    /// 回転
    /// </summary>
    public List<Quaternion> InputPlayerRot = new List<Quaternion>();

}
