/*
 * Shows one eight-character score as a label and two fill bars, coloring both bars by the item's
 * position.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 八字评分Item
/// </summary>
public class YiItem : MonoBehaviour
{

    public Image upValue;

    public Image downValue;

    public Text name;

    public Color color1;
    public Color color2;
    public Color color3;
    public Color color4;
    public Color color5;

    public void SetData(BaZiScore info, int pos)
    {
        name.text = info.qiGuan;
        // Positive scores fill the upper bar by score/100 and negative ones the lower bar, e.g. 45
        // gives 0.45 up and -30 gives 0.3 down; zero empties both. Unity clamps fillAmount to
        // 0..1, so scores beyond ±100 show a full bar.
        if (info.score == 0)
        {
            upValue.fillAmount = 0;
            downValue.fillAmount = 0;
        }
        else if (info.score > 0)
        {
            upValue.fillAmount = (float)info.score / 100;
            downValue.fillAmount = 0;
        }
        else if (info.score < 0)
        {
            upValue.fillAmount = 0;
            downValue.fillAmount = -(float)info.score / 100;
        }

        // Positions share colors in pairs, 0-1 color1 up to 8-9 color5; any other pos keeps the
        // current colors.
        switch (pos)
        {
            case 0:
            case 1:
                upValue.color = color1;
                downValue.color = color1;
                break;
            case 2:
            case 3:
                upValue.color = color2;
                downValue.color = color2;
                break;
            case 4:
            case 5:
                upValue.color = color3;
                downValue.color = color3;
                break;
            case 6:
            case 7:
                upValue.color = color4;
                downValue.color = color4;
                break;
            case 8:
            case 9:
                upValue.color = color5;
                downValue.color = color5;
                break;
        }
    }
}
