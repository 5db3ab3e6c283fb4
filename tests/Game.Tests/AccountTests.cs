/*
 * Drives the login and account flows end to end through a Host that runs text commands (push a
 * context, call a method, type into a field, click, read a tree) against the session's server.
 * Each test then checks the dialog text, the top context, the user's state, what the server holds
 * and what was stored in preferences.
 */
using Player;
using UIFramework;
using UnityEngine;
using Xunit;

public class AccountTests
{
    private static Host OpenLogin(Session s, bool byPassword)
    {
        // Reuses the session's running host when there is one, so a test can call this again
        // mid-test and keep working on the same host and logged-in state.
        Host host = s.Host ?? s.Launch();
        host.Execute("push LoginView.LoginContext");
        // Ticks the agreement box first; the login panels check it before doing anything else, as
        // the second test shows by unticking it.
        host.Execute("call LoginView/agreeSelect SelectItemScript.SetSelect true");
        if (byPassword) host.Execute("click LoginView/passwordLogin");
        return host;
    }

    /// <summary>
    /// Reads the message dialog's text and then cancels the dialog, so each check starts without a
    /// dialog left open.
    /// </summary>
    private static string Dialog(Host host)
    {
        string text = host.Execute("tree UIMsgDialog/msgText");
        host.Execute("click UIMsgDialog/cancelBtn");
        return text;
    }

    private static void PasswordLogin(Host host, string phone, string password)
    {
        host.Execute("type passwordLoginPanel/phone " + phone);
        host.Execute("type passwordLoginPanel/password " + password);
        host.Execute("call passwordLoginPanel PasswordLoginPanel.Login");
    }

    [Fact]
    public void CodeLoginRegistersANewPhoneWhichThenBindsItsInviter()
    {
        var s = new Session();
        s.Server.AddAccount("13900000009", "inviter9");
        Host host = OpenLogin(s, false);
        host.Execute("type phoneLoginPanel/phone 13711112222");
        host.Execute("call phoneLoginPanel PhoneLoginPanel.SendCode");
        // A made-up code is rejected with a dialog while the code panel stays open; only the code
        // the server recorded for this phone gets through.
        host.Execute("type inputCodePanel/code 0000");
        host.Execute("call inputCodePanel InputCodePanel.OnInputChanged");
        Assert.Contains("验证码错误", Dialog(host));
        Assert.True(host.Find("inputCodePanel").activeInHierarchy);
        host.Execute("type inputCodePanel/code " + s.Server.SentCode("13711112222"));
        host.Execute("call inputCodePanel InputCodePanel.OnInputChanged");
        // A phone with no account is registered by the code login and taken to the inviter binding
        // view rather than straight to the main view.
        Assert.Equal("BindBossView", ContextManager.Instance.GetTopContext());
        Assert.Equal("13711112222", UserManager.Instance.userInfo.phone);

        // A seven-digit inviter number fails the format check; the full number of the account
        // added at the start is accepted.
        host.Execute("type BindBossView/phone 1390000");
        host.Execute("call BindBossView BindBossView.Binding");
        Assert.Contains("手机号格式不正确,请在用户界面重新绑定", Dialog(host));
        host.Execute("type BindBossView/phone 13900000009");
        host.Execute("call BindBossView BindBossView.Binding");
        Assert.Contains("绑定成功", Dialog(host));
        Assert.Equal("MainUIView", ContextManager.Instance.GetTopContext());
        // The server's new account records the inviter's phone, and the token it issued is the one
        // saved in preferences.
        Assert.Equal("13900000009", s.Server.Accounts.ByPhone("13711112222").RelationPhone);
        Assert.Equal(s.Server.Accounts.ByPhone("13711112222").Token, PreferUtils.GetString("token"));
    }

