/*
 * One answer option in a question list. It shows a lettered label and swaps its background sprite,
 * loaded from Resources under img/exam/, for the normal, chosen, right, wrong and not-chosen
 * states.
 */
using UnityEngine;
using UnityEngine.UI;
using static DataBaseManager;
public class QuesItemScript : MonoBehaviour
{
    public Image quesBg;
    public GameObject quesSignRight;
    public GameObject quesSignError;
    public Text quesText;
    public Button quesItemBtn;
    private bool isChoose;
    private string examPath = "img/exam/";
    private string normalImg = "icon_study_dati_weixuan";
    private string chooseImg = "icon_study_dati_xuanzhong";
    private string rightImg = "icon_study_dati_zhengque";
    private string errorImg = "icon_study_dati_cuowu";
    private string noChooseImg = "icon_study_dati_nochoose";

    public void SetItemData(ExamEntity.AnswerInfo info)
    {

        // 65 is the character code of 'A', so AnsId 0 becomes A, 1 becomes B, and so on; for
        // example AnsId 2 with the text X reads "C.X".
        quesText.text = (char)(info.AnsId + 65) + "." + info.AnsInfo;
    }

    public void SetChoosed(bool choose)
    {
        // Only SetChoosed changes isChoose; the result states leave it as it was.
        isChoose = choose;
        if (choose)
        {
            quesBg.sprite = Resources.Load(examPath + chooseImg, typeof(Sprite)) as Sprite;
        }
        else
        {
            quesBg.sprite = Resources.Load(examPath + normalImg, typeof(Sprite)) as Sprite;
        }
    }

    public bool isChoosed()
    {
        return isChoose;
    }

    public void SetRight()
    {
        quesText.GetComponent<Text>().color = Color.white;
        quesSignRight.SetActive(true);
        quesBg.sprite = Resources.Load(examPath + rightImg, typeof(Sprite)) as Sprite;
        quesSignError.SetActive(false);
    }

    public void SetError()
    {
        quesText.GetComponent<Text>().color = Color.white;
        quesSignRight.SetActive(false);
        quesBg.sprite = Resources.Load(examPath + errorImg, typeof(Sprite)) as Sprite;
        quesSignError.SetActive(true);
    }

    public void SetNoChoosed()
    {
        quesText.GetComponent<Text>().color = Color.white;
        quesSignRight.SetActive(false);
        quesBg.sprite = Resources.Load(examPath + noChooseImg, typeof(Sprite)) as Sprite;
        // The not-chosen state shows the error sign, as SetError does, but with its own
        // background.
        quesSignError.SetActive(true);
    }
}
