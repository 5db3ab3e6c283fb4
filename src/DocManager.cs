using System;

/// <summary>
/// 题库: the point-study exam runs on its tables (the exam points and their questions), taken into
/// DataBaseManager's store when they are checked.
/// </summary>
public class DocManager : PXSingleton<DocManager>
{
    public void CheckPointStudyDocVersion(Action success, Action fail)
    {
        DataBaseManager.Instance.AddExamPoint();
        DataBaseManager.Instance.AddExamAnswer();
        if (DataBaseManager.Instance.examPoint.Count > 0 && DataBaseManager.Instance.examAnswer.Count > 0)
        {
            success();
        }
        else
        {
            fail();
        }
    }

    /// <summary>
    /// The child massage runs on its tables (common groups, topics, steps): ready when all are there.
    /// </summary>
    public void CheckChildDoc(Action success, Action fail)
    {
        if (Array.TrueForAll(new[] { "Table/CommonMassage", "Table/MassageBase", "Table/MassageDetail" }, doc => UnityEngine.Resources.Load<UnityEngine.TextAsset>(doc) != null))
        {
            success();
        }
        else
        {
            fail();
        }
    }
}
