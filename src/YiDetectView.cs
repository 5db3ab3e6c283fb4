/*
 * Runs face capture and analysis for the inquiry flow. Show hooks FaceDetectFinish into the shared
 * FaceYiDetectUtils instance, and Hide unhooks it. After ClickCaptureButton opens the photo panel,
 * OnUploadHeadSuccess loads the saved local image; its load callback measures the display scale
 * and sends the detect request while the loading bar runs. A single acceptable face leads, after
 * two seconds, to the utility drawing the organs. When the utility reports back through
 * FaceDetectFinish, the bar completes, and two seconds later the view hides and tells
 * yiInquiryView. Every failure shows a dialog whose cancel handler either retakes the photo or
 * calls YiFaceDetectNoFace.
 */
using LitJson;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class YiDetectView : MonoBehaviour
{
	public YiInquiryView yiInquiryView;

	public TakePhotoPanel takeHeadPhotoPanel;

	public Image face;

	public GameObject temp_points;

	public GameObject temp_name_hor;

	public GameObject temp_name_ver;

	public Button captureBtn;

	public GameObject tips;

	public LoadingProgressView loadingProgressView;

	private FaceDetectResult result;

	private FaceYiDetectUtils faceDetectUtils;

	private float zoom_scale;

	private string defaultRoleIcon = "img/common/luopan_mianxiang_xingpan";

	public void Show()
	{
		base.gameObject.SetActive(value: true);
		faceDetectUtils = FaceYiDetectUtils.getInstance();
		faceDetectUtils.faceDetectFinish = FaceDetectFinish;
	}

	public void Hide()
	{
		faceDetectUtils.faceDetectFinish = null;
		loadingProgressView.Hide();
		face.sprite = (Resources.Load(defaultRoleIcon, typeof(Sprite)) as Sprite);
		base.gameObject.SetActive(value: false);
	}

	public void ClickCaptureButton()
	{
		yiInquiryView.LockQianKun();
		yiInquiryView.headObj.SetActive(value: false);
		captureBtn.gameObject.SetActive(value: false);
		takeHeadPhotoPanel.Show();
	}

	public void OnUploadHeadSuccess(string url)
	{
		UILoading.Hide();
		yiInquiryView.headObj.SetActive(value: true);
		takeHeadPhotoPanel.gameObject.SetActive(value: false);
		// The uploaded name gets a fixed server folder prefix. The image shown is the local
		// HeadPic.jpg, and the prefixed path is only passed on to the detect request.
		string pic_url = "/face/jmb_mobile/original/" + url;
		LoadLocalHeadPic(pic_url);
	}

	public void LoadLocalHeadPic(string pic_url)
	{
		string path = Application.persistentDataPath + "/HeadPic.jpg";
		AsyncImageDownload.Instance.LoadLocalImage("PIC_INQUIRY_TAG", "HeadPic.jpg", path, face, delegate
		{
			DownLoadPictureSuccess(pic_url);
		}, null);
	}

	public void DownLoadPictureSuccess(string pic_url)
	{
		float pictureWidth = face.sprite.rect.width;
		float displayWidth = face.gameObject.GetComponent<RectTransform>().rect.width;
		// Ratio of displayed width to sprite pixel width; for example, a 1080-pixel sprite in a
		// 540-unit rect gives 0.5. It is passed with the face data to faceDetectUtils.InitData.
		zoom_scale = displayWidth / pictureWidth;
		DebugUtils.Log("zoom_scale : " + zoom_scale);
		RequestDetectFace(pic_url);
	}

	private void RequestDetectFace(string pic_url)
	{
		// Cleared so the previous attempt's id is not kept while this request is pending; the
		// response sets the new one.
		yiInquiryView.faceId = 0L;
		tips.SetActive(value: false);
		// Show clears the completion callback, so the callback has to be registered after Show,
		// not before.
		loadingProgressView.Show();
		loadingProgressView.SetLoadingOverCallback(LoadingOver);
		InquiryEntity.InquiryInfo inquiryInfo = new InquiryEntity.InquiryInfo();
		inquiryInfo.inquiryType = InquiryType.YI;
		HttpClientManager.Instance.RequestDetectFace(pic_url, inquiryInfo, delegate(InquiryEntity.FaceDetect res)
		{
			UILoading.Hide();
			yiInquiryView.faceId = res.id;
			result = JsonMapper.ToObject<FaceDetectResult>(res.faceData.ToString());
			// Only a single face that passes the quality check, wears no glasses and is a full
			// face proceeds. Zero faces ends the test; more than one face, or any failed check,
			// asks for a new photo.
			if (result.faces.Count == 0)
			{
				UIMsgDialog.Display(UIMsgDialog.Type.Success, "未检测到人脸，即将退出测试");
				UIMsgDialog.OnClickCancelAction += FailNoFace;
			}
			else if (result.faces.Count == 1)
			{
				if (result.faces[0].IsQualityOk())
				{
					if (result.faces[0].IsGlass())
					{
						DetectFail(isGlass: true);
					}
					else if (result.faces[0].IsFullFace())
					{
						StartCoroutine(RequestDetectFaceSuccess());
					}
					else
					{
						DetectFail(isGlass: false);
					}
				}
				else
				{
					DetectFail(isGlass: false);
				}
			}
			else if (result.faces.Count > 1)
			{
				DetectFail(isGlass: false, IsMoreFace: true);
			}
			else
			{
				DetectFail(isGlass: false);
			}
		}, delegate(int errorCode, string errorMsg)
		{
			UILoading.Hide();
			// Server error codes map onto the same outcomes as the parsed result: 70001 asks to
			// remove glasses, 70004 ends the test as no face, 70005 reports several faces, and
			// every other code asks for a retake.
			switch (errorCode)
			{
			case 70001:
				DetectFail(isGlass: true);
				break;
			case 70002:
				DetectFail(isGlass: false);
				break;
			case 70003:
				DetectFail(isGlass: false);
				break;
			case 70004:
				UIMsgDialog.Display(UIMsgDialog.Type.Success, "未检测到人脸，即将退出测试");
				UIMsgDialog.OnClickCancelAction += FailNoFace;
				break;
			case 70005:
				DetectFail(isGlass: false, IsMoreFace: true);
				break;
			case 70006:
				DetectFail(isGlass: false);
				break;
			default:
				DetectFail(isGlass: false);
				break;
			}
		});
	}

	private IEnumerator RequestDetectFaceSuccess()
	{
		yield return new WaitForSeconds(2f);
		StartShowStepByStep();
	}

	public void Update()
	{
	}

	private void StartShowStepByStep()
	{
		// result is set by the detect response; if it is null here, the attempt is treated as a
		// generic failure.
		if (result != null)
		{
			faceDetectUtils.InitData(this, result.faces[0], zoom_scale, face, temp_points, temp_name_hor, temp_name_ver);
			faceDetectUtils.DrawOrgan(result.faces[0]);
		}
		else
		{
			DetectFail(isGlass: false);
		}
	}

	public void LoadingOver()
	{
		Debug.Log("LoadingOver2");
	}

	private void FailNoFace()
	{
		yiInquiryView.YiFaceDetectNoFace();
	}

	/// <summary>
	/// Restores the default icon and resets the loading bar before reopening the camera through the
	/// photo panel.
	/// </summary>
	private void Retry()
	{
		yiInquiryView.headObj.SetActive(value: false);
		face.sprite = (Resources.Load(defaultRoleIcon, typeof(Sprite)) as Sprite);
		loadingProgressView.Hide();
		takeHeadPhotoPanel.OnClickRephotoBtn();
	}

	public void DetectFail(bool isGlass, bool IsMoreFace = false)
	{
		// isGlass takes priority, so when both flags are true the glasses message is shown.
		string text = ((!isGlass) ? ((!IsMoreFace) ? "分析失败,请重新拍摄" : "监测到多张脸,请重新拍摄") : "请脱下眼镜重新拍摄");
		UIMsgDialog.Display(UIMsgDialog.Type.Success, text);
		UIMsgDialog.OnClickCancelAction += Retry;
	}

	/// <summary>
	/// Registered as faceDetectUtils.faceDetectFinish in Show. It fills the bar fully, sets the
	/// finished text and schedules Back.
	/// </summary>
	public void FaceDetectFinish()
	{
		Debug.Log("FaceDetectFinish");
		loadingProgressView.CompleteLoadingEmm();
		loadingProgressView.SetLoadingText("分析完毕");
		StartCoroutine(Back());
	}

	private IEnumerator Back()
	{
		// Hide runs before YiFaceDetectOver, so the delegate is cleared and the bar reset before
		// the inquiry view is notified.
		yield return new WaitForSeconds(2f);
		Hide();
		yiInquiryView.YiFaceDetectOver();
	}
}
