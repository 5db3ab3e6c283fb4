/*
 * Drives the login-phase HTTP calls: server time sync, version check, logins, registration,
 * verification codes, config and permission lists, and account log-off. Each request method fills
 * a parameter dictionary, resolves the endpoint through HttpUtils.GetUrl, asks the HttpNetUtils
 * singleton for a request coroutine and starts it with StartCoroutine on this component. When a
 * body arrives it is parsed into a Response or ResponseS2C; an error code of 0 sends the payload
 * to the success callback, and any other code goes to HandleFailCallBack with the server's code
 * and message. Transport failures go to HandleNetErrorCallBack with the maintenance flag, which
 * HttpNetUtils sets only for HTTP 500.
 */
using System.Collections;
using System.Collections.Generic;
using LitJson;
using UnityEngine;

public class HttpLoginManager : HttpBaseManager
{
	#region 单例实现
	/// <summary>
	/// Created lazily on first access to Instance; this one component hosts every request coroutine
	/// started below.
	/// </summary>
	private static HttpLoginManager _instance;
	public HttpLoginManager()
	{
	}
	public static HttpLoginManager Instance
	{
		get
		{
			// The first call builds a dedicated GameObject and attaches this component;
			// DontDestroyOnLoad keeps that object through scene loads, so coroutines started on it
			// are not cut off when a scene changes.
			if (_instance == null) {
				GameObject go = new GameObject("HttpLoginManager");
				_instance = go.AddComponent<HttpLoginManager>();
				DontDestroyOnLoad(go);
			}
			return _instance;
		}
	}
	#endregion

	/// <summary>
	/// 请求服务器时间
	/// </summary>
	/// <param name="successCallBack"></param>
	/// <param name="failCallBack"></param>
	public void RequestTimeCheck(SuccessCallBack<long> successCallBack, FailCallBack failCallBack)
	{
		do {
			string url = HttpUtils.GetUrl(HttpUtils.TIME_CHECK);
			// This GET overload adds the tm and sn signature headers only when ServerTimeManager
			// reports a nonzero time difference, so while that difference is zero this call goes
			// out without them.
			IEnumerator ie = HttpNetUtils.Instance.AnsyGetRequest(url, null, (result) => {
				var responseS2C = JsonToObject<ResponseS2C<long>>(result);
				//获取收到响应时的本地时间
				System.DateTime localResponseTime = System.DateTime.Now;
				if (responseS2C.GetErrorCode() == 0) {
					// InitServerTime runs before the success callback, so code in the callback
					// already sees the updated server time.
					ServerTimeManager.Instance.InitServerTime(localResponseTime,responseS2C.result);
					successCallBack(responseS2C.result);
				} else {
					HandleFailCallBack(responseS2C.GetErrorCode(), responseS2C.GetErrorMsg(), failCallBack);
				}
			}, (maintenance) => {
				HandleNetErrorCallBack(maintenance, failCallBack);
			});
			// HttpNetUtils only builds the enumerator; starting it here on this component is what
			// sends the request, and every method below ends the same way.
			StartCoroutine(ie);
		} while (false);
	}

	public void RequestCheckVersion(SuccessCallBack<CheckVersion> successCallBack, FailCallBack failCallBack)
	{
		// Sent as a form post, so every value travels as its ToString text, including EquipType
		// and the fixed android system value.
		Dictionary<string, object> Info = new Dictionary<string, object>();
		Info.Add("platform", NativeScript.GetChannel());
		Info.Add("system", "android");
		Info.Add("manufacturer", SystemInfo.deviceModel);
		Info.Add("isKEmulator", GlobalInfo.Instance.EquipType);
		string url = HttpUtils.GetUrl(HttpUtils.CHECK_VERSION);
		IEnumerator value = HttpNetUtils.Instance.PostFormUrl(url, Info, (result) => {
			var responseS2C = JsonToObject<ResponseS2C<CheckVersion>>(result);
			if (responseS2C.GetErrorCode()== 0) {
				successCallBack(responseS2C.result);
			} else {
				HandleFailCallBack(responseS2C.GetErrorCode(), responseS2C.GetErrorMsg(), failCallBack);
			}
		}, (maintenance) => {
			HandleNetErrorCallBack(maintenance, failCallBack);
		});
		StartCoroutine(value);
	}

