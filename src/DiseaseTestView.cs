/*
 * Shows the quick-diagnosis buttons and hides the 3D model on entry. Each button passes an index
 * into one of three fixed id tables, and Next starts an illness inquiry with the id found there.
 */
using UIFramework;
using UnityEngine;
using UnityEngine.UI;

public class DiseaseTestView : BaseView
{


    public class DiseaseTestContext : BaseContext{
        public DiseaseTestContext():base(UIType.DiseaseTestView){}
    }


    public override void OnEnter(BaseContext context)
    {
        base.OnEnter (context);
        GetModelControl().ShowModel(false);
    }

    public override void OnExit(BaseContext context)
    {
        base.OnExit (context);
        DestroySelf();
    }

    public override void OnClickReturnBtn()
    {
        ContextManager.Instance.Pop(true);
    }

    #region 一键诊病
    /// <summary>
    /// A button's index is a position in one of these arrays: common has 18 entries, body 6 and
    /// child 5. An index outside that range throws IndexOutOfRangeException. For example,
    /// ClickBody(2) reads body[2] = 90 and calls StartIllnessInquiry(90).
    /// </summary>
    private int[] common = { 3, 2, 120, 103, 166, 1, 67, 63, 4, 81, 14, 20, 27, 102, 150, 98, 5, 9 };
    private int[] body = { 45, 46, 90, 87, 88, 91 };
    private int[] child = { 54, 56, 57, 59, 60 };




    public void ClickDisease(int index) {
        Next(common[index]);
    }

    public void ClickBody(int index) {
        Next(body[index]);
    }

    public void ClickChild(int index) {
        Next(child[index]);
    }

    private void Next(int id) {
        InquiryHelper.StartIllnessInquiry(id);
    }


    #endregion
}
