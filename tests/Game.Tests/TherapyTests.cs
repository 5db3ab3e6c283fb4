/*
 * Drives the therapy screens through a scripted Host. Each test pushes a context with plan JSON,
 * calls view handlers by name, advances time with Wait, and inspects text dumps of the UI tree and
 * SoundManager. Plan builds the plan JSON for most tests, Rows counts list items in a dump, and
 * Skip presses the process view's skip button and confirms the dialog. The tests cover a full run
 * from the summary through moxibustion and massage, the paged health-record list, the process
 * view's video, countdown and pause cycle, restarting after skip or return, and how the intro
 * screen picks the next view.
 */
using System.Collections.Generic;
using System.Linq;
using Player;
using Server;
using UIFramework;
using Xunit;

public class TherapyTests
{
    /// <summary>A plan of the given stages (0 moxibustion, 1 massage, 2 scraping): two moxibustion
    /// points, and the massage and scraping positions given, a minute each.</summary>
    private static string Plan(string turns, params string[] positions)
    {
        // Each position becomes one massage or scraping entry lasting one unit of therapy_time.
        // Position "X" gives data_name "X", data_url "X.mp4" and therapy_url "mX.mp4"; with no
        // positions the list is "[]".
        string list = "[" + string.Join(",", positions.Select(p => "{\"data_name\":\"" + p + "\",\"data_url\":\"" + p + ".mp4\",\"therapy_url\":\"m" + p + ".mp4\",\"therapy_time\":1,\"jinmo_type\":1}")) + "]";
        // turnList and curTurnList receive the same array. The two fixed moxibustion points keep
        // this order, so the first is shown first and the second is the one left after a skip.
        return "{\"name\":\"张三\",\"sex\":0,\"age\":3,\"resultName\":\"气虚质\",\"turnList\":" + turns + ",\"curTurnList\":" + turns
            + ",\"pointList\":[{\"data_name\":\"足三里\",\"data_url\":\"zsl.mp4\",\"therapy_url\":\"aj.mp4\",\"therapy_time\":1},{\"data_name\":\"关元\",\"data_url\":\"gy.mp4\",\"therapy_url\":\"aj.mp4\",\"therapy_time\":1}]"
            + ",\"therapyPosList_JinMo\":" + list + ",\"therapyPosList_GuaSha\":" + list + "}";
    }

    private static int Rows(Host host, string path)
    {
        // List rows appear in a tree dump as lines whose trimmed text starts with "item"; other
        // lines are not counted.
        return host.Execute("tree " + path).Split('\n').Count(l => l.Trim().StartsWith("item"));
    }

    private static void Skip(Host host)
    {
        // Skipping opens a confirmation dialog, and the ok click is required before the skip takes
        // effect.
        host.Execute("call TherapyProcessView TherapyProcessView.OnClickSkipBtn");
        host.Execute("click UIMsgDialog/okBtn");
    }

