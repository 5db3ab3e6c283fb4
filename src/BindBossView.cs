/*
 * Lets the user enter an inviter's phone number and bind it through
 * HttpLoginManager.RequestBindBoss. On success it stores the returned token and updates the native
 * upload config. SetIsRegister switches between two modes. In the post-registration mode an empty
 * field means skip, and closing from the login scene loads the main scene. In the plain binding
 * mode an empty field is an error. OnInputChanged keeps the button label in step with the field
 * while registering.
 */
using UIFramework;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

/// <summary>
///绑定邀请人界面 
/// </summary> 
public class BindBossView : BaseView
{
    public Button close;
    public InputField phone;
    public Text buttonText;

    public override void OnEnter(BaseContext context)
    {
        base.OnEnter(context);
        // Activates the object on enter; OnExit deactivates and then destroys it, so each push
        // gets a fresh instance.
        gameObject.SetActive(true);
    }

    public override void OnExit(BaseContext context)
    {
        base.OnExit(context);
        gameObject.SetActive(false);
        DestroySelf();
    }

    private bool isRegister;
    private string account;
    private string code;

    public void SetIsRegister(bool isRegister)
    {
        this.isRegister = isRegister;
        buttonText.text = isRegister ? "没有邀请人，我是自己下载的" : "确定";
    }

    public override void OnClickReturnBtn()
    {
        // Pops this context first. Only in register mode, and only when the active scene is named
        // login, does it then load the main scene; elsewhere popping alone returns the user.
        Singleton<ContextManager>.Instance.Pop(true);
        if (isRegister)
        {
            if ("login".Equals(SceneManager.GetActiveScene().name))
            {
                SceneManager.LoadScene("main");
            }
        }
    }

    public void OnInputChanged()
    {
        if (isRegister)
        {
            string bindPhone = phone.text;
            if (string.IsNullOrEmpty(bindPhone))
            {
                buttonText.text = "没有邀请人，我是自己下载的";
            }
            else
            {
                buttonText.text = "确定";
            }
        }
    }

    public void Binding()
    {
        string bindPhone = phone.text;
        if (string.IsNullOrEmpty(bindPhone))
        {
            if (isRegister)
            {
                OnClickReturnBtn();
            }
            else
            {
                UIMsgDialog.Display(UIMsgDialog.Type.Fail, "请输入手机号");
            }
            return;
        }

        // Only length is checked: a 10-character entry is rejected, while 11 or more characters
        // are sent as typed.
        if (bindPhone.Length < 11)
        {
            if (isRegister)
            {
                UIMsgDialog.Display(UIMsgDialog.Type.Fail, "手机号格式不正确,请在用户界面重新绑定");
                // In register mode, the OK button of the failure dialog closes the view, so the
                // user can bind later instead.
                UIMsgDialog.OnClickOkAction += OnClickReturnBtn;
            }
            else
            {
                UIMsgDialog.Display(UIMsgDialog.Type.Fail, "手机号格式不正确");
            }
            return;
        }

        UILoading.Display();
        HttpLoginManager.Instance.RequestBindBoss(bindPhone, delegate (string result)
        {
            UILoading.Hide();
            // The bind response is treated as a new token. It replaces the stored token and goes
            // to the native upload config, together with the server time difference and two URLs
            // built from HttpUtils.IP.
            PreferUtils.SetString("token", result);
            NativeScript.ChangeUploadConfig(result, ServerTimeManager.Instance.GetDiffTime() + string.Empty, HttpUtils.IP + "/meridian-login", HttpUtils.IP + "/meridian");
            UserManager.Instance.userInfo.relationPhone = bindPhone;
            UIMsgDialog.Display(UIMsgDialog.Type.Success, "绑定成功");
            // Closing the success dialog runs OnClickReturnBtn, which in register mode can
            // continue to the main scene.
            UIMsgDialog.OnClickCancelAction += OnClickReturnBtn;
        }, delegate (int errorCode, string errorMsg)
        {
            UILoading.Hide();
            UIMsgDialog.Display(UIMsgDialog.Type.Fail, errorMsg);
        });
    }

    public class BindBossContext : BaseContext
    {
        public BindBossContext() : base(UIType.BindBossView)
        {
        }
    }
}
