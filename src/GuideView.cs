/*
 * Steps through a list of guide objects one at a time. Init shows the first, each Next hides the
 * current one and shows the following one, and after the last the view records a preference flag
 * and pops itself.
 */
using UnityEngine;
using System.Collections.Generic;
using UIFramework;

public class GuideView : BaseView
{
    private GuideType guideType;
    public List<GameObject> studyGuide;

    private List<GameObject> currentGuide;
    private int count;

    public GuideView()
	{
    }

	public override void OnEnter(BaseContext context)
	{
		base.OnEnter(context);
        gameObject.SetActive(true);
        guideType = ((GuideContext)context).guideType;
        Init();
    }

	public override void OnExit(BaseContext context)
	{
		base.OnExit(context);
        DestroySelf();
    }

    private void Init()
    {
        // Only STUDY assigns a list here.
        if (guideType == GuideType.STUDY)
        {
            currentGuide = studyGuide;
            count = 0;
        }
        currentGuide[count].SetActive(true);
    }

    public void Next()
    {
        currentGuide[count].SetActive(false);
        count++;
        if (count < currentGuide.Count)
        {
            currentGuide[count].SetActive(true);
        }
        else
        {
            // currentGuide refers to the same list object as studyGuide, so this also empties
            // studyGuide.
            currentGuide.Clear();
            if (guideType == GuideType.STUDY)
            {
                // Stores 1 under "show_point_study_guide" once the study guide has been stepped
                // through.
                PreferUtils.SetInt("show_point_study_guide", 1);
            }
            OnClickReturnBtn();
        }
    }

    public override void OnClickReturnBtn()
    {
        ContextManager.Instance.Pop();
    }

	public class GuideContext : BaseContext
	{
        public GuideType guideType;

        public GuideContext(GuideType type) : base(UIType.GuideView)
		{
            guideType = type;
        }
	}
}
