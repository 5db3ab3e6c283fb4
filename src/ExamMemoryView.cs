/*
 * Shows the user's tested points as paged lists from the server, with one tab each for LEARN,
 * ERROR and FAMILIAR, plus a STRANGER tab built locally from ids held in DataBaseManager. Entering
 * or resuming first fetches the full tested-id set, stores it in DataBaseManager and calls
 * UpdateStrangePoint, and then HandleMemoryList loads the current tab. Tab changes, sorting and
 * filtering all go through HandleMemoryList, which resets paging and calls either
 * RequestExamedPoint or InitStrangePoint. Server pages build up in infoList and the STRANGER ids
 * go into infoStrangerList, and each is grouped two per row before it is handed to its ListView.
 */
using System.Collections.Generic;
using System.Linq;
using UIFramework;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 穴位记忆界面
/// </summary>
public class ExamMemoryView : BaseView
{
    public Text totalPoint;
    public Button sortBtn;
    public ListView listView;
    public ListView listViewStranger;
    public GameObject content;
    public GameObject nonePointPanel;

    public Scrollbar pointScrollbar;
    public Scrollbar pointStrangerScrollbar;

    public SelectGroupScript selectGroup;
    public SortPanel sortPanel;
    public FiltePanel filterPanel;

    private int examedType = 2; // 0错误  1熟悉 2已测
    private int pageSize = 20; // 每页请求穴位个数
    /// <summary>
    /// Sent to the server as it is, starting at 2; only Sort changes it.
    /// </summary>
    private int sortType = 2;
    /// <summary>
    /// Null means no filter. Paged requests send its meridian string, while the STRANGER tab
    /// compares its id with each point's belong field.
    /// </summary>
    private MeridianData filterType;

    /// <summary>
    /// Holds every page received since the last first-page request; RequestExamedPoint clears it
    /// when isFirst is true.
    /// </summary>
    private List<DataBaseManager.ExamedPointList> infoList = new List<DataBaseManager.ExamedPointList>();
    private List<int> infoStrangerList = new List<int>();
    private int pageId = 1; // 下一次请求的页码，默认第一次请求为第1页
    /// <summary>
    /// Defaults to LEARN, the enum's zero value, so the first load after entering shows that tab.
    /// </summary>
    private MemoryType currentMemoryType;

    public override void OnEnter(BaseContext context)
    {
        base.OnEnter(context);
        InitEvent();
        GetExamedAllList();
    }

    public override void OnResume(BaseContext context)
    {
        base.OnResume(context);
        // Refetching on resume rebuilds the STRANGER set and the current tab from fresh server
        // data.
        GetExamedAllList();
    }

    public override void OnExit(BaseContext context)
    {
        base.OnExit(context);
        DestroySelf();
    }

    /// <summary>
    /// The values match the selectGroup positions handled in OnTitleSelect.
    /// </summary>
    public enum MemoryType
    {
        LEARN = 0, ERROR = 1, FAMILIAR = 2, STRANGER = 3
    }

    // 初始化事件
    private void InitEvent()
    {
        // The first callback restarts from page 1 and replaces infoList; the second asks for the
        // next page and appends to it.
        listView.SetListener(() =>
        {
            pageId = 1;
            RequestExamedPoint(true);
        }
        , () =>
        {
            pageId++;
            RequestExamedPoint(false);
        });

        selectGroup.InitGroup();
        selectGroup.OnSelectItemCallBack = delegate(int pos)
        {
            OnTitleSelect(pos);
        };
        selectGroup.SetCurPos(0);
    }

    public override void OnClickReturnBtn()
    {
        ContextManager.Instance.Pop();
    }

    public void OnClickSortBtn()
    {
        sortPanel.Show(sortType);
    }

    public void OnClickFilterBtn()
    {
        filterPanel.Show(filterType);
    }

    public void OnClickRankListBtn()
    {
        ContextManager.Instance.Push(new ExamRankListView.ExamRankListContext(UIType.ExamMemoryView));
    }

    public void Sort(int type)
    {
        sortType = type;
        HandleMemoryList();
    }

