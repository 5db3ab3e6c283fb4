/*
 * Start screen of an inquiry: it shows the background for the inquiry type, loads an optional ad
 * picture and hides the 3D model. The check button requires the user's name and birthday, copies
 * name, age bracket and sex into the patient info, and then requests a report id; once the id
 * arrives, InquiryHelper starts the photo step. Missing data opens a dialog whose OK button leads
 * to the role detail view. Leaving first asks for confirmation.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using UIFramework;
using static InquiryEntity;
using static TableHelp;

public class InquiryInfoView : BaseView
{
    private InquiryInfo inquiryInfo;
    public GameObject tizhiBg;
    public GameObject sickBg;
    public Image adPic;

    public InquiryInfoView()
	{
    }

	public override void OnEnter(BaseContext context)
	{
		base.OnEnter(context);

        inquiryInfo = ((InquiryInfoContext)context).inquiryInfo;
        // TIZHI shows its own background; every other type shows the illness background.
        if (inquiryInfo.inquiryType == InquiryType.TIZHI)
        {
            tizhiBg.SetActive(true);
            sickBg.SetActive(false);
        }
        else
        {
            tizhiBg.SetActive(false);
            sickBg.SetActive(true);
        }

        GetTendPicList();
        GetModelControl().ShowModel(false);
    }

	public override void OnExit(BaseContext context)
	{
		base.OnExit(context);
        // Frees the textures downloaded under the tag used in GetTendPicList.
        AsyncImageDownload.Instance.ClearImageTexture2D("PIC_INQUIRY_TAG");
        DestroySelf();
    }

    public override void OnResume(BaseContext context)
    {
        base.OnResume(context);
    }

    public override void OnPause(BaseContext context)
    {
        base.OnPause(context);
    }

    private void GetTendPicList()
    {
        string[] names = new string[1];
        names[0] = "screeImg";
        HttpClientManager.Instance.RequestTendPic(names, delegate (List<string> result)
        {
            string url = result[0];
            // A null or "unknown" result leaves the ad hidden, as does a failed request, whose
            // handler is empty.
            if (url == null || url.Equals("unknown")) return;
            // The returned path is appended to the image domain plus "/store/img", so "/a.png"
            // becomes ImgDomain + "/store/img/a.png".
            url = GlobalInfo.Instance.configInfo.txCosObj.ImgDomain + "/store/img" + url;
            AsyncImageDownload.Instance.SetImageFromNet("PIC_INQUIRY_TAG", url, adPic, OnPicLoadSuccess, null);
        } 
        , delegate (int errCode, string errMsg)
        {
        });
    }

    private void OnPicLoadSuccess()
    {
        // The ad picture becomes visible only after its image has loaded.
        adPic.gameObject.SetActive(true);
    }

    public void OnClickCheckBtn()
    {
        if (string.IsNullOrEmpty(UserManager.Instance.userInfo.name))
        {
            UIMsgDialog.Display(UIMsgDialog.Type.Fail, "请先完善个人信息");
            UIMsgDialog.OnClickOkAction = ClickToAddInfo;
            return;
        }

        inquiryInfo.GetPatientInfo().name = UserManager.Instance.userInfo.name;

        if (string.IsNullOrEmpty(UserManager.Instance.userInfo.birthday)){
            UIMsgDialog.Display(UIMsgDialog.Type.Fail, "请先完善个人年龄信息");
            UIMsgDialog.OnClickOkAction = ClickToAddInfo;
            return;
        }

        // The age passed on is the current year minus birth[0], the difference of calendar years;
        // month and day play no part.
        List<int> birth = GetIntArray(UserManager.Instance.userInfo.birthday);
        inquiryInfo.GetPatientInfo().ageType = InquiryHelper.GetAgeTypeByNum(System.DateTime.Now.Year - birth[0]);
        inquiryInfo.GetPatientInfo().sex = UserManager.Instance.userInfo.sex;

        GetReportId();
    }

    private void GetReportId()
    {
        UILoading.Display();
        // The photo step starts only after the report id arrives. On failure the loader is hidden
        // and the server's message is shown.
        HttpClientManager.Instance.RequestReportId(delegate (long result)
        {
            UILoading.Hide();
            inquiryInfo.reportId = result;
            InquiryHelper.StartTakePhoto(inquiryInfo);
        }
        , delegate (int errorCode, string errorMsg)
        {
            UILoading.Hide();
            UIMsgDialog.Display(UIMsgDialog.Type.Fail, errorMsg);
        });

        // Sent at once, without waiting for the report id: type 2 with the sick id for ILLNESS,
        // type 1 for TIZHI, and an empty dictionary for any other type.
        Dictionary<string, object> sendDic = new Dictionary<string, object>();
        if (inquiryInfo.inquiryType == InquiryType.ILLNESS)
        {
            sendDic.Add("type", 2);
            sendDic.Add("id", inquiryInfo.sickId);
        }
        else if (inquiryInfo.inquiryType == InquiryType.TIZHI)
        {
            sendDic.Add("type", 1);
        }

        HttpAnalysisManager.Instance.RequestReportStart(sendDic);
    }

    private void ClickToAddInfo()
    {
        ContextManager.Instance.Push(new RoleDetailView.RoleDetailContext());
    }

    public override void OnClickReturnBtn()
    {
        UIMsgDialog.Display(UIMsgDialog.Type.Warning, "你是否需要离开问诊？");
        // += adds Close to whatever OnClickOkAction already holds, instead of replacing it as
        // OnClickCheckBtn does.
        UIMsgDialog.OnClickOkAction += Close;
    }

    private void Close()
    {
        ContextManager.Instance.Pop();
    }

	public class InquiryInfoContext : BaseContext
	{
        public InquiryInfo inquiryInfo;

        public InquiryInfoContext(InquiryInfo temp) : base(UIType.InquiryInfoView)
		{
            this.inquiryInfo = temp;
        }
	}
}
