/*
 * Shows one answer option and switches it between chosen and not chosen. Each state turns on one
 * image from each pair of mark and background images and sets the text colour from chooseColor or
 * noChooseColor.
 */
using UnityEngine;
using UnityEngine.UI;

public class QuestionItemView : MonoBehaviour
{
    public Image bgNoChoosed;
    public Image bgChoosed;
    public Image choosed;
    public Image noChoosed;
    public Text text;

    public Color noChooseColor;
    public Color chooseColor;

    /// <summary>
    /// 设置是否选择了
    /// </summary>
    public void SetChoosed(bool temp)
    {
        if (temp)
        {
            choosed.gameObject.SetActive(true);
            noChoosed.gameObject.SetActive(false);
            // Only the unchosen background is null-checked, so every other image must be assigned.
            if (bgNoChoosed != null)
                bgNoChoosed.gameObject.SetActive(false);
            bgChoosed.gameObject.SetActive(true);
            text.color = chooseColor;
        }
        else
        {
            choosed.gameObject.SetActive(false);
            noChoosed.gameObject.SetActive(true);
            if (bgNoChoosed != null)
                bgNoChoosed.gameObject.SetActive(true);
            bgChoosed.gameObject.SetActive(false);
            text.color = noChooseColor;
        }
    }

    /// <summary>
    /// 设置选项标题
    /// </summary>
    /// <param name="temp"></param>
    public void SetText(string temp)
    {
        text.text = temp;
    }
}
