/*
 * Base for panels that upload a captured tongue photo for analysis and play a staged progress
 * display. Show records the image path and enters HANDLE, which starts a seconds counter, loads
 * the local photo into face and sends the detection request. Subclasses add request fields in
 * RequestExtraInfo and act on the returned id in RequestTongueUpExtra. On success, coroutines at
 * 0, 2 and 4 seconds fill three screening items, and one at 6 seconds switches to SUCCESS. The OK
 * and rephoto buttons return to NONE and then call the subclass hooks.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using System.Collections.Generic;

public abstract class TongueAnalyseBasePanel : MonoBehaviour
{
    public Image face;
    public DataItemScript dataItemScript;
    public Text loadingStatus;
    public Text loadingCount;
    public GameObject analysePanel;
    public GameObject analyseSuccessPanel;
    public GameObject analyseFailPanel;

    /// <summary>
    /// Index of the next screening item; ShowStatus reads and advances it, and both HANDLE and NONE
    /// reset it to zero.
    /// </summary>
    private int num = 0;
    public void Show(string url)
    {
        this.gameObject.SetActive(true);
        // The url is appended to a fixed server-side directory to form the image path sent in the
        // request.
        captureImage = "/tongue/jmb_mobile/original/" + url;
        HandleStatus(AnalyseStatus.HANDLE);
    }

    public void Hide()
    {
        this.gameObject.SetActive(false);
    }

    private void HandleStatus(AnalyseStatus status)
    {
        analyseStatus = status;
        switch (analyseStatus)
        {
            case AnalyseStatus.NONE:
                analysePanel.SetActive(false);
                analyseSuccessPanel.SetActive(false);
                analyseFailPanel.SetActive(false);
                // NONE resets the panel: it hides all sub-panels, restores the default face sprite
                // and zeroes the counters. Clearing showCountDown ends the CountDown loop.
                face.sprite = Resources.Load(defaultRoleIcon, typeof(Sprite)) as Sprite;
                countTime = 0;
                num = 0;
                showCountDown = false;
                this.gameObject.SetActive(false);
                break;
            case AnalyseStatus.HANDLE:
                analysePanel.SetActive(true);
                analyseSuccessPanel.SetActive(false);
                analyseFailPanel.SetActive(false);
                num = 0;
                // showCountDown must be true before CountDown starts, or its loop exits at once.
                showCountDown = true;
                StartCoroutine(CountDown());
                LoadLocalHeadPic();
                break;
            case AnalyseStatus.FAIL:
                // FAIL changes no panels; request failures are reported through the dialog in
                // RequestDetect.
                break;
            case AnalyseStatus.SUCCESS:
                analysePanel.SetActive(false);
                analyseSuccessPanel.SetActive(true);
                analyseFailPanel.SetActive(false);
                // Clearing the flag ends the CountDown loop after its current one-second wait.
                showCountDown = false;
                break;
        }
    }

    private void LoadLocalHeadPic()
    {
        string savePath = Application.persistentDataPath + "/JMBTongue.jpg";
        // Shows the saved photo in face, then starts the upload request.
        AsyncImageDownload.Instance.LoadLocalImage("PIC_INQUIRY_TAG", "JMBTongue.jpg", savePath, face);
        RequestDetect();
    }

    private string defaultRoleIcon = "img/common/icon_xiaoer_lian";

    private void RequestDetect()
    {
        string fileType = PathUtils.TongueUpType.ToString();
        Dictionary<string, object> sendDic = new Dictionary<string, object>();
        sendDic.Add("img", captureImage);
        sendDic.Add("cameraType", fileType);
        sendDic.Add("udid", NativeScript.GetUDID());

        // Subclasses add their own fields to the same dictionary before it is sent.
        RequestExtraInfo(sendDic);

        HttpClientManager.Instance.RequestTogueUp(sendDic, delegate (AIEntity.TongueDetect result)
        {
            RequestTongueUpExtra(result.id);
            StartCoroutine(RequestDetectTongueSuccess(result));
        }, delegate (int errorCode, string errorMsg)
        {
            UIMsgDialog.Display(UIMsgDialog.Type.Success, "分析失败,请重新拍摄");
            // Closing the failure dialog runs OnClickRephotoBtn, which resets the panel and calls
            // RePhotoExtra.
            UIMsgDialog.OnClickCancelAction += new UIMsgDialog.OnClickClose(OnClickRephotoBtn);
        });
    }

    public abstract void RequestExtraInfo(Dictionary<string, object> sendDic);

    public abstract void RequestTongueUpExtra(long result);

    private IEnumerator RequestDetectTongueSuccess(AIEntity.TongueDetect result)
    {
        // Yields once before showing the loading UI.
        yield return new WaitForSeconds(0.0f);
        loadingStatus.gameObject.SetActive(true);
        dataItemScript.gameObject.SetActive(true);
        // Each of the 0, 2 and 4 second runs shows one screening item, and the 6 second run sets
        // SUCCESS. They take num in the order they fire, so the items come out numbered 1, 2 and
        // 3.
        StartCoroutine(ShowStatus(0));
        StartCoroutine(ShowStatus(2));
        StartCoroutine(ShowStatus(4));
        StartCoroutine(ShowStatus(6));
    }

    public void Update()
    {

    }

    private IEnumerator ShowStatus(int time)
    {
        yield return new WaitForSeconds(time);
        // The 6-second run only finishes the analysis; every other run uses one item index.
        if (time == 6)
        {
            HandleStatus(AnalyseStatus.SUCCESS);
        }
        else
        {
            // Reads num before it is incremented, so with num = 0 the text reports 1 of 3
            // screenings done and the item is the tongue body.
            loadingStatus.text = "共有3项筛查，目前已筛查" + (num + 1) + "项";
            string organName = string.Empty;
            switch (num)
            {
                case 0:
                    organName = "舌体";
                    break;
                case 1:
                    organName = "舌苔";
                    break;
                case 2:
                    organName = "综合分析";
                    break;
            }
            dataItemScript.organName.text = organName;
            dataItemScript.num.text = (num + 1) + string.Empty;
            // Every item gets the same values in SetInfo.
            dataItemScript.SetInfo(2, 4, 4);
            dataItemScript.Show();
            num++;
        }
    }

    private enum AnalyseStatus
    {
        NONE,
        HANDLE,
        FAIL,
        SUCCESS
    }

    private bool showCountDown = false;
    private int countTime = 0;

    private IEnumerator CountDown()
    {
        // Shows the elapsed seconds and increments after each one-second wait. After three waits
        // the text reads 2 and countTime is 3; only NONE resets it.
        while (showCountDown)
        {
            loadingCount.text = countTime.ToString();
            yield return new WaitForSeconds(1);
            countTime++;
        }
    }

    private string captureImage = string.Empty;

    private AnalyseStatus analyseStatus = AnalyseStatus.NONE;

    public void OnClickAnalyseDetectOkBtn()
    {
        HandleStatus(AnalyseStatus.NONE);
        // State is reset before the subclass hook runs.
        DetectOkExtra();
    }

    public void OnClickRephotoBtn()
    {
        HandleStatus(AnalyseStatus.NONE);
        RePhotoExtra();
    }

    protected abstract void RePhotoExtra();

    protected abstract void DetectOkExtra();
}
