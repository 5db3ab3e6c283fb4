/*
 * Chooses one meridian, or all of them, to filter ExamMemoryView by. The first Show builds one
 * button per meridian from MeriBaseManager, and later Shows reuse those buttons. choosePostion
 * tracks the single highlighted entry, and each change clears the old highlight before setting the
 * new one. Ok passes the chosen MeridianData, or null for all, to examMemoryView.Filter; Cancel
 * only hides the panel.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UIFramework;

public class FiltePanel : MonoBehaviour
{
    public ExamMemoryView examMemoryView;
    public GameObject itemObj;
    public GameObject content;
    /// <summary>
    /// Cached with the buttons, so itemList[i] always belongs to meridianDatas[i].
    /// </summary>
    private MeridianData[] meridianDatas;
    List<itemScript> itemList = new List<itemScript>();
    /// <summary>
    /// An index into itemList, 99 for the all button, or -1 before anything has been chosen.
    /// </summary>
    private int choosePostion = -1;//选择的经络位置 -1表示未选择 99 全部
    public itemScript allBtn;
    private bool isCreate;
    /// <summary>
    /// 展示控件
    /// </summary>
    public void Show(MeridianData FilteType)
    {
        gameObject.SetActive(true);
        if (!isCreate)
        {
            meridianDatas = PXSingleton<MeriBaseManager>.Instance.GetAllItem();//经络数据
            for (int i = 0; i < meridianDatas.Length; i++)
            {
                GameObject obj = GameObject.Instantiate(itemObj);
                obj.transform.SetParent(content.transform);
                obj.transform.localScale = Vector3.one;
                obj.SetActive(true);
                obj.name = "item" + i;
                Button but = obj.GetComponent<Button>();
                itemScript item = obj.GetComponent<itemScript>();
                item.SetName(meridianDatas[i].meridian);
                itemList.Add(item);
                // A copy of the loop index, so each handler keeps its own position.
                var temp = i;
                but.onClick.AddListener(() =>
                {
                    // Clicking the entry that is already chosen does nothing.
                    if (choosePostion == temp)
                    {
                        return;
                    }
                    if (choosePostion == 99)
                    {
                        allBtn.SetChoosed(false, false);
                    }
                    else if (choosePostion != -1)
                    {
                        itemList[choosePostion].SetChoosed(false, false);
                    }
                    choosePostion = temp;
                    itemList[choosePostion].SetChoosed(true, false);
                });
            }
            isCreate = true;
        }
        // The highlight left from an earlier Show is cleared before the filter's is marked.
        if (choosePostion == 99)
        {
            allBtn.SetChoosed(false, false);
        }
        else if (choosePostion != -1)
        {
            itemList[choosePostion].SetChoosed(false, false);
        }
        // A null filter highlights the all button. Otherwise the entry with the matching id is
        // highlighted.
        if (FilteType == null)
        {
            choosePostion = 99;
            allBtn.SetChoosed(true, false);
        }
        else
        {
            for (int i = 0; i < meridianDatas.Length; i++)
            {

                // Matches by id with Equals rather than by reference, so a MeridianData obtained
                // elsewhere still finds its entry.
                if (meridianDatas[i].id.Equals(FilteType.id))
                {
                    choosePostion = i;
                    itemList[choosePostion].SetChoosed(true, false);
                    break;
                }
            }
        }
    }

    public void ClickAllBtn()
    {
        if (choosePostion == 99)
        {
            return;
        }
        itemList[choosePostion].SetChoosed(false, false);
        choosePostion = 99;
        allBtn.SetChoosed(true, false);
    }

    public void Cancel()
    {
        gameObject.SetActive(false);
    }

    public void Ok()
    {
        MeridianData data = null;
        // 99 maps to null, meaning no filter.
        if (choosePostion != 99)
        {
            data = meridianDatas[choosePostion];
        }
        examMemoryView.Filter(data);
        gameObject.SetActive(false);
    }
}
