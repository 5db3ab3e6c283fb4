/*
 * Shows a massage topic through the search view's list: entering passes the topic's illness name
 * and its massage entries to SetUIData, then readies the figure's model control. Tapping an entry
 * shows its massage step on the figure. On every tap, recover or return, the base handler runs
 * before the figure is changed.
 */
using UIFramework;

/// <summary>
/// The steps of one massage topic: a step shows its massage on the child figure, recover and
/// return take it off again.
/// </summary>
public class MassageSearchView : SearchView
{
    public class MassageSearchContext : BaseContext
    {
        public ChildMassageEntity.MassageData massageData;
        public UIType fromType;

        public MassageSearchContext(ChildMassageEntity.MassageData data, UIType from)
            : base(UIType.MassageSearchView)
        {
            massageData = data;
            fromType = from;
        }
    }

    public override void OnEnter(BaseContext context)
    {
        base.OnEnter(context);
        MassageSearchContext massageContext = (MassageSearchContext)context;
        fromType = massageContext.fromType;

        SetUIData(massageContext.massageData.illnessName, massageContext.massageData.massageDatas);
        InitModelControll();
    }

    protected override void OnClickPointBtnExtra(PointData pointData)
    {
        base.OnClickPointBtnExtra(pointData);
        // The entry's idindex serves as the step's Id; when no step has that Id, GetItem returns
        // null, and that null is passed on.
        GetModelControl().ShowMassageData(MassageDetailManager.Instance.GetItem(pointData.idindex));
    }

    protected override void OnClickRecoverBtnExtra()
    {
        base.OnClickRecoverBtnExtra();
        GetModelControl().HideChildMassage();
        GetModelControl().InitAction();
    }

    protected override void OnClickReturnBtnExtra()
    {
        base.OnClickReturnBtnExtra();
        GetModelControl().HideChildMassage();
    }
}
