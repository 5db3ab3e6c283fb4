using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// A note of the Yi reading's result: an organ and what is out of the ordinary with it.
/// </summary>
public class OrganDesItemScript : MonoBehaviour
{
    public Text organName;
    public Text des;

    public void SetData(BaZiScore info)
    {
        organName.text = info.qiGuan;
        des.text = info.exception;
    }
}
