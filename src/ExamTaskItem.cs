/*
 * Fills one row of the daily exam task list from a DataBaseManager.ExamDaily record. The type
 * picks the icon, title and score text. Type 0 is a score target shown as plan out of score, type
 * 1 is a random-question count worth a fixed 10 points, and any other type is an extra task
 * showing its score. isStandard 0 shows the button as unfinished, and any other value as finished.
 */
using UnityEngine;
using UnityEngine.UI;

public class ExamTaskItem : MonoBehaviour
{
    public Image icon;//图标
    public Text title;//标题
    public Text score;//分值
    public Button finishBtn;//按钮
    public Text btnInfo;//按钮文字
    public Image line;//分割线

    public void SetData(DataBaseManager.ExamDaily info, int pos, int size)
    {
        // pos is this row's index among size rows, and only the last row hides its divider; for
        // example pos 4 with size 5.
        if (pos == size - 1)
        {
            line.gameObject.SetActive(false);
        }
        else
        {
            line.gameObject.SetActive(true);
        }
        if (info.type == 0)
        {
            // Icons load from Resources under TaskIcon; the as cast leaves the sprite null if the
            // asset is not a Sprite.
            icon.sprite = Resources.Load("TaskIcon/dadui", typeof(Sprite)) as Sprite;
            title.text = "答对题目获得分数";
            // Unity rich text: plan 30 and score 50 show the label and 30 in red, then "/50" in
            // grey.
            score.text = "<color=#E76969FF>积分\u2000" + info.plan + "</color><color=#777777FF>/" + info.score + "</color>";
            if (info.isStandard == 0)
            {
                btnInfo.text = "<color=#E76969FF>未完成</color>";
                // Unfinished rows attach a click listener whose body is empty. Each SetData call
                // on the same row adds another listener.
                finishBtn.onClick.AddListener(() =>
                {
                });
            }
            else
            {
                btnInfo.text = "<color=#777777FF>已完成</color>";
            }

        }
        else if (info.type == 1)
        {
            icon.sprite = Resources.Load("TaskIcon/suiji", typeof(Sprite)) as Sprite;
            title.text = "做" + info.randomNum + "个随机题";
            score.text = "<color=#E76969FF>积分\u200010</color>";
            if (info.isStandard == 0)
            {
                btnInfo.text = "<color=#E76969FF>未完成</color>";
                finishBtn.onClick.AddListener(() =>
                {
                });
            }
            else
            {
                btnInfo.text = "<color=#777777FF>已完成</color>";
            }
        }
        else
        {
            icon.sprite = Resources.Load("TaskIcon/qita", typeof(Sprite)) as Sprite;
            title.text = "额外任务";
            score.text = "<color=#E76969FF>积分\u2000" + info.score + "</color>";
            if (info.isStandard == 0)
            {
                btnInfo.text = "<color=#E76969FF>未完成</color>";
                finishBtn.onClick.AddListener(() =>
                {
                });
            }
            else
            {
                btnInfo.text = "<color=#777777FF>已完成</color>";
            }

        }
    }
}
