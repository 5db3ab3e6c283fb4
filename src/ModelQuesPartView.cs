/*
 * A single-choice question part whose options highlight points on the model. InitDataExtra builds
 * one option item per answer and wires a click handler. Only while the model control is in the
 * wait phase, the handler moves the single selection, updates info.SelectAns and shows the chosen
 * point's animation. Update keeps OK disabled while the model is not waiting, and ClickOkBtnExtra
 * marks right and wrong options, plays the videos and shows next or commit.
 */
using System.Collections.Generic;
using UnityEngine.Events;
using UnityEngine;
using static DataBaseManager;

/// <summary>
/// 模块一： 穴位外形
/// </summary>
public class ModelQuesPartView : QuesPartView
{

    protected List<ModelQuesItemScript> itemList;

    /// <summary>
    /// 重写初始化数据
    /// </summary>
    public override void InitViewExtra()
    {
        // This runs from the base InitView and needs InitDataExtra to have run once, because
        // itemList is only created there.
        itemList.Clear();
    }

    /// <summary>
    ///  重写刷新函数
    /// </summary>
    public override void InitDataExtra(ExamEntity.QuestionInfo info)
    {
        itemList = new List<ModelQuesItemScript>();
        for (int i = 0; i < info.Answer.Count; i++)
        {
            GameObject item = Instantiate(quesItem);
            item.SetActive(true);
            item.name = info.Answer[i].AnsId.ToString();
            item.transform.SetParent(content.transform);
            item.transform.localScale = Vector3.one;
            item.transform.localPosition = Vector3.zero;
            ModelQuesItemScript quesItemScript = item.GetComponent<ModelQuesItemScript>();
            quesItemScript.SetItemData(info.Answer[i]);

            itemList.Add(quesItemScript);
            // Copies the loop variable so each listener captures its own option index.
            var index = i;
            quesItemScript.quesItemBtn.onClick.AddListener(
                () =>
                {
                    if (examQuesView.GetModelControl().FrGetCurrentPhase() != (int)GSessionPhase.GS_WAIT)
                    {
                        return;
                    }

                    // Clicking the option that is already selected does nothing; otherwise the
                    // previous choice is removed from SelectAns, so SelectAns holds at most one
                    // id.
                    if (currentItem == index)
                    {
                        return;
                    }
                    if (currentItem != -1)
                    {
                        info.SelectAns.Remove(info.Answer[currentItem].AnsId);
                        itemList[currentItem].SetChoosed(false);
                    }
                    hasChoosed = true;
                    currentItem = index;
                    itemList[currentItem].SetChoosed(true);
                    info.SelectAns.Add(info.Answer[currentItem].AnsId);
                    okBtn.interactable = true;
                    // 显示穴位点
                    examQuesView.GetModelControl().HideCurPoints();
                    // pointsDc is keyed by the answer text, so every option's AnsInfo must be a
                    // key there or the click throws.
                    examQuesView.GetModelControl().ShowPointAnimation(App.getInstance().pointsDc[info.Answer[currentItem].AnsInfo], null, true, 0.1f);
                });
        }
    }

    /// <summary>
    /// 选择状态实时更新: 给OK-Button加入监听会存在问题，所以跑在主线程循环函数Update里
    /// </summary>
    private void Update()
    {
        // Nothing happens before the first choice, so OK stays disabled until then.
        if (hasChoosed)
        {
            if(examQuesView.GetModelControl().FrGetCurrentPhase() != (int)GSessionPhase.GS_WAIT)
            {
                if (okBtn.interactable)
                {
                    okBtn.interactable = false;
                }
            }
            else
            {
                if (!okBtn.interactable)
                {
                    okBtn.interactable = true;
                }
            }
        }
    }

    /// <summary>
    /// 重写点击OK按钮事件
    /// </summary>
    public override void ClickOkBtnExtra(ExamEntity.QuestionInfo info)
    {
        //用户是否回答正确
        bool isRight = isAnswerExist(info.SelectAns, info.RightAnswer);

        for (int i = 0; i < info.RightAnswer.Count; i++)
        {
            // Answer ids are used directly as indexes into itemList, so they must match the option
            // positions starting from 0.
            itemList[info.RightAnswer[i]].SetRight();
            //题目解释隐藏
            quesInfo.gameObject.SetActive(false);

            PointData point = App.getInstance().pointsDc[info.Answer[info.RightAnswer[i]].AnsInfo];
            itemList[info.RightAnswer[i]].ShowVideo(point);
        }

        for (int i = 0; i < info.SelectAns.Count; i++)
        {
            if (!info.RightAnswer.Contains(info.SelectAns[i]))
            {
                itemList[info.SelectAns[i]].SetError();
            }
        }

        if (isRight)
        {
            examQuesView.AddRightNum();
        }

        // Next or commit appears only once something was selected, and commit replaces next on the
        // last question.
        if (info.SelectAns.Count > 0)
        {

            shadow.gameObject.SetActive(true);
            okBtn.gameObject.SetActive(false);
            if (examQuesView.GetCurQuesIndex() + 1 == examQuesView.QuestionList.Count)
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