	/// <summary>
	/// 用时间戳 访问音频文件 宿舍表 密钥
	/// </summary>
	public void RequestTxtFile(string url, SuccessCallBack<string> successCallBack, FailCallBack failCallBack)
	{
		// Uses the GET overload without headers: the caller's url is fetched as given, with no
		// query dictionary, no signature and no timeout set, and the raw body goes straight to the
		// success callback with no error-code check.
		IEnumerator value = HttpNetUtils.Instance.AnsyGetRequest(url, (result) => {
			successCallBack(result);
		}, (maintenance) => {
			HandleNetErrorCallBack(maintenance, failCallBack);
		});
		StartCoroutine(value);
	}

	/// <summary>
	/// Posts a JSON body with the device model and the caller's IP; a zero error code calls the
	/// success callback with null because the reply carries no payload.
	/// </summary>
	public void RequestUploadEquipType(string IntIp, SuccessCallBack<string> successCallBack, FailCallBack failCallBack)
	{
		Debug.Log("RequestUploadEquipType");
		Dictionary<string, object> Info = new Dictionary<string, object>();
		Info.Add("manufacturer", SystemInfo.deviceModel);
		Info.Add("ip", IntIp);
		string url = HttpUtils.GetUrl(HttpUtils.EQUIP_TYPE);
		IEnumerator value = HttpNetUtils.Instance.PostJsonUrl(url, Info, (result) => {
			var response = JsonToObject<Response>(result);
			if (response.GetErrorCode()== 0) {
				successCallBack(null);
			} else {
				HandleFailCallBack(response.GetErrorCode(), response.GetErrorMsg(), failCallBack);
			}
		}, (maintenance) => {
			HandleNetErrorCallBack(maintenance, failCallBack);
		});
		StartCoroutine(value);
	}

	/// <summary>
	/// 请求服务器通过token
	/// </summary>
	/// <param name="token"></param>
	/// <param name="successCallBack"></param>
	/// <param name="failCallBack"></param>
	public void RequestLoginByToken(string token, SuccessCallBack<UserInfo> successCallBack, FailCallBack failCallBack)
	{
		// The token is sent with the device UDID and fixed android push and system values; on code
		// 0 the UserInfo parsed from the result field goes to the caller.
		Dictionary<string, object> Info = new Dictionary<string, object>();
		Info.Add("udid", NativeScript.GetUDID());
		Info.Add("token", token);
		Info.Add("pushType", "android");
		Info.Add("system", "android");
		Info.Add("manufacturer", SystemInfo.deviceModel);
		string url = HttpUtils.GetUrl(HttpUtils.TOKEN_LOGIN);
		IEnumerator value = HttpNetUtils.Instance.PostFormUrl(url, Info, (result) => {
			var responseS2C = JsonToObject<ResponseS2C<UserInfo>>(result);
			if (responseS2C.GetErrorCode() == 0) {
				successCallBack(responseS2C.result);
			} else {
				HandleFailCallBack(responseS2C.GetErrorCode(), responseS2C.GetErrorMsg(), failCallBack);
			}
		}, (maintenance) => {
			HandleNetErrorCallBack(maintenance, failCallBack);
		});
		StartCoroutine(value);
	}

