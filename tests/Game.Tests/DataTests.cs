/*
 * Unit checks of DataBaseManager's exam bookkeeping after Session.Start loads the tables. They
 * cover field-coded updates of the user record, merging the exam tables into the store by id, and
 * upserting examined points by point id. They also cover the strange-point list as the exam points
 * not yet examined, which points have questions, and PointDataGroup's lookup of point ids.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

public class DataTests
{
    /// <summary>
    /// The only point ids for which IsHaveQuestion must return false.
    /// </summary>
    private static readonly string[] NoQuestion = { "Zrenzhong01", "Ltaiyang01", "Llanwei01" };

    [Fact]
    public void ExamUserRecordIsUpdatedByFieldCodes()
    {
        Session.Start();
        DataBaseManager db = DataBaseManager.Instance;
        // Each value goes to the field named by the code at the same index; codes 0 to 6 map to
        // the seven fields asserted below.
        db.UpdateExamUserRecord(new object[] { 3, 1, 80, 2, "pic.png", "张三", 7, 99 }, new[] { 0, 1, 2, 3, 4, 5, 6, 9 });
        DataBaseManager.ExamUserRecord r = db.examUserRecord;
        Assert.Equal((3, 1, 80, 2, "pic.png", "张三", 7), (r.schoolId, r.type, r.score, r.levelId, r.picture, r.name, r.rank));
        db.UpdateExamUserRecord(new object[] { 90, 1 }, new[] { 2, 6 });
        // The second update writes only score (code 2) and rank (code 6); reading through the same
        // r shows the record is changed in place and schoolId is kept.
        Assert.Equal((90, 1, 3), (r.score, r.rank, r.schoolId));
    }

    [Fact]
    public void ExamTablesMergeIntoTheStoreById()
    {
        Session.Start();
        DataBaseManager db = DataBaseManager.Instance;
        ExamPoint[] table = ExamPointManager.Instance.GetAllItem();
        var extra = new ExamPoint { id = 999, pointName = "外" };
        db.examPoint.Clear();
        db.examPoint.Add(extra);
        db.examPoint.Add(new ExamPoint { id = table[1].id, pointName = "旧" });
        // Two merges in a row: the store entry sharing table[1]'s id is replaced where it stands,
        // the other table rows follow in table order, the foreign id 999 stays first, and the
        // second merge adds no duplicates.
        db.AddExamPoint();
        db.AddExamPoint();
        Assert.Equal(new[] { extra, table[1] }.Concat(table.Where((e, i) => i != 1)), db.examPoint);

        ExamAnswer[] ques = ExamQuesManager.Instance.GetAllItem();
        db.examAnswer.Clear();
        db.examAnswer.Add(new ExamAnswer { id = ques[0].id });
        db.AddExamAnswer();
        // The answer whose id matches ques[0] is replaced, and the rest are appended in table
        // order.
        Assert.Equal(ques, db.examAnswer);
    }

    [Fact]
    public void ExaminedOftenWrongAndFamiliarPointsAreUpsertedByPoint()
    {
        Session.Start();
        DataBaseManager db = DataBaseManager.Instance;
        var a1 = new DataBaseManager.ExamedPointList { pointId = 1, learnNum = 1 };
        var a1b = new DataBaseManager.ExamedPointList { pointId = 1, learnNum = 2 };
        var a3 = new DataBaseManager.ExamedPointList { pointId = 3, learnNum = 1 };
        var all = new DataBaseManager.ExamedPoint();
        db.UpdateOrAddExamedPoint(a1, all);
        db.UpdateOrAddExamedPoint(a3, all);
        db.UpdateOrAddExamedPoint(a1b, all);
        // a1b shares pointId 1 with a1, so it replaces a1 in place ahead of a3 instead of being
        // appended.
        Assert.Equal(new[] { a1b, a3 }, all.list);
        db.examOftenErrorPoint = new DataBaseManager.ExamedPoint();
        db.examFamiliarPoint = new DataBaseManager.ExamedPoint();
        db.UpdateOrAddOftenErrorPoint(a1);
        db.UpdateOrAddOftenErrorPoint(a1b);
        db.UpdateOrAddFamiliarPoint(a3);
        db.UpdateOrAddFamiliarPoint(a1);
        Assert.Equal(new[] { a1b }, db.examOftenErrorPoint.list);
        // The often-wrong and familiar lists are upserted separately; each keeps the order in
        // which a point first arrived.
        Assert.Equal(new[] { a3, a1 }, db.examFamiliarPoint.list);
    }

    [Fact]
    public void StrangePointsAreTheExamPointsNotYetExamined()
    {
        Session.Start();
        DataBaseManager db = DataBaseManager.Instance;
        int[] ids = ExamPointManager.Instance.GetAllItem().Select(e => e.id).ToArray();
        db.examedAllPointList = new List<int>();
        db.UpdateStrangePoint();
        // With nothing examined, every exam point id is strange, in table order.
        Assert.Equal(ids, db.examStrangePoint);
        db.examedAllPointList = new List<int> { 1, 3 };
        db.UpdateStrangePoint();
        Assert.Equal(ids.Where(id => id != 1 && id != 3), db.examStrangePoint);
    }

    [Fact]
    public void OnlyTheNamedPointsHaveNoQuestions()
    {
        Session.Start();
        foreach (PointData p in App.getInstance().points)
            Assert.Equal(!NoQuestion.Contains(p.id), DataBaseManager.Instance.IsHaveQuestion(p));
    }

    [Fact]
    public void PointGroupDropsUnknownIdsInOrder()
    {
        Session.Start();
        var g = new PointDataGroup { pointData = new[] { "Zbaihui01", "nope", "Zrenzhong01", " Lhegu01", "Ltaiyang01" } };
        // "nope" and " Lhegu01" (leading space) match no point and are dropped; the known ids keep
        // their order.
        Assert.Equal(new[] { "Zbaihui01", "Zrenzhong01", "Ltaiyang01" }, g.GetPointDataArray().Select(p => p.id));
    }
}
