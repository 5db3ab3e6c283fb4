/*
 * Shows the user's quiz standing and daily tasks. On enter it requests task data from the server,
 * fills the learned count, score, level badge and rank from the user record, and clones one task
 * item per daily entry under taskInfo. The rank button opens the rank list with this view as its
 * origin, and the view destroys itself on exit.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class ExamTaskView : UIFramework.BaseView
{
    public class ExamTaskContext : UIFramework.BaseContext
    {
        public UIFramework.UIType fromType;

        public ExamTaskContext(UIFramework.UIType from) : base(UIFramework.UIType.ExamTaskView)
        {
            fromType = from;
        }
    }

    public GameObject content;
    public GameObject singlePanel;
    public Text examedNum;
    public Text selfScore;
    public GameObject rankPanel;
    public Image rankImg;
    public Text rank;
    public GameObject taskInfo;
    public GameObject taskItemTemp;

    private UIFramework.UIType fromType;

    public override void OnEnter(UIFramework.BaseContext context)
    {
        base.OnEnter(context);
        // The context must be an ExamTaskContext; otherwise the cast yields null and this line
        // throws.
        fromType = (context as ExamTaskContext).fromType;
        
        RequestTask();
    }

    public override void OnExit(UIFramework.BaseContext context)
    {
        base.OnExit(context);
        DestroySelf();
    }

    public void OnClickRankList()
    {
        UIFramework.Singleton<UIFramework.ContextManager>.Instance.Push(new ExamRankListView.ExamRankListContext(UIFramework.UIType.ExamTaskView), true);
    }

    public override void OnClickReturnBtn()
    {
        UIFramework.Singleton<UIFramework.ContextManager>.Instance.Pop(true);
    }

    void UpdateSingleInfo(DataBaseManager.ExamUserRecord info)
    {
        // The learned count is drawn at size 60 in bold, followed by a slash between en quad
        // spaces and the total number of point entries.
        examedNum.text = "<size=60><b>" + info.pointNum + "</b></size>\u2000/\u2000" + PXSingleton<PointBaseManager>.Instance.GetAllItem().Length;
        selfScore.text = info.score.ToString();
        // The badge sprite is loaded from Resources under ExamLevel by level id; a missing asset
        // makes Resources.Load return null, so the image is left without a sprite.
        rankImg.sprite = Resources.Load("ExamLevel/" + info.levelId, typeof(Sprite)) as Sprite;
        rank.text = "第" + info.rank + "名";
    }
    
    void CreatTaskItem(List<DataBaseManager.ExamDaily> dailyInfo)
    {
        for (int index = 0; index < dailyInfo.Count; index++)
        {
            GameObject taskItem = GameObject.Instantiate(taskItemTemp);
            taskItem.SetActive(true);
            AddChild(taskItem, taskInfo);
            ExamTaskItem itemScript = taskItem.GetComponent<ExamTaskItem>();
            itemScript.SetData(dailyInfo[index], index, dailyInfo.Count);
        }
    }

    #region Entry
    void RequestTask()
    {
        UILoading.Show();
        HttpExamManager.Instance.RequestTask((result) =>
        {
            UILoading.Hide();
            // Unlike the result view, a null user leaves the panel as it is instead of hiding it;
            // daily must be non-null.
            if (result.user != null)
            {
                UpdateSingleInfo(result.user);
            }
            
            if (result.daily.Count > 0)
            {
                taskInfo.SetActive(true);
                CreatTaskItem(result.daily);
            }
            else
            {
                taskInfo.SetActive(false);
            }
            
        }, (errorCode, errorMsg) =>
        {
            UILoading.Hide();
            UIMsgDialog.Display(UIMsgDialog.Type.Fail, errorMsg);
        });
    }

    #endregion
    
}
