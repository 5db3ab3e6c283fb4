/*
 * Question screen of an inquiry, built on QuestionBaseView. It shows the OLD_DOC model and
 * requests questions for the sick id, sex and age bracket. When the report is submitted, it adds
 * the user name and report id; on success it opens the report payment page in a web view and pops
 * itself.
 */
using UnityEngine;
using UnityEngine.UI;
using UIFramework;
using static InquiryEntity;

public class QuestionView : QuestionBaseView
{
    public QuestionView()
	{
    }

	public override void OnEnter(BaseContext context)
	{
		base.OnEnter(context);
        inquiryInfo = ((QuestionContext)context).inquiryInfo;
        GetModelControl().SwitchModel(GlobalInfo.ModelType.OLD_DOC, false);

        RequestQuestion(inquiryInfo.sickId, inquiryInfo.GetPatientInfo().sex, inquiryInfo.GetPatientInfo().ageType);
    }

    protected override void SubmitExtraInfo(ReportInfo reportInfo)
    {
        string userName = inquiryInfo.GetPatientInfo().name;
        // Sex 0 gets one honorific suffix, and any other value gets the other.
        if (inquiryInfo.GetPatientInfo().sex == 0)
        {
            userName += "先生";
        }
        else
        {
            userName += "女士";
        }

        reportInfo.userName = userName;
        // A reportId of 0 means none was obtained, so the report's own id is left as it is.
        if (inquiryInfo.reportId != 0)
        {
            reportInfo.id = inquiryInfo.reportId;
        }
    }

    protected override void SubmitResult(HealthFileInfo result)
    {
        string url = PathUtils.GetReportPayPath(result.id);
        NativeScript.ShowWebView(url);
        // The web view is opened first, then this view is popped.
        ContextManager.Instance.Pop(true);
    }

    protected override void Close()
    {
        ContextManager.Instance.Pop();
    }

	public class QuestionContext : BaseContext
	{
        public InquiryInfo inquiryInfo;

        public QuestionContext(InquiryInfo temp) : base(UIType.QuestionView)
		{
            this.inquiryInfo = temp;
        }
	}
}