    public void Filter(MeridianData meridian)
    {
        filterType = meridian;
        HandleMemoryList();
    }

    // select tab
    private void OnTitleSelect(int pos)
    {
        // A position outside 0 to 3 leaves the current tab unchanged but still reloads it.
        switch (pos)
        {
            case 0:
                currentMemoryType = MemoryType.LEARN;
                break;
            case 1:
                currentMemoryType = MemoryType.ERROR;
                break;
            case 2:
                currentMemoryType = MemoryType.FAMILIAR;
                break;
            case 3:
                currentMemoryType = MemoryType.STRANGER;
                break;
        }
        HandleMemoryList();
    }

    // 打开穴位记忆tab
    private void HandleMemoryList()
    {
        // The sort button is shown by default and hidden again only for STRANGER, whose list is
        // filtered locally but never sorted.
        sortBtn.gameObject.SetActive(true);

        // Both scrollbars go back to 1 before the list contents are replaced.
        pointScrollbar.value = 1f;
        pointStrangerScrollbar.value = 1f;
        // Every branch resets pageId to 1, so changing tab, sort or filter always starts paging
        // over.
        switch (currentMemoryType)
            {
                case MemoryType.LEARN:
                    // examedType picks the server category: LEARN maps to 2, ERROR to 0 and
                    // FAMILIAR to 1. SetTotalNum uses the same value to choose its label.
                    examedType = 2;
                    pageId = 1;

                    listView.gameObject.SetActive(true);
                    listViewStranger.gameObject.SetActive(false);

                    RequestExamedPoint(true);
                    break;
                case MemoryType.ERROR:
                    examedType = 0;
                    pageId = 1;

                    listView.gameObject.SetActive(true);
                    listViewStranger.gameObject.SetActive(false);

                    RequestExamedPoint(true);
                    break;
                case MemoryType.FAMILIAR:
                    examedType = 1;
                    pageId = 1;

                    listView.gameObject.SetActive(true);
                    listViewStranger.gameObject.SetActive(false);

                    RequestExamedPoint(true);
                    break;
                case MemoryType.STRANGER:
                    sortBtn.gameObject.SetActive(false);
                    pageId = 1;

                    listView.gameObject.SetActive(false);
                    listViewStranger.gameObject.SetActive(true);

                    InitStrangePoint();
                    break;
            }
    }

    private void InitStrangePoint()
    {
        nonePointPanel.SetActive(false);

        List<int> strangePointList = new List<int>();
        // Without a filter every id is kept. With one, each id is looked up in pointsIdIndexDc and
        // kept only when the point's belong equals the filter's id.
        if (filterType == null)
        {
            strangePointList.AddRange(DataBaseManager.Instance.examStrangePoint);
        }
        else
        {
            for (int i = 0; i < DataBaseManager.Instance.examStrangePoint.Count; i++)
            {
                int pid = DataBaseManager.Instance.examStrangePoint[i];
                PointData point = App.getInstance().pointsIdIndexDc[pid];
                if (filterType.id.Equals(point.belong))
                {
                    strangePointList.Add(pid);
                }
            }
        }

        // The empty panel shows exactly when no id is left after filtering.
        if (strangePointList.Count > 0)
        {
            nonePointPanel.SetActive(false);
        }
        else
        {
            nonePointPanel.SetActive(true);
        }

        totalPoint.text = "陌生穴位" + strangePointList.Count + "个";

        // The STRANGER list is replaced as a whole and is never paged.
        infoStrangerList.Clear();
        infoStrangerList.AddRange(strangePointList);
        RefreshStrangerData();
    }

    // 获取已测穴位全集
    private void GetExamedAllList()
    {
        // The loading indicator is hidden in both callbacks. On failure nothing else changes, so
        // the tab keeps whatever it showed before.
        UILoading.Show();
        HttpExamManager.Instance.GetExamedAllList(delegate(List<int> result)
        {
            UILoading.Hide();
            // The result must be stored and UpdateStrangePoint called before HandleMemoryList,
            // because the STRANGER tab reads DataBaseManager.Instance.examStrangePoint.
            DataBaseManager.Instance.examedAllPointList = result;
            DataBaseManager.Instance.UpdateStrangePoint();
            HandleMemoryList();
        }
        , delegate(int errorCode, string errorMsg)
        {
            UILoading.Hide();
        });
    }

