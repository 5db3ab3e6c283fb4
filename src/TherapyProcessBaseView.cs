/*
 * Runs a step-by-step therapy screen. For each entry in therapyDatas it shows a point, scrolls to
 * a method, runs a timed countdown, then moves on to the next entry or to a finish screen.
 * HandleTherapy is a state machine in which each state is a separate coroutine started by name
 * through MethodName. A state ends by starting the next one, either directly or from a tween
 * callback, a media player FinishedPlaying event or CountDownOk. The therapy_show_model preference
 * picks an image path (value 1) or a video path (any other value). posIndex is the shared cursor
 * that Init loads from, and the return, skip and retry buttons stop the pending state, adjust it
 * and restart at INIT, while virtual hooks ending in Extra let a subclass add animation and sound
 * at fixed points.
 */
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using RenderHeads.Media.AVProVideo;
using static TherapyEntity;
using static TherapyType;
using UIFramework;
using UnityEngine;
using UnityEngine.UI;

public class TherapyProcessBaseView : BaseView
{
    public TherapyInfo therapyInfo;
    /// <summary>
    /// Entries shown in order, one per point; a subclass fills this before calling base OnEnter,
    /// since INIT indexes it by posIndex.
    /// </summary>
    public List<TherapyData> therapyDatas = new List<TherapyData>();

    /// <summary>
    /// Seconds each image stays up in the image path, used for both the point image and the method
    /// image.
    /// </summary>
    private int picShowTime = 2;

    public MediaPlayer posMediaPlayer;
    public DisplayUGUI posDisplayUGUI;
    public Image posImg;
    public MediaPlayer methodMediaPlayer;
    public DisplayUGUI methodDisplayUGUI;
    public Image methodImg;
    public GameObject posPanel;
    public GameObject methodPanel;

    public Button retryPosBtn;

    public GameObject content;

    public GameObject progressPanel;
    public Button progressBtn;
    public GameObject finishPanel;
    public Text stopText;
    public Image progressImg;

    public Text posText;
    public Text numText;
    public Text posTitle;
    public Text methodTitle;

    /// <summary>
    /// Index of the current entry in therapyDatas; it goes up on countdown finish and on skip, down
    /// on return, and reaching therapyDatas.Count ends the run.
    /// </summary>
    protected int posIndex = 0;
    /// <summary>
    /// Pause state toggled by OnClickStopBtn and reset to false by Init for each entry.
    /// </summary>
    private bool isStop;

    /// <summary>
    /// Progress fill added per CountDown call, set to 1 / MAX_METHOD_TIME in INIT.
    /// </summary>
    private float scale;

    public Text finishTips;

    /// <summary>
    /// Last state entered; Init reads it to skip loading an entry once FINISH is reached.
    /// </summary>
    private HandleStatus curHandleStatus;

    /// <summary>
    /// States of HandleTherapy: the image path runs the POINT_IMG and METHOD_IMG states, the video
    /// path the POINT_MEDIA and METHOD_MEDIA states, and both join at METHOD_COUNT_DOWN.
    /// </summary>
    public enum HandleStatus
    {
        INIT,
        POINT_IMG_SHOW,
        POINT_IMG_SHOW_FINISH,
        METHOD_IMG_SCROLL,
        METHOD_IMG_SHOW,
        METHOD_IMG_SHOW_FINISH,
        POINT_MEDIA_PLAY,
        POINT_MEDIA_PLAY_FINISH,
        METHOD_MEDIA_SCROLL,
        METHOD_MEDIA_PLAY,
        METHOD_MEDIA_PLAY_FINISH,
        METHOD_COUNT_DOWN,
        METHOD_COUNT_DOWN_FINISH,
        FINISH,
    }

    /// <summary>
    /// Name passed to every StartCoroutine and StopCoroutine call for the state machine; it must
    /// match the HandleTherapy method name, since Unity finds the coroutine by this string.
    /// </summary>
    public const string MethodName = "HandleTherapy";

    private float height;
    public TherapyCDPanel therapyCDPanel;

    /// <summary>
    /// Guards ArriveWarningTime so the warning hook fires at most once per entry; Init clears it.
    /// </summary>
    private bool isPlayHxjFinishVoice;

    public override void OnEnter(BaseContext context)
    {
        base.OnEnter(context);

        // Both players share one handler, which tells them apart by GameObject name.
        posMediaPlayer.Events.AddListener(OnMediaPlayerEvent);
        methodMediaPlayer.Events.AddListener(OnMediaPlayerEvent);

        height = posPanel.GetComponent<RectTransform>().rect.height;

        StartCoroutine(MethodName, HandleStatus.INIT);
    }

