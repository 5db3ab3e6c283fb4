using System;
using LitJson;
using UnityEngine;

/// <summary>
/// 考试穴位表 (Resources/Table/ExamPoint)
/// </summary>
public class ExamPointManager : PXSingleton<ExamPointManager>
{
    private ExamPoint[] items = JsonMapper.ToObject<ExamPoint[]>(Resources.Load<TextAsset>("Table/ExamPoint").text);

    public ExamPoint[] GetAllItem()
    {
        return items;
    }

    /// <summary>
    /// The row whose id is id, or null.
    /// </summary>
    public ExamPoint GetItem(int id)
    {
        return Array.Find(items, o => o.id == id);
    }
}
