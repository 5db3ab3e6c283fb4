/*
 * Checks the exam memory, rank and task screens against exam data seeded on the in-process server
 * before launch. Record builds the quiz records those screens read. ExamTests.LogIn signs in, runs
 * the seeding callback, grants the module and launches. Lists are read back as text through Texts,
 * and the sort, filter and study-filter panels are driven through their methods to check that
 * choices apply only on Ok and are kept or dropped as expected.
 */
using System;
using System.Linq;
using System.Text.RegularExpressions;
using LitJson;
using Player;
using Server;
using UIFramework;
using UnityEngine;
using Xunit;

public class ExamMemoryTests
{
    /// <summary>What a quiz stores: a point's answers, each record a second older than the one
    /// before, days before today.</summary>
    private static void Record(GameServer.ExamUser user, int point, int num, int right, int days = 0)
    {
        // Time goes back the given days, then one second per record already stored, so same-day
        // records get distinct times that fall in insertion order; Score is twice the correct
        // count.
        user.Records.Add(new GameServer.ExamRecord { PointId = point, Num = num, CorrectNum = right, Score = right * 2,
            Time = DateTimeOffset.Now.AddDays(-days).AddSeconds(-user.Records.Count).ToUnixTimeMilliseconds() });
        user.Score += right * 2;
    }

    private static string[] Texts(string tree)
    {
        // Unlike the child tests' helper, texts stop at any quote and empty texts are dropped.
        return Regex.Matches(tree, "\\[Text \"([^\"]*)\"\\]").Select(m => m.Groups[1].Value).Where(t => t != "").ToArray();
    }

    [Fact]
    public void TheMemoryCardsListPointsTwoARowAndARowOpensItsRecord()
    {
        var s = new Session();
        Host host = ExamTests.LogIn(s, true, me =>
        {
            Record(me, 3, 2, 0);
            Record(me, 8, 2, 2);
            // Point 1 gets 12 one-question records over 12 days; days 0, 3, 6 and 9 are wrong, so
            // 8 of 12 gives 67%.
            for (int day = 0; day < 12; day++) Record(me, 1, 1, day % 3 == 0 ? 0 : 1, day);
        });
        host.Execute("push ExamMemoryView.ExamMemoryContext");
        Assert.Contains("已测穴位3个", host.Execute("tree ExamMemoryView/totalPoint"));
        // Two points a row: item0 holds points 3 (0 of 2, 0%) and 8 (2 of 2, 100%).
        Assert.Equal(new[] { "大椎", "0<size=28>%</size>", "1次", "合谷", "100<size=28>%</size>", "1次" }, Texts(host.Execute("tree listView/listView/item0")));
        string last = host.Execute("tree listView/listView/item1");
        Assert.Equal(new[] { "百会", "67<size=28>%</size>", "12次" }, Texts(last).Take(3));
        // Three points leave the last row with no second card.
        Assert.DoesNotContain("pointTwo", last);
        // Tabs 1 to 3 show the often-wrong, familiar and strange counts for the same seeded data.
        foreach ((int tab, string total) in new[] { (1, "易错穴位2个"), (2, "熟悉穴位1个"), (3, "陌生穴位7个") })
        {
            host.Execute("click ExamMemoryView/selectGroup/selectItems" + tab);
            Assert.Contains(total, host.Execute("tree ExamMemoryView/totalPoint"));
        }
        Assert.Equal(new[] { "承浆", "膻中" }, Texts(host.Execute("tree listViewStranger/listView/item0")));
        // The strange list is also two a row, and item3 shows at least four rows.
        Assert.Contains("item3", host.Execute("tree listViewStranger/listView"));

        host.Execute("click listViewStranger/listView/item0/pointBtn");
        // One wrong answer on the first strange point moves it out, so the count drops to 6 and
        // the next point leads the row.
        ExamTests.Answer(host, false, 0);
        ExamTests.Press(host, "ExamQuesView", "SubmitOnClick");
        host.Execute("call ExamResultView ExamResultView.OnClickReturnBtn");
        Assert.Contains("陌生穴位6个", host.Execute("tree ExamMemoryView/totalPoint"));
        Assert.Equal(new[] { "膻中", "中脘" }, Texts(host.Execute("tree listViewStranger/listView/item0")));

        host.Execute("click ExamMemoryView/selectGroup/selectItems0");
        host.Execute("click listView/listView/item1/pointBtn2");
        Assert.Equal(new[] { "百会", "67<size=30>%</size>", "12<size=30>次</size>" }, Texts(host.Execute("tree ExamMemoryRecordView")));
        // Only ten record rows are built at first; moving the scrollbar to 0.1 brings in item11,
        // the twelfth record.
        Assert.DoesNotContain("item10", host.Execute("tree ExamMemoryRecordView/listView/listView"));
        host.Execute("call ExamMemoryRecordView/listView/FileScrollBar Scrollbar.set_value 0.1");
        Assert.Contains("item11", host.Execute("tree ExamMemoryRecordView/listView/listView"));
        host.Execute("call ExamMemoryRecordView ExamMemoryRecordView.OnClickPointDetailBtn");
        Assert.Contains("百会", host.Execute("tree PointDetailView/pointName"));
        host.Execute("call PointDetailView PointDetailView.OnClickReturnBtn");
        host.Execute("call ExamMemoryRecordView ExamMemoryRecordView.OnClickExamPointBtn");
        // A quiz opened from the record view keeps ExamMemoryRecordView as its origin type.
        Assert.Equal("ExamMemoryRecordView", UIManager.Instance.GetSingleUI(UIType.ExamQuesView).GetComponent<ExamQuesView>().type.Name);
        Assert.Contains("百会", host.Execute("tree ExamQuesView"));
    }

