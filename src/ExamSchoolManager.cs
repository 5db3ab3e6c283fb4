using System;
using LitJson;
using UnityEngine;

/// <summary>
/// 学校表 (Resources/Table/ExamSchool)
/// </summary>
public class ExamSchoolManager : PXSingleton<ExamSchoolManager>
{
    private ExamSchoolItem[] items = JsonMapper.ToObject<ExamSchoolItem[]>(Resources.Load<TextAsset>("Table/ExamSchool").text);

    /// <summary>
    /// The row whose id is id, or null.
    /// </summary>
    public ExamSchoolItem GetItem(int id)
    {
        return Array.Find(items, o => o.id == id);
    }
}
