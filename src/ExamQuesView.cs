/*
 * Runs the quiz for one point. It loads that point's question ids from ExamPointManager, builds
 * QuestionInfo objects from ExamQuesManager rows, shows them one at a time through QuesPartView or
 * ModelQuesPartView, and submits all the answers at once. NextQuestion, GetCurQuesIndex and
 * AddRightNum advance the question and count right answers. When the source is MainUIView, the
 * answers go to the random-session commit, which advances the session in DataBaseManager and opens
 * either the next point's search view or, after the last point, the result view. Any other source
 * makes a single commit and goes straight to the result view. The daily score is fetched on entry
 * and its limit is passed on as TopScore.
 */
using System.Collections.Generic;
using LitJson;
using UIFramework;
using UnityEngine.UI;

/// <summary>
/// 答题界面
/// </summary>
public class ExamQuesView : BaseView
{
    public Slider Slider;
    public Text curNum;
    public Text MaxNum;
    public Text QuesNum;
    public UIType type;
    public QuesPartView quesPartView;
    public ModelQuesPartView modelQuesPartView;

    private PointData pointData;
    private MeridianData meridianData;
    /// <summary>
    /// Starts at -1 so that the first NextQuestion shows index 0.
    /// </summary>
    private int CurQuesIndex = -1;
    /// <summary>
    /// Counts right answers for this point only; on a random-session commit it is added to the
    /// session total.
    /// </summary>
    private int RightNum = 0;
    /// <summary>
    /// Set from the daily score response; it stays 0 if that request fails.
    /// </summary>
    private int TopScore = 0;

    // 当前穴位素有的问题列表
    public List<ExamEntity.QuestionInfo> QuestionList = new List<ExamEntity.QuestionInfo>();
    /// <summary>
    /// Holds a single entry after PostChangeStruct; the list form is what gets serialized.
    /// </summary>
    private List<ExamEntity.PostQuesInfo> postQuesInfoList = new List<ExamEntity.PostQuesInfo>();

    public override void OnEnter(BaseContext context)
    {
        base.OnEnter(context);
        pointData = ((ExamQuesContext)context).pointData;
        type = ((ExamQuesContext)context).type;
        meridianData = ((ExamQuesContext)context).meridianData;

        GetModelControl().ShowModel(true);
        // The OLD_DOC model is swapped for MAN before the point animation runs.
        if (GetModelControl().GetCurModel().modelType == GlobalInfo.ModelType.OLD_DOC)
        {
            GetModelControl().SwitchModel(GlobalInfo.ModelType.MAN, false);
        }
        GetModelControl().ShowPointAnimation(pointData, null, false, 0.5f);
        InitQuestionInfo();
    }

    public override void OnExit(BaseContext context)
    {
        base.OnExit(context);
        // Hides the points shown for this quiz when leaving.
        GetModelControl().HideCurPoints();
        DestroySelf();
    }

    public override void OnClickReturnBtn()
    {
        UnityEngine.Debug.Log("^^^^^^^^OnClickReturnBtn :"+type);
        HttpAnalysisManager.Instance.StopRecordLearn();
        // Each listed source type simply pops back. Any other source resets the model action and
        // pushes a fresh MainUIView.
        if (type == UIType.MeridianSearchView)
        {
            ContextManager.Instance.Pop();
        }
        else if(type == UIType.PointSearchView)
        {
            ContextManager.Instance.Pop();
        }
        else if (type == UIType.ExamMemoryView)
        {
            ContextManager.Instance.Pop();
        }
        else if (type == UIType.ExamMemoryRecordView)
        {
            ContextManager.Instance.Pop();
        }
        else if (type == UIType.MainUIView)
        {
            ContextManager.Instance.Pop();
        }
        else
        {
            GetModelControl().InitAction();
            ContextManager.Instance.Push(new MainUIView.MainUIContext());
        }
    }

    // 初始化答题列表
    private void InitQuestionInfo()
    {
        QuestionList.Clear();
        // The point's question ids come as one string. An empty string leaves QuestionList empty,
        // and no question is shown.
        var strQues = ExamPointManager.Instance.GetItem(pointData.idindex).pointQues;
        if (string.IsNullOrEmpty(strQues))
        {
            return;
        }

        List<int> quesIds = TableHelp.GetIntArray(strQues);
        for (int i = 0; i < quesIds.Count; i++)
        {
            AddQuestionList(quesIds[i]);
        }
        // If none of the ids matched a question, neither the daily score nor the first question is
        // loaded.
        if (QuestionList.Count == 0)
        {
            return;
        }

        GetTodayScore();

        NextQuestion();
    }

