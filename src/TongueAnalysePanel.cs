/*
 * Tongue analysis panel that hands its inquiry-specific steps to the owning PhotoView. It reads
 * the inquiry type to fill the report parameters, stores the uploaded tongue id, and forwards
 * retake and detection-done events.
 */
using UnityEngine;
using System.Collections.Generic;
using static InquiryEntity;

public class TongueAnalysePanel : TongueAnalyseBasePanel
{
    public PhotoView photoView;

    public TongueAnalysePanel()
    {
    }

    public override void RequestExtraInfo(Dictionary<string, object> sendDic)
    {
        // Uses the same type codes as InquiryInfoView and FunctionView: ILLNESS is 2 with the sick
        // id, TIZHI is 1 and YI is 6; any other type adds nothing.
        if(photoView.inquiryInfo.inquiryType == InquiryType.ILLNESS)
        {
            sendDic.Add("type", 2);
            sendDic.Add("id", photoView.inquiryInfo.sickId);
        }
        else if (photoView.inquiryInfo.inquiryType == InquiryType.TIZHI)
        {
            sendDic.Add("type", 1);
        }
        else if (photoView.inquiryInfo.inquiryType == InquiryType.YI)
        {
            sendDic.Add("type", 6);
		}
    }

    public override void RequestTongueUpExtra(long result)
    {
        photoView.inquiryInfo.tongueId = result;
    }

    protected override void RePhotoExtra()
    {
        photoView.takeTonguePhotoPanel.OnClickRephotoBtn();
    }

    protected override void DetectOkExtra()
    {
        photoView.DetectTongueOver();
    }
}
