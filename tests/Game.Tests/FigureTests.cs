/*
 * Drives the figure's ModelController through console commands of a started Session and checks the
 * scene tree, phases, camera and saved preferences it leaves. Commands built on F call a
 * ModelController method by name with space-separated arguments, and "tree" prints a node's
 * children indented two spaces per level, which the assertions search as text. Figure() looks the
 * controller up by tag on each call, and Phases steps the engine frame by frame and samples
 * FrGetCurrentPhase after each step. Each test starts its own session, and later timing assertions
 * depend on the waits made earlier in the same test.
 */
using System.Collections.Generic;
using Player;
using UIFramework;
using UnityEngine;
using Xunit;

public class FigureTests
{
    /// <summary>
    /// Prefix of a console command that calls a ModelController method on the
    /// ModelController(Clone) object; the method name and its space-separated arguments are
    /// appended.
    /// </summary>
    private const string F = "call ModelController(Clone) ModelController.";
    /// <summary>
    /// A point group as JSON: animation_id 3 is the phase the figure is expected to pass through,
    /// and pointData lists the two point nodes it should show.
    /// </summary>
    private const string Group = "{\"name\":\"醒神急救\",\"animation_id\":3,\"pointData\":[\"Zrenzhong01\",\"Zbaihui01\"]}";

    private static ModelController Figure()
    {
        // Looked up again on every call rather than cached, so the controller of the current
        // test's session is the one found.
        return GameObject.FindGameObjectWithTag("modelController").GetComponent<ModelController>();
    }

    /// <summary>Runs frames for the given game time and returns the phases the figure went
    /// through, each once per stay.</summary>
    private static List<int> Phases(float seconds)
    {
        var seen = new List<int>();
        // Time advances in steps of Host.FrameTime until it reaches seconds, so Phases(8) runs
        // about 8 / FrameTime frames.
        for (float t = 0; t < seconds; t += Host.FrameTime)
        {
            EngineLoop.Step(Host.FrameTime);
            int phase = Figure().FrGetCurrentPhase();
            // Only changes are recorded: frames reading 88, 88, 4, 4, 88 give [88, 4, 88], and a
            // phase left and entered again later appears again.
            if (seen.Count == 0 || seen[seen.Count - 1] != phase) seen.Add(phase);
        }
        return seen;
    }

    [Fact]
    public void ASavedFigureIsRestoredOnTheNextStart()
    {
        var host = Session.Start();
        // The last argument decides whether the choice is saved: WOMAN is saved with true and
        // OLD_DOC is shown with false, so role_sex stays "woman" while the tree holds only the
        // OLD_DOC clone.
        host.Execute(F + "SwitchModel WOMAN true");
        host.Execute(F + "SwitchModel OLD_DOC false");
        Assert.Equal("woman", PreferUtils.GetString("role_sex"));
        string tree = host.Execute("tree ModelController(Clone)");
        Assert.Contains("OLD_DOC(Clone)", tree);
        Assert.DoesNotContain("WOMAN(Clone)", tree);

        // The first session's data path is captured and set again after creating the new Session,
        // so the relaunch reads the preferences saved above.
        string data = Application.persistentDataPath;
        var s = new Session();
        Application.persistentDataPath = data;
        host = s.Launch();
        Assert.Equal(GlobalInfo.ModelType.WOMAN, Figure().GetCurModel().modelType);
        host.Execute(F + "SwitchModel OLD_DOC true");
        Assert.Equal("OLD_DOC", host.Execute(F + "GetLocalModelType").Trim());
        // Once role_sex is overwritten, GetLocalModelType follows it instead of the OLD_DOC choice
        // saved just before, and the value child is expected to come back as MAN.
        PreferUtils.SetString("role_sex", "child");
        Assert.Equal(GlobalInfo.ModelType.MAN, Figure().GetLocalModelType());
    }