    // 添加一个题目到问题列表
    void AddQuestionList(int QuesId)
    {
        var item = ExamQuesManager.Instance.GetItem(QuesId);
        // Ids that have no ExamQuesManager row are skipped silently.
        if (item != null)
        {
            ExamEntity.QuestionInfo questionInfo = new ExamEntity.QuestionInfo();
            questionInfo.QuesId = item.id;
            questionInfo.QuesInfo = item.que;
            questionInfo.type = item.type;

            // Type 4 questions keep a typed answer string. Every other type gets options numbered
            // by position plus a list of correct option numbers, so an option list parsed into
            // three strings gets AnsId 0, 1 and 2.
            if (item.type != 4)
            {
                //答案
                List<string> ansValue = TableHelp.GetStrArray(item.ans_option);
                for (int j = 0; j < ansValue.Count; j++)
                {
                    ExamEntity.AnswerInfo info = new ExamEntity.AnswerInfo();
                    info.AnsId = j;
                    info.AnsInfo = ansValue[j];
                    questionInfo.Answer.Add(info);
                }
                //正确答案
                List<int> rightAnsValue = TableHelp.GetIntArray(item.correct_ans);
                for (int j = 0; j < rightAnsValue.Count; j++)
                {
                    questionInfo.RightAnswer.Add(rightAnsValue[j]);
                }
            }
            else
            {
                //正确答案
                questionInfo.InputRightAnswer = item.correct_ans;
            }

            QuestionList.Add(questionInfo);
        }
    }

    // 提交答题按钮事件
    public void SubmitOnClick()
    {
        if (GetModelControl().FrGetCurrentPhase() != (int)GSessionPhase.GS_WAIT)
        {
            return;
        }
        //转换为需要的结构
        PostChangeStruct();
        //转Json
        string postJson = JsonMapper.ToJson(postQuesInfoList);
        postJson = System.Text.RegularExpressions.Regex.Replace(postJson, @"(?<=(?<!\\)(?:\\\\)*)\\u([0-9A-F]{4})", m => ((char)System.Convert.ToInt32(m.Groups[1].Value, 16)).ToString());
        UILoading.Show();

        if(type == UIType.MainUIView)
        {
            // Random-session commit: the session index advances, and this point's right count, its
            // question count and result[0] are added to the session totals.
            HttpExamManager.Instance.RequestRandomCommit(postJson, delegate (List<int> result)
            {
                UILoading.Hide();

                DataBaseManager.Instance.CurRandomPointIndex++;
                int CurPointIndex = DataBaseManager.Instance.CurRandomPointIndex;
                DataBaseManager.Instance.RandomRightCount += RightNum;
                int RightCount = DataBaseManager.Instance.RandomRightCount;
                DataBaseManager.Instance.RandomAllCount += QuestionList.Count;
                DataBaseManager.Instance.RandomSocreAdd += result[0];

                UnityEngine.Debug.LogWarning("ScoreAdd==" + DataBaseManager.Instance.RandomSocreAdd);
                // After the last point the result view is set up with the session totals and type
                // 3; for example, the index becomes 3 after the third of three points. Otherwise
                // the next point's search view replaces this one.
                if (CurPointIndex >= DataBaseManager.Instance.ExamRandomPointList.Count)
                {
                    // The result view is configured on its instance before its context is pushed.
                    ExamResultView view = UIManager.Instance.GetSingleUI(UIType.ExamResultView).GetComponent<ExamResultView>();
                    view.SetRightCount(RightCount, pointData.idindex);
                    view.SetExamResultType(3);
                    view.CurGetScore(DataBaseManager.Instance.RandomSocreAdd, result[2], TopScore);

                    ContextManager.Instance.Pop(false);
                    ContextManager.Instance.Push(new ExamResultView.ExamResultContext(type, null, pointData));
                }
                else
                {
                    ContextManager.Instance.Pop(false);
                    ContextManager.Instance.Push(new ExamPointSearchView.ExamPointSearchContext(DataBaseManager.Instance.ExamRandomPointList[CurPointIndex]));
                }
            }
            , delegate (int errorCode, string errorMsg) 
            {
                UILoading.Hide();
                UIMsgDialog.Display(UIMsgDialog.Type.Fail, errorMsg);
            });
        }
        else
        {
            // Single-point commit: the result view gets this point's right count together with
            // result[0] and result[1].
            HttpExamManager.Instance.RequestQuestionCommit(postJson, delegate (List<int> result)
            {
                UILoading.Hide();

                ExamResultView view = UIManager.Instance.GetSingleUI(UIType.ExamResultView).GetComponent<ExamResultView>();
                view.SetRightCount(RightNum, pointData.idindex);
                view.CurGetScore(result[0], result[1], TopScore);
                ContextManager.Instance.Pop(false);
                ContextManager.Instance.Push(new ExamResultView.ExamResultContext(type, meridianData, pointData));
            }
            , delegate (int errorCode, string errorMsg) 
            {
                UILoading.Hide();
                UIMsgDialog.Display(UIMsgDialog.Type.Fail, errorMsg);
            });
        }
    }

