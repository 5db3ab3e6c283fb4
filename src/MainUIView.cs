using UIFramework;
using UnityEngine;

/// <summary>
/// The main screen over the figure.
/// </summary>
public class MainUIView : BaseView
{
    public class MainUIContext : BaseContext
    {
        public MainUIContext() : base(UIType.MainUIView)
        {
        }
    }

    public GameObject studyImg;

    public override void OnEnter(BaseContext context)
    {
        base.OnEnter(context);
        GetModelControl().ShowModel(true);
    }

    public override void OnResume(BaseContext context)
    {
        base.OnResume(context);
        GetModelControl().ShowModel(true);
    }

    public void ShowStudyImg(bool isShow)
    {
        studyImg.SetActive(isShow);
    }
}
