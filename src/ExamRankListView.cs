/*
 * Shows the ranking screen, with a personal list and a school list that the user switches between;
 * the personal list shows first. The title depends on the type of
 * DataBaseManager.Instance.examUserRecord. Images loaded under the PIC_EXAM_TAG key are cleared
 * when the view exits.
 */
using UIFramework;
using UnityEngine;

/// <summary>
/// 排行榜界面
/// </summary>
public class ExamRankListView : BaseView
{
    public GameObject singleTitle;
    public GameObject schoolTitle;
    public SelectItemScript singleSelect;
    public SelectItemScript schoolSelect;
    public SingleRankListPanel singleRankListPanel;
    public SchoolRankListPanel schoolRankListPanel;

    private UIType fromType;
    /// <summary>
    /// Tracks which list is showing; each select handler returns early when its own list is already
    /// shown.
    /// </summary>
    private bool isSingle = true;

    public override void OnEnter(BaseContext context)
    {
        base.OnEnter(context);
        fromType = ((ExamRankListContext)context).fromType;
        InitUI();
        singleRankListPanel.Show();
    }

    public override void OnExit(BaseContext context)
    {
        base.OnExit(context);
        AsyncImageDownload.Instance.ClearImageTexture2D("PIC_EXAM_TAG");
        DestroySelf();
    }

    // 初始化界面
    private void InitUI()
    {
        var record = DataBaseManager.Instance.examUserRecord;
        // Record type 2 gets the school title; any other type gets the personal title.
        if (record.type != 2)
        {
            schoolTitle.SetActive(false);
            singleTitle.SetActive(true);
        }
        else
        {
            schoolTitle.SetActive(true);
            singleTitle.SetActive(false);
        }
    }

    //点击个人排行列表
    public void OnClickSingleSelect()
    {
        if (isSingle)
            return;

        isSingle = true;
        singleSelect.SetSelect(true);
        schoolSelect.SetSelect(false);
        // Only the panel Show and Hide calls switch the visible list; the select items only change
        // their highlight.
        singleRankListPanel.Show();
        schoolRankListPanel.Hide();
    }

    //点击学校排行口榜
    public void OnClickSchoolSelect()
    {
        if (!isSingle)
            return;

        isSingle = false;
        singleSelect.SetSelect(false);
        schoolSelect.SetSelect(true);
        schoolRankListPanel.Show();
        singleRankListPanel.Hide();
    }

    public override void OnClickReturnBtn()
    {
        ContextManager.Instance.Pop();
    }

    public class ExamRankListContext : BaseContext
    {
        public UIType fromType;

        public ExamRankListContext(UIType from) : base(UIType.ExamRankListView)
        {
            fromType = from;
        }
    }
}
