/*
 * Takes a square photo of the face or tongue with the device camera, saves it as a JPEG and
 * uploads it through NativeScript when the user confirms. Show sizes the preview and the crop
 * frame from the canvas width, then starts a coroutine that asks for camera permission and opens a
 * camera. Only one of the two WebCamTextures plays at a time, and IsFrontCamera records which.
 * GetPhoto crops the centre of the live frame, rotates it, mirrors it for the front camera, writes
 * the file and shows it in ShowImage. OnClickChooseBtn uploads that file, so GetPhoto must first
 * have written it for the same detectType.
 */
using System.Collections;
using UIFramework;
using UnityEngine;
using UnityEngine.UI;

public class TakePhotoPanel : MonoBehaviour
{
    public RawImage RawImg;
    public Image ShowImage;
    public GameObject CutImage;
    private bool IsFrontCamera = false; //当前是否是前摄像头
    private WebCamTexture BackWebcamTexture;
    private WebCamTexture FrontWebcamTexture;
    private byte[] PicDate;
    private RectTransform canvasRect;

    public GameObject area;
    public GameObject area_left;
    public GameObject area_right;
    public GameObject area_middle;

    public GameObject getPhotoPanel;
    public GameObject showPhotoPanel;

    /// <summary>
    /// Chooses the upload tag used by both upload methods, such as face_child or tongue_child.
    /// </summary>
    public FaceDetectType faceDetectType;
    /// <summary>
    /// Picks face (GLASS) or tongue (TONGUE) mode: which tips show, which file name is written and
    /// which upload runs.
    /// </summary>
    public DetectType detectType;

    public GameObject glassTips;
    public GameObject tongueTips;

    /// <summary>
    /// 显示
    /// </summary>
    public void Show()
    {
        gameObject.SetActive(true);
        GameObject Canvas = GameObject.Find("Canvas");
        canvasRect = Canvas.GetComponent<RectTransform>();
        // The preview is laid out landscape, 16:9 with its height equal to the canvas width, and
        // the camera methods rotate it by 90 or 270 degrees to fill the portrait screen. The crop
        // frame and layout rows are 4/5 of the canvas width, so a width of 1080 gives a 1920x1080
        // preview and an 864 square.
        RawImg.gameObject.GetComponent<RectTransform>().sizeDelta = new Vector2(canvasRect.rect.width * 16 / 9, canvasRect.rect.width);
        CutImage.GetComponent<RectTransform>().sizeDelta = new Vector2(canvasRect.rect.width * 4 / 5, canvasRect.rect.width * 4 / 5);
        area.GetComponent<LayoutElement>().preferredHeight = canvasRect.rect.width * 4 / 5;
        area_left.GetComponent<LayoutElement>().preferredHeight = canvasRect.rect.width * 4 / 5;
        area_middle.GetComponent<LayoutElement>().preferredHeight = canvasRect.rect.width * 4 / 5;
        area_middle.GetComponent<LayoutElement>().preferredWidth = canvasRect.rect.width * 4 / 5;
        area_right.GetComponent<LayoutElement>().preferredHeight = canvasRect.rect.width * 4 / 5;
        // Only glassTips is null-checked, so tongueTips must be assigned for tongue mode.
        if (detectType == DetectType.GLASS)
        {
            if (glassTips != null)
            glassTips.SetActive(true);
        }
        else if (detectType == DetectType.TONGUE)
        {
            tongueTips.SetActive(true);
        }
        StartCoroutine(InitAndOpenCamera());
    }

    /// <summary>
    /// 隐藏
    /// </summary>
    public void Hide()
    {
        gameObject.SetActive(false);
    }

    /// <summary>
    /// 初始化并打开摄像头
    /// </summary>
    private IEnumerator InitAndOpenCamera()
    {
        // ApplyCamera's yield break ends only that coroutine, so this one goes on; with zero
        // devices, OpenBackCamera returns without opening anything.
        yield return StartCoroutine(ApplyCamera());
        int CamerasCount = WebCamTexture.devices.Length;
        // Cameras are picked by index: device 0 opens as the back camera and device 1 as the front
        // one, and the front one is preferred when there are at least two.
        if (CamerasCount <= 1)
        {
            OpenBackCamera();
        }
        else
        {
            OpenFrontCamera();
        }
        getPhotoPanel.SetActive(true);
    }

