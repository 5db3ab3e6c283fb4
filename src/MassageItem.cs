using System.Collections.Generic;
using UIFramework;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// One massage list entry. SetData shows the disease name and, when an icon is assigned, loads its
/// sprite from img/tuina by image name. A click looks up the entry named by main_id and turns each
/// id in its disease list into a PointData with the detail's action name and id. It then pushes a
/// search view with that data and the view type the item came from.
/// </summary>
public class MassageItem : MonoBehaviour
{
    public Text name;
    public Image icon;

    MassageInfoItem info;
    private UIType uiType;

    public void SetData(MassageInfoItem temp, UIType tempType)
    {
        info = temp;

        name.text = info.diseaseName;
		if (icon != null)
        {
			icon.sprite = Resources.Load<Sprite>("img/tuina/" + info.image);
		}
		uiType = tempType;
    }

    public void OnClickMassageItem()
    {
        ChildMassageEntity.MassageData massageData = new ChildMassageEntity.MassageData();
        // Looking up main_id means the click uses that entry's name and list, which need not be
        // this item's own.
        MassageInfoItem massageInfo = MassageBaseManager.Instance.GetItem(info.main_id);

        massageData.illnessName = massageInfo.diseaseName;

        List<PointData> list = new List<PointData>();
        for (int i = 0; i < TableHelp.GetIntArray(massageInfo.diseaseList).Count; i++)
        {
            PointData pointData = new PointData();
            MassageDetailItem detailInfo = MassageDetailManager.Instance.GetItem(TableHelp.GetIntArray(massageInfo.diseaseList)[i]);

            pointData.description_name = detailInfo.ActionName;
            pointData.idindex = detailInfo.Id;

            list.Add(pointData);
        }

        massageData.massageDatas = list;

        ContextManager.Instance.Push(new MassageSearchView.MassageSearchContext(massageData, uiType));
    }
}