    [Fact]
    public void APlanRunsFromItsSummaryThroughMoxibustionAndMassageToTheEnd()
    {
        Host host = Session.Start();
        // The plan has moxibustion then massage, with one massage position.
        host.Execute("push TherapyInfoView.TherapyInfoContext " + Plan("[0,1]", "手掌"));
        // Split('"')[1] takes the text between the first pair of quotes in each label's dump; the
        // four labels are expected to read 00, 04, 00 and both method names.
        Assert.Equal("00 04 00 艾灸  按摩", string.Join(" ", new[] { "hour", "minute", "second", "method" }.Select(t => host.Execute("tree TherapyInfoView/" + t + "Text").Split('"')[1])));
        Assert.Contains("playing", host.Execute("tree SoundManager/BGM"));
        host.Execute("call TherapyInfoView TherapyInfoView.OnClickStartBtn");
        Assert.Contains("开始艾灸", host.Execute("tree TherapyFinishView/nextBtnText"));
        Assert.Contains("item1 [Text \"按摩\"]", host.Execute("tree TherapyFinishView/content"));

        // Starting moxibustion is expected to play the fire tips sound first and the fire sound
        // two seconds later.
        host.Execute("call TherapyFinishView TherapyFinishView.OnClickNextBtn");
        Assert.Contains("playing", host.Execute("tree SoundManager/FIRE_TIPS"));
        host.Wait(2);
        Assert.Contains("playing", host.Execute("tree SoundManager/FIRE"));
        // OnClickStopBtn toggles pause: the first call holds the countdown unchanged for 3 s, and
        // the second call resumes it.
        host.Execute("call TherapyFireView TherapyFireView.OnClickStopBtn");
        string paused = host.Execute("tree TherapyFireView/downCount");
        host.Wait(3);
        Assert.Equal(paused, host.Execute("tree TherapyFireView/downCount"));
        host.Execute("call TherapyFireView TherapyFireView.OnClickStopBtn");
        host.Wait(3);
        // Right after resuming there is no warning; four seconds later the countdown is between 1
        // and 10 and the warning sound is playing.
        Assert.DoesNotContain("WARNING", host.Execute("tree SoundManager"));
        host.Wait(4);
        Assert.InRange(int.Parse(host.Execute("tree TherapyFireView/downCount").Split('"')[1]), 1, 10);
        Assert.Contains("WARNING", host.Execute("tree SoundManager"));

        // Skipping the fire view is expected to stop every sound before the type switch.
        host.Execute("call TherapyFireView TherapyFireView.OnClickSkipBtn");
        Assert.DoesNotContain("playing", host.Execute("tree SoundManager"));
        host.Execute("call TherapyProcessView TherapyProcessView.OnClickSwitchType 1");
        // After switching type, the first point is shown with a countdown in the fifties. The
        // finish cue is still absent 48 s later and present 3 s after that.
        host.Wait(6);
        Assert.Contains("足三里", host.Execute("tree TherapyProcessView/posText"));
        Assert.Contains("艾灸时间", host.Execute("tree therapyCDPanel/tipText"));
        Assert.Contains("00:5", host.Execute("tree therapyCDPanel/timeText"));
        Assert.Contains("AIJIU_START", host.Execute("tree SoundManager"));
        host.Wait(48);
        Assert.DoesNotContain("AIJIU_FINISH", host.Execute("tree SoundManager"));
        host.Wait(3);
        Assert.Contains("AIJIU_FINISH", host.Execute("tree SoundManager"));
        // The view then moves to point 02. Skipping that last point finishes moxibustion, and the
        // finish view lists the second point as item1.
        host.Wait(13);
        Assert.Contains("02", host.Execute("tree TherapyProcessView/numText"));
        Skip(host);
        Assert.Contains("上述穴位已全部灸完", host.Execute("tree TherapyFinishView/tips"));
        Assert.Contains("item1 [Text \"关元\"]", host.Execute("tree TherapyFinishView/content"));

        // The massage stage is expected to give the time-up cue within 70 s and reach the end
        // state 8 s later: bgEnd shown, bg hidden and no list rows.
        host.Execute("call TherapyFinishView TherapyFinishView.OnClickNextBtn");
        Assert.Contains("按摩方法", host.Execute("tree TherapyProcessView/methodTitle"));
        host.Wait(70);
        Assert.Contains("TIME_OK", host.Execute("tree SoundManager"));
        host.Wait(8);
        string[] end = host.Execute("tree TherapyFinishView").Split('\n').Select(l => l.Trim()).ToArray();
        Assert.Equal((true, false, 0), (end.Contains("bgEnd"), end.Contains("bg"), Rows(host, "TherapyFinishView")));
        // Return from the end state goes back to the main view.
        host.Execute("call TherapyFinishView TherapyFinishView.OnClickReturnBtn");
        Assert.Equal("MainUIView", ContextManager.Instance.GetTopContext());
    }

    [Fact]
    public void TheListPagesInTheUsersHealthRecordsAndReturnOpensTheRoleInfo()
    {
        var s = new Session();
        Account account = s.SignedIn("13900000015", "pw15");
        // Twelve records belong to the signed-in account and one to another account, so only 12
        // may appear.
        for (int i = 1; i <= 12; i++) s.Server.HealthFiles.Add(new GameServer.HealthFile { Owner = account, id = i, time = i });
        s.Server.HealthFiles.Add(new GameServer.HealthFile { Owner = s.Server.AddAccount("13900000016", "pw16"), id = 13, time = 13 });
        Host host = s.Launch();
        host.Execute("push TherapyListView.TherapyListContext");
        // The first page shows 10 rows.
        Assert.Equal(10, Rows(host, "TherapyListView"));
        // Three scrollbar swings from 0.1 to 0.5 should leave the server with pages 1, 2 and 3 in
        // order, page 1 being the initial load, and all 12 own records listed.
        for (int i = 0; i < 3; i++)
        {
            host.Execute("call FileScrollBar Scrollbar.set_value 0.1");
            host.Execute("call FileScrollBar Scrollbar.set_value 0.5");
        }
        Assert.Equal(12, Rows(host, "TherapyListView"));
        Assert.Equal(new[] { "1", "2", "3" }, s.Server.Received("/meridian/health/reports").Select(r => r.Get("page")));
        // From the list, return is expected to open RoleInfoView.
        host.Execute("call TherapyListView TherapyListView.OnClickReturnBtn");
        Assert.Equal("RoleInfoView", ContextManager.Instance.GetTopContext());
    }