	/// <summary>
	/// 请求服务器通过用户登陆登陆
	/// </summary>
	/// <param name="phone"></param>
	/// <param name="psd"></param>
	/// <param name="successCallBack"></param>
	/// <param name="failCallBack"></param>
	public void RequestLoginByUser(string phone, string psd, int accountType, SuccessCallBack<UserInfo> successCallBack, FailCallBack failCallBack)
	{
		// The password is posted as given; PostFormUrl masks the pwd key only in its debug log
		// copy. accountType is an int and is sent as its ToString text.
		Dictionary<string, object> Info = new Dictionary<string, object>();
		Info.Add("phone", phone);
		Info.Add("pwd", psd);
		Info.Add("udid", NativeScript.GetUDID());
		Info.Add("type", accountType);
		Info.Add("pushType", "android");
		Info.Add("system", "android");
		Info.Add("manufacturer", SystemInfo.deviceModel);
		string url = HttpUtils.GetUrl(HttpUtils.LOGIN_REQUEST);
		IEnumerator value = HttpNetUtils.Instance.PostFormUrl(url, Info, (result) => {

			var responseS2C = JsonToObject<ResponseS2C<UserInfo>>(result);
			if (responseS2C.GetErrorCode() == 0) {
				successCallBack(responseS2C.result);
			} else {
				HandleFailCallBack(responseS2C.GetErrorCode(), responseS2C.GetErrorMsg(), failCallBack);
			}
		}, (maintenance) => {
			HandleNetErrorCallBack(maintenance, failCallBack);
		});
		StartCoroutine(value);
	}

	
	/// <summary>
	/// 请求验证码
	/// </summary>
	/// <param name="phone">手机号</param>
	/// <param name="successCallBack"></param>
	/// <param name="failCallBack"></param>
	public void RequestVerifyCode(string phone, SuccessCallBack<string> successCallBack, FailCallBack failCallBack)
	{
		// Only the phone is posted; the reply has no payload, so success is reported with an empty
		// string.
		Dictionary<string, object> Info = new Dictionary<string, object>();
		Info.Add("phone", phone);
		string url = HttpUtils.GetUrl(HttpUtils.GETIPONE_VERCODE);
		IEnumerator value = HttpNetUtils.Instance.PostFormUrl(url, Info, (result) => {
			var response = JsonToObject<Response>(result);
			if (response.GetErrorCode() == 0) {
				successCallBack(string.Empty);
			} else {
				HandleFailCallBack(response.GetErrorCode(), response.GetErrorMsg(), failCallBack);
			}
		}, (maintenance) => {
			HandleNetErrorCallBack(maintenance, failCallBack);
		});
		StartCoroutine(value);
	}

	/// <summary>
	/// 验证码登录
	/// </summary>
	/// <param name="phone"></param>
	/// <param name="code"></param>
	/// <param name="successCallBack"></param>
	/// <param name="failCallBack"></param>
	public void RequestCodeLogin(string phone, string code, int accountType,SuccessCallBack<UserInfo> successCallBack, FailCallBack failCallBack)
	{
		// Posts to the CODE_REGISTER_REQUEST endpoint with the code in place of a password; the
		// other fields match RequestLoginByUser.
		Dictionary<string, object> Info = new Dictionary<string, object>();
		Info.Add("phone", phone);
		Info.Add("code", code);
		Info.Add("udid", NativeScript.GetUDID());
		Info.Add("type", accountType);
		Info.Add("pushType", "android");
		Info.Add("system", "android");
		Info.Add("manufacturer", SystemInfo.deviceModel);
		string url = HttpUtils.GetUrl(HttpUtils.CODE_REGISTER_REQUEST);
		IEnumerator value = HttpNetUtils.Instance.PostFormUrl(url, Info, (result) => {
			var responseS2C = JsonToObject<ResponseS2C<UserInfo>>(result);
			if (responseS2C.GetErrorCode() == 0) {
				successCallBack(responseS2C.result);
			} else {
				HandleFailCallBack(responseS2C.GetErrorCode(), responseS2C.GetErrorMsg(), failCallBack);
			}
		}, (maintenance) => {
			HandleNetErrorCallBack(maintenance, failCallBack);
		});

		StartCoroutine(value);
	}