    [Fact]
    public void TheRankListsOrderPeopleAndSchoolsByScore()
    {
        var s = new Session();
        // The user is type 2 in school 1 with 4 points; the loop adds three other accounts with
        // their own scores.
        Host host = ExamTests.LogIn(s, true, me => { me.Type = 2; me.SchoolId = 1; me.Score = 4; });
        foreach ((string phone, int type, int school, int score) in new[] { ("13900000091", 2, 3, 10), ("13900000092", 1, 0, 6), ("13900000093", 2, 1, 1) })
        {
            Account other = s.Server.AddAccount(phone, "pw");
            GameServer.ExamUser exam = s.Server.ExamOf(other);
            (exam.Type, exam.SchoolId, exam.Score) = (type, school, score);
        }
        host.Execute("push ExamRankListView.ExamRankListContext MainUIView");
        string single = host.Execute("tree ExamRankListView");
        Assert.Contains("schoolTitle", single);
        Assert.DoesNotContain("singleTitle", single);
        // The top two are the 10 and 6 scorers, with names cut to "用户00...".
        Assert.Equal(new[] { "用户00...", "童生\u200010", "用户00...", "童生\u20006" }, Texts(host.Execute("tree singleRankListPanel/topOne")).Concat(Texts(host.Execute("tree singleRankListPanel/topTwo"))));
        // Scores 10, 6, 4, 1 put the user third, with the 4 shown as monthly points.
        Assert.Equal(new[] { "童生　第3名", "月积分：4" }, Texts(host.Execute("tree singleRankListPanel/selfInfoPanel")));
        Assert.Contains("item3", host.Execute("tree singleRankListPanel/listView/listView"));

        host.Execute("call ExamRankListView ExamRankListView.OnClickSchoolSelect");
        // School 3 totals 10 and school 1 totals 4 + 1 = 5; only two schools rank, the type 1
        // user's school 0 is not among them.
        Assert.Equal(new[] { "广州中医药大学", "积分\u200010", "北京中医药大学", "积分\u20005" },
            new[] { "topOne", "topTwo", "topThree" }.SelectMany(top => Texts(host.Execute("tree schoolRankListPanel/" + top))));
        Assert.Equal(new[] { "　第2名", "月积分：5" }, Texts(host.Execute("tree schoolRankListPanel/selfInfoPanel")));
        // The school tab replaces the single rank panel.
        Assert.DoesNotContain("singleRankListPanel", host.Execute("tree ExamRankListView"));
    }