    [Fact]
    public void TheProcessPlaysEachVideoThenCountsDownAndPauseHoldsTheCountdown()
    {
        var s = new Session();
        Host host = s.Launch();
        // The plan has moxibustion only and no massage or scraping positions.
        host.Execute("push TherapyProcessView.TherapyProcessContext " + Plan("[0]"));
        var view = host.Find("TherapyProcessView").GetComponent<TherapyProcessView>();
        // After 3.5 s the retry button exists; retrying replays the point video, so the start cue
        // has still not sounded 3 s later.
        host.Wait(3.5f);
        Assert.Contains("retryPosBtn", host.Execute("tree TherapyProcessView"));
        host.Execute("call TherapyProcessView TherapyProcessView.OnClickRetryPointBtn");
        host.Wait(3);
        Assert.DoesNotContain("AIJIU_START", host.Execute("tree SoundManager"));
        host.Wait(5.5f);
        // By now both videos of the first point have been requested twice, once per play.
        Assert.Equal(new[] { 2, 2 }, new[] { "/video/v1/zsl.mp4", "/video/Therapy/aj.mp4" }.Select(p => s.Server.Received(p).Count));
        Assert.Contains("00:5", host.Execute("tree therapyCDPanel/timeText"));
        // 52 s into the countdown, stop pauses it: the time is unchanged 10 s later, and it is
        // still point 01.
        host.Wait(52);
        host.Execute("call TherapyProcessView TherapyProcessView.OnClickStopBtn");
        string held = host.Execute("tree therapyCDPanel/timeText");
        host.Wait(10);
        Assert.Equal(held, host.Execute("tree therapyCDPanel/timeText"));
        Assert.Contains("01", host.Execute("tree TherapyProcessView/numText"));
        // Resuming lets point 01 finish, and point 02's video is requested once.
        host.Execute("call TherapyProcessView TherapyProcessView.OnClickStopBtn");
        host.Wait(10);
        Assert.Contains("02", host.Execute("tree TherapyProcessView/numText"));
        Assert.Single(s.Server.Received("/video/v1/gy.mp4"));
        // Skipping the last point ends the stage at once.
        Skip(host);
        // The single stage has been taken off curTurnList, leaving it empty, and the finish view
        // is on top.
        host.Wait(10);
        Assert.Equal("TherapyFinishView", ContextManager.Instance.GetTopContext());
        Assert.Empty(view.therapyInfo.curTurnList);
    }

    [Fact]
    public void ASkipOrAReturnRestartsOnePointUnpaused()
    {
        Host host = Session.Start();
        host.Execute("push TherapyProcessView.TherapyProcessContext " + Plan("[0]"));
        // Type 1 is switched on, and after 66.5 s the skip moves to point 02.
        host.Execute("call TherapyProcessView TherapyProcessView.OnClickSwitchType 1");
        host.Wait(66.5f);
        Skip(host);
        Assert.Contains("02", host.Execute("tree TherapyProcessView/numText"));
        // Polls every half second, at most 140 times (70 s), until the countdown reads 00:00.
        for (int i = 0; i < 140 && !host.Execute("tree therapyCDPanel/timeText").Contains("00:00"); i++) host.Wait(0.5f);
        // Return is expected to go back to point 01.
        host.Execute("call TherapyProcessView TherapyProcessView.OnClickReturnBtn");
        host.Wait(3);
        Assert.Contains("01", host.Execute("tree TherapyProcessView/numText"));
        // Pause, then skip: the restarted point runs unpaused, so the next stop pauses it and the
        // button shows the continue label.
        host.Execute("call TherapyProcessView TherapyProcessView.OnClickStopBtn");
        Skip(host);
        host.Execute("call TherapyProcessView TherapyProcessView.OnClickStopBtn");
        Assert.Contains("继续", host.Execute("tree TherapyProcessView/stopText"));
    }

    [Fact]
    public void TheIntroScreenOpensTheStageAtTheHeadOfTheTurnsOrTheEnd()
    {
        Host host = Session.Start();
        string[] seven = { "a", "b", "c", "d", "e", "f", "g" };
        // Moxibustion lists the plan's stages, massage the points just done, scraping the massage
        // positions just done, in two lines above six.
        foreach (var (turns, rows, lines, next, title) in new[] { ("[0,2]", 2, 1, "TherapyFireView", ""), ("[1]", 2, 1, "TherapyProcessView", "按摩方法"), ("[2]", 7, 2, "TherapyProcessView", "刮痧方法") })
        {
            // Each case gives the turns, the expected rows and grid constraint count, the view
            // opened by next, and that view's method title, if one is checked. For example, [2]
            // with seven positions gives 7 rows in 2 lines, while [0,2] gives its 2 stages in 1
            // line.
            host.Execute("push TherapyFinishView.TherapyFinishContext " + Plan(turns, seven));
            var view = UIManager.Instance.GetSingleUI(UIType.TherapyFinishView).GetComponent<TherapyFinishView>();
            Assert.Equal((rows, lines), (Rows(host, "TherapyFinishView/content"), view.gridLayoutGroup.constraintCount));
            host.Execute("call TherapyFinishView TherapyFinishView.OnClickNextBtn");
            Assert.Equal(next, ContextManager.Instance.GetTopContext());
            if (title != "") Assert.Contains(title, host.Execute("tree " + next + "/methodTitle"));
            // Popping the opened view lets the next case push a new finish context.
            ContextManager.Instance.Pop();
        }
        // An empty plan has no next stage, so next is expected to return to the main view.
        host.Execute("push TherapyFinishView.TherapyFinishContext " + Plan("[]"));
        host.Execute("call TherapyFinishView TherapyFinishView.OnClickNextBtn");
        Assert.Equal("MainUIView", ContextManager.Instance.GetTopContext());
    }
}
