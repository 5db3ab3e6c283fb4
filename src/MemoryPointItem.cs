/*
 * A list row for the memory screen that shows up to two learned points side by side. SetData
 * receives a List of ExamedPointList with one or two entries: the first fills pointOne, and a
 * second fills pointTwo or pointTwo is hidden. Names come from ExamPointManager, and the
 * importance star comes from App's pointsDc through the point's idPoint. Click handlers are
 * attached once and read info when clicked, so a reused row opens the record for its current data.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using NSUListView;
using UIFramework;

public class MemoryPointItem : IUListItemView
{
    public GameObject pointOne;
    public Text pointInfo;
    public Button pointBtn;
    public Text rate;
    public Text num;
    public GameObject star;

    public GameObject pointTwo;
    public Text pointInfo2;
    public Button pointBtn2;
    public Text rate2;
    public Text num2;
    public GameObject star2;

    public List<DataBaseManager.ExamedPointList> info;
    private bool initEvent;//初始化事件

    public override void SetData(object temp)
    {
        // Index 0 is read without a check, so the list needs at least one entry.
        info = (List<DataBaseManager.ExamedPointList>)temp;

        pointOne.SetActive(true);
        pointInfo.text = PXSingleton<ExamPointManager>.Instance.GetItem(info[0].pointId).pointName;
        // accuracy goes through its string form to float and is multiplied by 100, so 0.85 shows
        // as 85 with a smaller percent sign.
        rate.text = float.Parse(info[0].accuracy + string.Empty) * 100 + "<size=28>%</size>";
        num.text = info[0].learnNum + string.Empty + "次";

        PointData p = App.getInstance().pointsDc[PXSingleton<ExamPointManager>.Instance.GetItem(info[0].pointId).idPoint];
        // The star shows only when important is exactly 1.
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
            pointInfo2.text = PXSingleton<ExamPointManager>.Instance.GetItem(info[1].pointId).pointName;
            rate2.text = float.Parse(info[1].accuracy + string.Empty) * 100 + "<size=28>%</size>";
            num2.text = info[1].learnNum + string.Empty + "次";
            PointData p2 = App.getInstance().pointsDc[PXSingleton<ExamPointManager>.Instance.GetItem(info[1].pointId).idPoint];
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
        // SetData runs each time the row is reused, so this flag keeps the listeners from
        // stacking.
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
        // Pushes the record screen for the clicked entry, using whatever info holds at click time.
        Singleton<ContextManager>.Instance.Push(new ExamMemoryRecordView.ExamMemoryRecordContext(info[pos]), true);
    }
}
