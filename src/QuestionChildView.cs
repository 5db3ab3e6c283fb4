/*
 * Child variant of the question flow. On entry it requests questions for the inquiry's sick id and
 * the patient's sex and age type. It adds nothing extra on submit. For a result, it opens the
 * child report pay page in a web view and pops this view.
 */
using UIFramework;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class QuestionChildView : QuestionBaseView
{
    public class QuestionChildContext : BaseContext
    {
        public InquiryEntity.InquiryInfo inquiryInfo;

        public QuestionChildContext(InquiryEntity.InquiryInfo temp)
            : base(UIType.QuestionChildView)
        {
            inquiryInfo = temp;
        }
    }

	public override void OnEnter(BaseContext context)
    {
        base.OnEnter(context);

        inquiryInfo = ((QuestionChildContext)context).inquiryInfo;

		RequestQuestion(inquiryInfo.sickId, inquiryInfo.GetPatientInfo().sex, inquiryInfo.GetPatientInfo().ageType);
    }

    protected override void SubmitExtraInfo(ReportInfo reportInfo)
    {
	}

    protected override void SubmitResult(InquiryEntity.HealthFileInfo result)
    {
		string reportUrl = PathUtils.GetChildReportPayPath(result.id);
		// The web view opens before the pop, so the report appears as the questions close.
		NativeScript.ShowWebView(reportUrl);

		ContextManager.Instance.Pop(true);
    }

    protected override void Close()
    {
        ContextManager.Instance.Pop(true);
    }
}
