/*
 * Runs the child photo steps of an inquiry in order: face intro, face capture, face analysis,
 * tongue intro, tongue capture, tongue analysis. Each panel calls back here. A successful upload
 * hides the capture panel and opens the analysis panel with the returned url, DetectFaceOver moves
 * on to the tongue intro, and DetectTongueOver hands the inquiry to InquiryHelper to finish. The
 * analysis panels read and write inquiryInfo through this view, so it is set on entry before any
 * of them runs.
 */
using UIFramework;
using UnityEngine;

public class PhotoChildView : BaseView
{
    public class PhotoChildContext : BaseContext
    {
        public InquiryEntity.InquiryInfo inquiryInfo;

        public PhotoChildContext(InquiryEntity.InquiryInfo temp)
            : base(UIType.PhotoChildView)
        {
            inquiryInfo = temp;
        }
    }

    /// <summary>
    /// Public so the analysis panels can store the face and tongue ids on it.
    /// </summary>
    public InquiryEntity.InquiryInfo inquiryInfo;

    public GameObject preFacePanel;
    public TakePhotoPanel takeFacePhotoPanel;
    public TakePhotoPanel takeTonguePhotoPanel;
    public ChildFaceAnalysePanel faceAnalysePanel;
    public ChildTongueAnalysePanel tongueAnalysePanel;
    public GameObject preTonguePanel;
    public GameObject headPanel;

    public override void OnEnter(BaseContext context)
    {
        base.OnEnter(context);

        inquiryInfo = ((PhotoChildContext)context).inquiryInfo;

        preFacePanel.SetActive(true);
    }

    public override void OnExit(BaseContext context)
    {
        base.OnExit(context);
        DestroySelf();
    }

    public override void OnResume(BaseContext context)
    {
        base.OnResume(context);
    }

    public override void OnClickReturnBtn()
    {
        UIMsgDialog.Display(UIMsgDialog.Type.Warning, "你是否需要离开问诊？");
        // Leaving happens only after the dialog is confirmed.
        UIMsgDialog.OnClickOkAction += Close;
    }

    #region 人头面色
    /// <summary>
    /// 按钮：准备拍头部照片
    /// </summary>
    public void OnClickPreFaceBtn()
    {
        preFacePanel.SetActive(false);
        headPanel.SetActive(false);
        takeFacePhotoPanel.Show();
    }

	/// <summary>
	/// 头部照片：提交头部照片成功
	/// </summary>
	public void OnUploadHeadSuccess(string url)
	{
        UILoading.Hide();
		takeFacePhotoPanel.Hide();
		// The header is hidden while a camera panel is open and comes back for analysis.
		headPanel.SetActive(true);
		faceAnalysePanel.Show(url);
	}

	/// <summary>
	/// 舌携带照：提交舌头照片成功
	/// </summary>
	public void OnUploadTongueSuccess(string url)
	{
        UILoading.Hide();
		takeTonguePhotoPanel.Hide();
		headPanel.SetActive(true);
		tongueAnalysePanel.Show(url);
	}

	/// <summary>
	/// 人脸检测：人体识别成功
	/// </summary>
	public void DetectFaceOver()
	{
		faceAnalysePanel.Hide();
		preTonguePanel.SetActive(true);
	}

	/// <summary>
	/// 按钮：准备拍舌苔携带照
	/// </summary>
	public void OnClickPreTongueBtn()
	{
		preTonguePanel.SetActive(false);
		headPanel.SetActive(false);
		takeTonguePhotoPanel.Show();
	}
	#endregion

	/// <summary>
	/// 舌携带照：舌头识别成功
	/// </summary>
	public void DetectTongueOver()
	{
		tongueAnalysePanel.Hide();
		InquiryHelper.FinishChildTakePhoto(inquiryInfo);
	}

	/// <summary>
	/// Also used by the face panel when no face is found.
	/// </summary>
	public void Close()
	{
		ContextManager.Instance.Pop(true);
	}
}
