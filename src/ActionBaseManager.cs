using System;
using LitJson;
using UnityEngine;

/// <summary>
/// 动作表 (Resources/Table/ActionBase)
/// </summary>
public class ActionBaseManager : PXSingleton<ActionBaseManager>
{
    private ActionBase[] items = JsonMapper.ToObject<ActionBase[]>(Resources.Load<TextAsset>("Table/ActionBase").text);

    /// <summary>
    /// The row whose id is id, or null.
    /// </summary>
    public ActionBase GetItem(int id)
    {
        return Array.Find(items, o => o.id == id);
    }
}
