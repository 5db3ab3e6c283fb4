/*
 * A ScriptableObject asset that stores a serialized list of PointData.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 穴位数据类
/// </summary>
public class PointElementHolder : ScriptableObject
{
    [UnityEngine.SerializeField]
    public List<PointData> points;
}