    [Fact]
    public void AnActionReturnsToTheBasicPoseAndIdlingPlaysAnIdleAnimation()
    {
        var host = Session.Start();
        // Eight seconds of frames let the start-up settle; only the last phase reached, 88, is
        // checked.
        Assert.Equal(88, Phases(8)[^1]);
        host.Execute(F + "HandleAction 4");
        // [^2..] takes the last two recorded phases: the action's phase 4 followed by the return
        // to 88.
        Assert.Equal(new[] { 4, 88 }, Phases(8).ToArray()[^2..]);
        // Action 4 leaves the figure camera at orthographic size 2, and InitAction below brings it
        // back to 5.
        Assert.Equal(2f, Figure().renwuCamera.orthographicSize);
        host.Execute(F + "InitAction");
        Assert.Equal(new[] { 1, 88 }, Phases(6).ToArray()[^2..]);
        Assert.Equal(5f, Figure().renwuCamera.orthographicSize);

        // Thirty seconds with the phase held at 88 must pass before the next 12 seconds show a
        // change, so these two calls must stay in this order.
        Assert.Equal(new[] { 88 }, Phases(30));
        List<int> seen = Phases(12);
        // The phase entered from 88 may be 18 or 20, so the sequence is checked against whichever
        // was seen; after it the figure must pass through 1 and back to 88.
        Assert.Contains(seen[1], new[] { 18, 20 });
        Assert.Equal(new[] { 88, seen[1], 1, 88 }, seen);
    }

    [Fact]
    public void PointsOfAGroupAndSinglePointsShowAndHide()
    {
        var host = Session.Start();
        // Waiting first lets the start-up phases finish before the group's animation is requested.
        host.Wait(8);
        host.Execute(F + "ShowPointAnimation null " + Group + " true 0.1");
        host.Wait(6);
        // The previous phase equals the group's animation_id, 3, so the figure has entered that
        // phase and already moved on.
        Assert.Equal(3, Figure().FrGetPreviousPhase());
        string tree = host.Execute("tree MAN(Clone)/nan/xuewei");
        // Each point needs an effect(Clone) child indented one level below it; carriage returns
        // are removed so the match works with either line ending.
        Assert.Contains("  Zrenzhong01\n    effect(Clone)", tree.Replace("\r", ""));
        Assert.Contains("  Zbaihui01\n    effect(Clone)", tree.Replace("\r", ""));
        host.Execute(F + "HideCurPoints");
        // Every point name used here starts with Z, so no Z in the tree means all point nodes are
        // gone.
        Assert.DoesNotContain("Z", host.Execute("tree MAN(Clone)/nan/xuewei"));

        // An id with no matching node is skipped while the known one is still shown.
        host.Execute(F + "ShowPoints [{\"id\":\"Lhegu01\"},{\"id\":\"nowhere\"}] 0");
        tree = host.Execute("tree MAN(Clone)/nan/xuewei");
        Assert.Contains("Lhegu01", tree);
        Assert.DoesNotContain("nowhere", tree);
        host.Execute(F + "HideCurPoints");

        string[] effects = { "jin", "mu", "shui", "huo", "tu", "common" };
        // pointType 1 to 6 picks the effect by index type - 1, so type 3 must produce
        // Effect_shui(Clone) and type 6 Effect_common(Clone); each is hidden again before the next
        // type is shown.
        for (int type = 1; type <= 6; type++)
        {
            string report = "{\"pointType\":" + type + ",\"pointData\":{\"id\":\"Zdazhui01\",\"Full_path\":\"nan/xuewei/Zdazhui01\"}}";
            host.Execute(F + "ShowReportPoints " + report + " 0");
            Assert.Contains("Effect_" + effects[type - 1] + "(Clone)", host.Execute("tree Zdazhui01"));
            host.Execute(F + "HideReportPoints " + report);
            Assert.DoesNotContain("Effect", host.Execute("tree Zdazhui01"));
        }
    }

