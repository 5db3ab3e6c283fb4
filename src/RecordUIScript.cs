/*
 * Runs the voice-question flow on the main screen: it starts the native recorder, shows listening
 * prompts and acts on the recognised text. ClickRecordVoice sends a guest to login, ignores taps
 * while isRecording is set, then drives the model through mainUIView before calling
 * NativeScript.StartRecord. HandleResult searches points and point groups by substring and opens
 * the first match; otherwise it asks the server for pre-questions. An empty, null or failed reply
 * falls to HandleRequestFail, which tries an exact disease name and then a robot answer.
 * StopRecord, RecordError and a non-empty HandleResult each clear isRecording so the next tap is
 * accepted.
 */
using DG.Tweening;
using System.Collections;
using System.Collections.Generic;
using UIFramework;
using UnityEngine;
using UnityEngine.UI;

public class RecordUIScript : MonoBehaviour {

    public MainUIView mainUIView;
    public Text tip2;
    public Text tip3;
    public Image shadow;
    public Image recording;
    public GameObject RecordTipBg;
    public Text RecordInfo;
    public GameObject[] RecordTips = new GameObject[3];
    private float animationTime = 1.2f;

    private Sequence s;

    private bool isRecording = false;

    /// <summary>
    /// Sets the listening status text and reveals the three prompts one second apart through
    /// ShowSpeekTip.
    /// </summary>
    public void StartRecord()
    {
        NativeScript.CheckAuthInfo("2");
        SetCycleShow(true);
        StartCoroutine(ShowSpeekTip());
        tip2.gameObject.SetActive(false);
        tip3.gameObject.SetActive(false);
        shadow.gameObject.SetActive(true);
        recording.gameObject.SetActive(true);
    }

    /// <summary>
    /// Deactivating the object last also stops any coroutine still running on this component, such
    /// as the remaining steps of ShowSpeekTip.
    /// </summary>
    public void StopRecord()
    {
        mainUIView.GetModelControl().InitAction();
        shadow.gameObject.SetActive(false);
        recording.gameObject.SetActive(false);
        ResetTips(); //循环停止
        isRecording = false;
        this.gameObject.SetActive(false);
    }

    public void RecordError()
    {
        tip2.gameObject.SetActive(true);
        shadow.gameObject.SetActive(false);
        recording.gameObject.SetActive(false);
        StartCoroutine(handleTips());
        ResetTips(); //循环停止
        isRecording = false;
        mainUIView.GetModelControl().InitAction();
        NativeScript.CheckAuthInfo("2");

        this.gameObject.SetActive(false);
    }
    IEnumerator ShowSpeekTip() //开始录音效果
    {
        RecordTipBg.SetActive(true);
        RecordTips[0].SetActive(true);
        yield return new WaitForSeconds(1.0f);
        RecordTips[1].SetActive(true);
        yield return new WaitForSeconds(1.0f);
        RecordTips[2].SetActive(true);
    }

    public void SetCycleShow(bool show)
    {
        if (show)
        {
            RecordInfo.text = "我在听，请讲话";
        }
        else
        {
            RecordInfo.text = "点我提问";
        }
    }

    /// <summary>
    /// Returns the three prompts to hidden, position (0, -370, 0) and unit scale, and sets the
    /// status text back to the idle prompt, so the next recording starts from the same layout.
    /// </summary>
    public void ResetTips()
    {
        RecordTipBg.SetActive(false);
        for (int i = 0; i < RecordTips.Length; i++)
        {
            RecordTips[i].SetActive(false);
            RecordTips[i].transform.localPosition = new Vector3(0, -370, 0);
            RecordTips[i].transform.localScale = Vector3.one;
        }
        RecordInfo.text = "点我提问";
    }
    private IEnumerator ShowCycle(float resettime, float saclefrom, GameObject item, float duration) //重置循环物体
    {
        item.SetActive(true);
        item.transform.DOScale(1.0f, duration);
        yield return new WaitForSeconds(resettime);
        item.transform.localScale = new Vector3(saclefrom, saclefrom, saclefrom);
    }
    /// <summary>
    /// The model step depends on its phase. If Helper.isDAIJI accepts the current phase, the code
    /// runs action 1 and then Listen(0). If the previous phase is not 1, it runs InitAction and
    /// then Listen after 1.5 seconds. Otherwise it runs action 21 at once unless the model type is
    /// OLD_DOC. Past the two guards, recording starts in every case.
    /// </summary>
    public void ClickRecordVoice()
    {
        if (UserManager.Instance.loginType != UserManager.LoginType.USER_LOGIN)
        {
            Singleton<ContextManager>.Instance.Push(new LoginView.LoginContext(), true);
            return;
        }

        if (isRecording)
        {
            return;
        }
        this.gameObject.SetActive(true);
        if (Helper.isDAIJI(mainUIView.GetModelControl().FrGetCurrentPhase()))
        {
            mainUIView.GetModelControl().HandleAction(1);
            StartCoroutine(Listen(0));
        }
        else if (mainUIView.GetModelControl().FrGetPreviousPhase() != 1)
        {
            mainUIView.GetModelControl().InitAction();
            StartCoroutine(Listen(1.5f));
        }
        else if (mainUIView.GetModelControl().GetLocalModelType() != GlobalInfo.ModelType.OLD_DOC)
        {
            mainUIView.GetModelControl().HandleAction(21);
        }

        NativeScript.StartRecord();
        isRecording = true;
    }

