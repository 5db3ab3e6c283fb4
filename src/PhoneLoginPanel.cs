/*
 * Starts phone-code login. It prefills the number from preferences, checks the agreement and the
 * number's length, and requests an SMS code. On success LoginView shows the code panel for that
 * number, and the login itself happens there.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary> 
/// 手机号登录界面 
/// </summary> 
public class PhoneLoginPanel : MonoBehaviour
{
    public LoginView loginView;
    public InputField phone;

    private void Start()
    {
        string phoneNumber = PreferUtils.GetString("phone");
        phone.text = phoneNumber;
        DebugUtils.Log("phoneNumber=" + phoneNumber);
    }

    private void Update()
    {

    }

    public void SendCode()
    {
        if (!loginView.agreeSelect.IsSelect())
        {
            UIMsgDialog.Display(UIMsgDialog.Type.Fail, "您还没同意用户协议以及隐私保护指引");
            return;
        }

        string phoneNumber = phone.text;
        // Numbers shorter than 11 characters are rejected before any request is sent.
        if (phoneNumber.Equals(string.Empty) || phoneNumber.Length < 11)
        {
            UIMsgDialog.Display(UIMsgDialog.Type.Fail, "手机号码格式不正确");
            return;
        }

        UILoading.Display();
        HttpLoginManager.Instance.RequestVerifyCode(phoneNumber, delegate (string result)
        {
            UILoading.Hide();
            loginView.ShowInputCodePanel(phoneNumber);
        }, delegate (int errorCode, string errorMsg)
        {
            UILoading.Hide();
            UIMsgDialog.Display(UIMsgDialog.Type.Fail, errorMsg);
            // Pressing OK on the error dialog sends the request again.
            UIMsgDialog.OnClickOkAction += this.SendCode;
        });
    }
}
