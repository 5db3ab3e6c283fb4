/*
 * Fills the name and description texts from the pushed point, then shows the figure and plays the
 * point's animation on it; leaving hides the shown points and destroys the view.
 */
using UIFramework;
using UnityEngine.UI;

/// <summary>
/// A point's details: its name and where it lies, with the point shown on the figure.
/// </summary>
public class PointDetailView : BaseView
{
    public class PointDetailContext : BaseContext
    {
        public PointData pointData;

        public PointDetailContext(PointData data) : base(UIType.PointDetailView)
        {
            pointData = data;
        }
    }

    public Text pointName;
    public Text illustrate;

    public override void OnEnter(BaseContext context)
    {
        base.OnEnter(context);
        PointData pointData = (context as PointDetailContext).pointData;
        pointName.text = pointData.description_name;
        illustrate.text = pointData.illustrate;

        GetModelControl().ShowModel(true);
        // An old doctor figure is switched to the man's figure first, so the point is shown on the
        // man.
        if (GetModelControl().GetCurModel().modelType == GlobalInfo.ModelType.OLD_DOC)
        {
            GetModelControl().SwitchModel(GlobalInfo.ModelType.MAN, false);
        }
        GetModelControl().ShowPointAnimation(pointData, null, true, 0.1f);
    }

    public override void OnExit(BaseContext context)
    {
        base.OnExit(context);
        // Clears the points shown on entry before the view goes away.
        GetModelControl().HideCurPoints();
        DestroySelf();
    }
}