    [Fact]
    public void PanelsCheckTheirFieldsBeforeSending()
    {
        var s = new Session();
        s.Server.AddAccount("13711113333", "rightpw");
        Host host = OpenLogin(s, true);
        // Each attempt fails at a different check and shows its own message: an empty phone, then
        // the password 12345, then a password other than the account's rightpw.
        PasswordLogin(host, "", "rightpw");
        Assert.Contains("手机号码格式不正确", Dialog(host));
        PasswordLogin(host, "13711113333", "12345");
        Assert.Contains("密码格式不正确", Dialog(host));
        PasswordLogin(host, "13711113333", "wrongpw");
        Assert.Contains("密码错误", Dialog(host));
        host.Execute("call LoginView/agreeSelect SelectItemScript.SetSelect false");
        host.Execute("call passwordLoginPanel PasswordLoginPanel.Login");
        Assert.Contains("您还没同意用户协议以及隐私保护指引", Dialog(host));
        host.Execute("call LoginView/agreeSelect SelectItemScript.SetSelect true");
        host.Execute("call passwordLoginPanel PasswordLoginPanel.ForgetPassword");
        host.Execute("call ForgetPasswordView ForgetPasswordView.SendCode");
        host.Execute("type updatePasswordPanel/code 123");
        host.Execute("type updatePasswordPanel/password newpass1");
        host.Execute("call updatePasswordPanel UpdatePasswordPanel.UpdatePassword");
        Assert.Contains("验证码格式不正确", Dialog(host));
        host.Execute("type updatePasswordPanel/code 1234");
        host.Execute("type updatePasswordPanel/password 12345");
        host.Execute("call updatePasswordPanel UpdatePasswordPanel.UpdatePassword");
        Assert.Contains("密码格式不正确", Dialog(host));
        // Neither reset form got past its own checks, so no reset request reached the server.
        Assert.Empty(s.Server.Received("/meridian-login/password/reset"));
    }

    [Fact]
    public void AForgottenPasswordIsResetAndOnlyTheNewOneLogsIn()
    {
        var s = new Session();
        s.Server.AddAccount("13711114444", "oldpass1");
        Host host = OpenLogin(s, true);
        host.Execute("type passwordLoginPanel/phone 13711114444");
        host.Execute("call passwordLoginPanel PasswordLoginPanel.ForgetPassword");
        host.Execute("call ForgetPasswordView ForgetPasswordView.SendCode");
        host.Execute("type updatePasswordPanel/code " + s.Server.SentCode("13711114444"));
        host.Execute("type updatePasswordPanel/password newpass1");
        host.Execute("call updatePasswordPanel UpdatePasswordPanel.UpdatePassword");
        Assert.Equal("MainUIView", ContextManager.Instance.GetTopContext());
        Assert.Equal(UserManager.LoginType.USER_LOGIN, UserManager.Instance.loginType);
        // Reopens login on the same host after the reset; the old password is refused and only the
        // new one logs in.
        OpenLogin(s, true);
        PasswordLogin(host, "13711114444", "oldpass1");
        Assert.Contains("密码错误", Dialog(host));
        PasswordLogin(host, "13711114444", "newpass1");
        Assert.Equal("MainUIView", ContextManager.Instance.GetTopContext());
        // Logging in by password leaves no password key in preferences.
        Assert.False(PreferUtils.HasKey("pass_word"));
    }

    [Fact]
    public void ALoggedOffAccountCanNoLongerLogIn()
    {
        var s = new Session();
        s.SignedIn("13711115555", "secret5");
        Host host = s.Launch();
        // Log-off runs through four steps on the same view; the third needs the code the server
        // sent to this phone.
        host.Execute("push SetView.SetContext");
        host.Execute("call SetView SetView.OnClickLogOffBtn");
        host.Execute("call loginOffView LoginOffView.OnClickStep1Btn");
        host.Execute("call loginOffView LoginOffView.OnClickStep2Btn");
        host.Execute("type step3/code " + s.Server.SentCode("13711115555"));
        host.Execute("call step3 InputCodePanel.OnInputChanged");
        host.Execute("call loginOffView LoginOffView.OnClickStep4Btn");
        Assert.Equal("MainUIView", ContextManager.Instance.GetTopContext());
        Assert.Equal(UserManager.LoginType.NO_LOGIN, UserManager.Instance.loginType);
        // Log-off clears the saved token to an empty string and leaves the user not logged in on
        // the main view.
        Assert.Equal("", PreferUtils.GetString("token"));
        OpenLogin(s, true);
        PasswordLogin(host, "13711115555", "secret5");
        // After log-off the server no longer knows the phone, so the old password is met with the
        // not-registered message.
        Assert.Contains("该手机号未注册", Dialog(host));
    }
}
