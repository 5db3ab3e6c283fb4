/*
 * Drives the child massage and child inquiry screens through a Host that takes text commands
 * (push, call, click, type, wait, tree) and returns the UI tree as text. Assertions check that
 * tree, the top of ContextManager's stack and what the in-process GameServer received. Each test
 * builds its own Session. The inquiry tests log in through InquiryTests.LoggedIn and feed
 * solid-colour camera frames with InquiryTests.TakePhoto. The last test steps DataItemScript
 * directly with EngineLoop to check how its fill bar advances frame by frame.
 */
using System;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using System.Threading;
using Player;
using Server;
using UIFramework;
using UnityEngine;
using Xunit;

public class ChildTests
{
    /// <summary>
    /// Collects the quoted text of every Text node, in dump order; the lazy match stops at the
    /// first closing quote, so each node yields one string.
    /// </summary>
    private static string[] Texts(string tree)
    {
        return Regex.Matches(tree, "Text \"(.*?)\"").Select(m => m.Groups[1].Value).ToArray();
    }

    /// <summary>The sex marks EnterInfoChildView shows.</summary>
    private static string[] SexShown(Host host)
    {
        // Keeps trimmed tree lines ending in "Choose", which matches both the chosen and the
        // NoChoose marks, in tree order.
        return host.Execute("tree EnterInfoChildView").Split('\n').Select(l => l.Trim()).Where(n => n.EndsWith("Choose")).ToArray();
    }

    [Fact]
    public void ChildMassageListsTheCommonTopicsAndAStepShowsItsSpotOnTheChildFigure()
    {
        Host host = Session.Start();
        host.Execute("push ChildMassageView.ChildMassageContext");
        // Gives the child figure time to appear under ModelController(Clone) before the tree is
        // read.
        host.Execute("wait 5");
        Assert.Contains("CHILD(Clone)", host.Execute("tree ModelController(Clone)"));
        Assert.Equal(new[] { "感冒", "发热", "腹泻", "积食" }, Texts(host.Execute("tree ChildMassageView/content")));
        // Opening the first topic item lists that topic's steps in MassageSearchView.
        host.Execute("call commonItemTemp(Clone) MassageItem.OnClickMassageItem");
        Assert.Equal(new[] { "清肺经", "清天河水", "推天柱骨" }, Texts(host.Execute("tree MassageSearchView/content")));
        host.Execute("click MassageSearchView/content/item1");
        host.Execute("wait 3");
        // Clicking the second step (item1) must put its tianheshui node under the figure's tuina
        // node, and the recover button must remove it again.
        Assert.Contains("tianheshui", host.Execute("tree CHILD(Clone)/tuina"));
        host.Execute("call MassageSearchView MassageSearchView.OnClickRecoverBtn");
        Assert.DoesNotContain("tianheshui", host.Execute("tree CHILD(Clone)"));
        host.Execute("call MassageSearchView MassageSearchView.OnClickReturnBtn");
        Assert.Equal("ChildMassageView", ContextManager.Instance.GetTopContext());
        // Illness index 4 leads to EnterInfoChildView even without a logged-in user.
        host.Execute("call ChildMassageView ChildMassageView.OnClickChildIllness 4");
        Assert.Equal("EnterInfoChildView", ContextManager.Instance.GetTopContext());
    }

    [Fact]
    public void TheChildInquiryTakesAgeFaceTongueAndAnswersThenOpensTheChildReport()
    {
        var s = new Session();
        Host host = InquiryTests.LoggedIn(s, "", out Account account);
        host.Execute("push ChildMassageView.ChildMassageContext");
        host.Execute("call ChildMassageView ChildMassageView.OnClickChildIllness 0");
        // Sex 1 is chosen but the age is left empty, so OK must raise the age dialog first.
        host.Execute("call EnterInfoChildView EnterInfoChildView.OnClickSwitchSex 1");
        host.Execute("call EnterInfoChildView EnterInfoChildView.OnClickOkBtn");
        Assert.Contains("请填写年龄", host.Execute("tree UIMsgDialog/msgText"));
        host.Execute("click UIMsgDialog/okBtn");
        host.Execute("type inputAge 5");
        host.Execute("call EnterInfoChildView EnterInfoChildView.OnClickOkBtn");
        host.Execute("call PhotoChildView PhotoChildView.OnClickPreFaceBtn");
        // A skin-toned frame counts as a face, so the face analysis panel runs.
        InquiryTests.TakePhoto(host, "takeFacePhotoPanel", new Color32(224, 172, 140, 255));
        DataItemScript bar = host.Find("faceAnalysePanel/dataItemScript").GetComponent<DataItemScript>();
        float filled = 0;
        // The comma expression waits half a second after each sample; up to 36 samples keep the
        // peak fill, because the bar may reset between readings.
        for (int i = 0; i < 36; i++, host.Execute("wait 0.5")) filled = Math.Max(filled, bar.blue.fillAmount);
        Assert.True(filled > 0);
        Assert.Contains("目前已筛查10项", host.Execute("tree faceAnalysePanel/loadingStatus"));
        host.Execute("call faceAnalysePanel ChildFaceAnalysePanel.OnClickFaceDetectOkBtn");
        host.Execute("call PhotoChildView PhotoChildView.OnClickPreTongueBtn");
        InquiryTests.TakePhoto(host, "takeTonguePhotoPanel", new Color32(200, 90, 95, 255));
        host.Execute("wait 7");
        host.Execute("call tongueAnalysePanel ChildTongueAnalysePanel.OnClickAnalyseDetectOkBtn");
        // Picks answer 91 in the child question list before submitting.
        host.Execute("click QuestionChildView/content1/91");
        TextWriter console = Console.Out;
        var printed = new StringWriter();
        Console.SetOut(printed);
        // Submit prints the report link to the console; output is captured and the finally
        // restores Console.Out even if the call throws.
        try { host.Execute("call QuestionChildView QuestionChildView.Submit"); }
        finally { Console.SetOut(console); }
        GameServer.HealthFile file = s.Server.HealthFiles.Single();
        // The stored health file carries sex 1, age 1, illness 54 and exactly one tongue image.
        Assert.Equal((1, 1, 54, 1), (file.sex, file.age, file.illnessId, file.reportExtend.imgTongue.Count));
        // The face inquiry request sent to the server carries the same illness id 54.
        Assert.Equal("54", s.Server.Received("/meridian/inquiry/face").Single().Params["id"]);
        Assert.Contains("web view: " + HttpUtils.IP + "/report/child/pay.html?id=" + file.id, printed.ToString());
        Assert.Equal("ChildMassageView", ContextManager.Instance.GetTopContext());
    }