    // 获取穴位列表
    private void RequestExamedPoint(bool isFirst)
    {
        UILoading.Show();
        // A null filter sends an empty meridian string.
        HttpExamManager.Instance.RequestExamedPoint(examedType, pageId, filterType == null ? string.Empty : filterType.meridian, pageSize, sortType,
            delegate(DataBaseManager.ExamedPoint result)
            {
                UILoading.Hide();
                if (result != null)
                {
                    // The label shows the server's total, not the number of items loaded so far.
                    SetTotalNum(result.total);

                    // A first page re-enables loading through SetLoadDataOver(false) and drops
                    // earlier pages before the new items are appended.
                    if (isFirst)
                    {
                        //加载数据结束更新显示
                        listView.SetLoadDataOver(false);
                        infoList.Clear();
                    }

                    // An empty page marks the list finished. The list is still refreshed, so an
                    // empty first page shows as empty.
                    if (result.list.Count == 0)
                    {
                        //加载数据结束更新显示
                        listView.SetLoadDataOver(true);
                        RefreshData();
                    }
                    else
                    {
                        infoList.AddRange(result.list);
                        RefreshData();
                    }

                    // Loading also stops once the count reaches the total. With total 45 and
                    // pageSize 20, the pages bring 20, 40 and 45 items, and the third page stops
                    // it.
                    if (infoList.Count >= result.total)
                    {
                        //加载数据结束更新显示
                        listView.SetLoadDataOver(true);
                    }

                    nonePointPanel.SetActive(infoList.Count <= 0);
                }
                else
                {
                    // A null result is treated as an empty category.
                    SetTotalNum(0);
                    nonePointPanel.SetActive(true);
                    listView.SetLoadDataOver(true);
                }
            }
            , delegate(int errorCode, string errorMsg)
            {
                UILoading.Hide();
                // A failed load-more asks for the same page next time.
                if (!isFirst) pageId--;
            });
    }

    private void SetTotalNum(int total)
    {
        // Only examedType 0, 1 and 2 set a label; any other value leaves the previous text in
        // place.
        if (examedType == 0)
        {
            totalPoint.text = "易错穴位" + total + "个";
        }
        else if (examedType == 1)
        {
            totalPoint.text = "熟悉穴位" + total + "个";
        }
        else if (examedType == 2)
        {
            totalPoint.text = "已测穴位" + total + "个";
        }
    }

    // 刷新资源列表
    private void RefreshData()
    {
        // Groups infoList into rows of two for listView. Take(take).Skip(i) yields items i and
        // i+1, so five items give rows [0,1], [2,3] and [4].
        List<object> allData = new List<object>();

        int take = 2;
        for (int i = 0; i < infoList.Count; i = i + 2)
        {
            List<DataBaseManager.ExamedPointList> data = new List<DataBaseManager.ExamedPointList>();
            data = infoList.Take(take).Skip(i).ToList();
            take = take + 2;

            allData.Add(data);
        }

        listView.SetData(allData);
    }

    // 刷新陌生穴位列表
    private void RefreshStrangerData()
    {
        // Uses the same two-per-row grouping as RefreshData, applied to the STRANGER ids.
        List<object> allData = new List<object>();

        int take = 2;
        for (int i = 0; i < infoStrangerList.Count; i = i + 2)
        {
            List<int> data = new List<int>();
            data = infoStrangerList.Take(take).Skip(i).ToList();
            take = take + 2;

            allData.Add(data);
        }

        listViewStranger.SetData(allData);
    }

    /// <summary>
    /// The context pushed to open this view; it carries no data.
    /// </summary>
    public class ExamMemoryContext : BaseContext
    {
        public ExamMemoryContext() : base(UIType.ExamMemoryView)
        {
		}
    }
}
