/*
 * Shows one disease on the shared search layout inherited from SearchView. OnEnter reads the
 * disease and the origin type from a DiseaseSearchContext, then fills the title and data rows and
 * shows the 3D model. The overridden hooks add model-point handling on top of the base behaviour
 * for recover, point click, eye toggle and the AR detail button.
 */
using UnityEngine;
using UnityEngine.UI;
using UIFramework;

public class DiseaseSearchView : SearchView
{
    private DiseaseData diseaseData;

    public GameObject detailBtn;

    public class DiseaseSearchContext : BaseContext
    {
        public DiseaseData diseaseData;
        public UIType fromType;

        public DiseaseSearchContext(DiseaseData data, UIType from) : base(UIType.DiseaseSearchView)
        {
            diseaseData = data;
            fromType = from;
        }
    }

    public override void OnEnter(BaseContext context)
    {
        base.OnEnter(context);
        // The context is cast with as and then dereferenced, so any context that is not a
        // DiseaseSearchContext throws NullReferenceException here.
        diseaseData = (context as DiseaseSearchContext).diseaseData;
        fromType = (context as DiseaseSearchContext).fromType;

        InitUI();
        InitModelControll();
    }

    public override void InitUI()
    {
        SetUIData(diseaseData.diseaseName, diseaseData.GetDiseaseDataArray());

        // The detail button is only ever turned on here, in AR mode. Outside AR mode it keeps
        // whatever state it already had.
        if (GlobalInfo.Instance.IsARMode) {
            detailBtn.SetActive(true);
        }
    }

    public override void InitModelControll()
    {
        GetModelControl().ShowModel(true);

        // The OLD_DOC model is swapped for MAN. Any other current model is kept.
        if (GetModelControl().GetCurModel().modelType == GlobalInfo.ModelType.OLD_DOC)
        {
            GetModelControl().SwitchModel(GlobalInfo.ModelType.MAN,false);
        }
    }

    protected override void OnClickRecoverBtnExtra()
    {
        base.OnClickRecoverBtnExtra();
        GetModelControl().InitAction();
        GetModelControl().HideCurPoints();

        // After a recover, points are shown again only when isLook is set. Otherwise they stay
        // hidden.
        if (isLook)
        {
            GetModelControl().ShowPoints(points, 1.2f);
        }

    }

    protected override void OnClickPointBtnExtra(PointData pointData)
    {
        base.OnClickPointBtnExtra(pointData);
        GetModelControl().HideCurPoints();
        GetModelControl().ShowPointAnimation(pointData, null, true, 0.1f);

        /**历史数据记录**/
        HistoryData history = new HistoryData();
        // Each clicked point is saved to the app history with type 1.
        history.type = 1;
        history.pointData = pointData;
        App.getInstance().InsetHistoryPoint(history);

    }

    protected override void OnClickEyeBtnExtra(bool isOpen) {
        base.OnClickEyeBtnExtra(isOpen);

        // Opening the eye shows the inherited points with 0 as the second argument. Closing it
        // hides the points currently shown.
        if (isOpen)
        {
            GetModelControl().ShowPoints(points, 0);
        }
        else
        {
            GetModelControl().HideCurPoints();
        }
    }

    public void OnClickArDetailBtn() {
        GetModelControl().HideCurPoints();
        // Replays the animation for the inherited clickPointData after clearing the points that
        // are shown.
        GetModelControl().ShowPointAnimation(clickPointData, null, true, 0.1f);
    }
}