    [Fact]
    public void TheTaskListShowsTodaysTasksAndOpensTheRankList()
    {
        var s = new Session();
        Host host = ExamTests.LogIn(s, true, me =>
        {
            Record(me, 1, 3, 3);
            Record(me, 8, 2, 1, 1);
            // The second record is a day old and marked random.
            me.Records.Last().Random = true;
        });
        host.Execute("push ExamTaskView.ExamTaskContext MainUIView");
        string task = host.Execute("tree ExamTaskView");
        // Total score 8 is 6 + 2; today's 6 of 20 comes from the first record only, and the random
        // task stays undone because its record is from yesterday.
        Assert.Equal(new[] { "<size=60><b>2</b></size>\u2000/\u2000" + PointBaseManager.Instance.GetAllItem().Length, "8", "第1名",
            "答对题目获得分数", "<color=#E76969FF>积分\u20006</color><color=#777777FF>/20</color>", "<color=#E76969FF>未完成</color>",
            "做3个随机题", "<color=#E76969FF>积分\u200010</color>", "<color=#E76969FF>未完成</color>" }, Texts(task));
        Assert.Single(Regex.Matches(task, "line"));

        host.Execute("call ExamTaskView ExamTaskView.OnClickRankList");
        Assert.Contains("singleTitle", host.Execute("tree ExamRankListView"));
        host.Execute("call ExamRankListView ExamRankListView.OnClickSchoolSelect");
        // The seeded user has no school, so the school tab is refused.
        Assert.Contains("请先选择学校", host.Execute("tree UIMsgDialog/msgText"));
        host.Execute("click UIMsgDialog/cancelBtn");
        host.Execute("call ExamRankListView ExamRankListView.OnClickReturnBtn");
        Assert.Equal("ExamTaskView", ContextManager.Instance.GetTopContext());
        host.Execute("call ExamTaskView ExamTaskView.OnClickReturnBtn");
        Assert.Equal("MainUIView", ContextManager.Instance.GetTopContext());
    }

