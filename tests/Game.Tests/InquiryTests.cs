/*
 * Walks a signed-in user through the inquiry flow: the profile check, face and tongue photos
 * analysed through the session's server, the question pages, quick diagnosis and a cached server
 * picture. It then tests the helpers behind them: age bands, line crossing, the face checks and
 * the organ outline drawn from landmarks. LoggedIn signs an account in and sets its birthday
 * before launch, because the info check reads it; Picture writes a PNG that TakePhoto hands to a
 * panel's camera before taking and choosing the shot. Assertions read the view stack, the scene
 * tree and the requests the session's Server recorded.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using LitJson;
using Player;
using Server;
using UIFramework;
using UnityEngine;
using Xunit;

public class InquiryTests
{
    /// <summary>
    /// Context JSON for an inquiry of type 2 on sickId 144; the health record below is expected to
    /// carry 2 as its level and 144 as its illnessId.
    /// </summary>
    private const string TIZHI = "{\"inquiryType\":2,\"sickId\":144}";

    internal static Host LoggedIn(Session s, string birthday, out Account account)
    {
        // The birthday is set before Launch; an empty string makes the info check stop and ask for
        // the age.
        account = s.SignedIn("13900000011", "pw11");
        account.Birthday = birthday;
        return s.Launch();
    }

    /// <summary>A PNG file of a patch of the colour on white, or all white.</summary>
    internal static string Picture(Color32 color)
    {
        // The coloured patch covers x 41 to 159 and y 31 to 209 of the 200 by 240 image and the
        // rest is white, so passing white gives a blank picture.
        var picture = new Texture2D(200, 240);
        for (int y = 0; y < 240; y++)
            for (int x = 0; x < 200; x++)
                picture.SetPixel(x, y, x > 40 && x < 160 && y > 30 && y < 210 ? color : new Color32(255, 255, 255, 255));
        // The file name uses the red and green values, so each colour used here gets its own file:
        // (224, 172, ...) writes picture224172.png.
        string file = Path.Combine(Application.persistentDataPath, "picture" + color.r + color.g + ".png");
        File.WriteAllBytes(file, picture.EncodeToPNG());
        return file;
    }

    private static Host AtTheFacePhoto(Session s)
    {
        Host host = LoggedIn(s, "1990-5-12", out Account account);
        host.Execute("push PhotoView.PhotoContext " + TIZHI);
        host.Execute("call PhotoView PhotoView.OnClickPreFaceBtn");
        return host;
    }

    internal static void TakePhoto(Host host, string panel, Color32 color)
    {
        // photo hands the file to the camera, and the panel then takes the shot and confirms it.
        host.Execute("photo " + Picture(color));
        host.Execute("call " + panel + " TakePhotoPanel.OnClickTakePhotoBtn");
        host.Execute("call " + panel + " TakePhotoPanel.OnClickChooseBtn");
    }

    [Fact]
    public void InfoCheckSendsAUserWithoutBirthdayToTheProfileThenOpensThePhotoStep()
    {
        var s = new Session();
        Host host = LoggedIn(s, "", out Account account);
        host.Execute("push InquiryInfoView.InquiryInfoContext " + TIZHI);
        host.Execute("call InquiryInfoView InquiryInfoView.OnClickCheckBtn");
        // Without a birthday the check stops with a dialog, and its OK button opens the profile
        // view.
        Assert.Contains("请先完善个人年龄信息", host.Execute("tree UIMsgDialog/msgText"));
        host.Execute("click UIMsgDialog/okBtn");
        Assert.Equal("RoleDetailView", ContextManager.Instance.GetTopContext());
        // A birthday of 1 January sixteen years back gives age 16, which falls in ageType 2, the
        // 14 to 17 band checked in AgeBandsLinesCrossingAndTheFaceChecks.
        host.Execute("call RoleDetailView RoleDetailView.ModifyAge " + (DateTime.Now.Year - 16) + "-1-1");
        host.Execute("call RoleDetailView RoleDetailView.OnClickReturnBtn");
        host.Execute("call InquiryInfoView InquiryInfoView.OnClickCheckBtn");
        Assert.Equal("PhotoView", ContextManager.Instance.GetTopContext());
        InquiryEntity.InquiryInfo info = UIManager.Instance.GetSingleUI(UIType.PhotoView).GetComponent<PhotoView>().inquiryInfo;
        Assert.Equal((1L, 2, "用户0011"), (info.reportId, info.GetPatientInfo().ageType, info.GetPatientInfo().name));
        // Starting from the info view reports type 1 to /meridian/stats/report-start; quick
        // diagnosis below reports type 2.
        Assert.Equal("1", s.Server.Received("/meridian/stats/report-start").Last().Params["type"]);
    }

    [Fact]
    public void TheFaceIsAnalysedOrganByOrganThenTheTongueThenTheQuestionsOpen()
    {
        var s = new Session();
        Host host = AtTheFacePhoto(s);
        TakePhoto(host, "takeFacePhotoPanel", new Color32(224, 172, 140, 255));
        host.Execute("wait 5");
        // Organ areas appear over time: the count after 5 seconds must be at least one and below
        // the count after 10.
        int early = host.Execute("tree faceDetectUtils/face").Split('\n').Count(l => l.Contains("area"));
        host.Execute("wait 5");
        int later = host.Execute("tree faceDetectUtils/face").Split('\n').Count(l => l.Contains("area"));
        Assert.InRange(early, 1, later - 1);
        host.Execute("wait 10");
        // After 20 seconds in all, the cut face image and the uploaded original are stored under
        // the /face/jmb_mobile/ paths.
        Assert.StartsWith("/face/jmb_mobile/cut/", GlobalInfo.Instance.CutFaceImage);
        Assert.StartsWith("/face/jmb_mobile/original/", s.Server.Received("/meridian/inquiry/face").Single().Params["img"]);
        PhotoView photoView = UIManager.Instance.GetSingleUI(UIType.PhotoView).GetComponent<PhotoView>();
        TakePhoto(host, "takeTonguePhotoPanel", new Color32(200, 90, 95, 255));
        host.Execute("wait 7");
        host.Execute("call tongueAnalysePanel TongueAnalysePanel.OnClickAnalyseDetectOkBtn");
        Assert.Equal("QuestionView", ContextManager.Instance.GetTopContext());
        // The face is saved before the tongue, so the tongue id is larger than the face id.
        Assert.True(photoView.inquiryInfo.faceId > 0 && photoView.inquiryInfo.tongueId > photoView.inquiryInfo.faceId);
        Assert.Equal("1", s.Server.Received("/meridian/inquiry/tongue").Single().Params["type"]);
    }

    [Fact]
    public void ABlankPictureShowsNoFaceAndRetryBringsTheCameraBack()
    {
        Host host = AtTheFacePhoto(new Session());
        TakePhoto(host, "takeFacePhotoPanel", new Color32(255, 255, 255, 255));
        Assert.Contains("未检测到人脸", host.Execute("tree UIMsgDialog/msgText"));
        host.Execute("click UIMsgDialog/okBtn");
        // Retry returns to the photo view with the capture panel showing and the preview panel
        // gone.
        host.Execute("call FaceDetectView FaceDetectView.OnClickRetryBtn");
        Assert.Equal("PhotoView", ContextManager.Instance.GetTopContext());
        Assert.Contains("getPhotoPanel", host.Execute("tree takeFacePhotoPanel"));
        Assert.DoesNotContain("showPhotoPanel", host.Execute("tree takeFacePhotoPanel"));
    }

    [Fact]
    public void AnswersGivenBackAndForthAreSubmittedAndStoredAsAHealthRecord()
    {
        var s = new Session();
        Host host = LoggedIn(s, "1990-5-12", out Account account);
        host.Execute("push QuestionView.QuestionContext " + TIZHI);
        Assert.Contains("1/3页", host.Execute("tree QuestionView/questionsNumText"));
        // Page 1 gets 11 and then 12, and only 12 is submitted; 12 is still chosen after going to
        // page 2 and back again.
        host.Execute("click QuestionView/content1/11");
        host.Execute("click QuestionView/content1/12");
        host.Execute("call QuestionView QuestionView.Next");
        host.Execute("click QuestionView/content1/21");
        host.Execute("call QuestionView QuestionView.Previous");
        Assert.DoesNotContain("noChoosed", host.Execute("tree QuestionView/content1/12"));
        // Two Next calls from page 1 reach page 3, where the clicks 31, 32, 31 leave 32 as the
        // submitted answer.
        host.Execute("call QuestionView QuestionView.Next");
        host.Execute("call QuestionView QuestionView.Next");
        foreach (string option in new[] { "31", "32", "31" }) host.Execute("click QuestionView/content1/" + option);
        host.Execute("call QuestionView QuestionView.Submit");
        // Single also checks that exactly one health record was stored.
        GameServer.HealthFile file = s.Server.HealthFiles.Single();
        Assert.Equal(new List<int> { 12, 21, 32 }, file.reportExtend.answerIdList);
        Assert.Equal(new List<string> { "气虚质", "痰湿质" }, file.nameListCh);
        Assert.Equal((2, 144, account.Id.ToString()), (file.level, file.illnessId, file.openId));
        Assert.Equal("MainUIView", ContextManager.Instance.GetTopContext());

        // Type 1 on sickId 120 has no questions, so a dialog opens instead of the pages.
        host.Execute("push QuestionView.QuestionContext {\"inquiryType\":1,\"sickId\":120}");
        Assert.Contains("暂无该病症的问诊题目", host.Execute("tree UIMsgDialog/msgText"));
    }

    [Fact]
    public void QuickDiagnosisStartsTheInquiryItsIndexPicks()
    {
        var s = new Session();
        Host host = LoggedIn(s, "1990-5-12", out Account account);
        host.Execute("push DiseaseTestView.DiseaseTestContext");
        // Each pick maps to a sickId, disease 2 to 120, body 1 to 46 and child 4 to 60, and the
        // report-start call then carries that id with type 2.
        foreach (var (click, id) in new[] { ("ClickDisease 2", "120"), ("ClickBody 1", "46"), ("ClickChild 4", "60") })
        {
            host.Execute("call DiseaseTestView DiseaseTestView." + click);
            host.Execute("call InquiryInfoView InquiryInfoView.OnClickCheckBtn");
            Assert.Equal((id, "2"), (s.Server.Received("/meridian/stats/report-start").Last().Params["id"], s.Server.Received("/meridian/stats/report-start").Last().Params["type"]));
            // Closing the photo view goes back to the quick diagnosis view, so the next pick can
            // be made.
            host.Execute("call PhotoView PhotoView.Close");
            Assert.Equal("DiseaseTestView", ContextManager.Instance.GetTopContext());
        }
    }

    [Fact]
    public void AServerPictureIsShownCachedOnDiskAndReadFromTheCacheTheSecondTime()
    {
        var s = new Session();
        // Only the size of the served picture is checked, so its pixels do not matter.
        var picture = new Texture2D(40, 30);
        s.Server.SetTypePicture("screeImg", picture.EncodeToPNG());
        Host host = LoggedIn(s, "1990-5-12", out Account account);
        for (int i = 0; i < 2; i++)
        {
            host.Execute("push InquiryInfoView.InquiryInfoContext " + TIZHI);
            UnityEngine.UI.Image adPic = UIManager.Instance.GetSingleUI(UIType.InquiryInfoView).GetComponent<InquiryInfoView>().adPic;
            Assert.Equal((40, 30), (adPic.sprite.texture.width, adPic.sprite.texture.height));
            host.Execute("call InquiryInfoView InquiryInfoView.OnClickReturnBtn");
            // Leaving the info view asks for confirmation, which OK accepts.
            host.Execute("click UIMsgDialog/okBtn");
        }
        // The picture is requested from the server once and written once to the cache folder; the
        // second push reads it from disk.
        Assert.Single(s.Server.Received("/store/img/type/screeImg.png"));
        Assert.Single(Directory.GetFiles(AsyncImageDownload.Instance.path));
    }

    [Fact]
    public void AgeBandsLinesCrossingAndTheFaceChecks()
    {
        // Ages are checked at the band edges: 2 gives 0, 3 to 13 give 1, 14 to 17 give 2, 18 to 64
        // give 3 and 65 gives 4.
        Assert.Equal(new[] { 0, 1, 1, 2, 2, 3, 3, 4 }, new[] { 2, 3, 13, 14, 17, 18, 64, 65 }.Select(InquiryHelper.GetAgeTypeByNum));

        Point P(int x, int y) => new Point { x = x, y = y };
        // The two diagonals of a 10 by 10 square cross at (5, 5); two horizontal segments never
        // meet and give null.
        Point cross = PointUtils.GetIntersection(P(0, 0), P(10, 10), P(0, 10), P(10, 0));
        Assert.Equal((5, 5), (cross.x, cross.y));
        Assert.Null(PointUtils.GetIntersection(P(0, 0), P(10, 0), P(0, 5), P(3, 5)));

        FaceDetectData Face(double quality, string glass, int left) => JsonMapper.ToObject<FaceDetectData>(
            "{\"attributes\":{\"facequality\":{\"threshold\":70.1,\"value\":" + quality + "},\"glass\":{\"value\":\"" + glass + "\"},\"gender\":{\"value\":\"Male\"}},"
            + "\"face_rectangle\":{\"left\":" + left + ",\"top\":0,\"width\":9,\"height\":9}}");
        // Quality passes at the 70.1 threshold and fails at 70; glass Dark counts as glasses; Male
        // is not female; a face rectangle with left -1 is not a full face, while left 0 is.
        Assert.Equal((true, false, true, false), (Face(70.1, "None", 0).IsQualityOk(), Face(70, "None", 0).IsQualityOk(), Face(80, "Dark", 0).IsGlass(), Face(80, "None", 0).IsFemale()));
        Assert.Equal((true, false), (Face(80, "None", 0).IsFullFace(), Face(80, "None", -1).IsFullFace()));
    }

    [Fact]
    public void CrossPointsOfAKnownLandmarkSetBoundTheSpleen()
    {
        // The session is created only for the environment it sets up; the instance is not used
        // below.
        new Session();
        // Every landmark somewhere apart; those that bound the spleen (脾) on simple lines.
        var landmark = new Dictionary<string, Point>();
        // Landmark names are read from the values of FaceDetectLandMark's fields.
        var names = typeof(FaceDetectLandMark).GetFields().Select(f => (string)f.GetValue(null)).ToList();
        // i * 37 % 101 is taken before adding 100, so the defaults lie from 100 to 200 in x and
        // 100 to 202 in y, away from the coordinates set below; i = 3 gives (110, 156).
        for (int i = 0; i < names.Count; i++) landmark[names[i]] = new Point { x = 100 + i * 37 % 101, y = 100 + i * 53 % 103 };
        void Set(string name, int x, int y) => landmark[name] = new Point { x = x, y = y };
        // The sides of the nose lie on the vertical lines x = 40 and x = 60; nose_left_contour3
        // and nose_right_contour3 lie on y = 50, and contour_left7, nose_middle_contour and
        // contour_right7 on y = 70.
        Set("nose_left_contour1", 40, 40); Set("nose_left_contour5", 40, 60); Set("nose_right_contour1", 60, 40); Set("nose_right_contour5", 60, 60);
        Set("nose_left_contour3", 30, 50); Set("nose_right_contour3", 70, 50); Set("nose_middle_contour", 50, 70);
        Set("contour_left7", 10, 70); Set("mouth_upper_lip_left_contour2", 30, 80); Set("left_eye_right_corner", 30, 30);
        Set("contour_right7", 90, 70); Set("mouth_upper_lip_right_contour2", 70, 80); Set("right_eye_left_corner", 70, 30);
        FaceDetectData face = JsonMapper.ToObject<FaceDetectData>("{\"landmark\":" + JsonMapper.ToJson(landmark) + "}");

        FaceDetectUtils utils = Placeholder.Root("utils", typeof(FaceDetectUtils)).GetComponent<FaceDetectUtils>();
        utils.InitData(face, 1, false);
        utils.DrawOrgan(face);
        UIPropWidget pi = utils.face.GetComponentsInChildren<UIPropWidget>(true).Single(w => w.name == "pi");
        // The expected corners are where those lines cross, with y negated: x = 40 meets y = 50 at
        // (40, 50), which is listed as (40, -50).
        Assert.Equal(new[] { new Vector2(40, -50), new Vector2(60, -50), new Vector2(60, -70), new Vector2(40, -70) }, pi.corners);
    }
}
