/*
 * Covers app start with no token, with a saved or an expired token, and with the backend down,
 * plus how error codes are handled and how bad responses are parsed. Each test builds a fresh
 * Session, whose backend runs on a free port. It then checks the top screen, the login state,
 * saved preferences and the backend's request log.
 */
using System;
using System.Linq;
using Player;
using Server;
using UIFramework;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

public class StartTests
{
    [Fact]
    public void FirstStartIsATouristOnTheMainScreen()
    {
        var s = new Session();
        s.Launch();
        Assert.Equal("main", SceneManager.GetActiveScene().name);
        Assert.Equal("MainUIView", ContextManager.Instance.GetTopContext());
        Assert.Equal(UserManager.LoginType.NO_LOGIN, UserManager.Instance.loginType);
        // A start without a token reports itself to the backend as a tourist login.
        Assert.Equal("login_tourist", s.Server.Received("/meridian/stats/module-open").Single().Params["type"]);
        Assert.True(ModuleManager.Instance.IsOpenModuleKey(ModuleManager.KEY_POINT_STUDY));
        Assert.NotNull(GameObject.FindGameObjectWithTag("modelController"));
    }

    [Fact]
    public void ASavedTokenLogsInAsThatUser()
    {
        var s = new Session();
        s.SignedIn("13800000001", "secret1");
        // Backend clock one hour ahead; the app's measured difference must land within ten seconds
        // of 3,600,000 ms.
        s.Server.ClockOffsetMs = 3_600_000;
        s.Launch();
        Assert.Equal("MainUIView", ContextManager.Instance.GetTopContext());
        Assert.Equal(UserManager.LoginType.USER_LOGIN, UserManager.Instance.loginType);
        Assert.Equal("13800000001", UserManager.Instance.userInfo.phone);
        Assert.Single(s.Server.Received("/meridian-login/module/user"));
        Assert.Single(s.Server.Received("/meridian/pay/account"));
        Assert.InRange(ServerTimeManager.Instance.GetDiffTime(), 3_590_000, 3_610_000);
    }

    [Fact]
    public void AnExpiredTokenOpensLoginWithQuitForbiddenAndIsCleared()
    {
        var s = new Session();
        s.SignedIn("13800000002", "secret2");
        // The token still saved on the device is no longer valid on the backend.
        s.Server.ExpireToken("13800000002");
        s.Launch();
        Assert.Equal("LoginView", ContextManager.Instance.GetTopContext());
        // The login screen opens with MustLogin set, and the stale token is erased.
        Assert.True(UIManager.Instance.GetSingleUI(UIType.LoginView).GetComponent<LoginView>().MustLogin);
        Assert.Equal("", PreferUtils.GetString("token"));
    }

    [Fact]
    public void WithTheServerDownOkRetriesUntilItAnswers()
    {
        var s = new Session();
        s.SignedIn("13800000003", "secret3");
        // Kept so the backend restarts at the address the Session gave the app.
        int port = s.Server.Port;
        s.Server.Stop();
        var host = s.Launch();
        Assert.Contains("[Text \"网络连接异常\"]", host.Execute("tree UIMsgDialog"));
        host.Execute("click UIMsgDialog/okBtn");
        // OK while the backend is still down leaves the error dialog up. After the restart, OK
        // retries and the saved login goes through.
        Assert.True(host.Find("UIMsgDialog").activeSelf);
        s.Server.Start(port);
        host.Execute("click UIMsgDialog/okBtn");
        Assert.Equal("MainUIView", ContextManager.Instance.GetTopContext());
        Assert.Equal("13800000003", UserManager.Instance.userInfo.phone);
    }

    [Fact]
    public void ErrorCodesEachTakeTheirBranch()
    {
        var host = Session.Start();
        // A JSON error, and an expired token while not logged in, are left unhandled and return
        // false.
        Assert.False(ErrorCodeUtils.Instance.HandleErrorCode(ErrorCodeUtils.CODE_JSON_ERROR, "x"));
        Assert.False(ErrorCodeUtils.Instance.HandleErrorCode(ErrorCodeUtils.CODE_TOKEN_EXPIRE, "x"));
        Assert.True(ErrorCodeUtils.Instance.HandleErrorCode(ErrorCodeUtils.CODE_VERSION_ERROR, "x"));
        // A version error opens the new-version screen.
        Assert.Equal("NewVerView", ContextManager.Instance.GetTopContext());
        UserManager.Instance.loginType = UserManager.LoginType.USER_LOGIN;
        PreferUtils.SetString("phone", "13800000004");
        PreferUtils.SetString("token", "tok-4");
        // As a logged-in user, an expired token is handled: the login screen opens, the phone is
        // kept and the token is cleared.
        Assert.True(ErrorCodeUtils.Instance.HandleErrorCode(ErrorCodeUtils.CODE_TOKEN_EXPIRE, "x"));
        Assert.Equal("LoginView", ContextManager.Instance.GetTopContext());
        Assert.Equal("13800000004", PreferUtils.GetString("phone"));
        Assert.Equal("", PreferUtils.GetString("token"));
        Assert.True(ErrorCodeUtils.Instance.HandleErrorCode(ErrorCodeUtils.CODE_VERIFY_DEVICE_FAIL, "x"));
        Assert.Contains("请用正常设备登陆", host.Execute("tree UIMsgDialog"));
        // Any other code shows its message, and OK on that dialog asks the app to quit.
        Assert.True(ErrorCodeUtils.Instance.HandleErrorCode(-1, "维护中"));
        host.Execute("click UIMsgDialog/okBtn");
        Assert.True(Application.QuitRequested);
    }

    [Fact]
    public void AFormPostWithoutParametersIsAnswered()
    {
        Host host = Session.Start();
        string answer = null;
        // Either callback sets answer, so this only checks that a post with no parameters
        // completes.
        HttpClientManager.Instance.StartCoroutine(HttpNetUtils.Instance.PostFormUrl(HttpUtils.GetUrl(HttpUtils.TIME_CHECK), null, r => answer = r, m => answer = "fail"));
        host.RunUntilIdle();
        Assert.NotNull(answer);
    }

    [Fact]
    public void BadJsonBecomesTheJsonErrorCode()
    {
        Session.Start();
        // HTML and empty text both parse into a response carrying the JSON error code.
        Assert.Equal(ErrorCodeUtils.CODE_JSON_ERROR, HttpLoginManager.Instance.JsonToObject<ResponseS2C<long>>("<html>").GetErrorCode());
        Assert.Equal(ErrorCodeUtils.CODE_JSON_ERROR, HttpLoginManager.Instance.JsonToObject<ResponseS2C<UserInfo>>("").GetErrorCode());
    }
}
