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
    public ExamPanelScript examPanel;
    public RecordUIScript recordUI;

    public override void OnEnter(BaseContext context)
    {
        base.OnEnter(context);
        GetModelControl().ShowModel(true);
        examPanel.InitExamPanel();
        examPanel.ShowExam();
    }

    public override void OnResume(BaseContext context)
    {
        base.OnResume(context);
        GetModelControl().ShowModel(true);
    }

    /// <summary>
    /// The voice button: the voice panel records a question.
    /// </summary>
    public void OnClickVoiceBtn()
    {
        recordUI.ClickRecordVoice();
    }

    public void ShowStudyImg(bool isShow)
    {
        studyImg.SetActive(isShow);
    }
}
