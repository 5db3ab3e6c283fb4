/*
 * Checks the main view's voice button. A phrase is expected to open a point search, the
 * constitution inquiry, the inquiry pre-questions or a disease search, and otherwise to print a
 * robot reply. A tourist is sent to login, and silence closes the recording.
 */
using System;
using System.IO;
using UIFramework;
using Xunit;

public class VoiceTests
{
    [Fact]
    public void WhatIsHeardOpensAPointTheInquiryPreQuestionsADiseaseOrTheRobotsReply()
    {
        var s = new Session();
        s.SignedIn("13900000017", "secret17");
        var host = s.Launch();
        host.Execute("wait 8");
        string Say(string words)
        {
            ContextManager.Instance.ClearStack();
            UIManager.Instance.ClearUIDic();
            ErrorCodeUtils.Instance.InitToMain();
            host.Execute("call MainUIView MainUIView.OnClickVoiceBtn");
            host.Execute("say " + words);
            Assert.DoesNotContain("recordUI", host.Execute("tree MainUIView"));
            return ContextManager.Instance.GetTopContext();
        }
        Assert.Equal("PointSearchView", Say("百会"));
        Assert.Contains("[Text \"百会\"]", host.Execute("tree PointSearchView/nameText"));
        Assert.Equal("InquiryInfoView", Say("体质测试"));
        Assert.Equal("InquiryPreView", Say("头痛"));
        Assert.Equal("DiseaseSearchView", Say("牙痛"));
        // Console output is captured to read the printed reply, and the finally block restores the
        // original writer.
        var spoken = new StringWriter();
        TextWriter console = Console.Out;
        Console.SetOut(spoken);
        try { Assert.Equal("MainUIView", Say("今天天气怎么样")); }
        finally { Console.SetOut(console); }
        Assert.Contains("speech: 您问的是“今天天气怎么样”", spoken.ToString());
    }

    [Fact]
    public void ATouristIsSentToLoginAndNothingHeardEndsTheRecording()
    {
        var host = Session.Start();
        host.Execute("call MainUIView MainUIView.OnClickVoiceBtn");
        Assert.Equal("LoginView", ContextManager.Instance.GetTopContext());
        // Switching to a user login lets the second press open the recording panel instead of
        // login.
        UserManager.Instance.loginType = UserManager.LoginType.USER_LOGIN;
        ContextManager.Instance.Pop();
        host.Execute("call MainUIView MainUIView.OnClickVoiceBtn");
        Assert.Contains("我在听，请讲话", host.Execute("tree recordUI/RecordInfo"));
        // Saying nothing ends the recording and removes the panel.
        host.Execute("say");
        Assert.DoesNotContain("recordUI", host.Execute("tree MainUIView"));
    }
}
