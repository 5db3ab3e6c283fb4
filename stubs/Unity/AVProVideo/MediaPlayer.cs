// Stands in for the AVProVideo plug-in (RenderHeads.Media.AVProVideo): nothing is decoded or drawn.
// A MediaPlayer opens a file that exists, or a URL that answers (fetched through the HTTP
// stand-in); playing raises Started and FirstFrameReady (once a video), and FinishedPlaying when
// the clip's time has run on the frame loop. A file or URL that can't be had raises Error.
using System.IO;
using UnityEngine.Events;
using UnityEngine.Networking;
using UnityEngine;

namespace RenderHeads.Media.AVProVideo
{
    public enum ErrorCode
    {
        None,
        LoadFailed
    }

    public class MediaPlayerEvent : UnityEvent<MediaPlayer, MediaPlayerEvent.EventType, ErrorCode>
    {
        public enum EventType
        {
            Started,
            FirstFrameReady,
            FinishedPlaying,
            Error
        }
    }

    public interface IMediaControl
    {
        void Play();
        void Pause();
        void Stop();
        void Rewind();
        bool IsPlaying();
        bool IsPaused();
        bool IsFinished();
    }

    public class MediaPlayer : MonoBehaviour, IMediaControl
    {
        public enum FileLocation
        {
            AbsolutePathOrURL
        }

        /// <summary>Seconds a clip plays: the videos can't be decoded here to tell their length.</summary>
        public static float ClipLength = 1f;

        private UnityWebRequest loading;
        private AsyncOperation sent;
        private bool loaded, playing, paused, finished, startRaised, autoPlay;
        private float time;

        public MediaPlayerEvent Events { get; } = new MediaPlayerEvent();

        public IMediaControl Control { get { return this; } }

        public bool OpenVideoFromFile(FileLocation location, string path, bool autoStart = true)
        {
            CloseVideo();
            autoPlay = autoStart;
            if (path.StartsWith("http://") || path.StartsWith("https://"))
            {
                loading = UnityWebRequest.Get(path);
                sent = loading.SendWebRequest();
            }
            else
            {
                Loaded(File.Exists(path));
            }
            return true;
        }

        public void Stop()
        {
            Control.Stop();
        }

        public void CloseVideo()
        {
            if (loading != null)
            {
                loading.Abort();
                loading = null;
            }
            loaded = playing = paused = finished = startRaised = false;
            time = 0;
        }

        void Update()
        {
            if (loading != null && sent.isDone)
            {
                UnityWebRequest request = loading;
                loading = null;
                Loaded(!request.isNetworkError && !request.isHttpError);
            }
            if (!playing)
            {
                return;
            }
            time += Time.deltaTime;
            if (time >= ClipLength)
            {
                playing = false;
                finished = true;
                Events.Invoke(this, MediaPlayerEvent.EventType.FinishedPlaying, ErrorCode.None);
            }
        }

        private void Loaded(bool ok)
        {
            if (!ok)
            {
                Events.Invoke(this, MediaPlayerEvent.EventType.Error, ErrorCode.LoadFailed);
                return;
            }
            loaded = true;
            if (autoPlay)
            {
                Control.Play();
            }
        }

        void IMediaControl.Play()
        {
            if (!loaded || playing || finished)
            {
                return;
            }
            playing = true;
            paused = false;
            if (!startRaised)
            {
                startRaised = true;
                Events.Invoke(this, MediaPlayerEvent.EventType.Started, ErrorCode.None);
                Events.Invoke(this, MediaPlayerEvent.EventType.FirstFrameReady, ErrorCode.None);
            }
        }

        void IMediaControl.Pause()
        {
            paused = playing;
            playing = false;
        }

        void IMediaControl.Stop()
        {
            Control.Pause();
        }

        void IMediaControl.Rewind()
        {
            time = 0;
            finished = false;
        }

        bool IMediaControl.IsPlaying() { return playing; }

        bool IMediaControl.IsPaused() { return paused; }

        bool IMediaControl.IsFinished() { return finished; }
    }

    /// <summary>Shows a MediaPlayer's picture on the canvas; here there is none to show.</summary>
    public class DisplayUGUI : UnityEngine.UI.Graphic
    {
    }
}
