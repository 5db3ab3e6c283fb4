/*
 * Runs the child face-analysis step. Show points the detector's organ and finish callbacks at this
 * panel and switches to the analysing state, which starts a seconds counter and loads the saved
 * head photo into the face image. When the photo has loaded, the ratio of shown width to sprite
 * width is stored and the uploaded image path is sent for server detection. The response leads
 * either to one success path or to a failure dialog. On success the detector is set up with the
 * first face and reports each organ through FaceDetectOrgan, then calls FaceDetectFinish. Update
 * drives the detector every frame, and HandleStatus(NONE) clears the panel and hides it.
 */
using System.Collections;
using System.Collections.Generic;
using System.IO;
using LitJson;
using UnityEngine;
using UnityEngine.UI;

public class ChildFaceAnalysePanel : MonoBehaviour
{
    public Image face;
    public FaceDetectUtils faceDetectUtils;
    public DataItemScript dataItemScript;

    public Text loadingStatus;
    public Text loadingCount;
    public GameObject analysePanel;
    public GameObject analyseSuccessPanel;
    public GameObject analyseFailPanel;

    /// <summary>
    /// Shown width divided by the sprite's pixel width, set once the local image loads and passed
    /// to InitData; e.g. a 600-unit image showing a 1200-pixel sprite gives 0.5.
    /// </summary>
    private float zoom_scale = 0;
    /// <summary>
    /// Number of organs reported so far; used as the item index and shown 1-based in the loading
    /// text.
    /// </summary>
    private int num = 0;

    /// <summary>
    /// Keeps the CountDown loop running; SUCCESS and NONE clear it, which ends the loop at its next
    /// check.
    /// </summary>
    private bool showCountDown = false;
    /// <summary>
    /// Seconds shown in loadingCount; only NONE resets it, HANDLE does not.
    /// </summary>
    private int countTime = 0;

    /// <summary>
    /// Server path of the uploaded photo, built in Show and sent with the detect request.
    /// </summary>
    string captureImage;

    // 分析状态
    private enum AnalyseStatus
    {
        NONE,
        HANDLE,
        FAIL,
        SUCCESS,
    }

    private AnalyseStatus analyseStatus = AnalyseStatus.NONE;

    public PhotoChildView photoChildView;

    /// <summary>
    /// Never reassigned in this class, so InitData always receives true.
    /// </summary>
    private bool isFemale = true;

    /// <summary>
    /// Resources path of the placeholder sprite restored when the panel resets.
    /// </summary>
    private string defaultRoleIcon = "img/common/icon_xiaoer_lian";

    /// <summary>
    /// Assigning both detector delegates here means a detector used elsewhere reports to this panel
    /// from now on.
    /// </summary>
    public void Show(string url)
    {
        gameObject.SetActive(true);

        captureImage = "/face/jmb_mobile/original/" + url;

        faceDetectUtils.faceDetectOrgan = FaceDetectOrgan;
        faceDetectUtils.faceDetectFinish = FaceDetectFinish;

        // HANDLE starts the counter and the photo load, and the photo load in turn sends the
        // detect request.
        HandleStatus(AnalyseStatus.HANDLE);

        // This width is only logged.
        int Length = (int)face.GetComponent<RectTransform>().sizeDelta.x;

        Debug.Log("2Length : " + Length);
    }

    public void Hide()
    {
        gameObject.SetActive(false);
    }

    /// <summary>
    /// Stores the status and sets the three sub-panels for it; FAIL changes only the stored value.
    /// </summary>
    private void HandleStatus(AnalyseStatus status)
    {
        analyseStatus = status;
        switch (analyseStatus)
        {
            case AnalyseStatus.NONE:
                analysePanel.SetActive(false);
                analyseSuccessPanel.SetActive(false);
                analyseFailPanel.SetActive(false);

                face.sprite = Resources.Load(defaultRoleIcon, typeof(Sprite)) as Sprite;

                zoom_scale = 0;
                countTime = 0;
                num = 0;

                // UIPropWidget children under the face image are destroyed so the next analysis
                // starts without the previous ones.
                UIPropWidget[] clones = face.GetComponentsInChildren<UIPropWidget>();

                foreach (UIPropWidget clone in clones)
                {
                    Object.DestroyObject(clone.gameObject);
                }

                showCountDown = false;
                this.gameObject.SetActive(false);
                break;
            case AnalyseStatus.HANDLE:
                analysePanel.SetActive(true);
                analyseSuccessPanel.SetActive(false);
                analyseFailPanel.SetActive(false);
                // Restarting num here makes the organ count and item indexes begin at 0 for every
                // analysis.
                num = 0;

                showCountDown = true;
                StartCoroutine(CountDown());

                LoadLocalHeadPic();
                break;
            case AnalyseStatus.FAIL:
                break;
            case AnalyseStatus.SUCCESS:
                analysePanel.SetActive(false);
                analyseSuccessPanel.SetActive(true);
                analyseFailPanel.SetActive(false);

                Debug.Log("FaceDetectFinish");
                showCountDown = false;
                break;
        }
    }

