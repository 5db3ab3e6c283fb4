/*
 * Starts a password reset or change. It takes a phone number, requests an SMS code, then shows
 * UpdatePasswordPanel, which calls UpdateSuccess once the server accepts the new password.
 * SetIsForget chooses between a forgot mode, with an editable phone field, and a change mode that
 * shows a fixed number. The mode also decides whether success logs the user straight in or only
 * shows a message.
 */
using UIFramework;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
///忘记密码 
/// </summary> 
public class ForgetPasswordView : BaseView
{
    public GameObject inputPhone;
    public InputField phone;
    public Text showPhone;
    public UpdatePasswordPanel updatePasswordPanel;
    /// <summary>
    /// Defaults to forgot mode, so SendCode reads the editable field unless SetIsForget(false, ...)
    /// is called.
    /// </summary>
    private bool isForget = true;

    public override void OnEnter(BaseContext context)
    {
        base.OnEnter(context);
    }

    public override void OnExit(BaseContext context)
    {
        base.OnExit(context);
        DestroySelf();
    }

    public void SetIsForget(bool isForget, string phoneNumber)
    {
        this.isForget = isForget;
        // In change mode the input field is hidden and the number is shown read-only; in forgot
        // mode a non-empty number only prefills the field.
        if (!isForget)
        {
            inputPhone.SetActive(false);
            showPhone.gameObject.SetActive(true);
            showPhone.text = phoneNumber;
        }
        else if (!string.IsNullOrEmpty(phoneNumber))
        {
            phone.text = phoneNumber;
        }
    }

    public void UpdateSuccess(string phoneNumber, string pwd)
    {
        if (isForget)
        {
            // After a forgotten password is reset, logs in right away with the new credentials.
            LoginHelper.Instance.LoginByUser(phoneNumber, pwd, 0);
        }
        else
        {
            UIMsgDialog.Display(UIMsgDialog.Type.Success, "密码更新成功");
            UIMsgDialog.OnClickCancelAction += OnClickReturnBtn;
        }
    }

    public override void OnClickReturnBtn()
    {
        Singleton<ContextManager>.Instance.Pop(true);
    }

    public void SendCode()
    {
        string phoneNumber = null;
        if (isForget)
        {
            phoneNumber = phone.text;
        }
        else
        {
            phoneNumber = showPhone.text;
        }
        // Rejects empty text or fewer than 11 characters; longer text passes unchanged.
        if (phoneNumber.Equals(string.Empty) || phoneNumber.Length < 11)
        {
            UIMsgDialog.Display(UIMsgDialog.Type.Fail, "手机号码格式不正确");
            return;
        }
        UILoading.Display();
        HttpLoginManager.Instance.RequestVerifyCode(phoneNumber, delegate (string result)
        {
            UILoading.Hide();
            updatePasswordPanel.gameObject.SetActive(true);
            // The panel keeps this number and uses it later for the reset request.
            updatePasswordPanel.SetPhone(phoneNumber);
        }, delegate (int errorCode, string errorMsg)
        {
            UILoading.Hide();
            UIMsgDialog.Display(UIMsgDialog.Type.Fail, errorMsg);
            // On failure, pressing OK in the dialog retries the same request.
            UIMsgDialog.OnClickOkAction += this.SendCode;
        });
    }
    public class ForgetPasswordContext : BaseContext
    {
        public ForgetPasswordContext() : base(UIType.ForgetPasswordView)
        {
        }
    }
}