    public override void OnExit(BaseContext context)
    {
        base.OnExit(context);

        posMediaPlayer.Events.RemoveListener(OnMediaPlayerEvent);
        methodMediaPlayer.Events.RemoveListener(OnMediaPlayerEvent);

        // Clears what is held under the PIC_THERAPY_TAG key, the key used for every image load in
        // this class.
        AsyncImageDownload.Instance.ClearImageTexture2D("PIC_THERAPY_TAG");
        DestroySelf();
    }

    private void OnMediaPlayerEvent(MediaPlayer mp, MediaPlayerEvent.EventType et, ErrorCode errorCode)
    {
        switch (et)
        {
            case MediaPlayerEvent.EventType.Started:
                break;
            case MediaPlayerEvent.EventType.FirstFrameReady:
                break;
            case MediaPlayerEvent.EventType.FinishedPlaying:

                // Dispatch relies on the scene object names PosMediaPlayer and MethodMediaPlayer;
                // these events are the video path's only way past POINT_MEDIA_PLAY and
                // METHOD_MEDIA_PLAY, so renaming either object stops it from advancing.
                if (mp.gameObject.name.Equals("PosMediaPlayer"))
                {
                    StartCoroutine(MethodName, HandleStatus.POINT_MEDIA_PLAY_FINISH);
                }
                else if (mp.gameObject.name.Equals("MethodMediaPlayer"))
                {
                    StartCoroutine(MethodName, HandleStatus.METHOD_MEDIA_PLAY_FINISH);
                }

                break;
        }
    }

