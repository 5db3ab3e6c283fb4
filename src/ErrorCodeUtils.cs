/*
 * Turns server error codes into UI reactions. A lazily created singleton survives scene loads.
 * HandleErrorCode hides the loading indicator, then shows a failure dialog that quits on OK, sends
 * the user back to login, opens the new-version screen, or reports the device before quitting. It
 * returns true only when it handled the code. CreateJsonErrorResponse builds a typed error
 * response for failed parsing.
 */
using System.Collections;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;
public class ErrorCodeUtils : MonoBehaviour
{
    public static string ERROR_MSG_DEFAULT = "网络连接异常";
    public static string ERROR_MSG_JSON = "解析数据失败";
    public static int CODE_DEFAULT = 100_0001;
    public static int CODE_JSON_ERROR = 100_0002;
    public static int CODE_VERIFY_DEVICE_FAIL = 6;
    public static int CODE_VERIFY_DEVICE_SIMULATOR = 7;
    public static int CODE_TOKEN_EXPIRE = 20001;//token过期
    public static int CODE_VERSION_ERROR = 109;//版本号不一致(重新安装)
    private static ErrorCodeUtils _instance;

    public static ErrorCodeUtils Instance

    {
        get
        {
            // The first access creates a host GameObject. DontDestroyOnLoad keeps it, and any
            // coroutine started on it, alive across scene loads.
            if (_instance == null)
            {
                var game = new GameObject("ErrorCodeUtils");
                _instance = game.AddComponent<ErrorCodeUtils>();
                DontDestroyOnLoad(game);
            }
            return _instance;
        }
    }

    /// <summary>
    /// Returns false for unmatched codes, for CODE_JSON_ERROR, and for token expiry when the login
    /// type is not USER_LOGIN, so the caller must handle those itself.
    /// </summary>
    public bool HandleErrorCode(int errorCode, string errorMsg)
    {
        DebugUtils.Log("错误码： " + errorCode + "," + errorMsg);
        if (errorCode == -1)
        {
            UILoading.Hide();
            UIMsgDialog.Display(UIMsgDialog.Type.Fail, errorMsg);
            // Every branch assigns Escape, so pressing OK quits the app whichever context is on
            // top.
            if (UIFramework.ContextManager.Instance.GetTopContext().Equals("SplashView"))
            {
                UIMsgDialog.OnClickOkAction = Escape;
            }
            else if (UIFramework.ContextManager.Instance.GetTopContext().Equals("MainUIView"))
            {
                UIMsgDialog.OnClickOkAction = Escape;
            }
            else
            {
                UIMsgDialog.OnClickOkAction = Escape;
            }
            return true;
        }
        else if (errorCode == CODE_TOKEN_EXPIRE)
        {
            if (UserManager.Instance.loginType != UserManager.LoginType.USER_LOGIN)
            {
                DebugUtils.Log("no login");
            }
            else
            {
                UILoading.Hide();
                // 暂时手动登录
                string phone = PreferUtils.GetString("phone");
                string pass = PreferUtils.GetString("pass_word");

                GlobalInfo.Instance.Init();
                PreferUtils.SetString("phone", phone);
                PreferUtils.SetString("pass_word", pass);
                // Rebuilds the UI with only the main view, then pushes the login view on top of
                // it.
                InitToMain();
                UIFramework.ContextManager.Instance.Push(new LoginView.LoginContext(), true);
                return true;
            }

        }
        // 重新安装
        else if (errorCode == CODE_VERSION_ERROR)
        {
            UILoading.Hide();
            UIFramework.ContextManager.Instance.Push(new NewVerView.NewVerContext(), true);
            return true;
        }
        else if (errorCode == CODE_VERIFY_DEVICE_FAIL || errorCode == CODE_VERIFY_DEVICE_SIMULATOR)
        {
            UILoading.Hide();
            UIMsgDialog.Display(UIMsgDialog.Type.Fail, "请用正常设备登陆");
            // The OK callback starts the device upload coroutine on this instance.
            UIMsgDialog.OnClickOkAction = UploadEquipType;
            return true;
        }
        else if (errorCode == CODE_JSON_ERROR)
        {

        }
        return false;
    }

    public static T CreateJsonErrorResponse<T>()
    {
        // The JSON round trip fills any T whose fields match errorCode and errorMsg, e.g.
        // errorCode 1000002; no result is written, so a T whose result is a number fits too.
        string errorResponseStr = LitJson.JsonMapper.ToJson(new Response()
        {
            errorCode = CODE_JSON_ERROR,
            errorMsg = ERROR_MSG_JSON
        });
        return LitJson.JsonMapper.ToObject<T>(errorResponseStr);
    }

    private void UploadEquipType()
    {
        StartCoroutine(IpDemand());
    }
    /// <summary>
    /// Fetches the public IP as plain text, falling back to "unknown" on a request error. It then
    /// uploads it; both the success and failure callbacks hide the loading indicator and quit.
    /// </summary>
    IEnumerator IpDemand()
    {
        Debug.Log("start ip demand");
        WWW w = new WWW("http://icanhazip.com/");
        yield return w;
        string IntIp = "unknown";
        if (w.error == null)
        {
            IntIp = w.text;
        }
        UILoading.Display();
        HttpLoginManager.Instance.RequestUploadEquipType(IntIp, (result) =>
        {
            UILoading.Hide();
            Escape();
        }, (errorCode, errorMsg) =>
        {
            UILoading.Hide();
            Escape();
        });
    }
    public void InitToMain()
    {
        // Clears the context stack before the UI dictionary so no stale view stays cached when the
        // main view is pushed as the only entry.
        UIFramework.ContextManager.Instance.ClearStack();
        UIFramework.UIManager.Instance.ClearUIDic();
        UIFramework.ContextManager.Instance.Push(new MainUIView.MainUIContext(), true);
    }
    private static void Escape()
    {
        DebugUtils.Log("退出APP");
        Application.Quit();
    }

    static UIMsgDialog.OnClickConfirm oi;

    static UIMsgDialog.OnClickConfirm oj;
    static UIMsgDialog.OnClickConfirm ok;

}