    /// <summary>
    /// Loads HeadPic.jpg from persistent data into the face image. The callback runs with the
    /// loaded sprite already set, and it is the only caller of RequestDetectFace, so zoom_scale is
    /// in place before any detection result is handled.
    /// </summary>
    public void LoadLocalHeadPic()
    {
        string path = Application.persistentDataPath + "/HeadPic.jpg";
        AsyncImageDownload.Instance.LoadLocalImage("PIC_INQUIRY_TAG", "HeadPic.jpg", path, face,
            (() =>
            {
                var sprite = face.sprite;
                float spriteWidth = sprite.rect.width;

                RectTransform rect = face.gameObject.GetComponent<RectTransform>();
                // rect.rect.width is the laid-out width, which can differ from sizeDelta when
                // anchors stretch.
                float shownWidth = rect.rect.width;

                zoom_scale = shownWidth / spriteWidth;
                DebugUtils.Log("zoom_scale : " + zoom_scale);
				
				RequestDetectFace();
            })
            , null);
	}

	private void RequestDetectFace()
	{
		HttpClientManager.Instance.RequestDetectFace(captureImage, photoChildView.inquiryInfo, res =>
		{
			UILoading.Hide();
			// The face id is stored before any check, so it is kept even when the face is
			// rejected.
			photoChildView.inquiryInfo.faceId = res.id;

			FaceDetectResult faceDetectResult = JsonMapper.ToObject<FaceDetectResult>(res.faceData.ToString());
			// Outcomes: one face with acceptable quality, no glasses and a full face goes to
			// success; one face with glasses asks to remove them; two or more faces give the
			// multi-face message; none gives the dialog that closes the view.
			if (faceDetectResult == null)
			{
				DetectFail(false, false, false);
				return;
			}

			if (faceDetectResult.faces.Count == 0)
			{
				DetectFail(false, false, false);
				return;
			}

			if (faceDetectResult.faces.Count == 1)
			{
				if (faceDetectResult.faces[0].IsQualityOk())
				{
					if (faceDetectResult.faces[0].IsGlass())
					{
						DetectFail(true, false, true);
						return;
					}

					if (faceDetectResult.faces[0].IsFullFace())
					{
						StartCoroutine(RequestDetectFaceSuccess(faceDetectResult));
						return;
					}

					DetectFail(false, false, true);
				}
				else
				{
					DetectFail(false, false, true);
				}

				return;
			}

			if (faceDetectResult.faces.Count > 1)
			{
				DetectFail(false, true, true);
				return;
			}

			DetectFail(false, false, true);
		}, (errorCode, errorMsg) =>
		{
			UILoading.Hide();
			// 70004 is the only code that takes the no-face path that closes the whole view;
			// unknown codes get the generic retake message.
			switch (errorCode)
			{
				// 戴眼镜
				case 70001:
					DetectFail(true, false, true);
					break;
				// 人脸角度不正，如仰头
				case 70002:
					DetectFail(false, false, true);
					break;
				// 表情夸张，张嘴
				case 70003:
					DetectFail(false, false, true);
					break;
				// 无人脸检测
				case 70004:
					DetectFail(false, false, false);
					break;
				// 检测到多张人脸
				case 70005:
					DetectFail(false, true, true);
					break;
				// 原始影像质量差
				case 70006:
					DetectFail(false, false, true);
					break;
				default:
					DetectFail(false, false, true);
					break;
			}
		});
    }

    /// <summary>
    /// isFace false overrides the other flags and closes the view on cancel; otherwise glasses
    /// beats multiple faces, so (true, true, true) shows the glasses text, and cancel leads to
    /// Retry.
    /// </summary>
    public void DetectFail(bool isGlass, bool isMoreFace = false, bool isFace = true)
    {
        if (!isFace)
        {
            UIMsgDialog.Display(UIMsgDialog.Type.Success, "未检测到人脸，即将退出测试");
            UIMsgDialog.OnClickCancelAction += this.FailNoFace;
        }
        else
        {
            string faceContent = string.Empty;

            if (isGlass)
            {
                faceContent = "请脱下眼镜重新拍摄";
            }
            else if (isMoreFace)
            {
                faceContent = "监测到多张脸,请重新拍摄";
            }
            else
            {
                faceContent = "分析失败,请重新拍摄";
            }

            UIMsgDialog.Display(UIMsgDialog.Type.Success, faceContent);
            UIMsgDialog.OnClickCancelAction += Retry;
        }
    }

