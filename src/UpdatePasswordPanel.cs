/*
 * Collects the SMS code and new password for ForgetPasswordView, which sets the phone number
 * through SetPhone before showing the panel. A 60-second resend cooldown runs in Update while
 * getCode is true, after which the resend button replaces the countdown. UpdatePassword checks the
 * number, code and password, calls RequestRegisterUser with the flag true, and reports success to
 * ForgetPasswordView.UpdateSuccess. Back hides the panel and clears its fields and the number.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary> 
/// 输入新密码界面 
/// </summary> 
public class UpdatePasswordPanel : MonoBehaviour
{
    public ForgetPasswordView forgetPasswordView;
    public Button close;
    public InputField code;
    public InputField password;
    public Text countDown;
    public Button sendCode;
    public Button login;

    /// <summary>
    /// True while the resend cooldown runs; it starts true, so the countdown begins as soon as the
    /// panel first becomes active.
    /// </summary>
    private bool getCode = true;
    // 获取验证码接口启用  
    private float timeMax = 60;
    // 获取验证码接口冷却时间  

    private string phoneNumber;

    private void Start()
    {

    }

    private void Update()
    {
        // 验证码获取倒计时 开始  
        if (getCode)
        {
            if (timeMax > 0)
            {
                timeMax -= Time.deltaTime;
                // Shows the remaining seconds rounded to two digits; 9.4 shows as 09.
                countDown.text = "重新获取(" + timeMax.ToString("00") + ")";
            }
            else
            {
                // At zero the cooldown stops, timeMax goes back to 60 for the next round, and the
                // resend button returns.
                getCode = false;
                timeMax = 60;
                sendCode.gameObject.SetActive(true);
                countDown.gameObject.SetActive(false);
            }
        }
        // 验证码获取倒计时 结束 
    }

    public void SetPhone(string phoneNumber)
    {
        this.phoneNumber = phoneNumber;
    }


    private void SendCode()
    {
        if (phoneNumber.Equals(string.Empty) || phoneNumber.Length < 11)
        {
            UIMsgDialog.Display(UIMsgDialog.Type.Fail, "手机号码格式不正确");
            return;
        }

        UILoading.Display();
        HttpLoginManager.Instance.RequestVerifyCode(phoneNumber, delegate (string result)
        {
            UILoading.Hide();
            // A restart only needs getCode, because timeMax was already set back to 60 when the
            // last cooldown ended.
            getCode = true;
            sendCode.gameObject.SetActive(false);
            countDown.gameObject.SetActive(true);
        }, delegate (int errorCode, string errorMsg)
        {
            UILoading.Hide();
            UIMsgDialog.Display(UIMsgDialog.Type.Fail, errorMsg);
            // Pressing OK on the error dialog retries the request.
            UIMsgDialog.OnClickOkAction += this.SendCode;
        });
    }

    public void Back()
    {
        gameObject.SetActive(false);
        //重置按钮状态，和校验码
        getCode = true;
        timeMax = 60;
        sendCode.gameObject.SetActive(false);
        countDown.gameObject.SetActive(true);
        // Clearing the number means SetPhone must be called again before the panel is reused.
        phoneNumber = null;
        code.text = string.Empty;
        password.text = string.Empty;
    }

    public void OnInputChanged()
    {
        string smsCode = code.text;
        string pw = password.text;
        // The button needs both the code and the password to be non-empty; CheckFormat checks
        // their lengths later.
        if (!string.IsNullOrEmpty(smsCode) && !string.IsNullOrEmpty(pw))
        {
            login.interactable = true;
        }
        else
        {
            login.interactable = false;
        }
    }

    /// <summary>
    /// Requests a code for the stored number without checking its length; a failure lets OK on the
    /// dialog retry this same method.
    /// </summary>
    public void UpdateSendCode()
    {
        UILoading.Display();
        HttpLoginManager.Instance.RequestVerifyCode(phoneNumber, delegate (string result)
        {
            UILoading.Hide();
            getCode = true;
            sendCode.gameObject.SetActive(false);
            countDown.gameObject.SetActive(true);
        }, delegate (int errorCode, string errorMsg)
        {
            UILoading.Hide();
            UIMsgDialog.Display(UIMsgDialog.Type.Fail, errorMsg);
            UIMsgDialog.OnClickOkAction += this.UpdateSendCode;
        });
    }

    public void UpdatePassword()
    {
        if (CheckFormat())
        {
            string pwd = password.text;
            string smsCode = code.text;
            UILoading.Display();
            // Sends phone, password and code with the flag true. On success the phone number and
            // new password go to ForgetPasswordView, which either logs in or shows a message.
            HttpLoginManager.Instance.RequestRegisterUser(phoneNumber, pwd, smsCode, true, delegate (string result)
            {
                UILoading.Hide();
                forgetPasswordView.UpdateSuccess(phoneNumber, pwd);
            }, delegate (int errorCode, string errorMsg)
            {
                UILoading.Hide();
                UIMsgDialog.Display(UIMsgDialog.Type.Fail, errorMsg);
            });
        }
    }

    private bool CheckFormat()
    {
        // Checks phone, then code, then password, and stops at the first failure; a 3-character
        // code shows only the code error. The code needs at least 4 characters and the password at
        // least 6.
        if (phoneNumber.Equals(string.Empty) || phoneNumber.Length < 11)
        {
            UIMsgDialog.Display(UIMsgDialog.Type.Fail, "手机号码格式不正确");
            return false;
        }
        if (code.text.Equals(string.Empty) || code.text.Length < 4)
        {
            UIMsgDialog.Display(UIMsgDialog.Type.Fail, "验证码格式不正确");
            return false;
        }
        if (password.text.Equals(string.Empty) || password.text.Length < 6)
        {
            UIMsgDialog.Display(UIMsgDialog.Type.Fail, "密码格式不正确");
            return false;
        }
        return true;
    }
}
