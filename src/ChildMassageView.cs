/*
 * Shows the child massage screen. On entry it switches the model to the child type and checks the
 * child document, then adds one item to content for every disease id listed in every common
 * massage entry. If the check fails, a dialog offers to run it again. Illness buttons start an
 * inquiry by their position in childIllnessIds, and the all-massage button pushes the adult
 * massage view.
 */
using UIFramework;
using UnityEngine;

public class ChildMassageView : BaseView
{
    public GameObject content;
    public GameObject commonItemTemp;

    /// <summary>
    /// Indexed by the button's argument: 0 gives 54 and 4 gives 60; any other index throws
    /// IndexOutOfRangeException.
    /// </summary>
    private int[] childIllnessIds = {
        54,
        56,
        57,
        59,
        60,
    };

    public class ChildMassageContext : BaseContext
    {
        public ChildMassageContext() 
            : base(UIType.ChildMassageView)
        {
        }
    }

    public override void OnEnter(BaseContext context)
    {
        base.OnEnter(context);

        GetModelControl().SwitchModel(GlobalInfo.ModelType.CHILD, false);

        CheckChildConfig();

		HttpAnalysisManager.Instance.RequestOpenModuleInfo("child_massage");
    }

    public override void OnExit(BaseContext context)
    {
        base.OnExit(context);
        DestroySelf();
    }

    private void CheckChildConfig()
    {
        DocManager.Instance.CheckChildDoc(() =>
        {
            InitChildMassage();
        }, () =>
        {
            UILoading.Hide();
            UIMsgDialog.Display(UIMsgDialog.Type.Fail, "初始化小儿推拿失败");
            // Pressing OK re-runs the whole check.
            UIMsgDialog.OnClickOkAction += CheckChildConfig;
        });
    }

    private void InitChildMassage()
    {
		ChildCommonMassage[] allCommonInfo = CommonMassageManager.Instance.GetAllItem();
		for (int i = 0; i < allCommonInfo.Length; i++)
		{
			// Each entry is looked up again by its CommonId; its disease list text is parsed into
			// ints, and each id becomes a MassageItem tagged with this view's type.
			ChildCommonMassage childCommonMassage = CommonMassageManager.Instance.GetItem(allCommonInfo[i].CommonId);
			for (int j = 0; j < TableHelp.GetIntArray(childCommonMassage.diseaseList).Count; j++)
			{
				MassageInfoItem massageInfo = MassageBaseManager.Instance.GetItem(TableHelp.GetIntArray(childCommonMassage.diseaseList)[j]);
				GameObject item = GameObject.Instantiate(commonItemTemp);
				item.SetActive(true);
				AddChild(item, content);
				MassageItem massageItem = item.GetComponent<MassageItem>();
				massageItem.SetData(massageInfo, UIType.ChildMassageView);
			}
		}
	}

    public void OnClickChildIllness(int index)
    {
        InquiryHelper.StartChildIllnessInquiry(childIllnessIds[index]);
    }

    /// <summary>
    /// 点击全部推拿 按钮：进入成人推拿
    /// </summary>
    public void OnClickAllMassageBtn()
    {
        ContextManager.Instance.Push(new MassageView.MassageContext());
    }

    public override void OnClickReturnBtn()
    {
        ContextManager.Instance.Pop(true);
    }
}
