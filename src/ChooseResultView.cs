/*
 * Shows the right or wrong banner after a question is checked. On a wrong answer it also lists the
 * user's answers and the correct answers as letters. Init hides every part and clears both texts.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using UIFramework;

public class ChooseResultView : MonoBehaviour
{
    public GameObject right;
    public GameObject error;
    public Text minAns;
    public Text rightAns;

    public void ShowRight()
    {
        gameObject.SetActive(true);
        right.SetActive(true);
        error.SetActive(false);
    }

    public void ShowError(ExamEntity.QuestionInfo Info, List<int> selectAnsList)
    {
        gameObject.SetActive(true);
        right.SetActive(false);
        error.SetActive(true);

        string selectedLetters = string.Empty;
        string rightLetters = string.Empty;
        // OrderBy builds a new sorted list, so the caller's SelectAns keeps its order. The right
        // answers are printed in their stored order.
        selectAnsList = selectAnsList.OrderBy(o => o).ToList();//选择的答案排序
        for (int i = 0; i < selectAnsList.Count; i++)
        {
            // Adding 65 turns index 0 into 'A' and 1 into 'B', so picks {2,0} read "AC".
            selectedLetters += (char)(selectAnsList[i] + 65);
        }
        minAns.text = "我的答案：" + selectedLetters;

        for (int i = 0; i < Info.RightAnswer.Count; i++)
        {
            rightLetters += (char)(Info.RightAnswer[i] + 65);
        }
        rightAns.text = "正确答案：" + rightLetters;
    }

    public void Init()
    {
        minAns.text = string.Empty;
        rightAns.text = string.Empty;
        right.SetActive(false);
        error.SetActive(false);
        gameObject.SetActive(false);
    }
}
