using System.Collections;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The countdown of a point's method time on the therapy process screen. Each second it shows the
/// time left and tells the screen (CountDown); in the last WARNING_TIME seconds it asks for the
/// warning voice (ArriveWarningTime), and at zero it reports the end (CountDownOk). Stopping keeps
/// the time left, and starting again goes on from it.
/// </summary>
public class TherapyCDPanel : MonoBehaviour
{
    private const int WARNING_TIME = 10;

    public Text tipText;
    public Text timeText;

    /// <summary>
    /// The point's method time in seconds.
    /// </summary>
    public int MAX_METHOD_TIME;
    private int leftTime;

    public void Show()
    {
        gameObject.SetActive(true);
    }

    public void Hide()
    {
        gameObject.SetActive(false);
    }

    public void SetTipText(string tip)
    {
        tipText.text = tip;
    }

    public void SetMaxMethodTime(int time)
    {
        MAX_METHOD_TIME = time;
        leftTime = time;
        ShowTime();
    }

    public void StartCountDown()
    {
        StopCoroutine("CountDown");
        StartCoroutine("CountDown");
    }

    public void StopCountDown()
    {
        StopCoroutine("CountDown");
    }

    private IEnumerator CountDown()
    {
        TherapyProcessBaseView view = GetComponentInParent<TherapyProcessBaseView>();
        while (leftTime > 0)
        {
            yield return new WaitForSeconds(1);
            leftTime--;
            ShowTime();
            view.CountDown();
            if (leftTime <= WARNING_TIME)
            {
                view.ArriveWarningTime();
            }
        }
        view.CountDownOk();
    }

    private void ShowTime()
    {
        timeText.text = (leftTime / 60).ToString("00") + ":" + (leftTime % 60).ToString("00");
    }
}
