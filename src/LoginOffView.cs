/*
 * Walks the user through account cancellation in four steps: confirm, show the phone number and
 * request an SMS code, enter the code, then give a final confirmation. At the final step the code
 * goes to SetView.ClickRequestLogOff. The InputCodePanel in step3 calls OnClickStep3Btn once four
 * characters are typed, and the code waits in inputCode until step four.
 */
using UnityEngine;
using UnityEngine.UI;

public class LoginOffView : MonoBehaviour {

    public GameObject step1;
    public GameObject step2;
    public InputCodePanel step3;
    public GameObject step4;
    public SetView setView;
    public Text phone;

    private string inputCode = string.Empty;


    public void Show()
    {
        gameObject.SetActive(true);
        step1.SetActive(true);
    }

    public void Hide()
    {
        step1.SetActive(false);
        step2.SetActive(false);
        // Back on the code panel also resets its cooldown and clears its input.
        step3.Back();
        step4.SetActive(false);
        inputCode = string.Empty;
        gameObject.SetActive(false);
    }

    public void OnClickStep1Btn()
    {
        step1.SetActive(false);
        step2.SetActive(true);
        phone.text = UserManager.Instance.userInfo.phone;
    }

    public void OnClickStep2Btn()
    {
        UILoading.Display();
        HttpLoginManager.Instance.RequestVerifyCode(UserManager.Instance.userInfo.phone, delegate (string result)
        {
            UILoading.Hide();
            step2.SetActive(false);
            step3.gameObject.SetActive(true);
            step3.SetPhone(UserManager.Instance.userInfo.phone);
        }, delegate (int errorCode, string errorMsg)
        {
            UILoading.Hide();
            UIMsgDialog.Display(UIMsgDialog.Type.Fail, errorMsg);
        });
    }

    public void OnClickStep3Btn(string code)
    {
        inputCode = code;
        // Resets and hides the code panel before showing the final confirmation; the code stays in
        // inputCode.
        step3.Back();
        step4.gameObject.SetActive(true);
    }

    public void OnClickStep4Btn()
    {
        setView.ClickRequestLogOff(inputCode);
    }

    public void OnClickStep4Cancel()
    {
        // Cancelling at the final step resets every step and clears the stored code.
        Hide();
    }
}