    /// <summary>
    /// Each call handles one state and then starts the call for the next state or leaves that to a
    /// callback. Code before the first yield runs inside StartCoroutine itself, so curHandleStatus
    /// and showType are set at once.
    /// </summary>
    IEnumerator HandleTherapy(HandleStatus handleStatus)
    {
        Debug.Log("handleStatus : " + handleStatus);
        // Set before any yield so that Init, called from FINISH, already sees FINISH and skips
        // reading therapyDatas[posIndex], which by then equals Count.
        curHandleStatus = handleStatus;
        int showType = PreferUtils.GetInt("therapy_show_model");
        switch (handleStatus)
        {
            case HandleStatus.INIT:

                yield return new WaitForSeconds(0f);
                Init();
                // Computed after Init, which sets the entry's max time. For therapy_time 5,
                // SetMaxMethodTime gets 300, and if MAX_METHOD_TIME then holds 300, each CountDown
                // adds 1/300, so 300 calls fill the bar.
                scale = 1f / therapyCDPanel.MAX_METHOD_TIME;

                // Only value 1 takes the image path; any other value takes the video path.
                if (showType == 1)
                {
                    posImg.gameObject.SetActive(true);
                    methodImg.gameObject.SetActive(true);
                    posDisplayUGUI.gameObject.SetActive(false);
                    methodDisplayUGUI.gameObject.SetActive(false);
                    StartCoroutine(MethodName, HandleStatus.POINT_IMG_SHOW);
                }
                else
                {
                    posImg.gameObject.SetActive(false);
                    methodImg.gameObject.SetActive(false);
                    posDisplayUGUI.gameObject.SetActive(true);
                    methodDisplayUGUI.gameObject.SetActive(true);
                    StartCoroutine(MethodName, HandleStatus.POINT_MEDIA_PLAY);
                }

                break;
            case HandleStatus.POINT_IMG_SHOW:

                yield return new WaitForSeconds(0f);
                StartCoroutine(MethodName, HandleStatus.POINT_IMG_SHOW_FINISH);

                break;

            case HandleStatus.POINT_IMG_SHOW_FINISH:

                // Keeps the point image visible for picShowTime seconds before scrolling to the
                // method.
                yield return new WaitForSeconds(picShowTime);
                StartCoroutine(MethodName, HandleStatus.METHOD_IMG_SCROLL);

                break;

            case HandleStatus.METHOD_IMG_SCROLL:

                methodPanel.SetActive(true);

                StartScrollExtra();

                therapyCDPanel.Show();

                AsyncImageDownload.Instance.SetImageFromNet("PIC_THERAPY_TAG", HttpUtils.IP + "/video/Therapy/" + therapyDatas[posIndex].therapy_img,
                               methodImg, null, null);

                // Scrolls content up 650 units over 0.5 s to reveal the method panel; the next
                // state starts from the tween's completion, not from this coroutine.
                content.gameObject.transform.DOLocalMoveY(650, 0.5f).OnComplete(() =>
                {
                    StartCoroutine(MethodName, HandleStatus.METHOD_IMG_SHOW);
                });

                break;
            case HandleStatus.METHOD_IMG_SHOW:

                yield return new WaitForSeconds(picShowTime);
                StartCoroutine(MethodName, HandleStatus.METHOD_IMG_SHOW_FINISH);

                break;
            case HandleStatus.METHOD_IMG_SHOW_FINISH:

                yield return new WaitForSeconds(1f);
                StartCoroutine(MethodName, HandleStatus.METHOD_COUNT_DOWN);

                break;
            case HandleStatus.POINT_MEDIA_PLAY:

                // Starts playback 2 s after Init opened the point video; the path continues only
                // when the FinishedPlaying event arrives for PosMediaPlayer.
                yield return new WaitForSeconds(2);
                if (!posMediaPlayer.Control.IsPlaying())
                {
                    posMediaPlayer.Control.Play();
                }

                break;
            case HandleStatus.POINT_MEDIA_PLAY_FINISH:

                // The retry button appears only once the point video has ended, and Init hides it
                // again.
                retryPosBtn.gameObject.SetActive(true);
                yield return new WaitForSeconds(1f);
                StartCoroutine(MethodName, HandleStatus.METHOD_MEDIA_SCROLL);

                break;
            case HandleStatus.METHOD_MEDIA_SCROLL:

                yield return new WaitForSeconds(0f);
                methodPanel.SetActive(true);

                StartScrollExtra();

                therapyCDPanel.Show();

                // Opened without autoplay; METHOD_MEDIA_PLAY starts it 1 s after the scroll
                // completes.
                methodMediaPlayer.OpenVideoFromFile(MediaPlayer.FileLocation.AbsolutePathOrURL, HttpUtils.IP + "/video/Therapy/" + therapyDatas[posIndex].therapy_url, false);

                content.gameObject.transform.DOLocalMoveY(650, 0.5f).OnComplete(() =>
                {
                    StartCoroutine(MethodName, HandleStatus.METHOD_MEDIA_PLAY);
                });

                break;
            case HandleStatus.METHOD_MEDIA_PLAY:

                yield return new WaitForSeconds(1f);
                methodMediaPlayer.Control.Play();

                break;
            case HandleStatus.METHOD_MEDIA_PLAY_FINISH:

                yield return new WaitForSeconds(1f);
                StartCoroutine(MethodName, HandleStatus.METHOD_COUNT_DOWN);

                break;
            case HandleStatus.METHOD_COUNT_DOWN:

                yield return new WaitForSeconds(0f);

                // The hook runs first, then the countdown starts; the path continues when
                // CountDownOk is called, which starts METHOD_COUNT_DOWN_FINISH.
                MethodCountDownExtra();

                progressBtn.interactable = true;
                progressBtn.gameObject.SetActive(true);
                Debug.Log("max time : " + therapyCDPanel.MAX_METHOD_TIME);

                therapyCDPanel.StartCountDown();

                break;

            case HandleStatus.METHOD_COUNT_DOWN_FINISH:

                // Incremented after the wait, which a skip may cancel, so the check below tests
                // whether a next point exists.
                yield return new WaitForSeconds(2f);
                posIndex++;
                if (therapyDatas.Count == posIndex)
                {
                    StartCoroutine(MethodName, HandleStatus.FINISH);
                }
                else
                {
                    StartCoroutine(MethodName, HandleStatus.INIT);
                }

                break;

            case HandleStatus.FINISH:

                // Init here only resets controls, sound and players, because curHandleStatus is
                // already FINISH.
                Init();
                methodPanel.SetActive(true);

                progressPanel.SetActive(false);
                progressBtn.interactable = false;
                progressBtn.gameObject.SetActive(false);
                finishPanel.SetActive(true);

                FinishExtra();

                // The finish panel stays for 8 s before Finish replaces this view.
                yield return new WaitForSeconds(8f);
                Finish();

                break;
        }
    }