    [Fact]
    public void APointSearchShowsItsPointsTheEyeHidesThemAndRecoverBringsThemBack()
    {
        var host = Session.Start();
        host.Wait(8);
        // push takes the context type and then its arguments: no single point, the group, and
        // MainUIView as the view to return to, which the return check below relies on.
        host.Execute("push PointSearchView.PointSearchContext null " + Group + " MainUIView");
        host.Wait(6);
        string tree = host.Execute("tree Canvas");
        Assert.Contains("[Text \"醒神急救\"]", tree);
        Assert.Contains("[Text \"人中\"]", tree);
        Assert.Contains("[Text \"百会\"]", tree);
        Assert.Contains("Zrenzhong01", host.Execute("tree MAN(Clone)/nan"));

        // item1 is the second entry, so only Zbaihui01 stays on the figure and the list is closed.
        host.Execute("click PointSearchView/content/item1");
        host.Wait(1);
        tree = host.Execute("tree MAN(Clone)/nan");
        Assert.Contains("Zbaihui01", tree);
        Assert.DoesNotContain("Zrenzhong01", tree);
        Assert.DoesNotContain("content", host.Execute("tree PointSearchView"));

        host.Execute("call PointSearchView PointSearchView.OnClickEyeBtn");
        Assert.DoesNotContain("Z", host.Execute("tree MAN(Clone)/nan"));
        // Recover brings the list back but leaves the points hidden; the eye button shows both of
        // them again afterwards.
        host.Execute("call PointSearchView PointSearchView.OnClickRecoverBtn");
        host.Wait(6);
        Assert.Contains("content", host.Execute("tree PointSearchView"));
        Assert.DoesNotContain("Z", host.Execute("tree MAN(Clone)/nan"));
        host.Execute("call PointSearchView PointSearchView.OnClickEyeBtn");
        tree = host.Execute("tree MAN(Clone)/nan");
        Assert.Contains("Zrenzhong01", tree);
        Assert.Contains("Zbaihui01", tree);

        // Returning pops the view back to MainUIView and clears the group's points from the
        // figure.
        host.Execute("call PointSearchView PointSearchView.OnClickReturnBtn");
        Assert.Equal("MainUIView", ContextManager.Instance.GetTopContext());
        Assert.DoesNotContain("Z", host.Execute("tree MAN(Clone)/nan"));
    }

    [Fact]
    public void APointTapWaitsForTheFigureAndTheOldDoctorMakesWayForTheMan()
    {
        var host = Session.Start();
        // The figure starts as OLD_DOC without saving, and pushing a single-point search is
        // expected to swap it for MAN.
        host.Execute(F + "SwitchModel OLD_DOC false");
        host.Execute("push PointSearchView.PointSearchContext {\"id\":\"Lhegu01\",\"description_name\":\"合谷\",\"Animation_id\":5} null SearcherView");
        Assert.Equal(GlobalInfo.ModelType.MAN, Figure().GetCurModel().modelType);
        // Clicked straight away with no wait, the item leaves the list open.
        host.Execute("click PointSearchView/content/item0");
        Assert.Contains("content", host.Execute("tree PointSearchView"));
    }

    [Fact]
    public void APointDetailNamesThePointAndShowsItOnTheFigure()
    {
        var host = Session.Start();
        host.Wait(8);
        // Full_path names the node under the figure where the point is expected to appear.
        host.Execute("push PointDetailView.PointDetailContext {\"id\":\"Lzusanli01\",\"description_name\":\"足三里\",\"illustrate\":\"犊鼻下3寸\",\"Animation_id\":6,\"Full_path\":\"nan/xuewei/Lzusanli01\"}");
        host.Wait(6);
        string tree = host.Execute("tree PointDetailView");
        Assert.Contains("[Text \"足三里\"]", tree);
        Assert.Contains("[Text \"犊鼻下3寸\"]", tree);
        Assert.Contains("Lzusanli01", host.Execute("tree MAN(Clone)/nan"));
        host.Execute("call PointDetailView PointDetailView.OnClickReturnBtn");
        Assert.DoesNotContain("Lzusanli01", host.Execute("tree MAN(Clone)/nan"));
    }

