/*
 * Hosts the login screen. Two toggles switch between the phone-code panel and the password panel.
 * The child panels call back into this view to show the code panel, to open the bind or reset
 * views and to read the shared agreement checkbox. MustLogin hides the back button and makes the
 * return action do nothing. Pushing the nested LoginContext onto ContextManager opens this view,
 * and OnExit destroys the instance.
 */
using UIFramework;
using UnityEngine;
using UnityEngine.UI;

/// <summary> 
/// 登录 
/// </summary> 
public class LoginView : BaseView
{
    public int ShowMainView = 0;
    public bool MustLogin = false;
    public Button back;
    public Toggle phoneLogin;
    public Toggle passwordLogin;
    public Text phoneChoosed;
    public Text passwordChoosed;
    public GameObject phoneLoginPanel;
    public GameObject passwordLoginPanel;
    public InputCodePanel inputCodePanel;
    public SelectItemScript agreeSelect;

    public override void OnEnter(BaseContext context)
    {
        base.OnEnter(context);
        // Resets to the phone-login tab each time the view is entered.
        initView();
    }

    public override void OnExit(BaseContext context)
    {
        base.OnExit(context);
        DestroySelf();
    }

    private void initView()
    {
        back.gameObject.SetActive(!MustLogin);
        // The phone indicator and panel are shown directly because isOn is set here before the
        // listeners below are added, so OnToggleChanged does not run for it.
        phoneLogin.isOn = true;
        phoneChoosed.gameObject.SetActive(true);
        phoneLoginPanel.SetActive(true);

        passwordLogin.isOn = false;

        phoneLogin.onValueChanged.AddListener(delegate (bool value)
        {
            OnToggleChanged(phoneLogin, value);
        });
        passwordLogin.onValueChanged.AddListener(delegate (bool value)
        {
            OnToggleChanged(passwordLogin, value);
        });
    }

    public void ForgetOrNext(int type, string phoneNumber)
    {
        // Type 0 opens the bind view in register mode; any other type pushes the forgot-password
        // view on top, prefilled with the given number. PasswordLoginPanel passes 1.
        if (type == 0)
        {
            // The login context is popped before the bind context is pushed, so the bind view
            // takes its place instead of stacking on it.
            Singleton<ContextManager>.Instance.Pop(true);
            Singleton<ContextManager>.Instance.Push(new BindBossView.BindBossContext(), true);
            // The instance is fetched after Push, so SetIsRegister configures the view that was
            // just opened.
            BindBossView bindBossView = Singleton<UIManager>.Instance.GetSingleUI(UIType.BindBossView).GetComponent<BindBossView>();
            bindBossView.SetIsRegister(true);
        }
        else
        {
            Singleton<ContextManager>.Instance.Push(new ForgetPasswordView.ForgetPasswordContext(), true);
            ForgetPasswordView forgetPasswordView = Singleton<UIManager>.Instance.GetSingleUI(UIType.ForgetPasswordView).GetComponent<ForgetPasswordView>();
            forgetPasswordView.SetIsForget(true, phoneNumber);
        }
    }

    public void ShowInputCodePanel(string phone)
    {
        inputCodePanel.gameObject.SetActive(true);
        inputCodePanel.SetPhone(phone);
    }

    public void SetForbitQuit()
    {
        back.gameObject.SetActive(false);
        MustLogin = true;
    }

    public override void OnClickReturnBtn()
    {
        if (MustLogin)
        {
            return;
        }
        Singleton<ContextManager>.Instance.Pop(true);
    }

    private void OnToggleChanged(Toggle toggle, bool choosed)
    {
        // Only the toggle being switched on acts, so each switch is handled once. The branch is
        // chosen by the toggle object's name, so the objects must stay named phoneLogin and
        // passwordLogin.
        if (choosed)
        {
            string loginType = toggle.gameObject.name;
            if ("phoneLogin".Equals(loginType))
            {
                phoneChoosed.gameObject.SetActive(true);
                phoneLoginPanel.SetActive(true);

                passwordChoosed.gameObject.SetActive(false);
                passwordLoginPanel.SetActive(false);
            }
            else if ("passwordLogin".Equals(loginType))
            {
                phoneChoosed.gameObject.SetActive(false);
                phoneLoginPanel.SetActive(false);

                passwordChoosed.gameObject.SetActive(true);
                passwordLoginPanel.SetActive(true);
            }
        }
    }

    public void OnLogin()
    {
        Singleton<ContextManager>.Instance.Pop(true);
    }

    public void ClickDocBtn()
    {
        string url = PathUtils.GetDocRequirement();
        NativeScript.ShowHtml(url);
    }

    public void OnClickAgreeSelectBtn()
    {
        // Flips the agreement state that both login panels check before they send anything.
        if (agreeSelect.IsSelect())
        {
            agreeSelect.SetSelect(false);
        }
        else
        {
            agreeSelect.SetSelect(true);
        }
    }

    public class LoginContext : BaseContext
    {
        public LoginContext() : base(UIType.LoginView)
        {
        }
    }
}