    [Fact]
    public void TheChildInfoWantsASexBeforeTheAgeAndABlankFaceEndsThePhotoStep()
    {
        Host host = InquiryTests.LoggedIn(new Session(), "", out Account account);
        host.Execute("push ChildMassageView.ChildMassageContext");
        host.Execute("call ChildMassageView ChildMassageView.OnClickChildIllness 4");
        // Neither sex is marked on entry.
        Assert.Equal(new[] { "maleNoChoose", "femaleNoChoose" }, SexShown(host));
        host.Execute("call EnterInfoChildView EnterInfoChildView.OnClickOkBtn");
        // OK with no sex chosen is refused before the age is checked.
        Assert.Contains("请选择性别", host.Execute("tree UIMsgDialog/msgText"));
        host.Execute("click UIMsgDialog/okBtn");
        host.Execute("call EnterInfoChildView EnterInfoChildView.OnClickSwitchSex 1");
        host.Execute("call EnterInfoChildView EnterInfoChildView.OnClickSwitchSex 0");
        // Choosing 1 then 0 leaves only male marked, so a choice replaces the earlier one.
        Assert.Equal(new[] { "maleChoose", "femaleNoChoose" }, SexShown(host));
        host.Execute("type inputAge 14");
        host.Execute("call EnterInfoChildView EnterInfoChildView.OnClickOkBtn");
        InquiryEntity.InquiryInfo info = host.Find("PhotoChildView").GetComponent<PhotoChildView>().inquiryInfo;
        // Illness index 4 maps to sick id 60; typed age 14 is stored with age type 2 and sex 0.
        Assert.Equal((InquiryType.ILLNESS, 60, 0, 14, 2), (info.inquiryType, info.sickId, info.GetPatientInfo().sex, info.GetPatientInfo().age, info.GetPatientInfo().ageType));

        host.Execute("call PhotoChildView PhotoChildView.OnClickPreFaceBtn");
        // A plain white frame holds no face, so the dialog ends the test and cancel returns to
        // ChildMassageView.
        InquiryTests.TakePhoto(host, "takeFacePhotoPanel", new Color32(255, 255, 255, 255));
        Assert.Contains("未检测到人脸，即将退出测试", host.Execute("tree UIMsgDialog/msgText"));
        host.Execute("click UIMsgDialog/cancelBtn");
        Assert.Equal("ChildMassageView", ContextManager.Instance.GetTopContext());
    }

    [Fact]
    public void AnOrganBarAdvancesByItsStepOnTheFramesTheDiceAllowAndIsFullAtItsTime()
    {
        // A Session is created only for its setup; the bar is placed on a bare root object.
        new Session();
        DataItemScript item = Placeholder.Root("item", typeof(DataItemScript)).GetComponent<DataItemScript>();
        item.SetItemData(OrganType.Shengzhi, true, 3);
        // With index 3 the number shown is "4", and the true flag picks the sprite with the nv
        // prefix.
        Assert.Equal(("生殖", "4", "icon_nvshengzhi"), (item.organName.text, item.num.text, item.organImg.sprite.name));
        // No frame skipped: 4 a frame, up to full, where it stops.
        item.SetInfo(2, 0, 4);
        item.Show();
        for (int i = 0; i < 10; i++) EngineLoop.Step(Host.FrameTime);
        // 10 frames give 0.4, so the bar gains 0.04 a frame; 30 more frames are enough to reach 1
        // and it stays there.
        Assert.Equal(0.4f, item.blue.fillAmount, 3);
        for (int i = 0; i < 30; i++) EngineLoop.Step(Host.FrameTime);
        Assert.Equal(1f, item.blue.fillAmount);
        // Every frame skipped: empty until its one second has passed.
        item.SetInfo(1, 5, 4);
        item.Show();
        EngineLoop.Step(Host.FrameTime);
        Assert.Equal(0f, item.blue.fillAmount);
        // Steps frames in real time, sleeping 10 ms each, for at most 3 seconds until the bar
        // leaves zero; the assertion then expects it full at once.
        for (DateTime until = DateTime.Now.AddSeconds(3); item.blue.fillAmount == 0 && DateTime.Now < until; Thread.Sleep(10)) EngineLoop.Step(Host.FrameTime);
        Assert.Equal(1f, item.blue.fillAmount);
    }
}
