/*
 * Plays a video in a screen opened through a VideoContext. OnEnter takes the video info from the
 * context, subscribes to player events and starts playback. The event handler tracks whether
 * playback is running, so the retry button replays only when it is not. The return button stops
 * and closes the player and pops the screen.
 */
using UnityEngine;
using UnityEngine.UI;
using UIFramework;
using RenderHeads.Media.AVProVideo;

public class VideoView : BaseView
{
    public class VideoContext : BaseContext
    {
        public MediaEntity.VideoInfo videoInfo;
        public VideoContext(MediaEntity.VideoInfo info) : base(UIType.VideoView)
        {
            videoInfo = info;
        }
    }

    public MediaEntity.VideoInfo videoInfo;

    public MediaPlayer mediaPlayer;

    public Text videoName;

    private bool isPlaying = false;

    public override void OnEnter(BaseContext context)
    {
        base.OnEnter(context);
        // The context must be a VideoContext; any other BaseContext throws InvalidCastException
        // here.
        videoInfo = ((VideoContext)context).videoInfo;
        mediaPlayer.Events.AddListener(OnMediaPlayerEvent);
        ShowMovie();
    }

    public override void OnExit(BaseContext context)
    {
        base.OnExit(context);
        DestroySelf();
    }

    public void ShowMovie()
    {
        videoName.text = videoInfo.videoName;
        // POINT and CHILD videos differ only in the server folder; any other type shows the name
        // but starts nothing.
        switch (videoInfo.videoType)
        {
            case MediaEntity.VideoType.POINT:
                DownloadVideo.Instance.DisplayVideo(videoInfo, mediaPlayer, HttpUtils.IP + "/video/v1/");
                break;
            case MediaEntity.VideoType.CHILD:
                DownloadVideo.Instance.DisplayVideo(videoInfo, mediaPlayer, HttpUtils.IP + "/video/v3/");
                break;
        }
    }

    void OnMediaPlayerEvent(MediaPlayer mp, MediaPlayerEvent.EventType et, ErrorCode errorCode)
    {
        switch (et)
        {
            case MediaPlayerEvent.EventType.FirstFrameReady:
                break;
            case MediaPlayerEvent.EventType.Started:
                isPlaying = true;
                break;
            case MediaPlayerEvent.EventType.FinishedPlaying:
                isPlaying = false;
                break;
        }
    }

    public void OnClickRetryBtn()
    {
        if (isPlaying)
        {
            return;
        }
        // Set before Play so that a second tap before the Started event does not rewind again.
        isPlaying = true;
        mediaPlayer.Control.Rewind();
        mediaPlayer.Control.Play();
    }

    public override void OnClickReturnBtn()
    {
        videoName.text = string.Empty;
        mediaPlayer.Stop();
        mediaPlayer.CloseVideo();
        Singleton<ContextManager>.Instance.Pop(true);
    }
}