    /// <summary>
    /// 申请摄像头
    /// </summary>
    /// <returns></returns>
    private IEnumerator ApplyCamera()
    {
        //申请权限
        if (!Application.HasUserAuthorization(UserAuthorization.WebCam))
        {
            // Yields until the user answers the permission prompt; the check below then reports
            // when permission is granted but no camera exists.
            yield return Application.RequestUserAuthorization(UserAuthorization.WebCam);
        }
        if (Application.HasUserAuthorization(UserAuthorization.WebCam))
        {
            int CamerasCount = WebCamTexture.devices.Length;
            if (CamerasCount <= 0)
            {
                UIMsgDialog.Display(UIMsgDialog.Type.Fail, "没有摄像机");
                yield break;
            }
        }
    }

    /// <summary>
    /// 打开后摄像头
    /// </summary>
    private void OpenBackCamera()
    {
        int CamerasCount = WebCamTexture.devices.Length;
        if (CamerasCount <= 0)
        {
            return;
        }
        // Only one camera texture plays at once, so a playing front camera is stopped and dropped
        // before the back one starts.
        if (FrontWebcamTexture != null && FrontWebcamTexture.isPlaying)
        {
            FrontWebcamTexture.Stop();
            FrontWebcamTexture = null;
            RawImg.texture = null;
        }

        // Requests the preview's own size at 60 frames per second; the device may deliver another
        // size, which GetPhoto scales for.
        BackWebcamTexture = new WebCamTexture(WebCamTexture.devices[0].name, (int)(canvasRect.rect.width * 16 / 9), (int)(canvasRect.rect.width), 60);
        BackWebcamTexture.Play();
        RawImg.texture = BackWebcamTexture;
        IsFrontCamera = false;
        // Turns the landscape camera image upright in the portrait preview.
        RawImg.gameObject.transform.localRotation = Quaternion.Euler(new Vector3(0, 0, 270));
    }

    /// <summary>
    /// 打开前摄像头
    /// </summary>
    private void OpenFrontCamera()
    {
        int CamerasCount = WebCamTexture.devices.Length;
        if (CamerasCount <= 1)
        {
            return;
        }
        if (BackWebcamTexture != null && BackWebcamTexture.isPlaying)
        {
            BackWebcamTexture.Stop();
            BackWebcamTexture = null;
            RawImg.texture = null;
        }
        FrontWebcamTexture = new WebCamTexture(WebCamTexture.devices[1].name, (int)(canvasRect.rect.width * 16 / 9), (int)(canvasRect.rect.width), 60);
        FrontWebcamTexture.Play();
        RawImg.texture = FrontWebcamTexture;
        IsFrontCamera = true;
        // The 180 degrees about Y mirrors the front camera preview, and the 90 degrees about Z
        // turns it upright.
        RawImg.gameObject.transform.localRotation = Quaternion.Euler(new Vector3(0, 180, 90));
    }

    //转换摄像头
    public void OnClickChangeCameraBtn()
    {
        if (IsFrontCamera)
        {
            OpenBackCamera();
        }
        else
        {
            OpenFrontCamera();
        }
    }

    /// <summary>
    /// 点击拍照按钮
    /// </summary>
    public void OnClickTakePhotoBtn()
    {
        GetPhoto();
    }

    /// <summary>
    /// Switches to the result panel without capturing a new photo.
    /// </summary>
    private void GetLocalPhoto()
    {
        getPhotoPanel.SetActive(false);
        showPhotoPanel.SetActive(true);
    }

