/*
 * A filter picker that lists every meridian from MeriBaseManager plus an all button, and stores
 * the choice under the study_meridian_id preference. The items are created once, on the first
 * Show, and each Show then re-reads the preference to set the highlight. choosePostion holds the
 * selected item's index, 99 for all or -1 for none. Ok saves the meridian id, or deletes the key
 * for all or none, and Cancel just hides the panel.
 */
using static DataBaseManager;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
public class StudyFiltePanel : MonoBehaviour
{
    public GameObject itemObj;
    public GameObject content;
    private List<itemScript> itemList = new List<itemScript>();
    private MeridianData[] meridianDatas;
    public itemScript allBtn;
    private bool isCreate = false;
    /// <summary>
    /// 99 stands for the all button and -1 for no selection; any other value is an index into both
    /// itemList and meridianDatas.
    /// </summary>
    private int choosePostion = -1;

    public void Show()
    {
        gameObject.SetActive(true);
        if (!isCreate)
        {
            meridianDatas = PXSingleton<MeriBaseManager>.Instance.GetAllItem();
            for (int i = 0; i < meridianDatas.Length; i++)
            {
                GameObject item = Instantiate(itemObj);
                // SetParent keeps the world transform, so the local scale is set back to one
                // afterwards.
                item.transform.SetParent(content.transform);
                item.transform.localScale = Vector3.one;
                item.SetActive(true);
                item.name = "item" + i;

                Button btn = item.GetComponent<Button>();
                itemScript setItem = item.GetComponent<itemScript>();
                setItem.SetName(meridianDatas[i].meridian);
                itemList.Add(setItem);
                // Copies the loop index so each button's listener keeps its own position.
                var index = i;
                btn.onClick.AddListener(() =>
                {
                    if (choosePostion == index)
                    {
                        return;
                    }
                    // Only one highlight exists at a time: the all button or the previous item is
                    // unselected before the new item is marked.
                    if (choosePostion == 99)
                    {
                        allBtn.SetChoosed(false, false);
                    }
                    else if (choosePostion != -1)
                    {
                        itemList[choosePostion].SetChoosed(false, false);
                    }
                    choosePostion = index;
                    itemList[choosePostion].SetChoosed(true, false);
                });
            }
            isCreate = true;
        }

        // The highlight left from an earlier Show is cleared, then the selection is restored from
        // the saved meridian id on every Show; a missing key selects "all".
        if (choosePostion == 99)
        {
            allBtn.SetChoosed(false, false);
        }
        else if (choosePostion != -1)
        {
            itemList[choosePostion].SetChoosed(false, false);
        }
        choosePostion = -1;
        string idTemp = null;
        if (PreferUtils.HasKey("study_meridian_id"))
        {
            idTemp = PreferUtils.GetString("study_meridian_id");
        }
        if (idTemp == null)
        {
            choosePostion = 99;
            allBtn.SetChoosed(true, false);
        }
        else
        {
            // If the saved id matches no meridian, nothing is highlighted and Ok keeps "all".
            for (int i = 0; i < meridianDatas.Length; i++)
            {
                // Ids are compared as strings with the stored preference value.
                if (meridianDatas[i].id.Equals(idTemp))
                {
                    choosePostion = i;
                    itemList[choosePostion].SetChoosed(true, false);
                    break;
                }
            }
        }
    }

    /// <summary>
    /// Does nothing when all is already selected.
    /// </summary>
    public void ClickAllBtn()
    {
        if (choosePostion == 99)
        {
            return;
        }
        if (choosePostion != -1)
        {
            itemList[choosePostion].SetChoosed(false, false);
        }
        choosePostion = 99;
        allBtn.SetChoosed(true, false);
    }

    public void Cancel()
    {
        gameObject.SetActive(false);
    }

    public void Ok()
    {
        MeridianData meridian = null;
        // Both 99 and -1 lead to the key being deleted rather than an id being stored.
        if (choosePostion != 99 && choosePostion != -1)
        {
            meridian = meridianDatas[choosePostion];
        }
        if (meridian == null)
        {
            PreferUtils.DeleteKey("study_meridian_id");
        }
        else
        {
            PreferUtils.SetString("study_meridian_id", meridian.id);
        }
        gameObject.SetActive(false);
    }
}
