/// <summary>
/// Who uses the app: a tourist, or the logged-in account with its balance.
/// </summary>
public class UserManager : UIFramework.Singleton<UserManager>
{
    public enum LoginType
    {
        NO_LOGIN,
        USER_LOGIN,
        account
    }

    public LoginType loginType = LoginType.NO_LOGIN;
    public UserInfo userInfo = new UserInfo();
    public PayEntity.AccountInfo UserBenefit = new PayEntity.AccountInfo();

    /// <summary>
    /// Back to a tourist with no account.
    /// </summary>
    public void Init()
    {
        loginType = LoginType.NO_LOGIN;
        userInfo = new UserInfo();
        UserBenefit = new PayEntity.AccountInfo();
    }
}
