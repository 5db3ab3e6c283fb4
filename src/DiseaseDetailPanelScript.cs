/*
 * Shows the diseases of one category chosen on the library panel. InitData scrolls the list back
 * to the top, removes the old entries, builds one button per named disease and switches the parent
 * view to this panel. Clicking an entry pushes a DiseaseSearchView for that disease, marked as
 * coming from the library view. Back switches the parent view back to the library panel.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;


public class DiseaseDetailPanelScript : MonoBehaviour {
    public GameObject content1;//上部
    public GameObject item1;//上部

    public DiseaseLibraryView diseaseLibraryView;
    
    private List<SelectItemScript> itemList_01;
    private List<DiseaseData> dc_list;

    private int currentItem;

    // Use this for initialization
    void Start () {
    }

    public void InitData(List<DiseaseData> dc) {
        // Setting the content's y position to 0 makes each new list start at the top instead of
        // keeping the last scroll offset.
        content1.transform.localPosition = new Vector3(content1.transform.localPosition.x, 0, content1.transform.localPosition.z);

        dc_list = dc;
        // Destroy only takes effect at the end of the frame, so childCount does not shrink during
        // this loop and every old child is visited.
        for (int a = 0; a < content1.transform.childCount; a++)
        {
            Destroy(content1.transform.GetChild(a).gameObject);
        }

        itemList_01 = CreateLibraryView(content1, dc);

        diseaseLibraryView.SwitchPanel(false);
    }

    private List<SelectItemScript> CreateLibraryView(GameObject content, List<DiseaseData> dc)
    {
        List<SelectItemScript> itemList_temp = new List<SelectItemScript>();

        for (int i = 0; i < dc.Count; i++)
        {
            // Diseases with a null or empty name are skipped. Item names keep the original index,
            // so they can have gaps, for example item0 followed by item2.
            if (string.IsNullOrEmpty(dc[i].diseaseName)) continue;

            GameObject listItem = Instantiate(item1);
            listItem.transform.SetParent(content.transform);
            listItem.transform.localScale = Vector3.one;
            listItem.SetActive(true);
            listItem.name = "item" + i;

            Button btn = listItem.GetComponent<Button>();
            SelectItemScript item = listItem.GetComponent<SelectItemScript>();

            item.SetText(dc[i].diseaseName);

            itemList_temp.Add(item);

            // A per-iteration copy, so each handler opens its own disease rather than the value
            // the loop variable ends on.
            int index = i;
            btn.onClick.AddListener(delegate () {
                UIFramework.ContextManager.Instance.Push(new DiseaseSearchView.DiseaseSearchContext(dc[index],
                    UIFramework.UIType.DiseaseLibraryView), true);
            });
        }
        return itemList_temp;
    }
    
    public void Back() {
        diseaseLibraryView.SwitchPanel(true);
    }
}
