/*
 * A list row like MemoryPointItem, but its data is a List of one or two bare point ids instead of
 * records. Names come from ExamPointManager and the star from App's pointsDc through idPoint.
 * Clicking starts HttpAnalysisManager's learn recording, requests learn data, then pushes an
 * ExamQuesView for the point with ExamMemoryView as the origin. GetModelControl looks up the
 * tagged ModelController on first use and caches it.
 */
using System.Collections.Generic;
using UIFramework;
using UnityEngine;
using UnityEngine.UI;

public class MemoryStrangerPointItem : NSUListView.IUListItemView
{
    public GameObject pointOne;
    public Text pointInfo;
    public Button pointBtn;
    public GameObject star;

    public GameObject pointTwo;
    public Text pointInfo2;
    public Button pointBtn2;
    public GameObject star2;

    public List<int> info;
    /// <summary>
    /// Set after the first SetData, so reused rows do not add listeners again.
    /// </summary>
    private bool initEvent;//初始化事件
    public ModelController modelControl;//动画

    public override void SetData(object temp)
    {
        // Index 0 is read without a check, so the list needs at least one id.
        info = (List<int>)temp;
        pointOne.SetActive(true);
        pointInfo.text = PXSingleton<ExamPointManager>.Instance.GetItem(info[0]).pointName;
        PointData p = App.getInstance().pointsDc[PXSingleton<ExamPointManager>.Instance.GetItem(info[0]).idPoint];
        if (p.important == 1)
        {
            star.SetActive(true);
        }
        else
        {
            star.SetActive(false);
        }

        if (info.Count > 1)
        {
            pointTwo.SetActive(true);
            pointInfo2.text = PXSingleton<ExamPointManager>.Instance.GetItem(info[1]).pointName;
            PointData p2 = App.getInstance().pointsDc[PXSingleton<ExamPointManager>.Instance.GetItem(info[1]).idPoint];
            if (p2.important == 1)
            {
                star2.SetActive(true);
            }
            else
            {
                star2.SetActive(false);
            }
        }
        else
        {
            pointTwo.SetActive(false);
        }
        InitEvent();
    }
    private void InitEvent()
    {
        if (!initEvent)
        {
            pointBtn.onClick.AddListener(() =>
            {
                RecordInfo(0);
            });
            pointBtn2.onClick.AddListener(() =>
            {
                RecordInfo(1);
            });
            initEvent = true;
        }
    }

    private void RecordInfo(int pos)
    {
        // Recording starts before the question screen is pushed.
        HttpAnalysisManager.Instance.StartRecordLearn();
        HttpAnalysisManager.Instance.RequestLearnData(-1, 1);

        // This looks up pointsIdIndexDc by the point id, while SetData reads pointsDc through the
        // manager's idPoint; the two dictionaries are keyed differently.
        PointData p = App.getInstance().pointsIdIndexDc[info[pos]];
        Singleton<ContextManager>.Instance.Push(new ExamQuesView.ExamQuesContext(UIType.ExamMemoryView, p, null), true);
    }

    public ModelController GetModelControl()
    {
        if (modelControl == null)
        {
            // An object tagged modelController must exist in the scene when this first runs, or
            // GetComponent is called on null.
            modelControl = GameObject.FindGameObjectWithTag("modelController").GetComponent<ModelController>();
        }
        return modelControl;
    }
}
