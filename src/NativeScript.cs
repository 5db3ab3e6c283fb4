using UnityEngine;

/// <summary>
/// The phone's native side, reached through its Java class. Its later answers come back as
/// messages to the named GameObject.
/// </summary>
public class NativeScript
{
    private static AndroidJavaClass Native
    {
        get { return new AndroidJavaClass("com.acupoint.app.NativeBridge"); }
    }

    public static string GetUDID()
    {
        return Native.CallStatic<string>("getUDID");
    }

    public static string GetChannel()
    {
        return Native.CallStatic<string>("getChannel");
    }

    public static bool CheckWifiProxy()
    {
        return Native.CallStatic<bool>("checkWifiProxy");
    }

    public static void InitTxUpload(string token, string diffTime, string loginUrl, string appId, string region, string bucket, string url)
    {
        Native.CallStatic("initTxUpload", token, diffTime, loginUrl, appId, region, bucket, url);
    }

    public static void ChangeUploadConfig(string token, string diffTime, string loginUrl, string url)
    {
        Native.CallStatic("changeUploadConfig", token, diffTime, loginUrl, url);
    }

    public static void CheckApplePay(string userId)
    {
        Native.CallStatic("checkApplePay", userId);
    }

    public static void AliPay(string orderInfo)
    {
        Native.CallStatic("aliPay", orderInfo);
    }

    public static void WeChatPay(string appId, string partnerId, string prepayId, string package, string nonceStr, string timeStamp, string sign)
    {
        Native.CallStatic("weChatPay", appId, partnerId, prepayId, package, nonceStr, timeStamp, sign);
    }

    /// <summary>
    /// Asks for the phone's permission of that kind (2: the microphone).
    /// </summary>
    public static void CheckAuthInfo(string type)
    {
        Native.CallStatic("checkAuthInfo", type);
    }

    /// <summary>
    /// Starts the speech recogniser; what it hears goes to the recording panel's HandleResult, a
    /// failure to its RecordError.
    /// </summary>
    public static void StartRecord()
    {
        Native.CallStatic("startRecord");
    }

    public static void SetSounderName(string name)
    {
        Native.CallStatic("setSounderName", name);
    }

    public static void ShowHtml(string url)
    {
        Native.CallStatic("showHtml", url);
    }

    public static void ShowWebView(string url)
    {
        Native.CallStatic("showWebView", url);
    }

    /// <summary>
    /// Uploads the file at path into the picture bucket's folder road. The answer, the stored
    /// file's name, goes to the method that the tag names (face, tongue, faceCut, face_child, ...).
    /// </summary>
    public static void UploadDiffPic(string road, string path, string tag)
    {
        Native.CallStatic("uploadDiffPic", road, path, tag);
    }

    /// <summary>
    /// Text to speech: the doctor speaks the text (the combined video).
    /// </summary>
    public static void StartCompose(string text)
    {
        Native.CallStatic("startCompose", text);
    }

    /// <summary>
    /// Starts the position sensor and the location: the phone's place ("province#city#district")
    /// goes to the Yi screen's GetCurLocation.
    /// </summary>
    public static void StartPositionAngle()
    {
        Native.CallStatic("startPositionAngle");
    }

    public static void StopPositionAngle()
    {
        Native.CallStatic("stopPositionAngle");
    }

    public static void StopCombineVideo()
    {
        Native.CallStatic("stopCombineVideo");
    }

    public static void PlayCombineVideo()
    {
        Native.CallStatic("playCombineVideo");
    }
}
