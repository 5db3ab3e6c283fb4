using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 筛选/排序条目: a meridian or sort choice with its name. A chosen item shows its chosen
/// background; a sort item also shows its check sign.
/// </summary>
public class itemScript : MonoBehaviour
{
    public Text nameText;
    public GameObject chooseBg;
    public GameObject chooseSign;

    public void SetName(string name)
    {
        nameText.text = name;
    }

    public void SetChoosed(bool choose, bool showSign)
    {
        chooseBg.SetActive(choose);
        chooseSign.SetActive(choose && showSign);
    }
}