    [Fact]
    public void ARShowsACopyOfTheFigureAndResetAndCloseUndoIt()
    {
        var host = Session.Start();
        // AR mode parents a copy of the figure, named MAN(Clone)(Clone), under HitCubeParent and
        // removes renwuCamera from the controller's tree.
        host.Execute(F + "ShowAR");
        Assert.True(GlobalInfo.Instance.IsARMode);
        Assert.Contains("HitCubeParent\n      MAN(Clone)(Clone)", host.Execute("tree arParent").Replace("\r", ""));
        Assert.DoesNotContain("renwuCamera", host.Execute("tree ModelController(Clone)"));
        Transform hitCube = host.Find("HitCubeParent").transform;
        hitCube.localPosition = new Vector3(1, 0, 2);
        // ResetAR leaves the cube where it is while isSet is false; with isSet true it moves the
        // cube back to (0, 0, -3) and clears the flag.
        host.Execute(F + "ResetAR");
        Assert.Equal(new Vector3(1, 0, 2), hitCube.localPosition);
        Figure().isSet = true;
        host.Execute(F + "ResetAR");
        Assert.Equal(new Vector3(0, 0, -3), hitCube.localPosition);
        Assert.False(Figure().isSet);

        // Closing AR drops the ARItem objects and puts renwuCamera back.
        host.Execute(F + "CloseAR");
        Assert.False(GlobalInfo.Instance.IsARMode);
        string tree = host.Execute("tree ModelController(Clone)");
        Assert.DoesNotContain("ARItem", tree);
        Assert.Contains("renwuCamera", tree);
    }

    [Fact]
    public void HideAllPointsHidesTheTablesPartsOfTheManAndTheWomanOnly()
    {
        var host = Session.Start();
        // Each model holds both nan and nv point trees; after HideAllPoints only the nan point of
        // MAN and the nv point of WOMAN are hidden, while OLD_DOC and CHILD keep both active.
        foreach (GlobalInfo.ModelType type in new[] { GlobalInfo.ModelType.MAN, GlobalInfo.ModelType.WOMAN, GlobalInfo.ModelType.OLD_DOC, GlobalInfo.ModelType.CHILD })
        {
            host.Execute(F + "SwitchModel " + type + " false");
            Transform model = Figure().GetCurModel().transform;
            GameObject nan = model.Find("nan/xuewei/Zbaihui01").gameObject, nv = model.Find("nv/xuewei/Zbaihui01").gameObject;
            // Both nodes are forced active first, so the check sees only what HideAllPoints itself
            // changed.
            nan.SetActive(true);
            nv.SetActive(true);
            host.Execute(F + "HideAllPoints");
            Assert.Equal(type != GlobalInfo.ModelType.MAN, nan.activeSelf);
            Assert.Equal(type != GlobalInfo.ModelType.WOMAN, nv.activeSelf);
        }
    }

    [Fact]
    public void TheBasicPoseTurnsTheCameraBackAndKeepsThePoseAfterIdling()
    {
        var host = Session.Start();
        host.Wait(8);
        Transform camera = Figure().renwuCamera.transform;
        // Action 13 turns the camera to a y angle of 333 degrees, compared to one decimal place;
        // InitAction turns it back to 0 within 2 seconds.
        host.Execute(F + "HandleAction 13");
        host.Wait(6);
        Assert.Equal(333f, camera.localEulerAngles.y, 1);
        host.Execute(F + "InitAction");
        host.Wait(2);
        Assert.Equal(0f, camera.localEulerAngles.y, 1);
        // InitAction called straight after action 14, with no wait between them, must still end
        // with the camera at 0.
        host.Execute(F + "HandleAction 14");
        host.Execute(F + "InitAction");
        host.Wait(2);
        Assert.Equal(0f, camera.localEulerAngles.y, 1);

        Transform model = Figure().GetCurModel().transform;
        // After idling, InitAction keeps a rotation set by hand, so 90 stays 90; after action 4
        // the same call puts the model back to 0.
        host.Wait(6);
        model.localEulerAngles = new Vector3(0, 90, 0);
        host.Execute(F + "InitAction");
        Assert.Equal(90f, model.localEulerAngles.y, 1);
        host.Execute(F + "HandleAction 4");
        model.localEulerAngles = new Vector3(0, 90, 0);
        host.Execute(F + "InitAction");
        Assert.Equal(0f, model.localEulerAngles.y, 1);
    }
}
