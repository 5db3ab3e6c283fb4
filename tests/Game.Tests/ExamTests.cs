/*
 * Exam flow tests, plus helpers that ExamMemoryTests reuses. LogIn signs in a fixed phone, lets
 * the caller seed that user's server-side exam data, optionally grants the point-study module and
 * launches; Exam reads the same user back. Quiz pushes ExamQuesView for a point by index. Answer
 * picks options on whichever question part is active and confirms. Press keeps calling a button
 * until its screen leaves the top of the stack. Results are checked in the UI tree, in
 * DataBaseManager and in the server's stored records.
 */
using System.Collections.Generic;
using System.Linq;
using LitJson;
using Player;
using RenderHeads.Media.AVProVideo;
using Server;
using UIFramework;
using UnityEngine;
using Xunit;

public class ExamTests
{
    /// <summary>
    /// The one phone that LogIn and Exam both use, so every test reads back the user it signed in.
    /// </summary>
    private const string Phone = "13900000090";

    internal static Host LogIn(Session s, bool module = true, System.Action<GameServer.ExamUser> exam = null)
    {
        s.SignedIn(Phone, "pw");
        // Seeding runs before Launch so the client sees the data from its first requests.
        exam?.Invoke(Exam(s));
        if (module) s.Server.GrantModule(Phone, ModuleManager.KEY_POINT_STUDY);
        PreferUtils.SetInt("show_point_study_guide", 1);
        return s.Launch();
    }

    internal static GameServer.ExamUser Exam(Session s)
    {
        return s.Server.ExamOf(s.Server.Accounts.ByPhone(Phone));
    }

    private static void Quiz(Host host, int idindex, string from = "PointSearchView")
    {
        // Context arguments are the origin screen name, the point as JSON, and a literal null.
        host.Execute("push ExamQuesView.ExamQuesContext " + from + " " + JsonMapper.ToJson(PointBaseManager.Instance.GetItem(idindex)) + " null");
    }

    /// <summary>Calls the screen's method (a button) until it acts: it waits for the figure's pose.</summary>
    internal static void Press(Host host, string view, string method)
    {
        // Up to 20 tries one second apart; stops as soon as the top context changes, and gives up
        // silently if it never does.
        for (int i = 0; i < 20 && ContextManager.Instance.GetTopContext() == view; i++)
        {
            host.Wait(1);
            host.Execute("call " + view + " " + view + "." + method);
        }
    }

    /// <summary>Picks the options of the question on screen and confirms; next (or commit on the
    /// last question) when go.</summary>
    internal static string Answer(Host host, bool go, params int[] options)
    {
        // The model question part is the one whose quesInfo mentions 模型; it gets two extra seconds
        // before clicking.
        string part = host.Execute("tree modelQuesPartView/quesInfo").Contains("模型") ? "modelQuesPartView" : "quesPartView";
        if (part == "modelQuesPartView") host.Wait(2);
        // Each click must produce no host output.
        foreach (int o in options) Assert.Equal("", host.Execute("click " + part + "/content/" + o + "/quesItemBtn"));
        // Polls up to ten times, half a second apart, while okBtn is disabled.
        for (int i = 0; i < 10 && host.Execute("tree " + part + "/okBtn").Contains("disabled"); i++) host.Wait(0.5f);
        host.Execute("click " + part + "/okBtn");
        // The dump is taken after confirming so it holds the marked answers before moving on.
        string shown = host.Execute("tree " + part);
        // QuesNum reads like "2/3": equal halves mean the last question, which commits instead of
        // going next.
        string[] num = host.Execute("tree ExamQuesView/QuesNum").Split('"')[1].Split('/');
        if (go) host.Execute("click " + part + (num[0] == num[1] ? "/commitBtn" : "/nextBtn"));
        return shown;
    }

