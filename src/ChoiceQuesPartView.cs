/*
 * Builds and scores the answer buttons for a judgment or choice exam question. InitDataExtra
 * creates one QuesItemScript per answer under content and wires each click to update
 * info.SelectAns and the highlight. The judgment type keeps a single pick through currentItem,
 * while the choice type lets any number be toggled. ClickOkBtnExtra compares SelectAns with
 * RightAnswer, colors the items, shows the result view and swaps the ok button for next or commit.
 * itemList is only created in InitDataExtra, so the Clear in InitViewExtra relies on that call
 * having run.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
public class ChoiceQuesPartView : QuesPartView
{
    /// <summary>
    /// Items in creation order, so itemList[i] belongs to info.Answer[i]; scoring below also
    /// indexes this list by answer id.
    /// </summary>
    protected List<QuesItemScript> itemList;
    public ChooseResultView choosResultView;

    public override void InitViewExtra()
    {
        choosResultView.Init();
        itemList.Clear();
    }

    public override void InitDataExtra(ExamEntity.QuestionInfo info)
    {
        itemList = new List<QuesItemScript>();
        for (int i = 0; i < info.Answer.Count; i++)
        {
            GameObject obj = GameObject.Instantiate(quesItem);
            obj.SetActive(true);
            obj.name = info.Answer[i].AnsId + string.Empty;
            obj.transform.SetParent(content.transform);
            obj.transform.localScale = Vector3.one;
            obj.transform.localPosition = Vector3.zero;
            QuesItemScript ques = obj.GetComponent<QuesItemScript>();
            ques.SetItemData(info.Answer[i]);
            itemList.Add(ques);
            // A copy of the loop index, so each click handler keeps its own position instead of
            // the loop variable's final value.
            var pos = i;
            ques.quesItemBtn.onClick.AddListener(() =>
            {
                // Judgment keeps at most one id in SelectAns. Clicking the current item does
                // nothing; clicking another first drops the old id and highlight. A currentItem of
                // -1 means nothing is picked yet.
                if (info.type == (int)ExamEntity.QuestType.judgment)
                {
                    if (currentItem == pos)
                    {
                        return;
                    }
                    if (currentItem != -1)
                    {
                        info.SelectAns.Remove(info.Answer[currentItem].AnsId);
                        itemList[currentItem].SetChoosed(false);
                    }

                    currentItem = pos;
                    info.SelectAns.Add(info.Answer[currentItem].AnsId);
                    itemList[currentItem].SetChoosed(true);
                    okBtn.interactable = true;
                }
                else if (info.type == (int)ExamEntity.QuestType.choice)
                {
                    // Choice toggles each item on its own, and the ok button stays enabled only
                    // while at least one id is selected.
                    if (itemList[pos].isChoosed())
                    {
                        info.SelectAns.Remove(info.Answer[pos].AnsId);
                        itemList[pos].SetChoosed(false);
                    }
                    else
                    {
                        info.SelectAns.Add(info.Answer[pos].AnsId);
                        itemList[pos].SetChoosed(true);
                    }

                    if (info.SelectAns.Count > 0)
                        okBtn.interactable = true;
                    else
                        okBtn.interactable = false;
                }
            });
        }
    }

    void Update()
    {

    }
    //input.SelectAns 用户选择的答案 input.RightAns正确的答案
    public override void ClickOkBtnExtra(ExamEntity.QuestionInfo info)
    {
        // isRight decides which result panel shows and whether examQuesView counts a right answer.
        bool isRight = isAnswerExist(info.SelectAns, info.RightAnswer);
        // Stays true only if no selected id is in RightAnswer; the loop below clears it at the
        // first correct pick.
        bool isError = true;
        //选中正确的进行表达
        if (isRight)
        {
            choosResultView.ShowRight();
            for (int i = 0; i < info.RightAnswer.Count; i++)
            {
                itemList[info.RightAnswer[i]].SetRight();
            }
        }
        else
        {
            choosResultView.ShowError(info, info.SelectAns);
        }
        // SelectAns and RightAnswer values are used directly as itemList indexes, so answer ids
        // must equal creation positions 0, 1, 2 and so on. Each wrong pick gets the error look.
        for (int i = 0; i < info.SelectAns.Count; i++)
        {
            //选中不对的进行表达
            if (!info.RightAnswer.Contains(info.SelectAns[i]))
            {
                itemList[info.SelectAns[i]].SetError();
            }
            else
            {
                isError = false;
            }
        }
        DebugUtils.Log("isAllRight : " + isRight);
        DebugUtils.Log("isAllError : " + isError);

        //用户选的答案里找不到的正确答案
        List<int> noRightAns = new List<int>();
        // Only a partly right answer collects misses. For example, with right {0,2} and picked
        // {0,1}, 1 is marked as an error and 2 goes into noRightAns.
        if ((!isRight) && (!isError))
        {
            for (int i = 0; i < info.RightAnswer.Count; i++)
            {
                if (!info.SelectAns.Contains(info.RightAnswer[i]))
                {
                    noRightAns.Add(info.RightAnswer[i]);
                }
            }
        }
        // Every right answer is shown as right, whether it was picked or not.
        for (int i = 0; i < info.RightAnswer.Count; i++)
        {
            itemList[info.RightAnswer[i]].SetRight();
        }
        // Missed right answers get SetNoChoosed after SetRight, so that look is applied to them
        // last.
        if ((!isRight) && (!isError))
        {
            for (int i = 0; i < noRightAns.Count; i++)
            {
                itemList[noRightAns[i]].SetNoChoosed();
            }

        }
        if (isRight)
            examQuesView.AddRightNum();
        // If nothing was selected the buttons stay as they are. Otherwise the shadow covers the
        // items and the ok button gives way to commit on the last question (index + 1 equals the
        // count) or to next.
        if (info.SelectAns.Count > 0)
        {
            shadow.gameObject.SetActive(true);
            okBtn.gameObject.SetActive(false);
            if ((examQuesView.GetCurQuesIndex() + 1) == examQuesView.QuestionList.Count)
            {
                commitBtn.gameObject.SetActive(true);
            }
            else
            {
                nextBtn.gameObject.SetActive(true);
            }

        }
    }
}
