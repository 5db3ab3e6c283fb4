/*
 * Fills one of the top three user slots with an icon, name, level and score, or resets it to the
 * default icon and empty texts.
 */
using static DataBaseManager;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 桌面前3名对象
/// </summary>
public class SingleTopItem : MonoBehaviour
{
    public RawImage roleIcon;
    public Text roleName;
    public Text gradAndRate;
    public Texture2D defaultRoleImg;

    public void SetData(RankInfo info)
    {
        AsyncImageDownload.Instance.SetRoleIcon("PIC_EXAM_TAG", info.picture, roleIcon);
        // Names over 5 characters keep their first 4 plus an ellipsis; a 5-character name is shown
        // whole.
        if (info.name.Length > 5)
        {
            roleName.text = info.name.Substring(0, 4) + "...";
        }
        else
        {
            roleName.text = info.name;
        }
        gradAndRate.text = info.levelName + "\u2000" + info.score;
    }

    public void ClearData()
    {
        roleIcon.texture = defaultRoleImg;
        roleName.text = string.Empty;
        gradAndRate.text = string.Empty;
    }
}
