/*
 * Drives the login sequence and the hand-off to the main scene. InitLoginInfo chooses a tourist
 * start when no token is saved, and a token login otherwise; password and code logins are started
 * by callers. Each successful login saves the token and runs a fixed chain: AfterLoginSuccess,
 * module-user data, account money, the optional exam record, IntentBindBoss, then IntentToMain.
 * Each step starts the next from its success callback, and a failing step shows an error dialog
 * with a retry attached to its OK button. The isRegister field carries the code-login registration
 * result to the end of the chain.
 */
using System;
using UIFramework;
using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// A plain class rather than a MonoBehaviour, so all asynchronous work runs through the HTTP
/// managers' callbacks.
/// </summary>
public class LoginHelper
{
    private static LoginHelper _instance;

    public static LoginHelper Instance
    {
        get
        {
            // Created on first access and kept for the life of the process.
            if (_instance == null)
                _instance = new LoginHelper();

            return _instance;
        }
    }

    /// <summary>
    /// Start of the chain and also the target of Retry, so it must stay callable repeatedly.
    /// </summary>
    public void InitLoginInfo()
    {
        string token = PreferUtils.GetString("token");
        // Logs only whether a token exists, never its value.
        DebugUtils.Log("Token: " + (string.IsNullOrEmpty(token) ? "none" : "***"));
        if (string.IsNullOrEmpty(token))
        {
            UserManager.Instance.loginType = UserManager.LoginType.NO_LOGIN;
            // Tourists skip the post-login chain entirely and go straight to IntentToMain.
            HttpAnalysisManager.Instance.RequestOpenModuleInfo("login_tourist");
            IntentToMain();
        }
        else
        {
            GetTokenLogin(token);
        }
    }

    private void GetTokenLogin(string token)
    {
        // Shows the loading overlay; each callback path hides it before doing anything else.
        UILoading.Display();
        HttpLoginManager.Instance.RequestLoginByToken(token, delegate(UserInfo info)
        {
            UILoading.Hide();
            UserManager.Instance.userInfo = info;
            UserManager.Instance.loginType = UserManager.LoginType.USER_LOGIN;
            // Overwrites the saved token with the one in the response before AfterLoginSuccess
            // reads it back.
            PreferUtils.SetString("token", info.token);
            AfterLoginSuccess();
        }, delegate(int errorCode, string errorMsg)
        {
            UILoading.Hide();
            // An expired token forces the login view, blocks quitting from it and clears the saved
            // token. A later InitLoginInfo then takes the tourist path instead of retrying the bad
            // token.
            if (errorCode == ErrorCodeUtils.CODE_TOKEN_EXPIRE)
            {
                ContextManager.Instance.Push(new LoginView.LoginContext());
                LoginView loginView = UIManager.Instance.GetSingleUI(UIType.LoginView).GetComponent<LoginView>();
                loginView.SetForbitQuit();
                PreferUtils.SetString("token", string.Empty);
            }
            else
            {
                UIMsgDialog.Display(UIMsgDialog.Type.Fail, errorMsg);
                // Any other error offers a retry: pressing OK reruns InitLoginInfo from the start.
                UIMsgDialog.OnClickOkAction += Retry;
            }
        });
    }

    public void LoginByUser(string phone, string psd, int AccountType)
    {
        UILoading.Display();
        HttpLoginManager.Instance.RequestLoginByUser(phone, psd, AccountType,
            delegate(UserInfo info)
            {
                UILoading.Hide();
                UserManager.Instance.userInfo = info;
                UserManager.Instance.loginType = UserManager.LoginType.USER_LOGIN;
                PreferUtils.SetString("token", info.token);
                PreferUtils.SetString("phone", phone);
                // Removes any stored pass_word entry after a password login.
                PreferUtils.DeleteKey("pass_word");
                isRegister = false;
                AfterLoginSuccess();
            },
            delegate(int errorCode, string errorMsg)
            {
                UILoading.Hide();
                UIMsgDialog.Display(UIMsgDialog.Type.Fail, errorMsg);
            });
    }

    /// <summary>
    /// Set only by LoginByPhone from info.regist; IntentBindBoss reads it and resets it at the end
    /// of the chain.
    /// </summary>
    private bool isRegister = false;

    public void LoginByPhone(string phone, string code, int accountType)
    {
        UILoading.Display();
        HttpLoginManager.Instance.RequestCodeLogin(phone, code, accountType,
            delegate(UserInfo info)
            {
                UILoading.Hide();
                UserManager.Instance.userInfo = info;
                UserManager.Instance.loginType = UserManager.LoginType.USER_LOGIN;
                PreferUtils.SetString("token", info.token);
                PreferUtils.SetString("phone", phone);
                // regist equal to 1 marks a just-created account; any other value, including 0,
                // clears the flag.
                if (info.regist == 1)
                {
                    isRegister = true;
                }
                else
                {
                    isRegister = false;
                }

                AfterLoginSuccess();
            },
            delegate(int errorCode, string errorMsg)
            {
                UILoading.Hide();
                UIMsgDialog.Display(UIMsgDialog.Type.Fail, errorMsg);
            });
    }

    private void LoginOut()
    {
        UserManager.Instance.Init();
    }

