/*
 * Shows the answer history for one point as a paged list, with a header of name, attempt count and
 * accuracy, and opens the point's detail or a quiz for it. The point comes from the context on
 * entry and is looked up in App's id index, and every entry and every resume reloads from page 1.
 * Pull-to-refresh reloads page 1 and load-more asks for the page after CurrentPage. Each page that
 * comes back with rows is appended to dailyList, which RefreshData copies into the list view.
 */
using static DataBaseManager;
using System.Collections.Generic;
using UIFramework;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 答题记录界面
/// </summary>
public class ExamMemoryRecordView : BaseView
{
    #region UI元素对象

    public ListView listView;
    public Text pointName;
    public Text examRate;
    public Text examNum;

    #endregion

    #region 类变量

    private DataBaseManager.ExamedPointList info;
    private PointData pointData;
    private int PageSize = 10;
    /// <summary>
    /// The last page that loaded rows, counted from 1 and set back to 1 by a first-page load.
    /// </summary>
    private int CurrentPage = 1;

    public class ExamMemoryRecordContext : BaseContext
    {
        public DataBaseManager.ExamedPointList info;

        public ExamMemoryRecordContext(DataBaseManager.ExamedPointList info)
            : base(UIType.ExamMemoryRecordView)
        {
            this.info = info;
        }
    }

    #endregion

    #region 生命周期方法

    public override void OnEnter(BaseContext context)
    {
        base.OnEnter(context);
        info = (context as ExamMemoryRecordContext).info;
        InitEvent();
        // The dictionary indexer throws if pointsIdIndexDc has no entry for info.pointId.
        pointData = App.getInstance().pointsIdIndexDc[info.pointId];
        RequestRecordInfo(true);
    }

    public override void OnResume(BaseContext context)
    {
        base.OnResume(context);
        // Coming back from the quiz pushed by OnClickExamPointBtn reloads page 1, so new attempts
        // show up.
        RequestRecordInfo(true);
    }

    public override void OnExit(BaseContext context)
    {
        base.OnExit(context);
        DestroySelf();
    }

    #endregion

    #region 自定义方法

    /// <summary>
    /// 列表刷新与加载更多事件初始化
    /// </summary>
    private void InitEvent()
    {
        listView.SetListener(() =>
            {
                RequestRecordInfo(true);
            },
            () =>
            {
                RequestRecordInfo(false);
            }
        );
    }

    /// <summary>
    /// 穴位详情
    /// </summary>
    public void OnClickPointDetailBtn()
    {
        Singleton<ContextManager>.Instance.Push(new PointDetailView.PointDetailContext(pointData), true);
    }

    /// <summary>
    /// 打开答题界面
    /// </summary>
    public void OnClickExamPointBtn()
    {
        HttpAnalysisManager.Instance.StartRecordLearn();
        HttpAnalysisManager.Instance.RequestLearnData(-1, 1);
        Singleton<ContextManager>.Instance.Push(
            new ExamQuesView.ExamQuesContext(UIType.ExamMemoryRecordView, pointData, null), true);
    }

    /// <summary>
    /// 退出
    /// </summary>
    public override void OnClickReturnBtn()
    {
        Singleton<ContextManager>.Instance.Pop(true);
    }

    /// <summary>
    /// 初始化标题显示信息
    /// </summary>
    /// <param name="name"></param>
    /// <param name="num"></param>
    /// <param name="accuracy"></param>
    private void InitTitleInfo(string name, int num, float accuracy)
    {
        pointName.text = name;
        examNum.text = num.ToString() + "<size=30>次</size>";
        // accuracy is a fraction, so for example 0.85 is shown as 85 followed by a smaller % sign.
        examRate.text = (accuracy * 100f).ToString() + "<size=30>%</size>";
    }

    /// <summary>
    /// 发送请求获取所有的答题记录
    /// </summary>
    private void RequestRecordInfo(bool isFirst)
    {
        UILoading.Show();
        // A first load asks for page 1 and a load-more asks for CurrentPage + 1, so page 3 comes
        // after pages 1 and 2 have loaded.
        var page = isFirst ? 1 : CurrentPage + 1;
        HttpExamManager.Instance.RequestRecordInfo(
            info.pointId,
            page,
            PageSize,
            result =>
            {
                UILoading.Hide();
                if (result != null)
                {
                    if (isFirst)
                    {
                        listView.SetLoadDataOver(false);
                        // The rows are cleared only inside the success callback, so the old rows
                        // stay on screen until page 1 actually arrives.
                        dailyList.Clear();
                        if (result.point != null)
                        {
                            InitTitleInfo(result.point.name, result.point.learnNum, float.Parse(result.point.accuracy.ToString()));
                        }
                    }

                    // An empty page marks the list as fully loaded. CurrentPage and the view
                    // change only when it was page 1, so an empty refresh still clears the shown
                    // rows.
                    if (result.dailyList.Count == 0) //没数据
                    {
                        listView.SetLoadDataOver(true);
                        if (isFirst)
                        {
                            CurrentPage = page;
                            RefreshData();
                        }
                    }
                    else
                    {
                        CurrentPage = page;
                        dailyList.AddRange(result.dailyList);
                        RefreshData();
                    }
                }
                else
                {
                    // A null result also stops further load-more requests without touching the
                    // rows.
                    listView.SetLoadDataOver(true);
                }
            }, (errorCode, errorMsg) =>
            {
                // On error CurrentPage is left as it is, so the next load-more asks for the same
                // page again.
                UILoading.Hide();
                UIMsgDialog.Display(UIMsgDialog.Type.Fail, errorMsg);
            }
        );
    }

    /// <summary>
    /// 刷新数据
    /// </summary>
    private void RefreshData()
    {
        List<object> list = new List<object>();
        for (int i = 0, count = dailyList.Count; i < count; i++)
        {
            list.Add(dailyList[i]);
        }

        listView.SetData(list);
    }

    /// <summary>
    /// Rows from all loaded pages, in order; only a first-page load resets it.
    /// </summary>
    private List<ExamedPointList> dailyList = new List<ExamedPointList>();

    #endregion
}