    [Fact]
    public void AStudentChoosesASchoolFromTheLettersList()
    {
        var s = new Session();
        Host host = LogIn(s);
        host.Execute("push ExamChooseIdentityView.ExamChooseIdentityContext MainUIView");
        host.Execute("call chooseIdentityPanel ChooseIdentityPanel.OnClickSubmitBtn");
        Assert.Contains("请选择身份", host.Execute("tree UIMsgDialog/msgText"));
        host.Execute("call ExamChooseIdentityView ExamChooseIdentityView.IdentitySubmit 2");
        host.Execute("call chooseSchoolPanel ChooseSchoolPanel.OnClickSubmitBtn");
        Assert.Contains("请选择学校", host.Execute("tree UIMsgDialog/msgText"));
        host.Execute("call chooseSchoolPanel ChooseSchoolPanel.OnClickSchoolBtn");
        string list = host.Execute("tree schoolContent");
        // The school list is grouped under letter headers, and the B group starts with button 1.
        Assert.Contains("  B\n    1 [Button]", list.Replace("\r", ""));
        Assert.True(list.IndexOf("北京大学医学部") < list.IndexOf("  G") && list.IndexOf("  G") < list.IndexOf("  S"));
        host.Execute("click schoolContent/B/4");
        Assert.Contains("北京大学医学部", host.Execute("tree chooseSchoolPanel/schoolName"));
        host.Execute("call chooseSchoolPanel ChooseSchoolPanel.OnClickSubmitBtn");
        Assert.Contains("已选择身份", host.Execute("tree UIMsgDialog/msgText"));
        Assert.Equal("MainUIView", ContextManager.Instance.GetTopContext());
        // Clicking B/4 stores school 4 with identity 2 on the server and in the local record.
        Assert.Equal((2, 4), (Exam(s).Type, Exam(s).SchoolId));
        Assert.Equal((2, 4), (DataBaseManager.Instance.examUserRecord.type, DataBaseManager.Instance.examUserRecord.schoolId));
        host.Execute("push ExamChooseIdentityView.ExamChooseIdentityContext MainUIView");
        // Reopening the screen marks tab 1 for identity 2.
        Assert.True(host.Find("selectGroup/selectItems1").GetComponent<SelectItemScript>().IsSelect());
    }

    [Fact]
    public void APointQuizIsMarkedAndScoredByTheServer()
    {
        var s = new Session();
        Host host = LogIn(s);
        Quiz(host, 1);
        string first = Answer(host, true, 1);
        // Option 1 was picked and is marked wrong, option 0 is marked right, and the choice reads
        // as B.
        Assert.Contains("1\n      quesBg [Image icon_study_dati_cuowu]", first.Replace("\r", ""));
        Assert.Contains("0\n      quesBg [Image icon_study_dati_zhengque]", first.Replace("\r", ""));
        Assert.Contains("我的答案：B", first);
        Answer(host, true, 1);
        Answer(host, false, 1);
        int port = s.Server.Port;
        // With the server stopped, the submit fails and its dialog is closed; the server restarts
        // on the same port and Press retries.
        s.Server.Stop();
        host.Execute("call ExamQuesView ExamQuesView.SubmitOnClick");
        host.Execute("click UIMsgDialog/okBtn");
        s.Server.Start(port);
        Press(host, "ExamQuesView", "SubmitOnClick");
        host.Wait(1);
        string result = host.Execute("tree ExamResultView");
        Assert.Contains("答对题目 <color=#F8E71C>2</color>/3", result);
        Assert.Contains("score [Text \"4\"]", result);
        GameServer.ExamRecord record = Exam(s).Records.Single();
        // Two of three right scores 4, and only one record is stored despite the failed try.
        Assert.Equal((1, 3, 2, 4, false), (record.PointId, record.Num, record.CorrectNum, record.Score, record.Random));

        host.Execute("call ExamResultView ExamResultView.OnClickRestBtn");
        // Restarting begins again at question 1 of 3.
        Assert.Contains("1/3", host.Execute("tree ExamQuesView/QuesNum"));
        host.Execute("call ExamQuesView ExamQuesView.OnClickReturnBtn");
        Assert.Equal("MainUIView", ContextManager.Instance.GetTopContext());
    }

