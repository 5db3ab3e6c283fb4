using System;
using LitJson;
using UnityEngine;

/// <summary>
/// 考试题目表 (Resources/Table/ExamQues)
/// </summary>
public class ExamQuesManager : PXSingleton<ExamQuesManager>
{
    private ExamAnswer[] items = JsonMapper.ToObject<ExamAnswer[]>(Resources.Load<TextAsset>("Table/ExamQues").text);

    public ExamAnswer[] GetAllItem()
    {
        return items;
    }

    /// <summary>
    /// The row whose id is id, or null.
    /// </summary>
    public ExamAnswer GetItem(int id)
    {
        return Array.Find(items, o => o.id == id);
    }
}