    private void FailNoFace()
    {
        photoChildView.Close();
    }

    private void Retry()
    {
        // Resetting first hides and clears this panel before the face camera opens again.
        HandleStatus(AnalyseStatus.NONE);
        photoChildView.takeFacePhotoPanel.OnClickRephotoBtn();
    }

    public void Update()
    {
        if (faceDetectUtils != null)
        {
            // The detector is advanced only here, once per frame while this panel is active.
            faceDetectUtils.FaceDetectUpdate();
        }
    }

    /// <summary>
    /// 人脸检测成功
    /// </summary>
    private IEnumerator RequestDetectFaceSuccess(FaceDetectResult result)
    {
        // Waiting zero seconds still defers the rest by at least one frame, moving it out of the
        // network callback.
        yield return new WaitForSeconds(0);

        // InitData must run before DrawOrgan; it receives the scale worked out when the photo
        // loaded.
        faceDetectUtils.InitData(result.faces[0], zoom_scale, isFemale);
        faceDetectUtils.DrawOrgan(result.faces[0]);

        loadingStatus.gameObject.SetActive(true);
        dataItemScript.gameObject.SetActive(true);
    }

    /// <summary>
    /// 单个器官检测完成
    /// </summary>
    public void FaceDetectOrgan(OrganType type)
    {
        // The first organ reported shows 1; the total of six is fixed in the text.
        loadingStatus.text = "共有6项筛查，目前已筛查" + (num + 1) + "项";

        dataItemScript.SetItemData(type, false, num);
        dataItemScript.SetInfo(2, 4, 4);
        dataItemScript.Show();

        num += 1;
    }

    private IEnumerator CountDown()
    {
        // The text is shown before the one-second wait and the count rises after it, so once the
        // flag is cleared the loop ends without showing the last increment.
        while (showCountDown)
        {
            loadingCount.text = countTime.ToString();
            yield return new WaitForSeconds(1);
            countTime += 1;
        }
    }

    /// <summary>
    /// 检测完成
    /// </summary>
    public void FaceDetectFinish()
    {
		HandleStatus(AnalyseStatus.SUCCESS);
	}

    public void OnClickFaceDetectOkBtn()
    {
        // The panel is reset before the parent view moves on to the tongue step.
        HandleStatus(AnalyseStatus.NONE);
        photoChildView.DetectFaceOver();
    }

    IEnumerator AnalyzeSuccess(int time)
    {
        yield return new WaitForSeconds(time);
        HandleStatus(AnalyseStatus.SUCCESS);
    }

    /// <summary>
    /// 裁剪头像
    /// </summary>
    IEnumerator CreateFaceImage()
    {
        // Waiting for the end of the frame lets ReadPixels copy the finished screen. A square as
        // wide as the face's parent is cut from x = half the face x and y = the face y, then saved
        // as PNG bytes under HeadCutImage.jpg.
        yield return new WaitForEndOfFrame();

        Vector3 facePos = face.transform.localPosition;

        Debug.Log("facePos : " + facePos);

        int Length = (int)face.gameObject.transform.parent.GetComponent<RectTransform>().sizeDelta.x;

        Debug.Log("Length : " + Length);

        Texture2D faceImage = new Texture2D(Screen.width, Screen.height, TextureFormat.RGB24, false);
        faceImage.ReadPixels(new Rect(0, 0, Screen.width, Screen.height), 0, 0);

        Texture2D face_tex = new Texture2D(Length, Length, TextureFormat.RGB24, false);

        Color[] colors = faceImage.GetPixels((int)facePos.x / 2, (int)facePos.y, Length, Length);
        face_tex.SetPixels(colors);
        face_tex.Apply();

        byte[] pngShot = face_tex.EncodeToPNG();

        string photoName = "HeadCutImage.jpg";

        File.WriteAllBytes(Application.persistentDataPath + "/" + photoName, pngShot);

        string photoPath = Application.persistentDataPath + "/" + photoName;
        string yunPath = PathUtils.GetImageBucketPath("/face/jmb_mobile/cut/");
    }
}