    /// <summary>
    /// 从摄像头获取照片
    /// </summary>
    private void GetPhoto()
    {
        WebCamTexture curCamera = GetCurCamera();
        if (curCamera == null)
        {
            return;
        }
        // Pausing keeps the frame fixed while its pixels are read.
        curCamera.Pause();
        int cutWidth = (int)CutImage.GetComponent<RectTransform>().sizeDelta.x;
        int cutHeight = (int)CutImage.GetComponent<RectTransform>().sizeDelta.y;

        Texture2D tex=null;
        Vector2 startPoint;
        startPoint = new Vector2();
        Color[] buffer=null;
        // The crop is a square whose side is the smaller side of the crop frame.
        int size = cutWidth;
        if (cutHeight < cutWidth)
        {
            size = cutHeight;
        }
        // One specific device model takes a fixed 720-pixel square from the centre of the camera
        // texture instead of the scaled size below.
        if (SystemInfo.deviceModel.Equals("iPhone11,8"))
        {
            size = 720;
            tex = new Texture2D(size, size, TextureFormat.RGB24, false);
            startPoint = new Vector2((curCamera.width - size) / 2, (curCamera.height - size) / 2);
            buffer = curCamera.GetPixels((int)startPoint.x, (int)startPoint.y, size, size);
            tex.SetPixels(buffer);
            tex.Apply();
        }
        else
        {
            // The crop is scaled from the preview rect to the size the camera delivers and centred
            // on it. For example, a 1920x1080 texture with size 864 starts at (528,108); a camera
            // that delivers 1280x720 for that preview gives 576 starting at (352,72).
            size = (int)(size * curCamera.height / RawImg.gameObject.GetComponent<RectTransform>().sizeDelta.y);
            startPoint.x = curCamera.width / 2 - size / 2;
            startPoint.y = curCamera.height / 2 - size / 2;
            tex = new Texture2D(size, size, TextureFormat.RGB24, false);
            buffer = curCamera.GetPixels((int)startPoint.x, (int)startPoint.y, size, size);
            tex.SetPixels(buffer);
            tex.Apply();
        }
      
        // Undoes the preview's rotation in the saved pixels: the back camera frame is rotated by
        // 270 degrees, and the front one by 90 and then mirrored left to right.
        if (IsFrontCamera)
        {
            tex = RotateTexture(tex, 90);
            tex = horizontalFlipPic(tex);
        }
        else
        {
            tex = RotateTexture(tex, 270);
        }
        // The camera is stopped after capture, and OnClickRephotoBtn opens it again.
        curCamera.Stop();
        curCamera = null;
        RawImg.texture = null;

        PicDate = tex.EncodeToJPG();
        string picName=null;
        if (detectType == DetectType.GLASS)
        {
            picName = "HeadPic.jpg";
        }
        else if (detectType == DetectType.TONGUE)
        {
            picName = "JMBTongue.jpg";
        }
        // The name matches the one the upload methods read, so OnClickChooseBtn sends this file.
        string picPath = Application.persistentDataPath + "/" + picName;
        System.IO.File.WriteAllBytes(picPath, PicDate);
        getPhotoPanel.SetActive(false);
        showPhotoPanel.SetActive(true);
        AsyncImageDownload.Instance.LoadLocalImage("PIC_INQUIRY_TAG", picName, picPath, ShowImage);
    }

    /// <summary>
    /// Mirrors the texture left to right for type 1 and top to bottom for any other type, then
    /// writes it as a JPEG under the given name in persistentDataPath.
    /// </summary>
    private void GetTest(Texture2D tex,string name,int type)
    {
        if(type==1)
        {
          tex = horizontalFlipPic(tex);
        }
        else
        {
          tex = verticalFlipPic(tex);
        }
        PicDate = tex.EncodeToJPG();
        string picName = name;
        string path = Application.persistentDataPath + "/" + picName;
        System.IO.File.WriteAllBytes(path, PicDate);
    }

    /// <summary>
    /// 旋转指定2D贴图，带边框的透明化，CPU矩阵变换
    /// </summary>
    /// <param name="texture">原始图像</param>
    /// <param name="eulerAngles">旋转角度</param>
    /// <returns></returns>
    private Texture2D RotateTexture(Texture2D texture, float eulerAngles)
    {
        int x;
        int y;
        int i;
        int j;
        // Converts degrees to radians. At 90 degrees sn is 1 and cs is 0, so in a 3x3 image
        // (centre 1,1) destination (0,0) samples source x 0, y 2.
        float phi = eulerAngles / (180 / 3.141592653f);
        float sn = Mathf.Sin(phi);
        float cs = Mathf.Cos(phi);
        Color32[] arr = texture.GetPixels32();

        Color32[] arrRot = new Color32[arr.Length];
        int W = texture.width;
        int H = texture.height;
        float xc = (W - 1) / 2f;
        float yc = (H - 1) / 2f;

        // Inverse mapping: each destination pixel samples the nearest source pixel around the
        // centre ((W-1)/2, (H-1)/2), so the result has no holes. Samples outside the source stay
        // transparent black. A square loses nothing at 90 or 270.
        for (j = 0; j < H; j++)
        {
            for (i = 0; i < W; i++)
            {
                arrRot[j * W + i] = new Color32(0, 0, 0, 0);
                x = Mathf.RoundToInt(cs * (i - xc) + sn * (j - yc) + xc);
                y = Mathf.RoundToInt(-sn * (i - xc) + cs * (j - yc) + yc);
                if ((x > -1) && (x < W) && (y > -1) && (y < H))
                {
                    arrRot[j * W + i] = arr[y * W + x];
                }
            }
        }

        // The result is a new texture of the source's size; the input texture is left unchanged.
        Texture2D newImg = new Texture2D(W, H);
        newImg.SetPixels32(arrRot);
        newImg.Apply();
        return newImg;
    }