    /// <summary>
    /// Resets controls, pause state, progress, panels, sounds and both players, then loads the
    /// entry at posIndex into the labels and the image or video for the current mode. Callers must
    /// keep posIndex inside therapyDatas unless curHandleStatus is FINISH.
    /// </summary>
    void Init()
    {
        int showType = PreferUtils.GetInt("therapy_show_model");
        StopCoroutine("CountDown");
        progressBtn.interactable = false;
        progressBtn.gameObject.SetActive(false);
        retryPosBtn.gameObject.SetActive(false);

        isStop = false;
        stopText.text = "暂停";
        progressImg.fillAmount = 0f;
        therapyCDPanel.Hide();
        methodPanel.SetActive(false);
        isPlayHxjFinishVoice = false;

        InitExtra();

        CloseAllSound();

        if (posMediaPlayer.Control.IsPlaying())
        {
            posMediaPlayer.Control.Stop();
        }
        if (methodMediaPlayer.Control.IsPlaying())
        {
            methodMediaPlayer.Control.Stop();
        }

        if (curHandleStatus != HandleStatus.FINISH)
        {
            // therapy_time is multiplied by 60, so an entry with 3 gives 180.
            therapyCDPanel.SetMaxMethodTime(therapyDatas[posIndex].therapy_time * 60);
            posText.text = therapyDatas[posIndex].data_name;
            // Two-digit numbering: posIndex 0 shows 01, posIndex 9 shows 10 and posIndex 99 shows
            // 100.
            numText.text = posIndex + 1 < 10 ? "0" + (posIndex + 1).ToString() : (posIndex + 1).ToString();

            // The machine type is the first entry of curTurnList, or TYPE_AIJIU when the list is
            // empty; TYPE_AIJIU loads from different server folders than the other types.
            TherapyMachineType curMachineType = TherapyMachineType.TYPE_AIJIU;
            if (therapyInfo.curTurnList.Count > 0)
            {
                curMachineType = therapyInfo.curTurnList[0];
            }

            if (showType == 1)
            {
                if (curMachineType == TherapyMachineType.TYPE_AIJIU)
                {
                    AsyncImageDownload.Instance.SetImageFromNet("PIC_THERAPY_TAG", HttpUtils.IP + "/video/point/print/" + therapyDatas[posIndex].data_img, posImg, null, null);
                }
                else
                {
                    AsyncImageDownload.Instance.SetImageFromNet("PIC_THERAPY_TAG", HttpUtils.IP + "/video/Therapy/" + therapyDatas[posIndex].data_img, posImg, null, null);
                }
            }
            else
            {
                if (curMachineType == TherapyMachineType.TYPE_AIJIU)
                {
                    DebugUtils.Log("aijiu : " + HttpUtils.IP + "/video/v1/" + therapyDatas[posIndex].data_url);
                    posMediaPlayer.OpenVideoFromFile(MediaPlayer.FileLocation.AbsolutePathOrURL, HttpUtils.IP + "/video/v1/" + therapyDatas[posIndex].data_url, false);
                }
                else
                {
                    DebugUtils.Log("other : " + HttpUtils.IP + "/video/Therapy/" + therapyDatas[posIndex].data_url);
                    posMediaPlayer.OpenVideoFromFile(MediaPlayer.FileLocation.AbsolutePathOrURL, HttpUtils.IP + "/video/Therapy/" + therapyDatas[posIndex].data_url, false);
                }
            }

            // Moves content back to y 0 at once, undoing the 650 scroll from the previous entry.
            content.gameObject.transform.DOLocalMoveY(0, 0);

        }
    }

    /// <summary>
    /// At the first entry, returns to the info view for the same therapyInfo; otherwise stops the
    /// pending state and restarts INIT one entry back.
    /// </summary>
    public override void OnClickReturnBtn()
    {
        CloseAllSound();
        if (posIndex == 0)
        {
            ContextManager.Instance.Pop(false);
            ContextManager.Instance.Push(new TherapyInfoView.TherapyInfoContext(therapyInfo), true);
        }
        else
        {
            StopCoroutine(MethodName);
            posIndex--;
            StartCoroutine(MethodName, HandleStatus.INIT);
        }
    }

    /// <summary>
    /// Hook run when FINISH shows the finish panel, before the 8 s wait.
    /// </summary>
    public virtual void FinishExtra()
    {
    }

    /// <summary>
    /// Removes the first entry of curTurnList, the type Init reads, then replaces this view with
    /// the finish view. Reached after FINISH's wait, or straight from a confirmed skip of the last
    /// entry.
    /// </summary>
    private void Finish()
    {
        CloseAllSound();
        if (therapyInfo.curTurnList.Count > 0)
        {
            therapyInfo.curTurnList.RemoveAt(0);
        }

        ContextManager.Instance.Pop(false);
        ContextManager.Instance.Push(new TherapyFinishView.TherapyFinishContext(therapyInfo), true);
    }

    /// <summary>
    /// Hook run when the method panel is shown, before the scroll, in both paths.
    /// </summary>
    public virtual void StartScrollExtra()
    {
    }

