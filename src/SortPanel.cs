/*
 * A sort picker over a fixed item list. Show selects the current sort type, ClickItem keeps one
 * item highlighted, and Ok passes its index to ExamMemoryView.Sort.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using static DataBaseManager;
public class SortPanel : MonoBehaviour
{
    public List<itemScript> itemList;
    public ExamMemoryView examMemoryView;
    public Button okBtn;
    private int choosePostion = -1;

    /// <summary>
    /// 排序条目的点击事件
    /// </summary>
    public void ClickItem(int type)
    {
        // Sort types are item indexes. Choosing the current one again does nothing, and -1 means
        // none has been chosen yet.
        if (choosePostion == type)
        {
            return;
        }
        if (choosePostion != -1)
        {
            itemList[choosePostion].SetChoosed(false, true);
        }
        choosePostion = type;
        itemList[choosePostion].SetChoosed(true, true);
        okBtn.interactable = true;
    }

    public void Show(int SortType)
    {
        gameObject.SetActive(true);
        ClickItem(SortType);
    }

    public void Cancel()
    {
        gameObject.SetActive(false);
    }

    public void Ok()
    {
        examMemoryView.Sort(choosePostion);
        gameObject.SetActive(false);
    }
}
