using System.Collections.Generic;
using UIFramework;

/// <summary>
/// Shows a point, or the points of a group, on the figure, as a search finds them.
/// </summary>
public class PointSearchView : SearchView
{
    public class PointSearchContext : BaseContext
    {
        public PointData pointData;
        public PointDataGroup pointDataGroup;
        public UIType fromType;

        /// <summary>
        /// A point, or with pointData null a group.
        /// </summary>
        public PointSearchContext(PointData data, PointDataGroup group, UIType from) : base(UIType.PointSearchView)
        {
            pointData = data;
            pointDataGroup = group;
            fromType = from;
        }
    }

    private PointData pointData;
    private PointDataGroup pointDataGroup;

    public override void OnEnter(BaseContext context)
    {
        base.OnEnter(context);
        pointData = (context as PointSearchContext).pointData;
        pointDataGroup = (context as PointSearchContext).pointDataGroup;
        fromType = (context as PointSearchContext).fromType;

        InitUI();
        InitModelControll();
        isLook = true;
        GetModelControl().ShowPointAnimation(pointData, pointDataGroup, true, 0.1f);
    }

    public override void InitUI()
    {
        if (pointData != null)
        {
            SetUIData(pointData.description_name, new List<PointData> { pointData });
        }
        else
        {
            SetUIData(pointDataGroup.name, pointDataGroup.GetPointDataArray());
        }
    }

    protected override void OnClickPointBtnExtra(PointData data)
    {
        GetModelControl().HideCurPoints();
        GetModelControl().ShowPointAnimation(data, null, true, 0.1f);
    }

    protected override void OnClickEyeBtnExtra(bool isOpen)
    {
        if (isOpen)
        {
            GetModelControl().ShowPoints(points, 0);
        }
        else
        {
            GetModelControl().HideCurPoints();
        }
    }

    /// <summary>
    /// Back to the pose of the point or group it opened with, its points shown as the eye has them.
    /// </summary>
    protected override void OnClickRecoverBtnExtra()
    {
        GetModelControl().HideCurPoints();
        GetModelControl().ShowPointAnimation(pointData, pointDataGroup, isLook, 0.1f);
    }
}
