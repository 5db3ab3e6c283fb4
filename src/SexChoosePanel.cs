/*
 * Lets the user pick one of two sex values, 0 or 1, and sends it to roleDetailView on OK. Show and
 * ClickChooseBtn set currentSex and the matching checkmark image. A value of -1 means nothing is
 * chosen, so OK does nothing until a choice exists.
 */
using UnityEngine;
using UnityEngine.UI;

public class SexChoosePanel : MonoBehaviour {

    public Button okbtn;
    public Button cancelbtn;
    public Image chooseMale;
    public Image chooseFeMale;
    public RoleDetailView roleDetailView;

    private int currentSex = -1;

    public void Show(int sex)
    {
        gameObject.SetActive(true);
        currentSex = sex;
        if(currentSex == 0)
        {
            chooseMale.gameObject.SetActive(true);
            chooseFeMale.gameObject.SetActive(false);
        } else if(currentSex == 1)
        {
            chooseMale.gameObject.SetActive(false);
            chooseFeMale.gameObject.SetActive(true);
        } else
        {
            chooseMale.gameObject.SetActive(false);
            chooseFeMale.gameObject.SetActive(false);
        }
    }

    public void ClickOkBtn()
    {
        if (currentSex == -1) return;
        gameObject.SetActive(false);
        roleDetailView.ModifySex(currentSex);
    }

    public void ClickCancelBtn()
    {
        gameObject.SetActive(false);
    }

    /// <summary>
    /// Values other than 0 or 1 change currentSex but leave both marks as they were.
    /// </summary>
    public void ClickChooseBtn(int sex)
    {
        currentSex = sex;
        if(currentSex == 0)
        {
            chooseMale.gameObject.SetActive(true);
            chooseFeMale.gameObject.SetActive(false);
        } else if(currentSex == 1)
        {
            chooseMale.gameObject.SetActive(false);
            chooseFeMale.gameObject.SetActive(true);
        }
    }
}
