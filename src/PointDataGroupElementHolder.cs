/*
 * A ScriptableObject asset that stores a serialized list of PointDataGroup entries.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 经络数据类
/// </summary>
public class PointDataGroupElementHolder : ScriptableObject
{
    [UnityEngine.SerializeField]
    public List<PointDataGroup> pointDataGroup;
}
