using UIFramework;
using UnityEngine;

/// <summary>
/// Hosts the adult photo steps in this order: face intro, face capture, face analysis
/// (FaceDetectView, shown over this view), tongue capture, tongue analysis; then the questions.
/// The phone's upload answers arrive here by message.
/// </summary>
public class PhotoView : BaseView
{
    public class PhotoContext : BaseContext
    {
        public InquiryEntity.InquiryInfo inquiryInfo;

        public PhotoContext(InquiryEntity.InquiryInfo temp)
            : base(UIType.PhotoView)
        {
            inquiryInfo = temp;
        }
    }

    public InquiryEntity.InquiryInfo inquiryInfo;

    public GameObject preFacePanel;
    public TakePhotoPanel takeFacePhotoPanel;
    public TakePhotoPanel takeTonguePhotoPanel;
    public TongueAnalysePanel tongueAnalysePanel;

    public override void OnEnter(BaseContext context)
    {
        base.OnEnter(context);

        inquiryInfo = ((PhotoContext)context).inquiryInfo;
        // What each panel takes, as the prefab sets them.
        takeFacePhotoPanel.detectType = DetectType.GLASS;
        takeFacePhotoPanel.faceDetectType = FaceDetectType.ADULT;
        takeTonguePhotoPanel.detectType = DetectType.TONGUE;
        takeTonguePhotoPanel.faceDetectType = FaceDetectType.ADULT;

        preFacePanel.SetActive(true);
    }

    public override void OnExit(BaseContext context)
    {
        base.OnExit(context);
        DestroySelf();
    }

    public override void OnClickReturnBtn()
    {
        UIMsgDialog.Display(UIMsgDialog.Type.Warning, "你是否需要离开问诊？");
        UIMsgDialog.OnClickOkAction += Close;
    }

    /// <summary>
    /// 按钮：准备拍头部照片
    /// </summary>
    public void OnClickPreFaceBtn()
    {
        preFacePanel.SetActive(false);
        takeFacePhotoPanel.Show();
    }

    /// <summary>
    /// 头部照片：提交头部照片成功. url is the uploaded file's name; the face analysis opens over
    /// this view, so the cut face's upload answer still finds it.
    /// </summary>
    public void OnUploadHeadSuccess(string url)
    {
        UILoading.Hide();
        takeFacePhotoPanel.Hide();
        ContextManager.Instance.Push(new FaceDetectView.FaceDetectContext(), false);
        UIManager.Instance.GetSingleUI(UIType.FaceDetectView).GetComponent<FaceDetectView>().LoadLocalHeadPic("/face/jmb_mobile/original/" + url);
    }

    /// <summary>
    /// 人脸裁剪图：提交成功. The cut face goes with the answers of the questions.
    /// </summary>
    public void OnUploadCutFaceSuccess(string url)
    {
        GlobalInfo.Instance.CutFaceImage = "/face/jmb_mobile/cut/" + url;
    }

    /// <summary>
    /// 按钮：准备拍舌苔携带照
    /// </summary>
    public void OnClickPreTongueBtn()
    {
        takeTonguePhotoPanel.Show();
    }

    /// <summary>
    /// 舌携带照：提交舌头照片成功
    /// </summary>
    public void OnUploadTongueSuccess(string url)
    {
        UILoading.Hide();
        takeTonguePhotoPanel.Hide();
        tongueAnalysePanel.Show(url);
    }

    /// <summary>
    /// 舌携带照：舌头识别成功. The inquiry now carries faceId and tongueId.
    /// </summary>
    public void DetectTongueOver()
    {
        tongueAnalysePanel.Hide();
        InquiryHelper.FinishTakePhoto(inquiryInfo);
    }

    public void Close()
    {
        ContextManager.Instance.Pop(true);
    }
}
