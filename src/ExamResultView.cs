/*
 * Shows the outcome of a finished quiz: right answers over the question total, a score that counts
 * up, a note when the daily cap is reached, and the user's record and daily tasks fetched from the
 * server. Values given through the public setters are read only once, when OnEnter builds the
 * view, after it takes the origin screen and the point and meridian data from the context and
 * stops learn recording. The retake button reopens the quiz for the screen the user came from. The
 * view destroys itself on exit.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using LitJson;
using UnityEngine;
using UnityEngine.UI;
using UIFramework;

public class ExamResultView : BaseView
{
    /// <summary>
    /// Carries the screen that opened the result and the point and meridian data, which the retake
    /// button hands back to the quiz; the base context is always ExamResultView.
    /// </summary>
    public class ExamResultContext : BaseContext
    {
        public UIType type;
        public MeridianData meridianData;
        public PointData pointData;
        
        public ExamResultContext(UIType from,MeridianData data, PointData pointData) : base(UIType.ExamResultView)
        {
            type = from;
            meridianData = data;
            this.pointData = pointData;
        }
    }
    
    public Text score;
    public Text scoreTip;
    public Text rightNum;
    public GameObject userInfo;
    public Text userCurScore;
    public Text rank;
    public Text examedNum;
    public GameObject taskInfo;
    public GameObject taskItemTemp;


    private int rightCount;
    private int allCount;
    /// <summary>
    /// A value of 3 makes InitResultView take the total from DataBaseManager's random-quiz count
    /// instead of the point's question list.
    /// </summary>
    private int fromType = 0;
    private int currentGetScore = 0;
    /// <summary>
    /// todayScore and topScore both start at 0, so unless CurGetScore supplies other values the
    /// daily-cap note is shown.
    /// </summary>
    private int todayScore = 0;
    private int topScore = 0;
    public UIType type;
    private PointData pointData;
    private MeridianData meridianData;

    /// <summary>
    /// The context must be an ExamResultContext; any other type makes the as-casts yield null, and
    /// the field reads then throw.
    /// </summary>
    public override void OnEnter(BaseContext context)
    {
        base.OnEnter(context);
        type = (context as ExamResultContext).type;
        this.meridianData = (context as ExamResultContext).meridianData;
        this.pointData = (context as ExamResultContext).pointData;
        InitResultView();
        HttpAnalysisManager.Instance.StopRecordLearn();
    }

    public override void OnExit(BaseContext context)
    {
        base.OnExit(context);
        DestroySelf();
    }

    /// <summary>
    /// Like the other setters, the count only reaches the screen if it is set before OnEnter,
    /// because InitResultView reads it once there.
    /// </summary>
    public void SetRightCount(int count, int pointId)
    {
        this.rightCount = count;
    }

    public void SetExamResultType(int type)
    {
        this.fromType = type;
    }

    /// <summary>
    /// Stores this round's gain and the day's total and cap; InitResultView compares today_score
    /// with top_score to decide the cap note.
    /// </summary>
    public void CurGetScore(int curScore, int today_score, int top_score)
    {
        this.currentGetScore = curScore;
        this.todayScore = today_score;
        this.topScore = top_score;
    }

    /// <summary>
    /// Sets only the gained score and leaves today and top scores as they were.
    /// </summary>
    public void CurRandomScore(int curScore)
    {
        this.currentGetScore = curScore;
    }
    
    /// <summary>
    /// Pops this view; when the quiz started from MainUIView, the model control is also reset with
    /// InitAction.
    /// </summary>
    public override void OnClickReturnBtn()
    {
        Singleton<ContextManager>.Instance.Pop(true);
        if (type == UIType.MainUIView)
        {
            GetModelControl().InitAction();
        }
    }

    public void OnClickRestBtn()
    {
        // Retake acts only while the model's current phase is GS_WAIT. In any other phase the click
        // does nothing.
        if (GetModelControl().FrGetCurrentPhase() == (int)GSessionPhase.GS_WAIT)
        {
            // For origins not listed below, the click only runs InitAction.
            GetModelControl().InitAction();
            // The four question-view branches differ only in the origin type, and in passing null
            // meridian data for the memory views; each one pops this view and pushes a fresh quiz
            // context.
            if (type == UIType.MeridianSearchView)
            {
                HttpAnalysisManager.Instance.StartRecordLearn();
                HttpAnalysisManager.Instance.RequestLearnData(-1, 1);
                Singleton<ContextManager>.Instance.Pop(false);
                Singleton<ContextManager>.Instance.Push(new ExamQuesView.ExamQuesContext(UIType.MeridianSearchView,pointData,meridianData),true);
            }
            else if (type == UIType.PointSearchView)
            {
                HttpAnalysisManager.Instance.StartRecordLearn();
                HttpAnalysisManager.Instance.RequestLearnData(-1, 1);
                Singleton<ContextManager>.Instance.Pop(false);
                Singleton<ContextManager>.Instance.Push(new ExamQuesView.ExamQuesContext(UIType.PointSearchView,pointData,meridianData),true);
            }
            else if (type == UIType.ExamMemoryView)
            {
                HttpAnalysisManager.Instance.StartRecordLearn();
                HttpAnalysisManager.Instance.RequestLearnData(-1, 1);
                Singleton<ContextManager>.Instance.Pop(false);
                Singleton<ContextManager>.Instance.Push(new ExamQuesView.ExamQuesContext(UIType.ExamMemoryView,pointData,null),true);
            }
            else if (type == UIType.ExamMemoryRecordView)
            {
                HttpAnalysisManager.Instance.StartRecordLearn();
                HttpAnalysisManager.Instance.RequestLearnData(-1, 1);
                Singleton<ContextManager>.Instance.Pop(false);
                Singleton<ContextManager>.Instance.Push(new ExamQuesView.ExamQuesContext(UIType.ExamMemoryRecordView,pointData,null),true);
            }
            else if (type == UIType.MainUIView)
            {
                // The random-quiz branch zeroes DataBaseManager's index and counters, then reopens
                // at the first entry of ExamRandomPointList, which therefore must not be empty.
                DataBaseManager.Instance.CurRandomPointIndex = 0;
                DataBaseManager.Instance.RandomAllCount = 0;
                DataBaseManager.Instance.RandomRightCount = 0;
                DataBaseManager.Instance.RandomSocreAdd = 0;
                Singleton<ContextManager>.Instance.Pop(false);
                Singleton<ContextManager>.Instance.Push(
                    new ExamPointSearchView.ExamPointSearchContext(
                        DataBaseManager.Instance.ExamRandomPointList[0]), true);
            }
        }
        
        
    }

    private void InitResultView()
    {
        // The question list is read in every case, so pointData must be set even when fromType is
        // 3.
        List<string> quesIds = TableHelp.GetStringArray(PXSingleton<ExamPointManager>.Instance.GetItem(pointData.idindex).pointQues);
        if (fromType == 3)
        {
            allCount = DataBaseManager.Instance.RandomAllCount;
        }
        else
        {
            allCount = quesIds.Count;
        }
        
        // Example: rightCount 7 and allCount 10 render the label followed by 7/10, with the 7
        // tinted by the color tag.
        rightNum.text = "答对题目 <color=#F8E71C>" + rightCount + "</color>/" + allCount;
        StartCoroutine(ScroeRoll(currentGetScore));
        if (todayScore >= topScore)
        {
            scoreTip.text = "当日答题积分已达上限";
        }
        else
        {
            scoreTip.text = string.Empty;
        }
        RequestTask();
    }

    /// <summary>
    /// Counts up from 1 in steps of 0.1 s, so a score of 25 takes 2.5 s; for 0 or less the loop
    /// never runs and score.text keeps its prior value.
    /// </summary>
    IEnumerator ScroeRoll(int curScore)
    {
        for (int i = 1; i <= curScore; i++)
        {
            score.text = i.ToString();
            yield return new WaitForSeconds(0.1f);
        }
    }

    void UpdatePersonInfo(DataBaseManager.ExamUserRecord info)
    {
        // The second number is the count of all point entries in PointBaseManager.
        examedNum.text =  "已学穴位：" +  info.pointNum + "/" +  PXSingleton<PointBaseManager>.Instance.GetAllItem().Length;
        userCurScore.text = info.score.ToString();
        rank.text = info.levelName + "\u2000第" + info.rank + "名";
    }

    void CreatTaskItem(List<DataBaseManager.ExamDaily> dailyInfo)
    {
        
        // Instantiate copies the template's active state, so each clone is activated explicitly;
        // each item gets its index and the list size.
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
    /// <summary>
    /// Runs once per OnEnter; because the view is destroyed on exit, task items from an earlier
    /// visit are never stacked.
    /// </summary>
    void RequestTask()
    {
        UILoading.Show();
        HttpExamManager.Instance.RequestTask((result) =>
        {
            UILoading.Hide();
            // A null user hides the info block; daily must be non-null, since its Count is read
            // without a check.
            if (result.user != null)
            {
                userInfo.SetActive(true);
                UpdatePersonInfo(result.user);
            }
            else
            {
                userInfo.SetActive(false);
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
