/*
 * Fills three grids with disease categories from the App lists list_01, list_02 and list_03, one
 * item per category. Each item shows a name and an image. Clicking an item hands that category's
 * disease list to the detail panel, whose InitData then switches the parent view over to it. Back
 * pops the whole library view.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

public class DiseaseLibraryPanelScript : MonoBehaviour {
    public GameObject grid1;//部位
    public GameObject grid2;//器官
    public GameObject grid3;//系统

    public GameObject itemTemp;
    public DiseaseLibraryView diseaseLibraryView;

    public DiseaseDetailPanelScript diseaseDetailPanel;

    private List<SelectItemScript> itemList_01;
    private List<SelectItemScript> itemList_02;
    private List<SelectItemScript> itemList_03;

    private int currentItem;

    // Use this for initialization
    void Start () {
    }
    public void InitDataOne() {
        itemList_01 = CreateLibraryView(grid1, App.getInstance().list_01);
        itemList_02 = CreateLibraryView(grid2, App.getInstance().list_02);
        itemList_03 = CreateLibraryView(grid3, App.getInstance().list_03);
    }

    private List<SelectItemScript> CreateLibraryView(GameObject content, List<DiseaseLibraryDic> dc)
    {
        List<SelectItemScript> itemList_temp = new List<SelectItemScript>();

        for (int i = 0; i < dc.Count; i++)
        {
            GameObject listItem = Instantiate(itemTemp);
            listItem.transform.SetParent(content.transform);
            listItem.transform.localScale = Vector3.one;
            listItem.SetActive(true);
            listItem.name = "item" + i;

            Button btn = listItem.GetComponent<Button>();
            SelectItemScript item = listItem.GetComponent<SelectItemScript>();

            item.SetText(dc[i].name);

            // The image path is the folder prefix followed by the category's img1 value, so img1
            // "a" gives "img/disease/a".
            item.SetCommonImage("img/disease/" + dc[i].img1);

            itemList_temp.Add(item);

            int index = i;
            btn.onClick.AddListener(delegate () {
                // The handler captures this grid's list and its own index copy, so the detail
                // panel receives exactly the clicked category's diseases.
                diseaseDetailPanel.InitData(dc[index].dc);
            });
        }
        return itemList_temp;
    }

    public void Back()
    {

        UIFramework.ContextManager.Instance.Pop(true);

    }

}
