/// <summary>
/// 小儿视频版本: a child massage video's name, download path and version.
/// </summary>
public class AudioChildVerItem
{
    public string Name;
    public string URL;
    public int VideoVer;
}
