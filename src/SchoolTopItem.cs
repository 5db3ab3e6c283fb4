/*
 * Fills one of the top three school slots with a name and score, or clears it.
 */
using static DataBaseManager;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 学校排行桌面前3名对象
/// </summary>
public class SchoolTopItem : MonoBehaviour
{
    public Text schoolName;
    public Text gradAndRate;

    public void SetData(RankInfo info)
    {
        // Names over 9 characters keep their first 8 plus an ellipsis; a name of exactly 9 is
        // shown whole.
        if (info.unitName.Length > 9)
        {
            schoolName.text = info.unitName.Substring(0, 8) + "...";
        }
        else
        {
            schoolName.text = info.unitName;
        }

        gradAndRate.text = "积分\u2000" + info.score;
    }

    public void ClearData()
    {
        schoolName.text = string.Empty;
        gradAndRate.text = string.Empty;
    }
}
