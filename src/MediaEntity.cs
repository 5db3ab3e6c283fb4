/// <summary>
/// Describes a downloadable video by name, URL, version and VideoType. Both ReplaceInfo overloads
/// copy name, URL and version from a version item but leave videoType unchanged, so the caller must
/// set it separately.
/// </summary>
public class MediaEntity {

    public enum VideoType
    {
        POINT = 0,
        CHILD = 1,
    }

    /// <summary>
    /// 视频
    /// </summary>
    public class VideoInfo
    {
        public string videoName;    //目文件名
        public string videoUrL;     //视频下载链接
        public int videoVer;        //视频文件版本（用于控制更新）
        public VideoType videoType;     //目标所属视频类型

        public void ReplaceInfo( AudioChildVerItem info )
        {
            videoName = info.Name;
            videoUrL = info.URL;
            videoVer = info.VideoVer;
        }

        public void ReplaceInfo( AudioVerItem info )
        {
            videoName = info.Name;
            videoUrL = info.URL;
            videoVer = info.VideoVer;
        }
    }

  
}
