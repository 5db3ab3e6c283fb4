/*
 * Sends analytics and module-info requests as fire-and-forget GET coroutines on one persistent
 * component. Each request method builds a parameter dictionary, resolves its URL through
 * HttpUtils, gets an enumerator from HttpNetUtils.AnsyGetRequest and starts it here, ignoring
 * failures. StartRecordLearn stores a start stamp that StopRecordLearn subtracts from the current
 * time, so they must be called in that order before the duration goes out through
 * RequestLearnData.
 */
using LitJson;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class HttpAnalysisManager : HttpBaseManager
{
    private static HttpAnalysisManager _instance;

    public static HttpAnalysisManager Instance
    {
        get
        {
            // Created lazily on first access; DontDestroyOnLoad keeps the object across scene
            // loads, so coroutines started on it survive scene changes.
            if (_instance == null)
            {
                var go = new GameObject("HttpAnalysisManager");
                _instance = go.AddComponent<HttpAnalysisManager>();
                DontDestroyOnLoad(go);
            }

            return _instance;
        }
    }

    public void RequestOpenModuleInfo(string moduleName)
    {
        string url = HttpUtils.GetUrl(HttpUtils.GET_MODULE_OPENINFO);
        Dictionary<string, object> SendDic = new Dictionary<string, object>();
        SendDic.Add("type", moduleName);
        SendDic.Add("udid", NativeScript.GetUDID());
        // Only a zero error code is logged; other codes and network failures are dropped.
        IEnumerator Coroutine = HttpNetUtils.Instance.AnsyGetRequest(url, SendDic, delegate (string result)
        {
            Response response = JsonMapper.ToObject<Response>(result);
            int code = response.GetErrorCode();
            if (code == 0)
            {
                DebugUtils.Log("send module info success");
            }
        }, delegate (bool maintenance)
        {

        });
        StartCoroutine(Coroutine);
    }

    #region 数据统计发送
    public void RequestReportStart(Dictionary<string,object> SendDic)
    {
        string url = HttpUtils.GetUrl(HttpUtils.SEND_STATISTICAL_START);
        IEnumerator Coroutine = HttpNetUtils.Instance.AnsyGetRequest(url, SendDic, delegate (string result)
        {

        }, delegate (bool maintenance)
        {

        });
        StartCoroutine(Coroutine);
    }
    #endregion

    #region
    
    private bool HasIllInessOpened = false;
    private bool HasPointsOpened = false;
    private bool HasChildOpen = false;

    #endregion


    //计时逻辑
    private long startLearnTime;
    public void StartRecordLearn()
    {
        Debug.Log("StartRecordLearn");
        // Division by 1000 happens before the subtraction in StopRecordLearn, e.g. 12999 and 14000
        // give 14 - 12 = 2.
        startLearnTime = ServerTimeManager.Instance.GetNowTime() / 1000;
    }

    public void StopRecordLearn()
    {
        var endLearnTime = ServerTimeManager.Instance.GetNowTime() / 1000;
        var time = (int)(endLearnTime - startLearnTime);
        RequestLearnData(time, -1);
    }

    //时间埋点数据发送
    public void RequestLearnData(int time,int count)
    {
        Dictionary<string, object> SendDic = new Dictionary<string, object>();
        // A value of -1 means the field is omitted, so StopRecordLearn's call sends only time; a
        // genuine -1 would also be left out.
        if(time!=-1)
            SendDic.Add("time", time);
        if (count != -1)
            SendDic.Add("count", count);
        string url = HttpUtils.GetUrl(HttpUtils.ANALYSIS_LEARN);
        IEnumerator Coroutine = HttpNetUtils.Instance.AnsyGetRequest(url, SendDic, delegate (string result)
        {

        }, delegate (bool maintenance)
        {

        });
        StartCoroutine(Coroutine);
    }
}
