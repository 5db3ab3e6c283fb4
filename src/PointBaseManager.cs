using System;
using LitJson;
using UnityEngine;

/// <summary>
/// 穴位表 (Resources/Table/PointBase)
/// </summary>
public class PointBaseManager : PXSingleton<PointBaseManager>
{
    private PointData[] items = JsonMapper.ToObject<PointData[]>(Resources.Load<TextAsset>("Table/PointBase").text);

    public PointData[] GetAllItem()
    {
        return items;
    }

    /// <summary>
    /// The row whose idindex is id, or null.
    /// </summary>
    public PointData GetItem(int id)
    {
        return Array.Find(items, o => o.idindex == id);
    }
}
