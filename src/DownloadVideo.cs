using System.Collections;
using System.IO;
using RenderHeads.Media.AVProVideo;
using UnityEngine;
using UnityEngine.Networking;

/// <summary>
/// 视频缓存: a video plays from its file under persistentDataPath/Video; it is downloaded first
/// (from baseUrl + its URL) when that file is missing or older than the video's version. The
/// download runs on the player that waits for it.
/// </summary>
public class DownloadVideo : PXSingleton<DownloadVideo>
{
    public void DisplayVideo(MediaEntity.VideoInfo videoInfo, MediaPlayer mediaPlayer, string baseUrl)
    {
        string path = Path.Combine(Application.persistentDataPath, "Video", videoInfo.videoUrL);
        string verKey = "video_ver_" + videoInfo.videoUrL;
        if (File.Exists(path) && PreferUtils.GetInt(verKey) >= videoInfo.videoVer)
        {
            mediaPlayer.OpenVideoFromFile(MediaPlayer.FileLocation.AbsolutePathOrURL, path, true);
        }
        else
        {
            mediaPlayer.StartCoroutine(Download(baseUrl + videoInfo.videoUrL, path, verKey, videoInfo.videoVer, mediaPlayer));
        }
    }

    IEnumerator Download(string url, string path, string verKey, int videoVer, MediaPlayer mediaPlayer)
    {
        UnityWebRequest request = UnityWebRequest.Get(url);
        yield return request.SendWebRequest();
        if (request.isNetworkError || request.isHttpError)
        {
            UIMsgDialog.Display(UIMsgDialog.Type.Fail, "视频下载失败");
            yield break;
        }
        Directory.CreateDirectory(Path.GetDirectoryName(path));
        File.WriteAllBytes(path, request.downloadHandler.data);
        PreferUtils.SetInt(verKey, videoVer);
        mediaPlayer.OpenVideoFromFile(MediaPlayer.FileLocation.AbsolutePathOrURL, path, true);
    }
}
