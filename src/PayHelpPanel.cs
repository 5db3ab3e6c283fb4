/*
 * Help panel that shows and hides by toggling its own object; the return button only hides it.
 */
using UnityEngine;
using UnityEngine.UI;

public class PayHelpPanel : MonoBehaviour
{
    public void Show()
    {
        gameObject.SetActive(true);
    }

    public void Hide()
    {
        gameObject.SetActive(false);
    }

    public void OnClickReturnBtn()
    {
        Hide();
    }
}