    [Fact]
    public void SortAndFilterApplyOnOkAndTheStudyFilterPicksTheDiceRoundsMeridian()
    {
        var s = new Session();
        // Points 3 (1 of 2), 8 (2 of 2) and 1 (0 of 3).
        Host host = ExamTests.LogIn(s, true, me => { Record(me, 3, 2, 1); Record(me, 8, 2, 2); Record(me, 1, 3, 0); });
        host.Execute("push ExamMemoryView.ExamMemoryContext");
        var view = host.Find("ExamMemoryView").GetComponent<ExamMemoryView>();
        // Joins the point names of the first two rows, skipping count and percentage texts.
        Func<string> order = () => string.Join(",", Enumerable.Range(0, 2).SelectMany(i => Texts(host.Execute("tree listView/listView/item" + i))).Where(t => !t.Contains("次") && !t.Contains("%")));
        Assert.Equal("大椎,合谷,百会", order());

        host.Execute("call ExamMemoryView ExamMemoryView.OnClickSortBtn");
        Assert.True(view.sortPanel.itemList[2].chooseSign.activeSelf);
        host.Execute("call sortPanel SortPanel.ClickItem 0");
        host.Execute("call sortPanel SortPanel.Cancel");
        // Cancel discards the clicked sort item, so the order is unchanged.
        Assert.Equal("大椎,合谷,百会", order());
        host.Execute("call ExamMemoryView ExamMemoryView.OnClickSortBtn");
        Assert.Equal(new[] { false, true }, new[] { 0, 2 }.Select(i => view.sortPanel.itemList[i].chooseBg.activeSelf));
        host.Execute("call sortPanel SortPanel.ClickItem 0");
        host.Execute("call sortPanel SortPanel.Ok");
        // Sort item 0 puts 百会 first, and item 1 below puts 合谷 first.
        Assert.Equal("百会,大椎,合谷", order());
        host.Execute("call ExamMemoryView ExamMemoryView.OnClickSortBtn");
        host.Execute("call sortPanel SortPanel.ClickItem 1");
        host.Execute("call sortPanel SortPanel.Ok");
        Assert.Equal("合谷,大椎,百会", order());

        host.Execute("call ExamMemoryView ExamMemoryView.OnClickFilterBtn");
        Assert.True(view.filterPanel.allBtn.chooseBg.activeSelf);
        host.Execute("click filterPanel/content/item0");
        // Choosing any item clears the all button.
        Assert.False(view.filterPanel.allBtn.chooseBg.activeSelf);
        host.Execute("call filterPanel FiltePanel.ClickAllBtn");
        host.Execute("click filterPanel/content/item2");
        host.Execute("call filterPanel FiltePanel.Ok");
        // After all is cleared and item2 alone is chosen, Ok leaves only 合谷.
        Assert.Equal("合谷", order());
        host.Execute("call ExamMemoryView ExamMemoryView.OnClickFilterBtn");
        host.Execute("click filterPanel/content/item0");
        host.Execute("call filterPanel FiltePanel.Cancel");
        host.Execute("call ExamMemoryView ExamMemoryView.OnClickFilterBtn");
        // Cancel dropped the item0 click, so only item2 is still chosen.
        Assert.Equal(new[] { false, true }, new[] { 0, 2 }.Select(i => view.filterPanel.content.transform.GetChild(i).GetComponent<itemScript>().chooseBg.activeSelf));
        host.Execute("call filterPanel FiltePanel.Cancel");
        host.Execute("click ExamMemoryView/selectGroup/selectItems3");
        // The filter also narrows the strange tab, to 曲池.
        Assert.Equal(new[] { "曲池" }, Texts(host.Execute("tree listViewStranger/listView")));

        var study = Placeholder.Root("studyFiltePanel", typeof(StudyFiltePanel)).GetComponent<StudyFiltePanel>();
        host.Execute("call studyFiltePanel StudyFiltePanel.Show");
        Assert.True(study.allBtn.chooseBg.activeSelf);
        host.Execute("click studyFiltePanel/content/item3");
        host.Execute("call studyFiltePanel StudyFiltePanel.Ok");
        // Ok with item3 stores that meridian id in prefs, and the range request then returns
        // points 10 and 11.
        Assert.Equal("weijing", PreferUtils.GetString("study_meridian_id"));
        Assert.Equal(new[] { 10, 11 }, JsonMapper.ToObject<int[]>(host.Execute("call HttpExamManager HttpExamManager.RequestRangePoint ok fail")).OrderBy(id => id));
        study.Show();
        Assert.False(study.allBtn.chooseBg.activeSelf);
        host.Execute("click studyFiltePanel/content/item1");
        study.Cancel();
        study.Show();
        // Cancel discarded the item1 click, so item3 stays the only choice.
        Assert.Equal(new[] { false, true }, new[] { 1, 3 }.Select(i => study.content.transform.GetChild(i).GetComponent<itemScript>().chooseBg.activeSelf));
        study.ClickAllBtn();
        study.Ok();
        // Choosing all on Ok removes the stored key.
        Assert.False(PreferUtils.HasKey("study_meridian_id"));
        PreferUtils.SetString("study_meridian_id", "gone");
        var stale = Placeholder.Root("staleFiltePanel", typeof(StudyFiltePanel)).GetComponent<StudyFiltePanel>();
        stale.Show();
        stale.Ok();
        // A stored id that matches no item is removed when a fresh panel confirms.
        Assert.False(PreferUtils.HasKey("study_meridian_id"));
    }
}
