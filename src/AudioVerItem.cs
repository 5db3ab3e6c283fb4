/// <summary>
/// 视频版本: a point video's name, download path and version.
/// </summary>
public class AudioVerItem
{
    public string Name;
    public string URL;
    public int VideoVer;
}
