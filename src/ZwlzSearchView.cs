/*
 * Shows a meridian and its points on the 3D model together with the point opened at the current
 * time by a 子午流注 table row, marked with a colored report marker. It builds on SearchView: OnEnter
 * reads the context, fills the list, builds the report point and shows everything. The Extra
 * overrides then hide or restore the marker and meridian whenever the base view focuses a point,
 * toggles visibility, returns or recovers. The marker's point type follows the row's color.
 */
using UIFramework;
using UnityEngine;
using UnityEngine.UI;


/// <summary>
/// 子午流注搜索主界面
/// </summary>
public class ZwlzSearchView : SearchView
{
    /// <summary>
    /// OnEnter casts its context to this type, so the view must be pushed with it.
    /// </summary>
    public class ZwlzSearchContext : BaseContext
    {
        public UIType fromType;
        public MeridianData meridianData;
        public HZiwuliuzhuExcel zwlzData;

        public ZwlzSearchContext(MeridianData data, HZiwuliuzhuExcel zwlzDataTemp, UIType from) : base(UIType.ZwlzSearchView)
        {
            meridianData = data;
            zwlzData = zwlzDataTemp;
            fromType = from;
        }
    }

    private HZiwuliuzhuExcel zwlzData;
    private MeridianData meridianData;

    public Text zwlzPoint;
    public Image zwlzPointImg;
    public Text zwlzTime;

    public SelectItemScript zwlzItem;

    private ReportPointData reportPoint;

    public override void OnEnter(BaseContext context)
    {
        base.OnEnter(context);

        meridianData = ((ZwlzSearchContext)context).meridianData;
        zwlzData = ((ZwlzSearchContext)context).zwlzData;
        // fromType, isLook, points, itemList, currentItem and the other fields used here but not
        // declared are inherited from SearchView.
        fromType = ((ZwlzSearchContext)context).fromType;

        isLook = true;

        SetUIData(meridianData.meridian, meridianData.GetPointDataArray());
        // SetZwlzData must run before ShowReportPoints below, which reads the reportPoint it
        // creates.
        SetZwlzData();

        GetModelControl().ShowMeridianAnimation();
        GetModelControl().ShowMeridian(meridianData, 1f);

        GetModelControl().ShowPoints(points, 1f);
        GetModelControl().ShowReportPoints(reportPoint, 1f);

        GetModelControl().EnableModelColider(true, 1.2f);
    }

    private void SetZwlzData()
    {
        zwlzPoint.text = zwlzData.kaixue + "穴";
        zwlzTime.text = zwlzData.ganzhijishi;

        // Maps the row's color to report type 1 to 5 and its icon; an unmatched color leaves type
        // 0 and the previous sprite.
        int pointType = 0;
        if (zwlzData.point_color.Equals("白"))
        {
            pointType = 1;
            zwlzPointImg.sprite = Resources.Load("img/ziwuliuzhu/icon_jin", typeof(Sprite)) as Sprite;

        }
        else if (zwlzData.point_color.Equals("青"))
        {
            pointType = 2;
            zwlzPointImg.sprite = Resources.Load("img/ziwuliuzhu/icon_mu", typeof(Sprite)) as Sprite;
        }
        else if (zwlzData.point_color.Equals("黑"))
        {
            pointType = 3;
            zwlzPointImg.sprite = Resources.Load("img/ziwuliuzhu/icon_shui", typeof(Sprite)) as Sprite;
        }
        else if (zwlzData.point_color.Equals("赤"))
        {
            pointType = 4;
            zwlzPointImg.sprite = Resources.Load("img/ziwuliuzhu/icon_huo", typeof(Sprite)) as Sprite;
        }
        else if (zwlzData.point_color.Equals("黄"))
        {
            pointType = 5;
            zwlzPointImg.sprite = Resources.Load("img/ziwuliuzhu/icon_tu", typeof(Sprite)) as Sprite;
        }

        // The dictionary indexer throws KeyNotFoundException when point_id is not loaded.
        PointData pointData = App.getInstance().pointsDc[zwlzData.point_id];
        Button btn = zwlzItem.gameObject.GetComponent<Button>();

        reportPoint = new ReportPointData();
        reportPoint.pointData = pointData;
        reportPoint.pointType = pointType;

        // The listener is added each time SetZwlzData runs. Clicks are ignored unless the model is
        // in GS_WAIT; otherwise any selected list item is cleared, the opened point is focused
        // alone with its marker, the meridian and collider are turned off, and the enlarged state
        // with the recover button replaces the list UI.
        btn.onClick.AddListener(delegate ()
        {
            if (GetModelControl().FrGetCurrentPhase() != (int)GSessionPhase.GS_WAIT)
            {
                return;
            }
            if (currentItem != -1)
            {
                itemList[currentItem].SetSelect(false);
                currentItem = -1;

            }
            zwlzItem.SetSelect(true);

            GetModelControl().HideCurPoints();
            GetModelControl().HideReportPoints(reportPoint);

            GetModelControl().ShowPointAnimation(pointData, null, false, 0.1f);
            GetModelControl().ShowReportPoints(reportPoint, 1f);

            GetModelControl().HideMeridian();
            GetModelControl().EnableModelColider(false, 0f);
            clickPointData = pointData;
            isEnlarge = true;
            CloseUI();
            recover.SetActive(true);
            returnBtn.SetActive(false);
        });
    }

    protected override void OnClickReturnBtnExtra()
    {
        // Returning hides the meridian and marker, shows the hair again and re-enables the
        // collider.
        base.OnClickReturnBtnExtra();
        GetModelControl().HideMeridian();
        GetModelControl().HideReportPoints(reportPoint);
        GetModelControl().ShowHair(true);
        GetModelControl().EnableModelColider(true, 0f);
    }

    protected override void OnClickEyeBtnExtra(bool isOpen)
    {
        // The eye toggle shows or hides the points and marker at once, with no delay.
        if (isOpen)
        {
            GetModelControl().ShowPoints(points, 0f);
            GetModelControl().ShowReportPoints(reportPoint, 0f);
        }
        else
        {
            GetModelControl().HideCurPoints();
            GetModelControl().HideReportPoints(reportPoint);
        }
    }

    protected override void OnClickPointBtnExtra(PointData pointData)
    {
        // Focusing a list point also hides the marker and meridian, records the point in history
        // as type 1, and deselects the opened-point item.
        base.OnClickPointBtnExtra(pointData);
        GetModelControl().HideCurPoints();
        GetModelControl().HideReportPoints(reportPoint);
        GetModelControl().ShowPointAnimation(pointData, null, true, 0.1f);

        GetModelControl().HideMeridian();
        GetModelControl().EnableModelColider(false, 0f);


        HistoryData data = new HistoryData();
        data.type = 1;
        data.pointData = pointData;
        App.getInstance().InsetHistoryPoint(data);
        zwlzItem.SetSelect(false);

    }

    protected override void OnClickRecoverBtnExtra()
    {
        // Recover restores the meridian, points and marker over 2 seconds; points and marker only
        // while isLook is set, which OnEnter sets.
        base.OnClickRecoverBtnExtra();
        zwlzItem.SetSelect(false);
        GetModelControl().HideReportPoints(reportPoint);
        GetModelControl().HideCurPoints();
        GetModelControl().ShowMeridianAnimation();
        GetModelControl().ShowMeridian(meridianData, 2f);
        if (isLook)
        {
            GetModelControl().ShowPoints(points, 2f);
            GetModelControl().ShowReportPoints(reportPoint, 2f);
        }

        GetModelControl().EnableModelColider(true, 2f);
    }
}
