/// <summary>
/// Addresses of the app's pages and files on the server.
/// </summary>
public class PathUtils
{
    /// <summary>
    /// The user agreement page.
    /// </summary>
    public static string GetDocRequirement()
    {
        return HttpUtils.IP + "/doc/requirement.html";
    }

    /// <summary>
    /// The page of a health report, where it is paid for and read.
    /// </summary>
    public static string GetReportPayPath(long id)
    {
        return HttpUtils.IP + "/report/pay.html?id=" + id;
    }

    /// <summary>
    /// The page of a child's health report, where it is paid for and read.
    /// </summary>
    public static string GetChildReportPayPath(long id)
    {
        return HttpUtils.IP + "/report/child/pay.html?id=" + id;
    }

    /// <summary>
    /// The page of a Yi (BaZi) report, where it is paid for and read.
    /// </summary>
    public static string GetYiReportPayPath(int id)
    {
        return HttpUtils.IP + "/report/yi/pay.html?id=" + id;
    }

    /// <summary>
    /// A folder of the picture bucket, for the phone's upload: pictures are kept under "/img".
    /// </summary>
    public static string GetImageBucketPath(string path)
    {
        return "/img" + path;
    }

    /// <summary>
    /// Where a stored picture is read back (see ConfigInfo.TxCosObj).
    /// </summary>
    public static string GetImagePath(string path)
    {
        return GlobalInfo.Instance.configInfo.txCosObj.ImgDomain + "/store/img" + path;
    }

    /// <summary>
    /// Sent as cameraType with a tongue picture: 1, taken with the phone's camera.
    /// </summary>
    public const int TongueUpType = 1;
}
