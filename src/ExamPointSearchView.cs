/*
 * Shows one point of a random exam session on the model, together with its position in the
 * session, and hands over to ExamQuesView when the user starts. It reads the point from its
 * context and the session index from DataBaseManager; RequestRangePoint and ExamQuesView keep that
 * index up to date.
 */
using UIFramework;
using UnityEngine.UI;

/// <summary>
/// 穴位找找找 界面
/// </summary>
public class ExamPointSearchView : BaseView
{
    private PointData pointData; // 当前可用穴位
    public Text quesInfo;
    private int curRandomIndex;

    public override void OnEnter(BaseContext context)
    {
        base.OnEnter(context);
        pointData = ((ExamPointSearchContext)context).pointData;
        // The OLD_DOC model is swapped for MAN before the point is shown.
        if (GetModelControl().GetLocalModelType() == GlobalInfo.ModelType.OLD_DOC)
        {
            GetModelControl().SwitchModel(GlobalInfo.ModelType.MAN, false);
        }

        GetModelControl().ShowModel(true);
        GetModelControl().ShowPointAnimation(pointData, null, false, 0.1f);
        GetModelControl().EnableModelColider(true, 1.2f);

        curRandomIndex = DataBaseManager.Instance.CurRandomPointIndex;
        if (pointData != null)
        {
            // The label counts from one: index 0 in a list of 5 reads 1/5, followed by the point's
            // description_name.
            int curIndex = curRandomIndex + 1;
            int maxIndex = DataBaseManager.Instance.ExamRandomPointList.Count;
            quesInfo.text = curIndex + "/" + maxIndex + pointData.description_name;
        }
    }

    public override void OnExit(BaseContext context)
    {
        base.OnExit(context);
        DestroySelf();
    }

    // 点击开始 事件
    public void OnClickStartQuesBtn()
    {
        if (GetModelControl().FrGetCurrentPhase() != (int)GSessionPhase.GS_WAIT)
        {
            return;
        }

        // Learning-record tracking starts only for the first point of a session.
        if (curRandomIndex == 0)
        {
            HttpAnalysisManager.Instance.StartRecordLearn();
            HttpAnalysisManager.Instance.RequestLearnData(-1, 1);
        }

        // This view is popped before the question view is pushed. Passing MainUIView as the source
        // type makes ExamQuesView submit through the random-session path.
        ContextManager.Instance.Pop(false);
        ContextManager.Instance.Push(new ExamQuesView.ExamQuesContext(UIType.MainUIView, pointData, null));
    }

    // 点击返回按钮 事件
    public override void OnClickReturnBtn()
    {
        // Return is ignored outside the GS_WAIT phase, the same as the start button.
        if (GetModelControl().FrGetCurrentPhase() != (int)GSessionPhase.GS_WAIT)
        {
            return;
        }

        ContextManager.Instance.Pop();
    }

    public class ExamPointSearchContext : BaseContext
    {
        public PointData pointData;

        public ExamPointSearchContext(PointData temp) : base(UIType.ExamPointSearchView)
        {
            pointData = temp;
        }
    }
}