    //获取当日分数
    private void GetTodayScore()
    {
        UILoading.Show();
        HttpExamManager.Instance.GetTodayScore(delegate(DataBaseManager.ExamDaily result)
        {
            UILoading.Hide();
            float plan = result.plan;
            TopScore = result.score;
            // plan is a float, so this is not integer division: plan 30 with score 100 sets the
            // slider to 0.3.
            Slider.value = plan / TopScore;
            curNum.text = result.plan.ToString();
            MaxNum.text = "上限"+"\u2000" + result.score.ToString();
        }, delegate (int errorCode, string errorMsg) 
        {
            UILoading.Hide();
            UIMsgDialog.Display(UIMsgDialog.Type.Fail, errorMsg);
            DebugUtils.Log("GetTodayScore fail: errorCode = " + errorCode + "errorMsg = " + errorMsg);
        });
    }

    private void PostChangeStruct()
    {
        // The list is cleared first, so calling this again after a failed commit still yields one
        // entry, not two.
        postQuesInfoList.Clear();
        ExamEntity.PostQuesInfo questionInfo = new ExamEntity.PostQuesInfo();
        questionInfo.pointId = pointData.idindex;
        for (int i = 0; i < QuestionList.Count; i++)
        {
            ExamEntity.QuesAndAns info = new ExamEntity.QuesAndAns();
            info.QuesId = QuestionList[i].QuesId;
            // Selected option numbers are sent as strings; a type 4 question sends the typed text
            // as its only entry.
            if (QuestionList[i].type != 4)
            {
                for (int j = 0; j < QuestionList[i].SelectAns.Count; j++)
                {
                    info.SelectAns.Add(QuestionList[i].SelectAns[j].ToString());
                }
            }
            else
            {
                QuestionList[i].InputAnswer = QuestionList[i].InputAnswer;
                info.SelectAns.Add(QuestionList[i].InputAnswer);
            }

            questionInfo.quesAndAnsMap.Add(info);
        }


        postQuesInfoList.Add(questionInfo);
    }

    // 请求下一道题目
    public void NextQuestion()
    {
        // The index advances before it is read, so this must only be called while a question
        // remains after CurQuesIndex.
        CurQuesIndex++;
        QuesNum.text = CurQuesIndex + 1 + "/" + QuestionList.Count;

        // Type 3 questions go to modelQuesPartView, and all other types go to quesPartView.
        if (QuestionList[CurQuesIndex].type != 3)
        {
            quesPartView.InitData(QuestionList[CurQuesIndex]);
        }
        else
        {
            modelQuesPartView.InitData(QuestionList[CurQuesIndex]);
        }

    }

    // 销毁选项列表
    public void DestoryChild(UnityEngine.GameObject content)
    {
        // Unity's Destroy takes effect at the end of the frame, so childCount stays the same
        // during the loop and every child is destroyed.
        for (int i = 0; i < content.transform.childCount; i++)
        {
            Destroy(content.transform.GetChild(i).gameObject);
        }
    }

    //获取当前题目Index
    public int GetCurQuesIndex()
    {
        return CurQuesIndex;
    }

    //当前答题正确
    public void AddRightNum()
    {
        RightNum++;
    }

    /// <summary>
    /// Carries the source view type, which decides both the submit path and where return goes, plus
    /// the point and an optional meridian that are passed on to the result view.
    /// </summary>
    public class ExamQuesContext : BaseContext
    {
        public UIType type;
        public MeridianData meridianData;
        public PointData pointData;   // 测试穴位对象

        public ExamQuesContext(UIType from, PointData pointData, MeridianData data) : base(UIType.ExamQuesView)
        {
            type = from;
            this.pointData = pointData;
            meridianData = data;
        }
    }
}
