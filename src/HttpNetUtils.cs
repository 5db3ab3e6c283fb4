/*
 * Builds the coroutines behind the login manager's HTTP requests, plus a blocking POST helper. It
 * is a plain, lazily created singleton and not a component, so each request method only returns an
 * IEnumerator that the caller must start as a coroutine. Each coroutine first checks for a Wi-Fi
 * proxy, then builds a UnityWebRequest, adds common headers and usually an MD5 signature through
 * AddHeader, waits for the send, and maps the outcome to the success or fail delegate in
 * HandleResponse. The signature depends on ServerTimeManager's time and on checkCode and
 * checkIndex.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Security.Cryptography;
using System.Text;
using LitJson;
using UnityEngine;
using UnityEngine.Networking;

public class HttpNetUtils
{
	#region 单例实现
	private static HttpNetUtils _instance;
	public static HttpNetUtils Instance
	{
		get
		{
			if (_instance == null) {
				_instance = new HttpNetUtils();
			}
			return _instance;
		}
	}
	#endregion

	/// <summary>
	/// Seconds; applied as the request timeout in AddHeader, so the overload that skips AddHeader
	/// gets no timeout from here.
	/// </summary>
	private int TimeLimit = 15;//超时限制

	public readonly string checkCode = "YOUR_CHECK_CODE";
	/// <summary>
	/// Positions in checkCode read in order to build the signature prefix; each must be smaller
	/// than checkCode's length or GetMD5Code throws.
	/// </summary>
	public readonly int[] checkIndex = new int[] { 0, 1, 2, 3, 4, 5 };



	public delegate void ResponseSuccess(string result);
	/// <summary>
	/// maintenance is true only when the server answered HTTP 500; every other failure passes
	/// false.
	/// </summary>
	public delegate void ResponseFail(bool maintenance);

	/// <summary>
	/// GET请求方式
	/// </summary>
	/// <param name="url"></param>
	/// <param name="DicPara"></param>
	/// <param name="responseSuccess"></param>
	/// <param name="responseFail"></param>
	/// <param name="para1"></param>
	/// <returns></returns>
	public IEnumerator AnsyGetRequest(string url, Dictionary<string, object> SendInfo, ResponseSuccess responseSuccess, ResponseFail responseFail, object para1 = null)
	{
		// When a proxy is detected the coroutine ends at once: no request is sent and neither
		// callback is called.
		if (CheckWifiProxy(responseSuccess)) {
			if (SendInfo == null) {
				SendInfo = new Dictionary<string, object>();
			}
			string paramData = ReturnGetPara(SendInfo);
			DebugUtils.Log(url);
			DebugUtils.Log(paramData);
			// Values are appended without URL encoding; for example {phone: 123} requests
			// url?phone=123&.
			UnityWebRequest www = UnityWebRequest.Get(url + "?" + paramData);
			// Signs only when the server and local time differ; the other common headers are
			// always added.
			AddHeader(www, url, ServerTimeManager.Instance.GetDiffTime() != 0);
			yield return www.SendWebRequest();
			HandleResponse(www, responseSuccess, responseFail);
			www.Abort();
		}
	}

	public IEnumerator AnsyGetRequest(string url, ResponseSuccess responseSuccess, ResponseFail responseFail)
	{
		if (CheckWifiProxy(responseSuccess)) {
			DebugUtils.Log(url);
			// This overload sends no common headers, no signature and no query parameters.
			UnityWebRequest www = UnityWebRequest.Get(url);
			yield return www.SendWebRequest();
			HandleResponse(www, responseSuccess, responseFail);
			www.Abort();
		}
	}

	/// <summary>
	/// POST请求方式
	/// </summary>
	/// <param name="url"></param>
	/// <param name="SendInfo"></param>
	/// <param name="responseSuccess"></param>
	/// <param name="responseFail"></param>
	/// <returns></returns>
	public IEnumerator PostJsonUrl(string url, Dictionary<string, object> SendInfo, ResponseSuccess responseSuccess, ResponseFail responseFail)
	{
		if (CheckWifiProxy(responseSuccess)) {
			var requestData = JsonMapper.ToJson(SendInfo);
			DebugUtils.Log(url);
			DebugUtils.Log(requestData);
			string postData = JsonMapper.ToJson(SendInfo);
			// The dictionary is serialised to JSON with LitJson and sent as a raw UTF-8 body; JSON
			// posts are always signed.
			UnityWebRequest www = new UnityWebRequest(url, "POST");
			byte[] postBytes = System.Text.Encoding.UTF8.GetBytes(postData);
			www.uploadHandler = new UploadHandlerRaw(postBytes);
			www.downloadHandler = new DownloadHandlerBuffer();
			www.SetRequestHeader("Content-Type", "application/json");
			AddHeader(www, url, true);
			yield return www.SendWebRequest();
			HandleResponse(www, responseSuccess, responseFail);
			www.Abort();
		}
	}

	public IEnumerator PostJsonUrl(string url, string postData, ResponseSuccess responseSuccess, ResponseFail responseFail)
	{
		if (CheckWifiProxy(responseSuccess)) {
			DebugUtils.Log(url);
			DebugUtils.Log(postData);
			UnityWebRequest www = new UnityWebRequest(url, "POST");
			byte[] postBytes = System.Text.Encoding.UTF8.GetBytes(postData);
			www.uploadHandler = new UploadHandlerRaw(postBytes);
			www.downloadHandler = new DownloadHandlerBuffer();
			www.SetRequestHeader("Content-Type", "application/json");
			AddHeader(www, url, true);
			yield return www.SendWebRequest();
			HandleResponse(www, responseSuccess, responseFail);
			www.Abort();
		}
	}

	public IEnumerator PostFormUrl(string url, Dictionary<string, object> SendInfo, ResponseSuccess responseSuccess, ResponseFail responseFail)
	{
		if (CheckWifiProxy(responseSuccess)) {
			if (SendInfo == null) {
				SendInfo = new Dictionary<string, object>();
			}
			// A copy is logged with any pwd value replaced by ***, so the password stays out of
			// the debug log while the real form still carries it.
			var logInfo = SendInfo == null ? null : new Dictionary<string, object>(SendInfo);
			if (logInfo != null && logInfo.ContainsKey("pwd")) {
				logInfo["pwd"] = "***";
			}
			var requestData = JsonMapper.ToJson(logInfo);
			DebugUtils.Log(url);
			DebugUtils.Log(requestData);
			WWWForm wwwForm = new WWWForm();
			if (SendInfo.Count > 0) {
				foreach (var item in SendInfo) {
					// Each value is converted with ToString, so a null value throws here before
					// the request is built.
					wwwForm.AddField(item.Key, item.Value.ToString());
				}
			}
			UnityWebRequest www = UnityWebRequest.Post(url, wwwForm);
			AddHeader(www, url, true);
			yield return www.SendWebRequest();
			HandleResponse(www, responseSuccess, responseFail);
			www.Abort();
		}
	}

	/// <summary>
	/// 处理返回数据
	/// </summary>
	/// <param name="www"></param>
	/// <param name="responseSuccess"></param>
	/// <param name="responseFail"></param>
	private void HandleResponse(UnityWebRequest www, ResponseSuccess responseSuccess, ResponseFail responseFail)
	{
		DebugUtils.Log("www.responseCode: " + www.responseCode);
		DebugUtils.Log("www.result: " + www.downloadHandler.text);
		// Network errors and HTTP errors other than 500 report maintenance false; a non-error
		// reply counts as success only with status exactly 200, so a 204, for example, also fails.
		if (www.isNetworkError) {
			responseFail(false);
		} else if (www.isHttpError) {
			if (www.responseCode == 500) {
				responseFail(true);
			} else {
				responseFail(false);
			}
		} else {
			if (www.responseCode == 200) {
				responseSuccess(www.downloadHandler.text);
			} else {
				responseFail(false);
			}
		}
	}

	/// <summary>
	/// 拼接请求参数
	/// </summary>
	/// <param name="InfoDic"></param>
	/// <returns></returns>
	public static string ReturnGetPara(Dictionary<string, object> InfoDic)
	{
		string result = string.Empty;
		foreach (var item in InfoDic) {
			// Every pair is followed by "&", so {a=1, b=x} becomes "a=1&b=x&" and an empty
			// dictionary gives an empty string; order follows dictionary enumeration.
			result = result + item.Key + "=" + item.Value + "&";
		}
		result += string.Empty;
		return result;
	}

	/// <summary>
	/// 添加公共头部请求
	/// </summary>
	/// <param name="www"></param>
	private void AddHeader(UnityWebRequest www, string url, bool needCheckTime = true)
	{
		var appType = "app";
		if(needCheckTime) {
			// tm is the current server time and sn is the MD5 signature over that same tm, so both
			// headers come from this one value.
			long tm = ServerTimeManager.Instance.GetNowTime();
			string md5Str = GetMD5Code( url, tm, appType);
			www.SetRequestHeader("tm", tm.ToString());
			www.SetRequestHeader("sn", md5Str);
		}
		www.SetRequestHeader("source", appType);
		string token = PreferUtils.GetString("token");
		// The token header is added only when a non-empty token is stored in preferences.
		if (!string.IsNullOrEmpty(token)) {
			www.SetRequestHeader("token", token);
		}
		www.SetRequestHeader("platform", NativeScript.GetChannel());
		www.SetRequestHeader("ver", GameConfig.VERSION_CODE.ToString());
		www.timeout = TimeLimit;

	}

	/// <summary>
	/// 计算md5码值
	/// </summary>
	/// <returns> core + timestamp + url路径 + appType
	/// core：按 checkIndex 依次取 checkCode 中的字符，拼接在一串</returns>
	private string GetMD5Code(string url, long tm, string appType)
	{
		string core = string.Empty;
		for (int i = 0; i < checkIndex.Length; i++) {
			// Picks checkCode characters in checkIndex order; with indexes 0 to 5 this is the
			// first six characters.
			core += checkCode.ToCharArray()[checkIndex[i]];
		}

		string part = HttpUtils.GetPartUrl(url);
		// The signed string is core, then the decimal timestamp, then the path part of the url
		// from HttpUtils.GetPartUrl, then the app type.
		core = core + tm + part + appType;

		MD5 md5 = MD5.Create();
		byte[] inputBytes = System.Text.Encoding.UTF8.GetBytes(core);
		byte[] hash = md5.ComputeHash(inputBytes);
		StringBuilder builder = new StringBuilder();
		for (int i = 0; i < hash.Length; i++) {
			builder.Append(hash[i].ToString("X2"));
		}
		// Each of the 16 hash bytes becomes two hex digits, giving a 32-character lowercase
		// string.
		return builder.ToString().ToLower();
	}

	/// <summary>
	/// webrequest方式请求web服务
	/// </summary>
	/// <param name="postUrl">登录url</param>
	/// <param name="paramData">登录指定参数</param>
	/// <returns></returns>
	public string PostWebRequest(string postUrl, string paramData)
	{
		// Runs synchronously, blocking the calling thread until the whole response has been read.
		string ret = string.Empty;
		try {
			byte[] bs = System.Text.Encoding.UTF8.GetBytes(paramData);
			HttpWebRequest httpWebRequest = (HttpWebRequest)WebRequest.Create(new Uri(postUrl));
			httpWebRequest.Method = "POST";
			httpWebRequest.ContentType = "application/x-www-form-urlencoded";
			httpWebRequest.ContentLength = bs.Length;
			Stream requestStream = httpWebRequest.GetRequestStream();
			requestStream.Write(bs, 0, bs.Length);
			requestStream.Close();
			HttpWebResponse httpWebResponse = (HttpWebResponse)httpWebRequest.GetResponse();
			StreamReader streamReader = new StreamReader(httpWebResponse.GetResponseStream(), System.Text.Encoding.UTF8);
			ret = streamReader.ReadToEnd();
			streamReader.Close();
			httpWebResponse.Close();
			httpWebResponse = null;
			httpWebRequest = null;
			requestStream.Close();
		} catch (System.Exception ex) {
			// Any exception returns its message in place of a body, so the caller receives a
			// string either way.
			return ex.Message;
		}
		return ret;
	}

	private static UIMsgDialog.OnClickConfirm oz;
	/// <summary>
	/// Set once the proxy dialog has been shown, so later requests made while a proxy is on are
	/// refused without showing it again for this instance.
	/// </summary>
	private bool isShowProxy = false;
	public bool CheckWifiProxy(ResponseSuccess responseSuccess)
	{
		bool ret = NativeScript.CheckWifiProxy();
		if (ret && !isShowProxy) {
			UIMsgDialog.Display(UIMsgDialog.Type.Fail, "请关闭代理再使用");
			// The dialog's OK action quits the application.
			UIMsgDialog.OnClickOkAction = Escape;
			isShowProxy = true;
		}
		// True when no proxy is detected, letting the request go ahead.
		return !ret;
	}
	
	private static void Escape()
	{
		DebugUtils.Log("退出APP");
		Application.Quit();
	}
}
