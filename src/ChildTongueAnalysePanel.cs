/*
 * Child-specific hooks for the shared tongue analysis panel: it adds the inquiry type and sick id
 * to the request, stores the returned tongue id on the inquiry, and sends retake and completion
 * back to PhotoChildView.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class ChildTongueAnalysePanel : TongueAnalyseBasePanel
{
    public PhotoChildView photoView;

    /// <summary>
    /// ILLNESS sends type 2 plus the sick id, BASIC sends 1 and YI sends 6; any other type adds
    /// nothing.
    /// </summary>
    public override void RequestExtraInfo(Dictionary<string, object> sendDic)
    {
        if (photoView.inquiryInfo.inquiryType == InquiryType.ILLNESS)
        {
            sendDic.Add("type", 2);
            sendDic.Add("id", photoView.inquiryInfo.sickId);
        }
        else if (photoView.inquiryInfo.inquiryType == InquiryType.BASIC)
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
