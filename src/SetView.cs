using UIFramework;

/// <summary>
/// The settings screen, as far as logging off the account: its log-off button opens the
/// LoginOffView steps, whose last step asks the server to log the account off.
/// </summary>
public class SetView : BaseView
{
    public class SetContext : BaseContext
    {
        public SetContext() : base(UIType.SetView)
        {
        }
    }

    public LoginOffView loginOffView;

    public override void OnExit(BaseContext context)
    {
        base.OnExit(context);
        DestroySelf();
    }

    public void OnClickLogOffBtn()
    {
        loginOffView.Show();
    }

    /// <summary>
    /// Logs the account off with the code sent to its phone; the app goes back to a tourist on
    /// the main screen.
    /// </summary>
    public void ClickRequestLogOff(string code)
    {
        UILoading.Display();
        HttpLoginManager.Instance.logOffAccount(code, delegate (string result)
        {
            UILoading.Hide();
            loginOffView.Hide();
            GlobalInfo.Instance.Init();
            ErrorCodeUtils.Instance.InitToMain();
        }, delegate (int errorCode, string errorMsg)
        {
            UILoading.Hide();
            UIMsgDialog.Display(UIMsgDialog.Type.Fail, errorMsg);
        });
    }
}
