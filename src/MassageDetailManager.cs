using System;
using LitJson;
using UnityEngine;

/// <summary>
/// 推拿手法表 (Resources/Table/MassageDetail)
/// </summary>
public class MassageDetailManager : PXSingleton<MassageDetailManager>
{
    private MassageDetailItem[] items = JsonMapper.ToObject<MassageDetailItem[]>(Resources.Load<TextAsset>("Table/MassageDetail").text);

    public MassageDetailItem[] GetAllItem()
    {
        return items;
    }

    /// <summary>
    /// The row whose Id is id, or null.
    /// </summary>
    public MassageDetailItem GetItem(int id)
    {
        return Array.Find(items, o => o.Id == id);
    }
}
