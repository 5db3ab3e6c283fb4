/*
 * Checks the screen stack: pushing and popping contexts, which screen is on top, and the enter,
 * pause, resume and exit calls each view gets. ProbeView logs those calls in a shared list. A and
 * B are two screen types backed by it, so the log order shows which of them was called. EmptyStack
 * starts the app, then clears the stack and the UI cache so those tests start from nothing. The
 * guide, doc and dialog tests run on the app as launched.
 */
using System.Collections.Generic;
using UIFramework;
using UnityEngine;
using Xunit;

/// <summary>A screen that records what the stack calls on it.</summary>
public class ProbeView : BaseView
{
    /// <summary>
    /// Static and shared by every probe, and cleared by EmptyStack. Entries carry only the object
    /// name, so A and B both log as ProbeView.
    /// </summary>
    public static readonly List<string> Calls = new List<string>();

    public override void OnEnter(BaseContext context) { base.OnEnter(context); Calls.Add(name + " enter"); }

    public override void OnExit(BaseContext context) { base.OnExit(context); Calls.Add(name + " exit"); }

    public override void OnPause(BaseContext context) { base.OnPause(context); Calls.Add(name + " pause"); }

    public override void OnResume(BaseContext context) { base.OnResume(context); Calls.Add(name + " resume"); }
}

public class ScreenStackTests
{
    /// <summary>
    /// Two paths to the same probe view, giving two separate screens.
    /// </summary>
    private static readonly UIType A = new UIType("View/A/ProbeView");
    private static readonly UIType B = new UIType("View/B/ProbeView");

    private static void EmptyStack()
    {
        Session.Start();
        // Clears what Session.Start put on the stack, so the probe calls logged next come only
        // from the test.
        ContextManager.Instance.ClearStack();
        UIManager.Instance.ClearUIDic();
        ProbeView.Calls.Clear();
    }

    [Fact]
    public void GuidePagesThroughThenMarksTheGuideSeenAndCloses()
    {
        var host = Session.Start();
        host.Execute("push GuideView.GuideContext STUDY");
        Assert.Equal("GuideView", ContextManager.Instance.GetTopContext());
        Assert.Contains("studyGuide", host.Execute("tree GuideView"));
        host.Execute("call GuideView GuideView.Next");
        // Paging past the study guide records it as seen and pops back to the main screen,
        // removing the guide.
        Assert.Equal(1, PreferUtils.GetInt("show_point_study_guide"));
        Assert.Equal("MainUIView", ContextManager.Instance.GetTopContext());
        Assert.Null(GameObject.Find("GuideView"));
    }

    [Fact]
    public void GuideReturnPopsIt()
    {
        var host = Session.Start();
        host.Execute("push GuideView.GuideContext POINT_STUDY");
        host.Execute("call GuideView GuideView.OnClickReturnBtn");
        Assert.Equal("MainUIView", ContextManager.Instance.GetTopContext());
        // Leaving by the return button does not mark the guide seen.
        Assert.Equal(0, PreferUtils.GetInt("show_point_study_guide"));
    }

    [Fact]
    public void DocReturnResumesTheScreenBelow()
    {
        var host = Session.Start();
        host.Execute("push GuideView.GuideContext STUDY");
        host.Execute("push DocView.DocContext");
        // The screen below is deactivated rather than removed, so it is reached through its parent
        // under Canvas.
        Assert.False(host.Find("Canvas").transform.Find("GuideView").gameObject.activeSelf);
        host.Execute("call DocView DocView.OnClickReturnBtn");
        Assert.Equal("GuideView", ContextManager.Instance.GetTopContext());
        Assert.True(host.Find("GuideView").activeSelf);
    }

    [Fact]
    public void DialogOkRunsItsActionOnceAndGoes()
    {
        var host = Session.Start();
        int runs = 0;
        UIMsgDialog.Display(UIMsgDialog.Type.Fail, "网络连接异常");
        // The action is added after the dialog is shown; it runs once on OK and is then cleared.
        UIMsgDialog.OnClickOkAction += () => runs++;
        Assert.Contains("[Text \"网络连接异常\"]", host.Execute("tree UIMsgDialog"));
        host.Execute("click UIMsgDialog/okBtn");
        Assert.Equal(1, runs);
        Assert.Null(UIMsgDialog.OnClickOkAction);
        Assert.Throws<System.ArgumentException>(() => host.Find("UIMsgDialog"));
    }

    [Fact]
    public void PushPausesTheTopAndPopResumesIt()
    {
        EmptyStack();
        ContextManager.Instance.Push(new BaseContext(A));
        ContextManager.Instance.Push(new BaseContext(B));
        ContextManager.Instance.Pop();
        // Push pauses A and enters B; Pop exits B and resumes A. Both views are still there after
        // the pop, and the count includes inactive ones.
        Assert.Equal(new[] { "ProbeView enter", "ProbeView pause", "ProbeView enter", "ProbeView exit", "ProbeView resume" }, ProbeView.Calls);
        Assert.Equal(2, GameObject.Find("Canvas").GetComponentsInChildren<ProbeView>(true).Length);
    }

    [Fact]
    public void ReplacingAScreenDoesNotResumeTheOneBelow()
    {
        EmptyStack();
        ContextManager.Instance.Push(new BaseContext(A));
        // Passing false pushes B without pausing A, which stays active.
        ContextManager.Instance.Push(new BaseContext(B), false);
        Assert.True(UIManager.Instance.GetSingleUI(A).activeSelf);
        ProbeView.Calls.Clear();
        // Pop(false) exits B without resuming A. Pushing B again with true pauses A and enters B,
        // leaving A inactive.
        ContextManager.Instance.Pop(false);
        ContextManager.Instance.Push(new BaseContext(B), true);
        Assert.Equal(new[] { "ProbeView exit", "ProbeView pause", "ProbeView enter" }, ProbeView.Calls);
        Assert.False(UIManager.Instance.GetSingleUI(A).activeSelf);
    }

    [Fact]
    public void PoppingTheLastScreenEmptiesTheStack()
    {
        EmptyStack();
        ContextManager.Instance.Push(new BaseContext(A));
        ContextManager.Instance.Pop();
        // A second pop on the empty stack leaves the top context empty and A inactive.
        ContextManager.Instance.Pop();
        Assert.Equal("", ContextManager.Instance.GetTopContext());
        Assert.False(UIManager.Instance.GetSingleUI(A).activeSelf);
    }

    [Fact]
    public void PushingAnOpenScreenReusesItsView()
    {
        EmptyStack();
        ContextManager.Instance.Push(new BaseContext(A));
        GameObject view = UIManager.Instance.GetSingleUI(A);
        // Pushing the same type again reuses its view. Popping one entry leaves that view active
        // and still on top.
        ContextManager.Instance.Push(new BaseContext(A));
        Assert.Same(view, UIManager.Instance.GetSingleUI(A));
        Assert.True(view.activeSelf);
        ContextManager.Instance.Pop();
        Assert.True(view.activeSelf);
        Assert.Equal("ProbeView", ContextManager.Instance.GetTopContext());
    }
}
