using System;
using LitJson;
using UnityEngine;

/// <summary>
/// 常用推拿表 (Resources/Table/CommonMassage)
/// </summary>
public class CommonMassageManager : PXSingleton<CommonMassageManager>
{
    private ChildCommonMassage[] items = JsonMapper.ToObject<ChildCommonMassage[]>(Resources.Load<TextAsset>("Table/CommonMassage").text);

    public ChildCommonMassage[] GetAllItem()
    {
        return items;
    }

    /// <summary>
    /// The row whose CommonId is id, or null.
    /// </summary>
    public ChildCommonMassage GetItem(int id)
    {
        return Array.Find(items, o => o.CommonId == id);
    }
}