	/// <summary>
	/// 请求注册游戏手机号
	/// </summary>
	/// <param name="phone">手机号</param>
	/// <param name="pwd"></param>
	/// <param name="successCallBack"></param>
	/// <param name="failCallBack"></param>
	public void RequestRegisterUser(string phone, string pwd, string codeNum, bool isForget, SuccessCallBack<string> successCallBack, FailCallBack failCallBack)
	{
		// Left empty only until one of the branches below picks the endpoint.
		string url = string.Empty;
		Dictionary<string, object> Info = new Dictionary<string, object>();
		Info.Add("phone", phone);
		Info.Add("pwd", pwd);
		Info.Add("code", codeNum);
		// openId carries the device UDID, the same value the login methods send as udid.
		Info.Add("openId", NativeScript.GetUDID());
		// type is the string "0" here, unlike the int accountType the login methods send.
		Info.Add("type", "0");
		// isForget goes to password reset whatever the login type; otherwise an account login
		// posts to REGISTER_REQUEST, and any other login type posts to LOGIN_BIND_PHONE with an
		// extra channel of guest. For example isForget false with a non-account loginType sends
		// phone, pwd, code, openId, type and channel.
		if (isForget) {
			url = HttpUtils.GetUrl(HttpUtils.RESET_PASSWORD);
		} else {
			if (UserManager.Instance.loginType == UserManager.LoginType.account) {
				url = HttpUtils.GetUrl(HttpUtils.REGISTER_REQUEST);
			} else {
				url = HttpUtils.GetUrl(HttpUtils.LOGIN_BIND_PHONE);
				Info.Add("channel", "guest");
			}
		}
		IEnumerator value = HttpNetUtils.Instance.PostFormUrl(url, Info, (result) => {
			var response = JsonToObject<Response>(result);
			if (response.GetErrorCode() == 0) {
				successCallBack(string.Empty);
			} else {
				HandleFailCallBack(response.GetErrorCode(), response.GetErrorMsg(), failCallBack);
			}
		}, (maintenance) => {
			HandleNetErrorCallBack(maintenance, failCallBack);
		});
		StartCoroutine(value);
	}

	/// <summary>
	/// 绑定老板
	/// </summary>
	/// <param name="successCallBack"></param>
	/// <param name="failCallBack"></param>
	public void RequestBindBoss(string phone, SuccessCallBack<string> successCallBack, FailCallBack failCallBack)
	{
		string url = HttpUtils.GetUrl(HttpUtils.BIND_BOSS);
		Dictionary<string, object> Info = new Dictionary<string, object>();
		Info.Add("phone", phone);
		// GET with the phone in the query string; on code 0 the parsed string result is passed to
		// the caller.
		IEnumerator value = HttpNetUtils.Instance.AnsyGetRequest(url, Info, (result) => {
			var responseS2C = JsonToObject<ResponseS2C<string>>(result);
			var code = responseS2C.GetErrorCode();
			if (code == 0) {
				successCallBack(responseS2C.result);
			} else {
				HandleFailCallBack(responseS2C.GetErrorCode(), responseS2C.GetErrorMsg(), failCallBack);
			}
		}, (maintenance) => {
			HandleNetErrorCallBack(maintenance, failCallBack);
		});
		StartCoroutine(value);
	}

	/// <summary>
	/// 配置信息
	/// </summary>
	/// <returns>The config info.</returns>
	/// <param name="successCallBack">Success call back.</param>
	/// <param name="failCallBack">Fail call back.</param>
	public void RequestConfigInfo(SuccessCallBack<ConfigInfo> successCallBack, FailCallBack failCallBack)
	{
		string url = HttpUtils.GetUrl(HttpUtils.GET_CONFIG_INFO);
		// No query parameters: AnsyGetRequest replaces null with an empty dictionary, so the URL
		// ends in a bare "?".
		IEnumerator value = HttpNetUtils.Instance.AnsyGetRequest(url, null, (result) => {
			var responseS2C = JsonToObject<ResponseS2C<ConfigInfo>>(result);
			var code = responseS2C.GetErrorCode();
			if (code == 0) {
				successCallBack(responseS2C.result);
			} else {
				HandleFailCallBack(responseS2C.GetErrorCode(), responseS2C.GetErrorMsg(), failCallBack);
			}
		}, (maintenance) => {
			HandleNetErrorCallBack(maintenance, failCallBack);
		});
		StartCoroutine(value);
	}

