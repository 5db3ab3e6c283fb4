/*
 * Signs in with phone number and password. Start prefills both fields from stored preferences, and
 * OnInputChanged enables the login button only when both are non-empty. Login checks the agreement
 * on LoginView and the field lengths before calling LoginHelper.LoginByUser. ForgetPassword passes
 * the typed number to LoginView.ForgetOrNext, which opens the reset view.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary> 
/// 密码登录界面 
/// </summary> 
public class PasswordLoginPanel : MonoBehaviour
{
    public LoginView loginView;
    public GameObject agreementChoosed;
    public InputField phone;
    public InputField password;
    public Button login;

    private void Start()
    {
        string phoneNumber = PreferUtils.GetString("phone");
        string passkey = PreferUtils.GetString("pass_word");
        phone.text = phoneNumber;
        // The password field is overwritten only when a stored value exists.
        if (!string.IsNullOrEmpty(passkey))
        {
            password.text = passkey;
        }
    }

    private void Update()
    {

    }

    public void OnInputChanged()
    {
        string p = phone.text;
        string pw = password.text;
        if (!string.IsNullOrEmpty(p) && !string.IsNullOrEmpty(pw))
        {
            login.interactable = true;
        }
        else
        {
            login.interactable = false;
        }
    }

    public void ClickDocBtn()
    {
        string url = PathUtils.GetDocRequirement();
        NativeScript.ShowHtml(url);
    }

    public void ChangeAdvise()
    {
        agreementChoosed.SetActive(!agreementChoosed.activeSelf);
    }

    public void Login()
    {
        // The agreement checkbox belongs to LoginView, so both login panels share one acceptance
        // state.
        if (!loginView.agreeSelect.IsSelect())
        {
            UIMsgDialog.Display(UIMsgDialog.Type.Fail, "您还没同意用户协议以及隐私保护指引");
            return;
        }
        if (CheckFormat())
        {
            string phoneNumber = phone.text;
            string pwd = password.text;
            LoginHelper.Instance.LoginByUser(phoneNumber, pwd, 0);
        }
    }

    private bool CheckFormat()
    {
        // The phone needs at least 11 characters and the password at least 6; a 5-character
        // password shows the password error and nothing is sent.
        if (phone.text.Equals(string.Empty) || phone.text.Length < 11)
        {
            UIMsgDialog.Display(UIMsgDialog.Type.Fail, "手机号码格式不正确");
            return false;
        }
        if (password.text.Equals(string.Empty) || password.text.Length < 6)
        {
            UIMsgDialog.Display(UIMsgDialog.Type.Fail, "密码格式不正确");
            return false;
        }
        return true;
    }

    public void ForgetPassword()
    {
        if (!loginView.agreeSelect.IsSelect())
        {
            UIMsgDialog.Display(UIMsgDialog.Type.Fail, "您还没同意用户协议以及隐私保护指引");
            return;
        }

        string phoneNumber = phone.text;
        // 1 selects the forgot-password branch of ForgetOrNext.
        loginView.ForgetOrNext(1, phoneNumber);
    }
}