    /// <summary>
    ///  左右镜像反转图片
    /// </summary>
    /// <param name="texture2d"></param>
    /// <returns></returns>
    private Texture2D horizontalFlipPic(Texture2D texture2d)
    {
        int w = texture2d.width;
        int h = texture2d.height;
        Texture2D TextureRev = new Texture2D(w, h);
        // Copies one column at a time: destination column i takes source column w-1-i, so with a
        // width of 4, column 0 gets column 3.
        for (int i = 0; i < w; i++)
        {
            TextureRev.SetPixels(i, 0, 1, h, texture2d.GetPixels(w - i - 1, 0, 1, h));
        }
        TextureRev.Apply();
        return TextureRev;
    }

    private static Texture2D verticalFlipPic(Texture2D texture2d)
    {
        int w = texture2d.width;
        int h = texture2d.height;
        Texture2D TextureRev = new Texture2D(w, h);
        // Copies one row at a time: destination row i takes source row h-1-i.
        for (int i = 0; i < h; i++)
        {
            TextureRev.SetPixels(0, i, w, 1, texture2d.GetPixels(0, h - i - 1, w, 1));
        }
        TextureRev.Apply();
        return TextureRev;
    }

    /// <summary>
    /// 获取当前摄像头
    /// </summary>
    private WebCamTexture GetCurCamera()
    {
        // Returns the texture of the camera marked by IsFrontCamera; before any camera has opened
        // it is null, and GetPhoto then does nothing.
        WebCamTexture curCamera;
        if (IsFrontCamera)
        {
            curCamera = FrontWebcamTexture;
        }
        else
        {
            curCamera = BackWebcamTexture;
        }
        return curCamera;
    }

    /// <summary>
    /// 关闭摄像头
    /// </summary>
    public void CloseCamera()
    {
        // Stops and drops whichever camera is playing, and clears the preview.
        if (BackWebcamTexture != null && BackWebcamTexture.isPlaying)
        {
            BackWebcamTexture.Stop();
            BackWebcamTexture = null;
            RawImg.texture = null;
        }
        if (FrontWebcamTexture != null && FrontWebcamTexture.isPlaying)
        {
            FrontWebcamTexture.Stop();
            FrontWebcamTexture = null;
            RawImg.texture = null;
        }
    }

    /// <summary>
    /// 点击重新拍照
    /// </summary>
    public void OnClickRephotoBtn()
    {
        gameObject.SetActive(true);
        // Reopens the camera last used, as recorded by IsFrontCamera, and goes back to the capture
        // panel.
        if (!IsFrontCamera)
        {
            OpenBackCamera();
        }
        else
        {
            OpenFrontCamera();
        }
        getPhotoPanel.SetActive(true);
        showPhotoPanel.SetActive(false);
    }

    public void OnClickChooseBtn()
    {
        UILoading.Show();
        // Uploads the file GetPhoto saved for the current detectType; any other detect type
        // uploads nothing.
        if (detectType == DetectType.GLASS)
        {
            UploadFaceImage();
        }
        else if (detectType == DetectType.TONGUE)
        {
           UploadTongueImage();
        }
    }
    private void UploadFaceImage()
    {
        string strPicName = "HeadPic.jpg";
        string strPicPath = Application.persistentDataPath + "/" + strPicName;
        // The bucket path is fixed per method and the tag depends on faceDetectType; a value
        // outside the three cases uploads nothing.
        string road = PathUtils.GetImageBucketPath("/face/jmb_mobile/original/");
        switch (faceDetectType)
        {
            case FaceDetectType.CHILD:
                NativeScript.UploadDiffPic(road, strPicPath, "face_child");
                break;
            case FaceDetectType.ADULT:
                NativeScript.UploadDiffPic(road, strPicPath, "face");
                break;
            case FaceDetectType.YI:
                NativeScript.UploadDiffPic(road, strPicPath, "face_yi");
                break;
          
        }     
    }
    private void UploadTongueImage ()
    {
        string strPicName = "JMBTongue.jpg";
        string strPicPath = Application.persistentDataPath + "/" + strPicName;
        string road = PathUtils.GetImageBucketPath("/tongue/jmb_mobile/original/");
        // ADULT falls through to the YI case, so both upload with the tag "tongue"; only CHILD
        // uses its own tag.
        switch (faceDetectType)
        {
            case FaceDetectType.CHILD:
                NativeScript.UploadDiffPic(road, strPicPath, "tongue_child");
                break;
            case FaceDetectType.ADULT:
                
            case FaceDetectType.YI:
                NativeScript.UploadDiffPic(road, strPicPath, "tongue");
                break;
        }       
    }
}