    public void CloseApp()
    {
        Application.Quit();
    }
    
    
    public void Retry()
    {
        InitLoginInfo();
    }

    /// <summary>
    /// Reached only from the three login success callbacks, each of which saves the token first. It
    /// turns off ads and initializes native upload with that token, the server time offset and
    /// endpoints from HttpUtils.IP and the COS config. It then checks Apple purchases for the user
    /// id and continues with GetModuleUser.
    /// </summary>
    private void AfterLoginSuccess()
    {
        DebugUtils.Log("登录已完成: " + UserManager.Instance.loginType);
        GlobalInfo.Instance.isShowAds = false;
        string token = PreferUtils.GetString("token");
        NativeScript.InitTxUpload(token, ServerTimeManager.Instance.GetDiffTime() + string.Empty,
            HttpUtils.IP + "/meridian-login",
            GlobalInfo.Instance.configInfo.txCosObj.cosAppId.ToString(),
            GlobalInfo.Instance.configInfo.txCosObj.cosPoint,
            GlobalInfo.Instance.configInfo.txCosObj.Nspace,
            HttpUtils.IP + "/meridian");
        NativeScript.CheckApplePay(UserManager.Instance.userInfo.id.ToString());
        GetModuleUser();
    }


    private void GetModuleUser()
    {
        UILoading.Display();
        HttpLoginManager.Instance.RequestModuleUser(delegate(string result)
        {
            UILoading.Hide();
            GetUserMoney();
        }, delegate(int errorCode, string errorMsg)
        {
            UILoading.Hide();
            UIMsgDialog.Display(UIMsgDialog.Type.Fail, errorMsg);
            // A failure at this step retries the whole login from InitLoginInfo, whereas later
            // steps retry only themselves.
            UIMsgDialog.OnClickOkAction += Retry;
        });
    }

    private void GetUserMoney()
    {
        UILoading.Display();
        HttpPayManager.Instance.RequestAccountMoney(delegate(PayEntity.AccountInfo model)
        {
            UILoading.Hide();
            if (model != null)
            {
                // A null model leaves the previous benefit info in place, but the chain still
                // continues.
                UserManager.Instance.UserBenefit = model;
            }

            GetExamUserRecord();
        }, delegate(int errorCode, string errorMsg)
        {
            UILoading.Hide();
            UIMsgDialog.Display(UIMsgDialog.Type.Fail, errorMsg);
            UIMsgDialog.OnClickOkAction += GetUserMoney;
        });
    }

    private void GetExamUserRecord()
    {
        // The exam record is fetched only when the KEY_POINT_STUDY module is open for the user;
        // otherwise this step is skipped.
        if (ModuleManager.Instance.IsOpenModuleUser(ModuleManager.KEY_POINT_STUDY))
        {
            UILoading.Display();
            HttpLoginManager.Instance.RequestExamUserRecord(delegate(DataBaseManager.ExamUserRecord userRecord)
            {
                UILoading.Hide();
                if (userRecord != null)
                {
                    DataBaseManager.Instance.examUserRecord = userRecord;
                }

                IntentBindBoss();
            }, delegate(int errorCode, string errorMsg)
            {
                UILoading.Hide();
                UIMsgDialog.Display(UIMsgDialog.Type.Fail, errorMsg);
                UIMsgDialog.OnClickOkAction += GetExamUserRecord;
            });
        }
        else
        {
            IntentBindBoss();
        }
    }

    void IntentBindBoss()
    {
        // A phone that this login registered goes on to bind its inviter first.
        if (isRegister)
        {
            // Reset before leaving so the flag cannot carry over into a later login.
            isRegister = false;
            UIManager.Instance.GetSingleUI(UIType.LoginView).GetComponent<LoginView>().ForgetOrNext(0, null);
            return;
        }
        IntentToMain();
    }


    void IntentToMain()
    {
        // Routes by the name of the top UI context. With LoginView on top, the view is closed and
        // the app loads the main scene if the active scene is login, or calls
        // ErrorCodeUtils.InitToMain otherwise.
        if (ContextManager.Instance.GetTopContext().Equals("LoginView"))
        {
            LoginView loginView = UIManager.Instance.GetSingleUI(UIType.LoginView).GetComponent<LoginView>();
            loginView.OnClickReturnBtn();
            if (SceneManager.GetActiveScene().name == "login")
            {
                Debug.Log("close LoginView sceneManager login to main");
                SceneManager.LoadScene("main");
            }
            else
            {
                ErrorCodeUtils.Instance.InitToMain();
            }
        }
        else if (ContextManager.Instance.GetTopContext().Equals("ForgetPasswordView"))
        {
            ForgetPasswordView view =
                UIManager.Instance.GetSingleUI(UIType.ForgetPasswordView).GetComponent<ForgetPasswordView>();
            view.OnClickReturnBtn();

            // Calls itself again after closing ForgetPasswordView so the newly exposed top context
            // is handled by the branches above.
            IntentToMain();
        }
        else
        {
            // With neither view on top, the main scene is loaded directly.
            Debug.Log("sceneManager login to main");
            SceneManager.LoadScene("main");
        }
    }
}