    IEnumerator waitme(int a)
    {
        yield return new WaitForSeconds(a);
        StopRecord();
        HandleResult("感冒");
    }

    public void HandleResult(string value)
    {
        Debug.Log("HandleResult : " + value);
        // Empty text returns at once and changes nothing.
        if (value.Equals(string.Empty))
        {
            return;
        }
        List<HistoryData> searchList = new List<HistoryData>();

        // Matching is by substring, and point matches are added before point-group matches, so
        // searchList[0] is a point whenever any point name contains the text.
        for (int i = 0; i < App.getInstance().points.Count; i++)
        {
            if (App.getInstance().points[i].description_name.Contains(value))
            {
                HistoryData pointData = new HistoryData();
                pointData.type = 1;
                pointData.pointData = App.getInstance().points[i];
                searchList.Add(pointData);
            }
        }
        for (int i = 0; i < App.getInstance().pointDataGroups.Count; i++)
        {
            if (App.getInstance().pointDataGroups[i].name.Contains(value))
            {
                HistoryData historyData = new HistoryData();
                historyData.type = 3;
                historyData.pointDataGroup = App.getInstance().pointDataGroups[i];
                searchList.Add(historyData);
            }
        }
        if (s!=null)
            s.Pause();
        if (shadow.gameObject.activeSelf)
        {
            shadow.gameObject.SetActive(false);
        }
        if (recording.gameObject.activeSelf)
        {
            recording.gameObject.SetActive(false);
        }
        isRecording = false;
        if (searchList.Count > 0)
        {
            mainUIView.GetModelControl().HideCurPoints();
            Singleton<ContextManager>.Instance.Push(new PointSearchView.PointSearchContext(searchList[0].pointData, searchList[0].pointDataGroup, UIType.SearcherView), true);
        }
        else if ("体质测试".Equals(value))
        {
            InquiryHelper.StartTzInquiry();
        }
        else
        {
            RequestPreQuestion(value);
        }
    }

    private void RequestPreQuestion(string value)
    {
        UILoading.Display();
        // A null list, an empty list and the error callback all end in HandleRequestFail with the
        // same text.
        HttpClientManager.Instance.RequestPreQuestion(value, delegate (List<InquiryEntity.PreQuestion> result)
        {
            UILoading.Hide();
            if (result != null)
            {
                if (result.Count == 0)
                {
                    HandleRequestFail(value);
                }
                else
                { 
                    Singleton<ContextManager>.Instance.Push(new InquiryPreView.InquiryPreContext(result), true);
                }
            }
            else
            {
                HandleRequestFail(value);
            }
        }, delegate (int errorCode, string errorMsg)
        {
            UILoading.Hide();
            HandleRequestFail(value);
        });
    }
    private void HandleRequestFail(string value)
    {   
        List<HistoryData> searchList = new List<HistoryData>();
        for (int i = 0; i < App.getInstance().diseaseDatas.Count; i++)
        {
            // Unlike the search in HandleResult, disease names must equal the text exactly.
            if (App.getInstance().diseaseDatas[i].diseaseName.Equals(value))
            {
                HistoryData historyData = new HistoryData();
                historyData.type = 2;
                historyData.diseaseData = App.getInstance().diseaseDatas[i];
                searchList.Add(historyData);
            }
        }
        if (searchList.Count > 0)
        {
            mainUIView.GetModelControl().HideCurPoints();
            Singleton<ContextManager>.Instance.
                Push(new DiseaseSearchView
                .DiseaseSearchContext(searchList[0].diseaseData, UIType.MainUIView), true);
            // The disease that was opened is also recorded through InsetHistoryPoint.
            App.getInstance().InsetHistoryPoint(searchList[0]);
        }
        else
        {
            // GetRobotAnswer returns its answer directly, and that answer is passed to
            // NativeScript.StartCompose.
            string answer =  HttpClientManager.Instance.GetRobotAnswer(value);

            NativeScript.StartCompose(answer);
        }
    }

    IEnumerator handleTips()
    {
        yield return new WaitForSeconds(2f);
        tip2.gameObject.SetActive(false);
        tip3.gameObject.SetActive(false);
    }

    /// <summary>
    /// Waits the given number of seconds, then triggers model action 21 unless the model type is
    /// OLD_DOC.
    /// </summary>
    IEnumerator Listen(float time)
    {
        yield return new WaitForSeconds(time);
        if (mainUIView.GetModelControl().GetLocalModelType() == GlobalInfo.ModelType.OLD_DOC)
        {   
        }
        else
        {
            mainUIView.GetModelControl().HandleAction(21);
        }
    }
}