    /// <summary>
    /// Hook run at most once per entry, by ArriveWarningTime.
    /// </summary>
    public virtual void ArrivedWarningTimeExtra()
    {
    }

    /// <summary>
    /// Hook run by CountDownOk before METHOD_COUNT_DOWN_FINISH starts.
    /// </summary>
    public virtual void CountDownOkExtra()
    {
    }

    /// <summary>
    /// Hook run at the start of METHOD_COUNT_DOWN, before the countdown starts.
    /// </summary>
    public virtual void MethodCountDownExtra()
    {
    }

    /// <summary>
    /// Hook run by Init after controls are reset and before sounds are stopped.
    /// </summary>
    public virtual void InitExtra()
    {
    }

    /// <summary>
    /// Stops the WARNING sound plus whatever the subclass hook stops.
    /// </summary>
    private void CloseAllSound()
    {
        SoundManager.Instance.StopSound(SoundManager.AudioName.WARNING);
        CloseAllSoundExtra();
    }

    public virtual void CloseAllSoundExtra()
    {
    }

    /// <summary>
    /// Asks for confirmation; the action is stored on UIMsgDialog and replaces any earlier action.
    /// On confirm, the pending state is stopped and posIndex moves on. Past the last entry, Finish
    /// runs directly, without the FINISH state's panel and wait.
    /// </summary>
    public void OnClickSkipBtn()
    {
        UIMsgDialog.Display(UIMsgDialog.Type.Warning, "确认跳过此步骤？");
        UIMsgDialog.OnClickOkAction = () =>
        {
            StopCoroutine(MethodName);
            posIndex++;
            if (therapyDatas.Count == posIndex)
            {
                Finish();
            }
            else
            {
                StartCoroutine(MethodName, HandleStatus.INIT);
            }

        };
    }

    /// <summary>
    /// Replays the point video from the start and re-runs INIT for the same point, in place of
    /// whichever state is pending.
    /// </summary>
    public void OnClickRetryPointBtn()
    {
        // Scrolls back over 0.5 s; Init, run from INIT, then sets y to 0 again.
        content.gameObject.transform.DOLocalMoveY(0, 0.5f);
        retryPosBtn.gameObject.SetActive(false);
        methodMediaPlayer.Control.Stop();
        posMediaPlayer.Control.Rewind();
        StopCoroutine(MethodName);
        StartCoroutine(MethodName, HandleStatus.INIT);
    }

    public void ArriveWarningTime()
    {
        // Only the first call per entry reaches the hook.
        if (!isPlayHxjFinishVoice)
        {
            ArrivedWarningTimeExtra();
            isPlayHxjFinishVoice = true;
        }
    }

    /// <summary>
    /// Adds one step of scale to the progress fill on each call.
    /// </summary>
    public void CountDown()
    {
        progressImg.fillAmount += scale;
    }

    /// <summary>
    /// Fills the bar fully rather than relying on the sum of the steps, then moves to
    /// METHOD_COUNT_DOWN_FINISH.
    /// </summary>
    public void CountDownOk()
    {
        progressImg.fillAmount = 1;
        CountDownOkExtra();
        StartCoroutine(MethodName, HandleStatus.METHOD_COUNT_DOWN_FINISH);
    }

    /// <summary>
    /// Toggles pause. Only showType 0 touches the method video, and a resume plays it only if it is
    /// paused and not finished, so a video that already ended is not restarted. The countdown
    /// resumes or stops after the hook.
    /// </summary>
    public void OnClickStopBtn()
    {
        int showType = PreferUtils.GetInt("therapy_show_model");
        if (isStop)
        {
            isStop = false;
            stopText.text = "暂停";
            if (showType == 0)
            {
                if (methodMediaPlayer.Control.IsPaused() && !methodMediaPlayer.Control.IsFinished())
                {
                    methodMediaPlayer.Control.Play();
                }
            }

            ContinueExtra();
            therapyCDPanel.StartCountDown();

        }
        else
        {
            isStop = true;
            stopText.text = "继续";

            if (showType == 0)
            {
                if (methodMediaPlayer.Control.IsPlaying())
                {
                    methodMediaPlayer.Control.Pause();
                }
            }
            StopExtra();
            therapyCDPanel.StopCountDown();
        }
    }

    /// <summary>
    /// Hook run on resume, before the countdown restarts.
    /// </summary>
    public virtual void ContinueExtra()
    {

    }

    /// <summary>
    /// Hook run on pause, before the countdown stops.
    /// </summary>
    public virtual void StopExtra()
    {
    }
}
