using System;
using LitJson;
using UnityEngine;

/// <summary>
/// 考试等级表 (Resources/Table/ExamLevel)
/// </summary>
public class ExamLevelManager : PXSingleton<ExamLevelManager>
{
    private ExamLevelItem[] items = JsonMapper.ToObject<ExamLevelItem[]>(Resources.Load<TextAsset>("Table/ExamLevel").text);

    /// <summary>
    /// The row whose id is id, or null.
    /// </summary>
    public ExamLevelItem GetItem(int id)
    {
        return Array.Find(items, o => o.id == id);
    }
}
