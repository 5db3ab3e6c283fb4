/*
 * Shows the SMS code step. A hidden input field is mirrored into four character boxes, and once
 * four characters are present the code goes to LoginHelper.LoginByPhone when loginView is set, or
 * to loginOffView. A 60-second countdown runs in Update while getCode is true; when it ends, the
 * resend button replaces the countdown text. OnClickSendCode and Back restart it. SetPhone must
 * come first, since resend and login both use the stored number.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary> 
/// 输入验证码界面 
/// </summary> 
public class InputCodePanel : MonoBehaviour
{
    /// <summary>
    /// True while the resend cooldown runs; it starts true, so the countdown begins as soon as the
    /// panel is active.
    /// </summary>
    private bool getCode = true;
    // 获取验证码接口启用  
    private float timeMax = 60;
    // 获取验证码接口冷却时间  
    public LoginView loginView;
    public LoginOffView loginOffView;
    public Text phone;
    public InputField code;

    public GameObject img1;
    public GameObject img2;
    public GameObject img3;
    public GameObject img4;

    public Text code1;
    public Text code2;
    public Text code3;
    public Text code4;

    private string phoneNumber;
    private string inputValue;
    public Button sendCode;
    public Text countDown;

    /// <summary>
    /// Keeps the resend listener from being added more than once.
    /// </summary>
    private bool isInitEvent = false;

    private void Start()
    {
        if (!isInitEvent)
        {
            sendCode.onClick.AddListener(delegate ()
            {
                OnClickSendCode();
            });
            isInitEvent = true;
        }
    }

    private void Update()
    {
        // 验证码获取倒计时 开始  
        if (getCode)
        {
            if (timeMax > 0)
            {
                // Frame time is subtracted each frame, and ToString("00") rounds, so 59.6 seconds
                // left shows as 60.
                timeMax -= Time.deltaTime;
                countDown.text = "<color=#0084FF>" + timeMax.ToString("00") + "s</color> 后可重新获取";
            }
            else
            {
                // At zero the counting stops and the countdown is swapped for the resend button;
                // timeMax goes back to 60 for the next round.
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
        phone.text = "短信已发送至 +86" + phoneNumber;
    }

    public void Back()
    {
        // Hides the panel and restores the starting cooldown state, so reopening it starts a fresh
        // 60-second countdown with an empty code.
        gameObject.SetActive(false);
        //重置按钮状态，和校验码
        getCode = true;
        timeMax = 60;
        sendCode.gameObject.SetActive(false);
        countDown.gameObject.SetActive(true);
        code.text = string.Empty;
    }

    public void OnInputChanged()
    {
        string text = code.text;
        // Each box shows the character at its index, or is hidden and cleared when the text is
        // shorter; for example, "12" fills boxes one and two and empties three and four.
        if (text.Length > 0)
        {
            string t1 = text.Substring(0, 1);
            img1.SetActive(true);
            code1.text = t1;
        }
        else
        {
            img1.SetActive(false);
            code1.text = string.Empty;
        }
        if (text.Length > 1)
        {
            string t2 = text.Substring(1, 1);
            img2.SetActive(true);
            code2.text = t2;
        }
        else
        {
            img2.SetActive(false);
            code2.text = string.Empty;
        }
        if (text.Length > 2)
        {
            string t3 = text.Substring(2, 1);
            img3.SetActive(true);
            code3.text = t3;
        }
        else
        {
            img3.SetActive(false);
            code3.text = string.Empty;
        }
        // Reaching four characters submits the whole text to whichever owner reference is set;
        // loginView and loginOffView are checked independently.
        if (text.Length > 3)
        {
            string t4 = text.Substring(3, 1);
            img4.SetActive(true);
            code4.text = t4;
            if (loginView != null)
            {
                Login(text);
            }
            if (loginOffView != null)
            {
                loginOffView.OnClickStep3Btn(text);
            }
        }
        else
        {
            img4.SetActive(false);
            code4.text = string.Empty;
        }
        inputValue = text;
    }

    private void Login(string codeNum)
    {
        // Requires at least four characters, then logs in with the phone number stored by
        // SetPhone.
        if (codeNum.Equals(string.Empty) || codeNum.Length < 4)
        {
            UIMsgDialog.Display(UIMsgDialog.Type.Fail, "验证码格式不正确");
            return;
        }
        LoginHelper.Instance.LoginByPhone(phoneNumber, codeNum, 0);
    }

    private bool CheckFormat()
    {
        if (code.text.Equals(string.Empty) || code.text.Length < 4)
        {
            UIMsgDialog.Display(UIMsgDialog.Type.Fail, "验证码格式不正确");
            return false;
        }
        return true;
    }

    public void OnClickSendCode()
    {
        // Only checks that a number was stored, not its length.
        if (string.IsNullOrEmpty(phoneNumber))
        {
            UIMsgDialog.Display(UIMsgDialog.Type.Fail, "验证码格式不正确");
            return;
        }

        UILoading.Display();
        HttpLoginManager.Instance.RequestVerifyCode(phoneNumber, delegate (string result)
        {
            UILoading.Hide();
            //重置按钮状态，和校验码
            getCode = true;
            timeMax = 60;
            sendCode.gameObject.SetActive(false);
            countDown.gameObject.SetActive(true);
            code.text = string.Empty;
        }, delegate (int errorCode, string errorMsg)
        {
            UILoading.Hide();
            UIMsgDialog.Display(UIMsgDialog.Type.Fail, errorMsg);
        });
    }
}