	#region 权限列表 请求
	public void RequestModuleKey(SuccessCallBack<string> successCallBack, FailCallBack failCallBack)
	{
		string url = HttpUtils.GetUrl(HttpUtils.GET_MODULE_KEY);
		Dictionary<string, object> Info = new Dictionary<string, object>();
		// The fixed typeApk value A is the only query parameter.
		Info.Add("typeApk", "A");
		IEnumerator value = HttpNetUtils.Instance.AnsyGetRequest(url, Info, (result) => {
			var responseS2C = JsonToObject<ResponseS2C<List<string>>>(result);
			var code = responseS2C.GetErrorCode();
			if (code == 0) {
				// A null list leaves ModuleManager unchanged, yet success is still reported; the
				// list itself never reaches the callback, which always gets an empty string.
				if (responseS2C.result != null) {
					ModuleManager.Instance.SetModuleKeyList(responseS2C.result, false);
				}
				successCallBack(string.Empty);
			} else {
				HandleFailCallBack(responseS2C.GetErrorCode(), responseS2C.GetErrorMsg(), failCallBack);
			}
		}, (maintenance) => {
			HandleNetErrorCallBack(maintenance, failCallBack);
		});
		StartCoroutine(value);
	}
	public void RequestModuleUser(SuccessCallBack<string> successCallBack, FailCallBack failCallBack)
	{
		string url = HttpUtils.GetUrl(HttpUtils.GET_MODULE_USER);
		IEnumerator value = HttpNetUtils.Instance.AnsyGetRequest(url, null, (result) => {
			var responseS2C = JsonToObject<ResponseS2C<List<string>>>(result);
			var code = responseS2C.GetErrorCode();
			if (code == 0) {
				if (responseS2C.result != null) {
					// Same flow as RequestModuleKey, but stores the user list and passes true as
					// the second argument where the key list passes false.
					ModuleManager.Instance.SetModuleUserList(responseS2C.result, true);
				}
				successCallBack(string.Empty);
			} else {
				HandleFailCallBack(responseS2C.GetErrorCode(), responseS2C.GetErrorMsg(), failCallBack);
			}
		}, (maintenance) => {
			HandleNetErrorCallBack(maintenance, failCallBack);
		});
		StartCoroutine(value);
	}
	#endregion

	public void RequestExamUserRecord(SuccessCallBack<DataBaseManager.ExamUserRecord> successCallBack, FailCallBack failCallBack)
	{
		string url = HttpUtils.GetUrl(HttpUtils.GET_EXAM_USER_RECORD);
		// Plain GET with no parameters; on code 0 the parsed ExamUserRecord goes to the caller.
		IEnumerator value = HttpNetUtils.Instance.AnsyGetRequest(url, null, (result) => {
			var responseS2C = JsonToObject<ResponseS2C<DataBaseManager.ExamUserRecord>>(result);
			var code = responseS2C.GetErrorCode();
			if (code == 0) {
				successCallBack(responseS2C.result);
			} else {
				HandleFailCallBack(responseS2C.GetErrorCode(), responseS2C.GetErrorMsg(), failCallBack);
			}
		}, (maintenance) => {
			HandleNetErrorCallBack(maintenance, failCallBack);
		});
		StartCoroutine(value);
	}

	//注销账号
	public void logOffAccount(string code,SuccessCallBack<string> successCallBack, FailCallBack failCallBack)
	{
		Dictionary<string, object> Info = new Dictionary<string, object>();
		Info.Add("code", code);
		// The code is sent as a GET query parameter on the LOG_OFF endpoint.
		IEnumerator value = HttpNetUtils.Instance.AnsyGetRequest(HttpUtils.GetUrl(HttpUtils.LOG_OFF),Info, (result) => {
			// Parses with LitJson's JsonMapper directly instead of the base class's JsonToObject;
			// the result string is dropped and success gets an empty string.
			var responseS2C = JsonMapper.ToObject<ResponseS2C<string>>(result);
			if (responseS2C.GetErrorCode() == 0)
			{
				successCallBack(string.Empty);
			}
			else
			{
				HandleFailCallBack(responseS2C.GetErrorCode(), responseS2C.GetErrorMsg(), failCallBack);
			}
		}, (maintenance) => {
			HandleNetErrorCallBack(maintenance, failCallBack);
		});
		StartCoroutine(value);
	}

}
