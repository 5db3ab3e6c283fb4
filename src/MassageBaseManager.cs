using System;
using LitJson;
using UnityEngine;

/// <summary>
/// 小儿推拿专题表 (Resources/Table/MassageBase)
/// </summary>
public class MassageBaseManager : PXSingleton<MassageBaseManager>
{
    private MassageInfoItem[] items = JsonMapper.ToObject<MassageInfoItem[]>(Resources.Load<TextAsset>("Table/MassageBase").text);

    /// <summary>
    /// The row whose main_id is id, or null.
    /// </summary>
    public MassageInfoItem GetItem(int id)
    {
        return Array.Find(items, o => o.main_id == id);
    }
}