    [Fact]
    public void TheDiceRoundQuizzesRandomPointsAndAddsThemUp()
    {
        var s = new Session();
        Host host = LogIn(s);
        host.Wait(10);
        host.Execute("click MainUIView/examPanel/diceBtn");
        List<PointData> round = DataBaseManager.Instance.ExamRandomPointList;
        Assert.Equal(GameServer.RANDOM_POINTS, round.Count);
        for (int i = 0; i < round.Count; i++)
        {
            // The label gives the position, a total of 3 and the point's name.
            Assert.Contains(i + 1 + "/3" + round[i].description_name, host.Execute("tree ExamPointSearchView/quesInfo"));
            Press(host, "ExamPointSearchView", "OnClickStartQuesBtn");
            while (ContextManager.Instance.GetTopContext() == "ExamQuesView") Answer(host, true, 0);
        }
        // One record a point, in round order, all flagged random.
        Assert.Equal(round.Select(p => p.idindex), Exam(s).Records.Select(r => r.PointId));
        Assert.All(Exam(s).Records, r => Assert.True(r.Random));
        host.Wait(2);
        Assert.Contains("答对题目 <color=#F8E71C>" + Exam(s).Records.Sum(r => r.CorrectNum) + "</color>/" + Exam(s).Records.Sum(r => r.Num),
            host.Execute("tree ExamResultView/rightNum"));
        // The summed round score matches RandomSocreAdd.
        Assert.Equal(Exam(s).Score, DataBaseManager.Instance.RandomSocreAdd);
    }

    [Fact]
    public void TheExamSwitchNeedsTheModule()
    {
        var s = new Session();
        // The user has a record but no module.
        Host refused = LogIn(s, false, me => me.Records.Add(new GameServer.ExamRecord { PointId = 1, Num = 1, CorrectNum = 1 }));
        refused.Wait(10);
        refused.Execute("click MainUIView/examPanel/diceBtn");
        Assert.Contains("请先开通穴位学习模块", refused.Execute("tree UIMsgDialog/msgText"));
        Assert.Equal("MainUIView", ContextManager.Instance.GetTopContext());
        refused.Execute("click UIMsgDialog/okBtn");
        refused.Execute("click MainUIView/examPanel/examBtn");
        // Without the module, the memory view shows no rows even though a record exists.
        Assert.DoesNotContain("item0", refused.Execute("tree ExamMemoryView"));
        refused.Execute("call ExamMemoryView ExamMemoryView.OnClickReturnBtn");
        refused.Execute("click MainUIView/examPanel/examSwitchOff");
        // Turning the switch on without the module opens AdsView and leaves exam mode off.
        Assert.Equal("AdsView", ContextManager.Instance.GetTopContext());
        Assert.False(DataBaseManager.Instance.GetIsExam());

        Host host = LogIn(new Session());
        host.Execute("click MainUIView/examPanel/examSwitchOff");
        // With the module, the switch toggles exam mode and the study image both ways.
        Assert.True(DataBaseManager.Instance.GetIsExam());
        Assert.Contains("studyImg", host.Execute("tree MainUIView"));
        Assert.Contains("examSwitchOn", host.Execute("tree examPanel"));
        host.Execute("click MainUIView/examPanel/examSwitchOn");
        Assert.False(DataBaseManager.Instance.GetIsExam());
        Assert.DoesNotContain("studyImg", host.Execute("tree MainUIView"));
    }

    [Fact]
    public void APointVideoIsDownloadedOnceAndReplayed()
    {
        var s = new Session();
        Host host = LogIn(s);
        Quiz(host, 1);
        Answer(host, true, 0);
        Answer(host, false, 2);
        var events = new List<MediaPlayerEvent.EventType>();
        // Plays the point video twice, adding a listener each time.
        for (int time = 0; time < 2; time++)
        {
            MediaPlayer player = UIManager.Instance.GetSingleUI(UIType.VideoView).GetComponent<VideoView>().mediaPlayer;
            player.Events.AddListener((mp, et, error) => events.Add(et));
            host.Execute("click modelQuesPartView/content/1/videoBtn");
            host.Wait(1.5f);
            host.Execute("call VideoView VideoView.OnClickRetryBtn");
            host.Wait(1.5f);
            Assert.Contains("百会", host.Execute("tree VideoView/videoName"));
            host.Execute("call VideoView VideoView.OnClickReturnBtn");
            Assert.False(player.Control.IsPlaying());
        }
        var once = new[] { MediaPlayerEvent.EventType.Started, MediaPlayerEvent.EventType.FirstFrameReady, MediaPlayerEvent.EventType.FinishedPlaying, MediaPlayerEvent.EventType.FinishedPlaying };
        // Each play yields the same four events.
        Assert.Equal(once.Concat(once), events);
        // The video file is fetched from the server only once across both plays.
        Assert.Single(s.Server.Received("/video/v1/video/point/Zbaihui01.mp4"));
        Assert.Equal("ExamQuesView", ContextManager.Instance.GetTopContext());
    }

