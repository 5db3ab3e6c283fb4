/*
 * Shows the user's own leaderboard entry: the icon when a RawImage is assigned, the level name
 * with the rank, and the monthly score.
 */
using static DataBaseManager;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 自己的排行信息
/// </summary>
public class SelfInfoPanel : MonoBehaviour
{
    public RawImage roleIcon;
    public Text gradAndRank;
    public Text score;

    public void SetData(ExamUserRecord info)
    {
        // The icon is optional; without it only the texts are set.
        if (roleIcon != null)
        {
            AsyncImageDownload.Instance.SetRoleIcon("PIC_EXAM_TAG", info.picture, roleIcon);
        }

        gradAndRank.text = info.levelName + "\u3000第" + info.rank + "名";
        score.text = "月积分：" + info.score;
    }
}
