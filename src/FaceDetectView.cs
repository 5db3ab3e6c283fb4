/*
 * Runs the face analysis screen. A local head photo is loaded and sent for detection, and the
 * result either starts an organ-by-organ display or opens a failure panel that counts down and
 * then retakes the photo. LoadLocalHeadPic starts the chain and computes the display scale that
 * FaceDetectUtils later uses. Init passes FaceDetectOrgan and FaceDetectFinish to that helper as
 * its callbacks, and AppUpdate drives the helper every frame. Each organ report adds an animated
 * result row; the finish handler saves a crop of the face for upload and, three seconds later,
 * moves on through PhotoView.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using LitJson;
using UnityEngine;
using UnityEngine.UI;
using System.IO;
using UIFramework;
using DG.Tweening;


public class FaceDetectView : BaseView
{
	public class FaceDetectContext : BaseContext
	{
		public FaceDetectContext() : base(UIType.FaceDetectView)
		{
		}
    }
    [Header("人脸显示")]
    public Image face;
    [Header("拍摄背景")]
    public Image facedetect_bg;
    [Header("检测失败图片")]
    public GameObject facedetect_fail_bg;
    [Header("移动目标位置")]
    public GameObject facedetect_scale_position;
    [Header("加载控件")]
    public GameObject loadingObj;
    [Header("检测背景-女")]
    public GameObject female_bg;
    [Header("检测背景-男")]
    public GameObject male_bg;
    [Header("数据")]
    public GameObject data_content;
    [Header("数据预制")]
    public GameObject data_item_temp;
    [Header("加载文字")]
    public Text loadingText;
    [Header("人脸检测失败倒计时")]
    public Text countDownNum;
    [Header("人脸检测失败提示")]
    public Text detectFailTipsGlass;
    public GameObject detectFailOtherTips;
    public GameObject FaceTips;

    /// <summary>
    /// Recorded in Init so that Rest can move the shrunk photo background back after the success
    /// animation.
    /// </summary>
    public Vector3 facedetect_init_position;

    public GameObject loadingShade;

    public FaceDetectUtils faceDetectUtils;

    /// <summary>
    /// Ratio of the face's on-screen width to the sprite's pixel width; it is set when the photo
    /// loads, passed to FaceDetectUtils.InitData, and zeroed by Rest.
    /// </summary>
    private float zoom_scale;

    /// <summary>
    /// Parsed detection response; StartShowStepByStep reads its first face and treats null as a
    /// failure.
    /// </summary>
    private FaceDetectResult result;

    private bool isFemale = true;

    /// <summary>
    /// Result rows already shown; each new row pushes these down, and Rest destroys them.
    /// </summary>
    private List<DataItemScript> itemList = new List<DataItemScript>();

    /// <summary>
    /// Seconds left on the failure countdown; DetectFail does not reset this value, only Rest does.
    /// </summary>
    private float countDownTotalTime = 6;

    /// <summary>
    /// Cleared by Rest so that a running CountDown stops at its next tick.
    /// </summary>
    private bool isCountDown = true;

    /// <summary>
    /// URL sent with the detection request; LoadLocalHeadPic replaces it before the request is
    /// made.
    /// </summary>
    private string pic_url = "/jmb_project/test/fail1.jpg";

    #region Override
    public override void OnEnter(BaseContext context)
    {
        base.OnEnter(context);

        Init();
    }
		

    public override void OnExit(BaseContext context)
    {
        base.OnExit(context);
        DestroySelf();
    }
    private void Init()
    {
        facedetect_init_position = facedetect_bg.transform.localPosition;
        // OnEnter runs this before any photo is loaded, so the handlers are set on faceDetectUtils
        // before detection starts.
        faceDetectUtils.faceDetectOrgan = FaceDetectOrgan;
        faceDetectUtils.faceDetectFinish = FaceDetectFinish;
    }

    #endregion
    /// <summary>
    /// Loads HeadPic.jpg from persistent storage into face; url is kept only for the detection
    /// request.
    /// </summary>
    public void LoadLocalHeadPic(string url)
    {
        pic_url = url;
        string oFileName = Application.persistentDataPath + "/HeadPic.jpg";
        AsyncImageDownload.Instance.LoadLocalImage("PIC_INQUIRY_TAG", "HeadPic.jpg", oFileName, face,
           () =>
            {
                loadingShade.SetActive(false);
                Sprite sprite = face.sprite;
                var w = sprite.rect.width;
                var rect = face.gameObject.GetComponent<RectTransform>();
                var shownWidth = rect.rect.width;
                // Example: a sprite 1000 pixels wide shown 500 units wide gives zoom_scale 0.5.
                zoom_scale = shownWidth / w;
                DebugUtils.Log("zoom_scale : " + zoom_scale);
                // Detection is requested only after the image is in place, since zoom_scale
                // depends on the loaded sprite.
                RequestDetectFace();

            }, null);

    }


    /// <summary>
    /// Handler for a failed picture download; it shows the generic failure panel and starts the
    /// countdown.
    /// </summary>
    public void DownLoadPictureFail()
    {
        DetectFail(false);
    }

    private void RequestDetectFace()
    {
        loadingText.gameObject.SetActive(true);
        loadingObj.SetActive(true);
        // PhotoView must already exist in UIManager; its inquiry info is sent with the request and
        // receives the returned face id.
        PhotoView photoView = Singleton<UIManager>.Instance.GetSingleUI(UIType.PhotoView).GetComponent<PhotoView>();
        HttpClientManager.Instance.RequestDetectFace(pic_url, photoView.inquiryInfo, (res) =>
         {
             UILoading.Hide();
             photoView.inquiryInfo.faceId = res.id;
             result = JsonMapper.ToObject<FaceDetectResult>(res.faceData.ToString());
             // With zero faces a dialog ends the test, and its cancel action closes both this view
             // and PhotoView; the handler is added to the cancel action each time this path runs.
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
                         DetectFail(true);
                     }
                     else if (result.faces[0].IsFullFace())
                     {
                         StartCoroutine(RequestDetectFaceSuccess());
                     }
                     else
                     {
                         DetectFail(false);
                     }
                 }
                 else
                 {
                     DetectFail(false);
                 }
             }
             else if (result.faces.Count > 1)
             {
                 // More than one face shows the generic tip together with the multiple-face tip.
                 DetectFail(false, true);
             }
             else
             {
                 DetectFail(false);
             }
         }, (errorCode, errorMsg) =>
         {
             UILoading.Hide();
             // Error codes lead to the same outcomes as a parsed result: 70001 to the glasses
             // panel, 70004 to the no-face exit, 70005 to the multiple-face panel, and every other
             // code to the generic failure.
             switch (errorCode)
             {
                 case 70001:
                     DetectFail(true);
                     break;
                 case 70002:
                     DetectFail(false);
                     break;
                 case 70003:
                     DetectFail(false);
                     break;
                 case 70004:
                     UIMsgDialog.Display(UIMsgDialog.Type.Success, "未检测到人脸，即将退出测试");
                     UIMsgDialog.OnClickCancelAction += FailNoFace;
                     break;
                 case 70005:
                     DetectFail(false, true);
                     break;
                 case 70006:
                     DetectFail(false);
                     break;
                 default:
                     DetectFail(false);
                     break;

             }
         });
    }

    void FailNoFace()
    {
        // Pops this view and closes PhotoView, which ends the test.
        Singleton<ContextManager>.Instance.Pop(false);
        PhotoView photoView = Singleton<UIManager>.Instance.GetSingleUI(UIType.PhotoView).GetComponent<PhotoView>();
        photoView.Close();
    }

    IEnumerator RequestDetectFaceSuccess()
    {
        // After the 2 s wait the success text is set; the background then shrinks to half size and
        // moves to the target over 0.5 s, with Insert at 0 running the move alongside the scale.
        yield return new WaitForSeconds(2.0f);
        loadingText.text = "面部识别成功";
        Sequence seq = DOTween.Sequence();

        seq.Append(facedetect_bg.transform.DOScale(0.5f, 0.5f));
        seq.Insert(0, facedetect_bg.transform.DOLocalMove(facedetect_scale_position.transform.localPosition, 0.5f));
        // The callback runs only after both tweens end, so the organ display starts on the settled
        // layout.
        seq.AppendCallback(() =>
        {
            StartShowStepByStep();
        });
    }
    /// <summary>
    /// 检测失败
    /// </summary>
    public void DetectFail(bool isGlass, bool IsMoreFace = false)
    {
        // Exactly one of the glasses tip and the other tip is shown; the multiple-face tip is set
        // independently of both.
        if (isGlass)
        {
            detectFailTipsGlass.gameObject.SetActive(true);
            detectFailOtherTips.SetActive(false);
        }
        else
        {
            detectFailTipsGlass.gameObject.SetActive(false);
            detectFailOtherTips.gameObject.SetActive(true);
        }
        FaceTips.SetActive(IsMoreFace);
        facedetect_fail_bg.SetActive(true);
        facedetect_bg.gameObject.SetActive(false);
        // Starts a fresh countdown from the current countDownTotalTime, which is 6 after the field
        // initializer or Rest.
        isCountDown = true;
        StartCoroutine(CountDown());
    }

    /// <summary>
    /// 开始展示各个分析结果
    /// </summary>
    void StartShowStepByStep()
    {

        // result is null after Rest; without a parsed result the analysis cannot start, so the
        // failure panel is shown instead.
        if (result != null)
        {
            isFemale = result.faces[0].IsFemale();
            if (isFemale)
            {
                male_bg.SetActive(false);
                female_bg.SetActive(true);
            }
            else
            {
                male_bg.SetActive(true);
                female_bg.SetActive(false);
            }
            // InitData receives the first face, the display scale and the gender before DrawOrgan;
            // the gender also decides which background is shown.
            faceDetectUtils.InitData(result.faces[0], zoom_scale, isFemale);
            faceDetectUtils.DrawOrgan(result.faces[0]);
        }
        else
        {
            DetectFail(false);
        }
    }
    IEnumerator addDataItem(DataItemScript itemScript)
    {
        // The row joins itemList only after 0.5 s, so rows still growing are not pushed down by
        // the next report, and the index given to SetItemData counts only the rows added so far.
        yield return new WaitForSeconds(0.5f);
        itemScript.Show();
        itemList.Add(itemScript);
    }
    public void FaceDetectOrgan(OrganType type)
    {
        // These five organ types play the sound on loadingObj; all other types play the sound on
        // face.
        if (type == OrganType.DaChang || type == OrganType.Fei ||
            type == OrganType.Gan || type == OrganType.Wei || type == OrganType.Xin)
        {
            loadingObj.GetComponent<AudioSource>().Play();
        }
        else
        {
            face.GetComponent<AudioSource>().Play();
        }
        loadingText.text = "正在分析：" + FaceDetectConfig.GetOrganName(type);
        // Every shown row slides 50 units down over 0.5 s to make room at the top.
        foreach (DataItemScript item in itemList)
        {
            item.gameObject.transform.DOLocalMoveY(item.gameObject.transform.localPosition.y - 50f, 0.5f);
        }


        GameObject newItem = GameObject.Instantiate(data_item_temp);
        newItem.transform.SetParent(data_content.transform);
        // The new row becomes the first child, starts at zero scale at the origin of data_content,
        // and grows to full size over 0.5 s.
        newItem.transform.SetAsFirstSibling();
        newItem.transform.localScale = Vector3.zero;
        newItem.transform.localPosition = Vector3.zero;
        newItem.SetActive(true);

        DataItemScript itemScript = newItem.GetComponent<DataItemScript>();
        itemScript.SetItemData(type, isFemale, itemList.Count);
        newItem.transform.DOScale(1f, 0.5f);
        StartCoroutine(addDataItem(itemScript));

    }


    public void FaceDetectFinish()
    {
        Debug.Log("FaceDetectFinish");
        loadingText.text = "识别完毕";
        // Stops the loading animation; the capture and the 3 s move-on coroutine then run side by
        // side.
        loadingObj.GetComponent<Animator>().enabled = false;
        StartCoroutine(CreateFaceImage());
        StartCoroutine(AnalyzeSuccess(3));
    }

    IEnumerator CreateFaceImage()
    {
        // ReadPixels reads the current render target, so the capture waits for the end of the
        // frame, when the screen has been drawn.
        yield return new WaitForEndOfFrame();
        Vector3 facePos = face.transform.position;

        // Length is the side of the face square in screen pixels. Example: a screen 1500 pixels
        // wide gives a factor of 2, and with sizeDelta.x 400 and parent scale 0.5 the side is 400
        // pixels.
        float sizeDelat = (float)Screen.width / 750.0f;
        Vector3 faceScale = face.transform.parent.localScale;
        int Length = (int)(face.GetComponent<RectTransform>().sizeDelta.x * sizeDelat * faceScale.x);
        // Treats the face's screen position as the square's center, so the lower left corner lies
        // half a side down and to the left.
        Vector2 startPos = new Vector2(facePos.x - Length * 0.5f, facePos.y - Length * 0.5f);


        Texture2D faceCut = new Texture2D(Screen.width, Screen.height, TextureFormat.RGB24, false);
        faceCut.ReadPixels(new Rect(0, 0, Screen.width, Screen.height), 0, 0);

        Texture2D tex = new Texture2D(Length, Length, TextureFormat.RGB24, false);
        Color[] c = faceCut.GetPixels(Convert.ToInt32(startPos.x), Convert.ToInt32(startPos.y), Length, Length);
        tex.SetPixels(c);
        tex.Apply();
        // Both textures are destroyed after encoding, since Texture2D memory is not freed by
        // garbage collection alone.
        byte[] pngShot = tex.EncodeToPNG();
        Destroy(faceCut);
        Destroy(tex);
        string photoName = "HeadCutImage.jpg";
        // The PNG bytes are written under the persistent data path, and the same file is then
        // given to NativeScript for upload to the face cut bucket path with the faceCut tag.
        File.WriteAllBytes(Application.persistentDataPath + "/" + photoName, pngShot);
        string photoPath = Application.persistentDataPath + "/" + photoName;

        string yunPath = PathUtils.GetImageBucketPath("/face/jmb_mobile/cut/");
        NativeScript.UploadDiffPic(yunPath, photoPath, "faceCut");
    }

    /// <summary>
    /// Uploads the already saved crop after a 1 s delay without capturing it again.
    /// </summary>
    IEnumerator UploadCutImage()
    {
        yield return new WaitForSeconds(1f);
        string photoName = "HeadCutImage.jpg";
        string photoPath = Application.persistentDataPath + "/" + photoName;

        string yunPath = PathUtils.GetImageBucketPath("/face/jmb_mobile/cut/");
        NativeScript.UploadDiffPic(yunPath, photoPath, "faceCut");

    }


    /// <summary>
    /// Forwards each app update to faceDetectUtils while it is assigned.
    /// </summary>
    public override void AppUpdate()
    {
        if (faceDetectUtils != null)
        {
            faceDetectUtils.FaceDetectUpdate();
        }
    }


    public void OnClickRetryBtn()
    {
        // Rest runs first so the countdown and result rows are cleared before the panels are
        // swapped back and PhotoView retakes the photo.
        Rest();
        facedetect_fail_bg.SetActive(false);
        facedetect_bg.gameObject.SetActive(true);
        Singleton<ContextManager>.Instance.Pop(true);
        PhotoView photoView = Singleton<UIManager>.Instance.GetSingleUI(UIType.PhotoView).GetComponent<PhotoView>();
        photoView.takeFacePhotoPanel.OnClickRephotoBtn();
    }
    IEnumerator AnalyzeSuccess(int time)
    {
        yield return new WaitForSeconds(time);

        // After the delay this view is popped and PhotoView goes on with OnClickPreTongueBtn.
        Singleton<ContextManager>.Instance.Pop(true);
        PhotoView photoView = Singleton<UIManager>.Instance.GetSingleUI(UIType.PhotoView).GetComponent<PhotoView>();

        photoView.OnClickPreTongueBtn();
    }

    IEnumerator CountDown()
    {
        // Example starting from 6: each second the count drops and shows 5, 4, 3, 2, 1, 0, and at
        // 0 the retry runs, so the panel stays for six seconds. isCountDown is checked after each
        // wait, so Rest stops the loop without another decrement.
        while (countDownTotalTime > 0)
        {
            yield return new WaitForSeconds(1);
            if (!isCountDown)
            {
                break;
            }
            countDownTotalTime--;
            countDownNum.text = string.Empty + countDownTotalTime;
            if (countDownTotalTime == 0)
            {
                OnClickRetryBtn();
                break;
            }
        }
    }

    #region 复位

    public void Rest()
    {
        // Clears the result, the scale and the countdown and destroys the rows and any
        // UIPropWidget objects under face. loadingText gets its starting label back but stays
        // hidden until the next request.
        zoom_scale = 0;
        result = null;
        isCountDown = false;
        countDownNum.text = string.Empty + 6;
        countDownTotalTime = 6;
        facedetect_bg.transform.localPosition = facedetect_init_position;
        facedetect_bg.transform.localScale = Vector3.one;
        foreach (DataItemScript item in itemList)
        {
            DestroyObject(item.gameObject);
        }
        itemList.Clear();
        loadingText.text = "面部提取中";
        loadingText.gameObject.SetActive(false);
        loadingObj.SetActive(false);
        female_bg.SetActive(false);
        male_bg.SetActive(false);
        UIPropWidget[] propWidgets = face.GetComponentsInChildren<UIPropWidget>();
        for (int i = 0; i < propWidgets.Length; i++)
        {
            DestroyObject(propWidgets[i].gameObject);
        }

    }
    #endregion



}