    [Fact]
    public void AJudgmentTakesOneOptionAChoiceToggles()
    {
        var s = new Session();
        Host host = LogIn(s);
        Quiz(host, 6);
        host.Execute("click quesPartView/content/0/quesItemBtn");
        host.Execute("click quesPartView/content/2/quesItemBtn");
        host.Execute("click quesPartView/content/2/quesItemBtn");
        string single = host.Execute("tree quesPartView/content").Replace("\r", "");
        // In the judgment question a second pick replaces the first, and clicking option 2 twice
        // leaves it selected.
        Assert.Contains("0\n    quesBg [Image icon_study_dati_weixuan]", single);
        Assert.Contains("2\n    quesBg [Image icon_study_dati_xuanzhong]", single);
        // No options given: confirms the current pick.
        Answer(host, true);
        foreach (int o in new[] { 0, 2, 2, 0 }) host.Execute("click quesPartView/content/" + o + "/quesItemBtn");
        // Clicking 0, 2, 2, 0 toggles every choice off, so OK stays disabled.
        Assert.Contains("disabled", host.Execute("tree quesPartView/okBtn"));
        string multi = Answer(host, true, 0, 3).Replace("\r", "");
        Assert.Contains("0\n      quesBg [Image icon_study_dati_zhengque]", multi);
        Assert.Contains("1\n      quesBg [Image icon_study_dati_nochoose]", multi);
        Assert.Contains("3\n      quesBg [Image icon_study_dati_cuowu]", multi);
        Assert.Contains("我的答案：AD", multi);
        Assert.Contains("正确答案：AB", multi);
        // Two questions, one right.
        Assert.Equal((2, 1), (Exam(s).Records.Single().Num, Exam(s).Records.Single().CorrectNum));
    }

    [Fact]
    public void TheResultFollowsItsOriginAndTheDailyLimit()
    {
        var s = new Session();
        // A daily limit of 2 points caps the score shown below.
        s.Server.DailyScoreLimit = 2;
        Host host = LogIn(s);
        Quiz(host, 6);
        Answer(host, true, 2);
        Answer(host, true, 0, 1);
        host.Wait(1);
        Assert.Contains("当日答题积分已达上限", host.Execute("tree ExamResultView/scoreTip"));
        Assert.Contains("\"2\"", host.Execute("tree ExamResultView/score"));
        host.Execute("call ExamResultView ExamResultView.OnClickReturnBtn");

        string point = " null " + JsonMapper.ToJson(PointBaseManager.Instance.GetItem(6));
        foreach (string from in new[] { "MeridianSearchView", "PointSearchView", "ExamMemoryView", "ExamMemoryRecordView" })
        {
            // Restarting from each origin opens a quiz that keeps that origin, and its return
            // lands on MainUIView.
            host.Execute("push ExamResultView.ExamResultContext " + from + point);
            Press(host, "ExamResultView", "OnClickRestBtn");
            Assert.Equal(from, UIManager.Instance.GetSingleUI(UIType.ExamQuesView).GetComponent<ExamQuesView>().type.Name);
            host.Execute("call ExamQuesView ExamQuesView.OnClickReturnBtn");
            Assert.Equal("MainUIView", ContextManager.Instance.GetTopContext());
        }
        DataBaseManager.Instance.ExamRandomPointList.Clear();
        DataBaseManager.Instance.ExamRandomPointList.Add(PointBaseManager.Instance.GetItem(8));
        DataBaseManager.Instance.RandomSocreAdd = 6;
        // From MainUIView a restart begins a new random round from ExamRandomPointList, one point
        // here, and resets RandomSocreAdd to 0.
        host.Execute("push ExamResultView.ExamResultContext MainUIView" + point);
        Press(host, "ExamResultView", "OnClickRestBtn");
        Assert.Contains("1/1合谷", host.Execute("tree ExamPointSearchView/quesInfo"));
        Assert.Equal(0, DataBaseManager.Instance.RandomSocreAdd);
    }
}
