/*
 * Wraps the app's server endpoints as asynchronous calls that run on one persistent Unity
 * component. Each request method gets its endpoint from HttpUtils.GetUrl and packs its parameters,
 * if any, into a dictionary or a prebuilt JSON string. It hands them to HttpNetUtils.Instance as a
 * form POST, a JSON POST or a GET, and runs the returned task with StartCoroutine on this
 * component. The reply text is parsed into a Response or ResponseS2C wrapper: error code 0 calls
 * the success callback, any other code goes to HandleFailCallBack, and the transport-failure
 * branch goes to HandleNetErrorCallBack, both inherited from HttpBaseManager. GetRobotAnswer is
 * the exception, returning its answer directly instead of through callbacks.
 */
using System;
using UnityEngine;
using UnityEngine.SceneManagement;
using System.Collections.Generic;
using LitJson;

public class HttpClientManager : HttpBaseManager {

    /// <summary>
    /// Backing field for the lazily created singleton; it stays null until Instance is first read.
    /// </summary>
    private static HttpClientManager _instance = null;
    public HttpClientManager() {
    }
    /// <summary>
    /// On first access, creates a GameObject named HttpClientManager with this component attached,
    /// then reuses it. DontDestroyOnLoad keeps that object alive across scene loads, so coroutines
    /// started by the request methods are not stopped when the scene changes.
    /// </summary>
    public static HttpClientManager Instance {
        get {
            if (_instance == null) {
                GameObject managerGameObject = new GameObject("HttpClientManager");
                _instance = managerGameObject.AddComponent<HttpClientManager>();
                DontDestroyOnLoad(managerGameObject);
            }
            return _instance;
        }
    }

    /// <summary>
    /// Posts the caller's dictionary as form fields to the user-info update endpoint. The reply is
    /// read into the plain Response type, and only its error code and message are used. Success
    /// reports an empty string rather than any server data.
    /// </summary>
    public void RequestUpdateUserInfo(Dictionary<string, System.Object> SendInfo, SuccessCallBack<string> successCallBack, FailCallBack failCallBack)
    {
        var url = HttpUtils.GetUrl(HttpUtils.UPDATE_USERINFO);
        // The first lambda receives the reply body. The second receives the network-error value
        // named maintenance, which is passed unchanged to HandleNetErrorCallBack together with the
        // caller's failCallBack. Every request method below uses this same pair of lambdas.
        var task = HttpNetUtils.Instance.PostFormUrl(url, SendInfo, result =>
        {
			Response response = JsonToObject<Response>(result);
			int code = response.GetErrorCode();
			// Zero is the only success code checked. Any other value, negative ones included, goes
			// to HandleFailCallBack along with the server's error message.
			if (code == 0){
				successCallBack(string.Empty);
			}else{
				HandleFailCallBack(response.GetErrorCode(), response.GetErrorMsg(), failCallBack);
			}
        }, (maintenance) => { 
            HandleNetErrorCallBack(maintenance, failCallBack);
        });
        // The request is driven as a coroutine on this component, so results reach the caller only
        // through the callbacks and never through this method's return.
        StartCoroutine(task);
    }

    /// <summary>
    /// Fetches advert entries with a GET. The only parameter is typeApk, which this method always
    /// sets to the fixed value "A".
    /// </summary>
    public void RequestAds(SuccessCallBack<List<HAdvertiseAppLogin>> successCallBack, FailCallBack failCallBack)
    {
        var url = HttpUtils.GetUrl(HttpUtils.GET_ADS);

        Dictionary<string, object> SendInfo = new Dictionary<string, object>();
         SendInfo.Add("typeApk", "A");
        var task = HttpNetUtils.Instance.AnsyGetRequest(url, SendInfo, result =>
        {
            // The generic argument of ResponseS2C must match the JSON shape of the reply's result
            // field, here a list of HAdvertiseAppLogin. On success that list is handed to the
            // callback as parsed.
            ResponseS2C<List<HAdvertiseAppLogin>> response = JsonToObject<ResponseS2C<List<HAdvertiseAppLogin>>>(result);
            int code = response.GetErrorCode();
            if (code == 0)
            {
                successCallBack(response.result);
            }
            else
            {
                HandleFailCallBack(response.GetErrorCode(), response.GetErrorMsg(), failCallBack);
            }
        }, (maintenance) =>
        {
            HandleNetErrorCallBack(maintenance, failCallBack);
        });
        StartCoroutine(task);
    }

    /// <summary>
    /// Builds the face-detection form from the image URL, the device UDID read from NativeScript,
    /// an optional reportId, and a numeric type chosen from the inquiry type.
    /// </summary>
    public void RequestDetectFace(string pic_url, InquiryEntity.InquiryInfo inquiryInfo, SuccessCallBack<InquiryEntity.FaceDetect> successCallBack, FailCallBack failCallBack)
    {

        Dictionary<string, System.Object> SendInfo = new Dictionary<string, System.Object>();
        SendInfo.Add("img", pic_url);
        SendInfo.Add("udid", NativeScript.GetUDID());
        string url = HttpUtils.GetUrl(HttpUtils.FACE_INFO);
        // A reportId of 0 is treated as absent and leaves the key out of the form; any nonzero id,
        // for example 42, is sent as reportId=42.
        if (inquiryInfo.reportId != 0)
        {
            SendInfo.Add("reportId", inquiryInfo.reportId);
        }
        // Type mapping: ILLNESS sends type 2 plus sickId as id, BASIC sends type 1, and YI sends
        // type 6. Any other inquiry type adds no type key and keeps the default FACE_INFO URL.
        if (inquiryInfo.inquiryType == InquiryType.ILLNESS)
        {
			SendInfo.Add("type", 2);
            SendInfo.Add("id", inquiryInfo.sickId);
        }
        else if (inquiryInfo.inquiryType == InquiryType.BASIC)
        {
			SendInfo.Add("type", 1);
        }else if( inquiryInfo.inquiryType == InquiryType.YI){
            // This branch is the only place the default FACE_INFO URL set above is replaced.
            url = HttpUtils.GetUrl(HttpUtils.FACE_YI_INFO);
			SendInfo.Add("type", 6);
		}

        var task = HttpNetUtils.Instance.PostFormUrl(url, SendInfo, result =>
        {
            ResponseS2C<InquiryEntity.FaceDetect> response = JsonToObject<ResponseS2C<InquiryEntity.FaceDetect>>(result);
            int code = response.GetErrorCode();
            if (code == 0)
            {
                successCallBack(response.result);
            }else{
				HandleFailCallBack(response.GetErrorCode(), response.GetErrorMsg(), failCallBack);
			}
        }, (maintenance) =>
        {
            HandleNetErrorCallBack(maintenance, failCallBack);
        });
        StartCoroutine(task);
    }

    /// <summary>
    /// Sends id, sex and age as form fields and expects a list of questions back. The numbers are
    /// passed through without any range check.
    /// </summary>
    public void RequestQuestion(int id,int sex,int age, SuccessCallBack<List<InquiryEntity.Question>> successCallBack, FailCallBack failCallBack)
    {
        var url = HttpUtils.GetUrl(HttpUtils.REQUEST_QUESTION);
        Dictionary<string, System.Object> SendInfo = new Dictionary<string, System.Object>();
        SendInfo.Add("id", id);
        SendInfo.Add("sex", sex);
        SendInfo.Add("age", age);
        var task = HttpNetUtils.Instance.PostFormUrl(url, SendInfo, result =>
        {
            ResponseS2C<List<InquiryEntity.Question>> response = JsonToObject<ResponseS2C<List<InquiryEntity.Question>>>(result);
            int code = response.GetErrorCode();
            if (code == 0)
            {
                successCallBack(response.result);
            }else{
				HandleFailCallBack(response.GetErrorCode(), response.GetErrorMsg(), failCallBack);
			}
        }, (maintenance) =>
        {
            HandleNetErrorCallBack(maintenance, failCallBack);
        });
        StartCoroutine(task);
    }
    /// <summary>
    /// The body here is a JSON string the caller has already serialized, passed to PostJsonUrl
    /// unchanged, unlike the methods that hand over a dictionary.
    /// </summary>
    public void RequestSubmitResult(string postData, SuccessCallBack<InquiryEntity.HealthFileInfo> successCallBack, FailCallBack failCallBack)
    {
        var url = HttpUtils.GetUrl(HttpUtils.SUBMIT_RESULT);
        var task = HttpNetUtils.Instance.PostJsonUrl(url, postData, result =>
        {
            ResponseS2C<InquiryEntity.HealthFileInfo> response = JsonToObject<ResponseS2C<InquiryEntity.HealthFileInfo>>(result);
            int code = response.GetErrorCode();
            if (code == 0)
            {
                successCallBack(response.result);
            }else{
				HandleFailCallBack(response.GetErrorCode(), response.GetErrorMsg(), failCallBack);
			}
        }, (maintenance) =>
        {
            HandleNetErrorCallBack(maintenance, failCallBack);
        });
        StartCoroutine(task);
    }

    /// <summary>
    /// The caller supplies every form field. The reply is a list of health file records, forwarded
    /// as parsed.
    /// </summary>
    public void RequestHealthResult(Dictionary<string, object> SendInfo, SuccessCallBack<List<InquiryEntity.HealthFileInfo>> successCallBack, FailCallBack failCallBack)
    {
        var url = HttpUtils.GetUrl(HttpUtils.GETHEALTH_RESULT);
        var task = HttpNetUtils.Instance.PostFormUrl(url, SendInfo, result =>
        {
            ResponseS2C<List<InquiryEntity.HealthFileInfo>> response = JsonToObject<ResponseS2C<List<InquiryEntity.HealthFileInfo>>>(result);
            int code = response.GetErrorCode();
            if (code == 0)
            {
                successCallBack(response.result);
            }else{
				HandleFailCallBack(response.GetErrorCode(), response.GetErrorMsg(), failCallBack);
			}
        }, (maintenance) =>
        {
            HandleNetErrorCallBack(maintenance, failCallBack);
        });
        StartCoroutine(task);
    }

	/// <summary>
	/// Follows the same flow as RequestHealthResult, but targets GET_YI_LIST and parses the result
	/// as a list of TgdzSubmitResult.
	/// </summary>
	public void RequestYiResult(Dictionary<string, object> SendInfo, SuccessCallBack<List<TgdzSubmitResult>> successCallBack, FailCallBack failCallBack)
	{
		var url = HttpUtils.GetUrl(HttpUtils.GET_YI_LIST);
		var task = HttpNetUtils.Instance.PostFormUrl(url, SendInfo, result =>
		{
			ResponseS2C<List<TgdzSubmitResult>> response = JsonToObject<ResponseS2C<List<TgdzSubmitResult>>>(result);
			int code = response.GetErrorCode();
			if (code == 0){
				successCallBack(response.result);
			}else{
				HandleFailCallBack(response.GetErrorCode(), response.GetErrorMsg(), failCallBack);
			}
		}, (maintenance) =>
	    {
			HandleNetErrorCallBack(maintenance, failCallBack);
		});
		StartCoroutine(task);
	}

    /// <summary>
    /// Deletes a record by id and also sends the device UDID, which RequestDeleteYiResult does not
    /// send. Success reports an empty string, and the parsed result field is not read.
    /// </summary>
    public void RequestDeleteResult(int DeleteFileId, SuccessCallBack<string> successCallBack, FailCallBack failCallBack)
    {
        var url = HttpUtils.GetUrl(HttpUtils.DELETE_RESULT);
        var task = HttpNetUtils.Instance.PostFormUrl(url, new Dictionary<string, object>{ {"id", DeleteFileId },{"udid",NativeScript.GetUDID()} }, result =>
        {
            ResponseS2C<string> response = JsonToObject<ResponseS2C<string>>(result);
            int code = response.GetErrorCode();
            if (code == 0){
                successCallBack(string.Empty);
            }else{
				HandleFailCallBack(response.GetErrorCode(), response.GetErrorMsg(), failCallBack);
			}
        }, (maintenance) =>
        {
            HandleNetErrorCallBack(maintenance, failCallBack);
        });
        StartCoroutine(task);
    }

	/// <summary>
	/// Posts only the id. As with the other delete calls, success reports an empty string.
	/// </summary>
	public void RequestDeleteYiResult(int id, SuccessCallBack<string> successCallBack, FailCallBack failCallBack)
	{
		var url = HttpUtils.GetUrl(HttpUtils.DELETE_YI_RESULT);
		var task = HttpNetUtils.Instance.PostFormUrl(url, new Dictionary<string, object>{ {"id", id } }, result =>
	    { 
			ResponseS2C<string> response = JsonToObject<ResponseS2C<string>>(result);
			int code = response.GetErrorCode();
			if (code == 0){
				successCallBack(string.Empty);
			}else{
				HandleFailCallBack(response.GetErrorCode(), response.GetErrorMsg(), failCallBack);
			}
		}, (maintenance) =>
		{
			HandleNetErrorCallBack(maintenance, failCallBack);
		});
		StartCoroutine(task);
	}

    /// <summary>
    /// Requests a report id by GET with the fixed parameter type 1. The id comes back in result as
    /// a long and is passed to the callback.
    /// </summary>
    public void RequestReportId(SuccessCallBack<long> successCallBack, FailCallBack failCallBack)
    {
        var url = HttpUtils.GetUrl(HttpUtils.GET_REPORTID);
        var task = HttpNetUtils.Instance.AnsyGetRequest(url, new Dictionary<string, object> { { "type", 1 } }, result =>
        {
            ResponseS2C<long> response = JsonToObject<ResponseS2C<long>>(result);
            int code = response.GetErrorCode();
            if (code == 0)
            {
                successCallBack(response.result);
            }else{
				HandleFailCallBack(response.GetErrorCode(), response.GetErrorMsg(), failCallBack);
			}
        }, (maintenance) =>
        {
            HandleNetErrorCallBack(maintenance, failCallBack);
        });
        StartCoroutine(task);
    }

    /// <summary>
    /// Posts the caller's form fields and parses the reply's result as AIEntity.TongueDetect.
    /// </summary>
    public void RequestTogueUp(Dictionary<string, System.Object> SendInfo, SuccessCallBack<AIEntity.TongueDetect> successCallBack, FailCallBack failCallBack)
    {
        var url = HttpUtils.GetUrl(HttpUtils.TONGUE_UP);
        var task = HttpNetUtils.Instance.PostFormUrl(url, SendInfo, result =>
        {
            ResponseS2C<AIEntity.TongueDetect> response = JsonToObject<ResponseS2C<AIEntity.TongueDetect>>(result);
            int code = response.GetErrorCode();
            if (code == 0)
            {
                successCallBack(response.result);
            }else{
				HandleFailCallBack(response.GetErrorCode(), response.GetErrorMsg(), failCallBack);
			}
        }, (maintenance) =>
        {
            HandleNetErrorCallBack(maintenance, failCallBack);
        });
        StartCoroutine(task);

    }

    /// <summary>
    /// The name argument is sent under the form key "text"; the parameter name and the key differ.
    /// </summary>
    public void RequestPreQuestion(string name, SuccessCallBack<List<InquiryEntity.PreQuestion>> successCallBack, FailCallBack failCallBack){
        
        Dictionary<string, object> SendInfo = new Dictionary<string, object>();
        SendInfo.Add("text", name);
		var url = HttpUtils.GetUrl(HttpUtils.REQUEST_PRE_QUESTION);
		var task = HttpNetUtils.Instance.PostFormUrl(url, SendInfo, result =>
		{
            ResponseS2C<List<InquiryEntity.PreQuestion>> response = JsonToObject<ResponseS2C<List<InquiryEntity.PreQuestion>>>(result);
			int code = response.GetErrorCode();
			if (code == 0){
				successCallBack(response.result);
			}else{
				HandleFailCallBack(response.GetErrorCode(), response.GetErrorMsg(), failCallBack);
			}
		}, (maintenance) =>
	    {
			HandleNetErrorCallBack(maintenance, failCallBack);
    	});
		StartCoroutine(task);
    }


    /// <summary>
    /// Runs synchronously and returns a string instead of using callbacks. It serializes a
    /// RobotRequest with LitJson and posts it with PostWebRequest to HttpUtils.ROBOT_REQUEST, which
    /// is used as is rather than through GetUrl. It then parses the reply string into
    /// RobotResponse.
    /// </summary>
    public string GetRobotAnswer(string text)
    {
        // The nested initializers for perception, inputText and userInfo assign into objects that
        // RobotRequest must already hold. C# does not create them here, so if any were null this
        // line would throw a NullReferenceException.
        string json = JsonMapper.ToJson(new RobotRequest() { perception = { inputText = { text = text } }, userInfo = { apiKey = "YOUR_ROBOT_API_KEY", userId = "YOUR_ROBOT_USER_ID" } });
        string response = HttpNetUtils.Instance.PostWebRequest(HttpUtils.ROBOT_REQUEST, json);
        RobotResponse robotResponse = LitJson.JsonMapper.ToObject<RobotResponse>(response);
        // Returns the first result's values.text only when intent.code is above 10000 and results
        // has at least one entry. For example, a code of exactly 10000 or an empty results list
        // both yield string.Empty.
        if (robotResponse.intent.code > 10000)
        {
            if (robotResponse.results.Count > 0)
            {
                return robotResponse.results[0].values.text;
            }else{
                return string.Empty;
            }
        }else{
            return string.Empty;
        }
    }


    /// <summary>
    /// Sends the caller's dictionary as GET query parameters and forwards the parsed list of
    /// MoneyLog entries.
    /// </summary>
    public void RequestMoneyLog(Dictionary<string, object> SendInfo, SuccessCallBack<List<PayEntity.MoneyLog>> successCallBack, FailCallBack failCallBack)
    {
        var url = HttpUtils.GetUrl(HttpUtils.GET_MONEYLOG);
        var task = HttpNetUtils.Instance.AnsyGetRequest(url, SendInfo, result =>
        {
            ResponseS2C<List<PayEntity.MoneyLog>> response = JsonToObject<ResponseS2C<List<PayEntity.MoneyLog>>>(result);
            int code = response.GetErrorCode();
            if (code == 0){
                successCallBack(response.result);
            }else{
				HandleFailCallBack(response.GetErrorCode(), response.GetErrorMsg(), failCallBack);
			}
        }, (maintenance) =>
        {
            HandleNetErrorCallBack(maintenance, failCallBack);
        });
        StartCoroutine(task);
    }

    /// <summary>
    /// The dictionary goes out as a JSON body through PostJsonUrl rather than as form fields.
    /// Success reports an empty string.
    /// </summary>
    public void RequestApplyMoneyOut(Dictionary<string, object> SendInfo, SuccessCallBack<string> successCallBack, FailCallBack failCallBack)
    {
        var url = HttpUtils.GetUrl(HttpUtils.APPLY_MONEYOUT);
        var task = HttpNetUtils.Instance.PostJsonUrl(url, SendInfo, result =>
      {
          ResponseS2C<string> response = JsonToObject<ResponseS2C<string>>(result);
          int code = response.GetErrorCode();
          if (code == 0)
          {
              successCallBack(string.Empty);
          }else{
              HandleFailCallBack(response.GetErrorCode(), response.GetErrorMsg(), failCallBack);
          }
      }, (maintenance) =>
      {
          HandleNetErrorCallBack(maintenance, failCallBack);
      });
        StartCoroutine(task);
    }

    /// <summary>
    /// On success the callback always receives 0. The int parsed into response.result is not
    /// forwarded.
    /// </summary>
    public void RequestAddAccount(Dictionary<string, object> SendInfo, SuccessCallBack<int> successCallBack, FailCallBack failCallBack)
    {
        var url = HttpUtils.GetUrl(HttpUtils.ADD_ACCOUNT);
        var task = HttpNetUtils.Instance.PostJsonUrl(url, SendInfo, result =>
        {
            ResponseS2C<int> response = JsonToObject<ResponseS2C<int>>(result);
            int code = response.GetErrorCode();
            if (code == 0){
                successCallBack(0);
            }else{
				HandleFailCallBack(response.GetErrorCode(), response.GetErrorMsg(), failCallBack);
			}
        }, (maintenance) =>
        {
            HandleNetErrorCallBack(maintenance, failCallBack);
        });
        StartCoroutine(task);
    }

    /// <summary>
    /// Passes null for the parameters, so this GET carries no query fields from this method.
    /// </summary>
    public void RequestAccountList(SuccessCallBack<List<PayEntity.AccountDetail>> successCallBack, FailCallBack failCallBack)
    {
        var url = HttpUtils.GetUrl(HttpUtils.GET_ACCOUNTLIST);
        var task = HttpNetUtils.Instance.AnsyGetRequest(url, null, result =>
        {
            ResponseS2C<List<PayEntity.AccountDetail>> response = JsonToObject<ResponseS2C<List<PayEntity.AccountDetail>>>(result);
            int code = response.GetErrorCode();
            if (code == 0){
                successCallBack(response.result);
            }else{
				HandleFailCallBack(response.GetErrorCode(), response.GetErrorMsg(), failCallBack);
			}
        }, (maintenance) =>
        {
            HandleNetErrorCallBack(maintenance, failCallBack);
        });
        StartCoroutine(task);
    }

    /// <summary>
    /// Posts the account id as the single form field "id". Success reports an empty string.
    /// </summary>
    public void RequestDeleteAccount(int DelAccId, SuccessCallBack<string> successCallBack, FailCallBack failCallBack)
    {
        var url = HttpUtils.GetUrl(HttpUtils.DEL_ACCOUNT);
        var task = HttpNetUtils.Instance.PostFormUrl(url, new Dictionary<string, object>{ { "id", DelAccId } }, result =>
        {
            ResponseS2C<string> response = JsonToObject<ResponseS2C<string>>(result);
            int code = response.GetErrorCode();
            if (code == 0){
                successCallBack(string.Empty);
            }else{
				HandleFailCallBack(response.GetErrorCode(), response.GetErrorMsg(), failCallBack);
			}
        }, (maintenance) =>
        {
            HandleNetErrorCallBack(maintenance, failCallBack);
        });
        StartCoroutine(task);
    }

    /// <summary>
    /// Sends the dictionary as a JSON body, as RequestApplyMoneyOut does. Success reports an empty
    /// string.
    /// </summary>
    public void RequestUpdateCashAcc(Dictionary<string, object> SendInfo, SuccessCallBack<string> successCallBack, FailCallBack failCallBack)
    {
        var url = HttpUtils.GetUrl(HttpUtils.UPDATE_CASHACC);
        var task = HttpNetUtils.Instance.PostJsonUrl(url, SendInfo, result =>
        {
            ResponseS2C<string> response = JsonToObject<ResponseS2C<string>>(result);
            int code = response.GetErrorCode();
            if (code == 0){
                successCallBack(string.Empty);
            }else{
				HandleFailCallBack(response.GetErrorCode(), response.GetErrorMsg(), failCallBack);
			}
        }, (maintenance) =>
        {
            HandleNetErrorCallBack(maintenance, failCallBack);
        });
        StartCoroutine(task);
    }

    /// <summary>
    /// Sends openId together with start and end as GET query fields. The caller must choose start
    /// and end so the server returns the wanted slice; they are not checked here.
    /// </summary>
    public void requestPushMessages(int openId, int start, int end, SuccessCallBack<List<PushMessage>> successCallBack, FailCallBack failCallBack)
    {
        Dictionary<string, object> SendInfo = new Dictionary<string, object>();
        SendInfo.Add("openId", openId);
        SendInfo.Add("start", start);
        SendInfo.Add("end", end);
        var url = HttpUtils.GetUrl(HttpUtils.GET_PUSH_LIST);
        var task = HttpNetUtils.Instance.AnsyGetRequest(url, SendInfo, result =>
        {
            ResponseS2C<List<PushMessage>> response = JsonToObject<ResponseS2C<List<PushMessage>>>(result);
            int code = response.GetErrorCode();
            if (code == 0){
                successCallBack(response.result);
            }else{
				HandleFailCallBack(response.GetErrorCode(), response.GetErrorMsg(), failCallBack);
			}
        }, (maintenance) =>
        {
            HandleNetErrorCallBack(maintenance, failCallBack);
        });
        StartCoroutine(task);
    }

    /// <summary>
    /// Uses the same fixed typeApk "A" as RequestAds, but targets the push-advert endpoint and
    /// parses PushMessage entries.
    /// </summary>
    public void requestPushAdvertes(SuccessCallBack<List<PushMessage>> successCallBack, FailCallBack failCallBack)
    {
        var url = HttpUtils.GetUrl(HttpUtils.GET_PUSH_ADVERT_LIST);
        Dictionary<string, object> SendInfo = new Dictionary<string, object>();
        SendInfo.Add("typeApk", "A");
        var task = HttpNetUtils.Instance.AnsyGetRequest(url, SendInfo, result =>
        {
            ResponseS2C<List<PushMessage>> response = JsonToObject<ResponseS2C<List<PushMessage>>>(result);
            int code = response.GetErrorCode();
            if (code == 0)
            {
                successCallBack(response.result);
            }else{
				HandleFailCallBack(response.GetErrorCode(), response.GetErrorMsg(), failCallBack);
			}
        }, (maintenance) =>
        {
            HandleNetErrorCallBack(maintenance, failCallBack);
        });
        StartCoroutine(task);
    }

    /// <summary>
    /// Removes messages with a GET request. The ids are sent as one string value chosen by the
    /// caller, together with openId.
    /// </summary>
    public void deletePushMessages(string ids, int openId, SuccessCallBack<string> successCallBack, FailCallBack failCallBack)
    {
        Dictionary<string, object> SendInfo = new Dictionary<string, object>();
        SendInfo.Add("openId", openId);
        SendInfo.Add("ids", ids);
        var url = HttpUtils.GetUrl(HttpUtils.DELETE_PUSHINFO);
        var task = HttpNetUtils.Instance.AnsyGetRequest(url, SendInfo, result =>
        {
            ResponseS2C<string> response = JsonToObject<ResponseS2C<string>>(result);
            int code = response.GetErrorCode();
            if (code == 0){
                successCallBack(string.Empty);
            }else{
				HandleFailCallBack(response.GetErrorCode(), response.GetErrorMsg(), failCallBack);
			}
        }, (maintenance) =>
        {
            HandleNetErrorCallBack(maintenance, failCallBack);
        });
        StartCoroutine(task);
    }

    /// <summary>
    /// Marks one message as read, where id is a long and openId is an int. Success reports an empty
    /// string.
    /// </summary>
    public void changePushMessagesRead(long id, int openId, SuccessCallBack<string> successCallBack, FailCallBack failCallBack)
    {
        Dictionary<string, object> SendInfo = new Dictionary<string, object>();
        SendInfo.Add("openId", openId);
        SendInfo.Add("id", id);
        var url = HttpUtils.GetUrl(HttpUtils.SIGN_PUSH_READ);
        var task = HttpNetUtils.Instance.AnsyGetRequest(url, SendInfo, result =>
        {
            ResponseS2C<string> response = JsonToObject<ResponseS2C<string>>(result);
            int code = response.GetErrorCode();
            if (code == 0)
            {
                successCallBack(string.Empty);
            }else{
				HandleFailCallBack(response.GetErrorCode(), response.GetErrorMsg(), failCallBack);
			}
        }, (maintenance) =>
        {
            HandleNetErrorCallBack(maintenance, failCallBack);
        });
        StartCoroutine(task);
    }

    /// <summary>
    /// Sends no parameters and forwards the int in result unchanged to the callback.
    /// </summary>
    public void requestIsUnreadPushMessages(SuccessCallBack<int> successCallBack, FailCallBack failCallBack)
    {
        var url = HttpUtils.GetUrl(HttpUtils.GET_IS_UNREAD);
        var task = HttpNetUtils.Instance.AnsyGetRequest(url, null, result =>
        {
            ResponseS2C<int> response = JsonToObject<ResponseS2C<int>>(result);
            int code = response.GetErrorCode();
            if (code == 0){
                successCallBack(response.result);
            }else{
				HandleFailCallBack(response.GetErrorCode(), response.GetErrorMsg(), failCallBack);
			}
        }, (maintenance) =>
        {
            HandleNetErrorCallBack(maintenance, failCallBack);
        });
        StartCoroutine(task);
    }


    /// <summary>
    /// This method, RequestTendPic and RequestZiWuPointInfo parse the reply with LitJson's
    /// JsonMapper.ToObject directly, instead of the inherited JsonToObject helper.
    /// </summary>
    public void RequestHealthDocNum(SuccessCallBack<DocumentListNum> successCallBack, FailCallBack failCallBack)
    {
        var url = HttpUtils.GetUrl(HttpUtils.GET_Health_Num);
        var task = HttpNetUtils.Instance.AnsyGetRequest(url, null, result =>
        {
            ResponseS2C<DocumentListNum> response = JsonMapper.ToObject<ResponseS2C<DocumentListNum>>(result);
            int code = response.GetErrorCode();
            if (code == 0){
                successCallBack(response.result);
            }else{
				HandleFailCallBack(response.GetErrorCode(), response.GetErrorMsg(), failCallBack);
			}
        }, (maintenance) =>
        {
            HandleNetErrorCallBack(maintenance, failCallBack);
        });
        StartCoroutine(task);
    }

    public void RequestTendPic(string[] typeArr,SuccessCallBack<List<string>> successCallBack, FailCallBack failCallBack)
    {
        var url = HttpUtils.GetUrl(HttpUtils.GET_APPTENDPIC);
		Dictionary<string, object> SendInfo = new Dictionary<string, object>();
		SendInfo.Add("typeSource", "A");

		// The types are joined with commas into one value. For example, {"a","b"} becomes "a,b",
		// and an empty array gives an empty string. A null array makes String.Join throw
		// ArgumentNullException before any request is made.
		string type = String.Join(",", typeArr);
		SendInfo.Add("typeArr", type);
        var task = HttpNetUtils.Instance.AnsyGetRequest(url, SendInfo, result =>
        {
			ResponseS2C<List<string>> response = JsonMapper.ToObject<ResponseS2C<List<string>>>(result);
            int code = response.GetErrorCode();
            if (code == 0){
				successCallBack(response.result);
            }else{
				HandleFailCallBack(response.GetErrorCode(), response.GetErrorMsg(), failCallBack);
			}
        }, (maintenance) =>
        {
            HandleNetErrorCallBack(maintenance, failCallBack);
        });
        StartCoroutine(task);
    }

	/// <summary>
	/// Sends no parameters and parses the result as a single HZiwuliuzhuExcel object.
	/// </summary>
	public void RequestZiWuPointInfo(SuccessCallBack<HZiwuliuzhuExcel> successCallBack, FailCallBack failCallBack){
	
		var url = HttpUtils.GetUrl(HttpUtils.GET_ZIWUPOINT_INFO);
		var task = HttpNetUtils.Instance.AnsyGetRequest(url, null, result =>
	    {
			ResponseS2C<HZiwuliuzhuExcel> response = JsonMapper.ToObject<ResponseS2C<HZiwuliuzhuExcel>>(result);
			int code = response.GetErrorCode();
			if (code == 0){
                successCallBack(response.result);
			}else{
			   HandleFailCallBack(response.GetErrorCode(), response.GetErrorMsg(), failCallBack);
            }
		}, (maintenance) =>
		{
			HandleNetErrorCallBack(maintenance, failCallBack);
		});
		StartCoroutine(task);

	}

    /// <summary>
    /// Sends no parameters and forwards the parsed list of ints.
    /// </summary>
    public void RequestClientPainInfo(SuccessCallBack<List<int>> successCallBack, FailCallBack failCallBack)
    {
        var url = HttpUtils.GetUrl(HttpUtils.GET_PAINSICK_LIST);
        var task = HttpNetUtils.Instance.AnsyGetRequest(url, null, result =>
        {
            ResponseS2C<List<int>> response = JsonToObject<ResponseS2C<List<int>>>(result);
            int code = response.GetErrorCode();
            if (code == 0){
                successCallBack(response.result);
            }else{
				HandleFailCallBack(response.GetErrorCode(), response.GetErrorMsg(), failCallBack);
			}
        }, (maintenance) =>
        {
            HandleNetErrorCallBack(maintenance, failCallBack);
        });
        StartCoroutine(task);

    }


    /// <summary>
    /// Sends the caller's type string as the only query field. The reply shares the
    /// HAdvertiseAppLogin entry type with RequestAds.
    /// </summary>
    public void RequestAdvert(string type, SuccessCallBack<List<HAdvertiseAppLogin>> successCallBack, FailCallBack failCallBack)
    {
        var url = HttpUtils.GetUrl(HttpUtils.GET_ADVERT);

        Dictionary<string, object> SendInfo = new Dictionary<string, object>();
        SendInfo.Add("type", type);
        var task = HttpNetUtils.Instance.AnsyGetRequest(url, SendInfo, result =>
        {
            ResponseS2C<List<HAdvertiseAppLogin>> response = JsonToObject<ResponseS2C<List<HAdvertiseAppLogin>>>(result);
            int code = response.GetErrorCode();
            if (code == 0)
            {
                successCallBack(response.result);
            }
            else
            {
                HandleFailCallBack(response.GetErrorCode(), response.GetErrorMsg(), failCallBack);
            }
        }, (maintenance) =>
        {
            HandleNetErrorCallBack(maintenance, failCallBack);
        });
        StartCoroutine(task);
    }


    /// <summary>
    /// Unlike the delete and update calls, this forwards the server's string result itself to the
    /// callback.
    /// </summary>
    public void RequestSolarTerms(SuccessCallBack<string> successCallBack, FailCallBack failCallBack)
    {
        var url = HttpUtils.GetUrl(HttpUtils.GET_SOLAR_TERMS);
        var task = HttpNetUtils.Instance.AnsyGetRequest(url, null, result =>
        {
            ResponseS2C<string> response = JsonToObject<ResponseS2C<string>>(result);
            int code = response.GetErrorCode();
            if (code == 0)
            {
                successCallBack(response.result);
            }
            else
            {
                HandleFailCallBack(response.GetErrorCode(), response.GetErrorMsg(), failCallBack);
            }
        }, (maintenance) =>
        {
            HandleNetErrorCallBack(maintenance, failCallBack);
        });
        StartCoroutine(task);
    }

	/// <summary>
	/// Sends the date and hour along with isLunar fixed to false and isLeapMonth fixed to true. No
	/// date range is validated here.
	/// </summary>
	public void RequestTGDZ(int year, int month, int day, int hour, SuccessCallBack<TgdzResult> successCallBack, FailCallBack failCallBack)
	{
		var url = HttpUtils.GetUrl(HttpUtils.GET_TGDZ);
		Dictionary<string, object> SendInfo = new Dictionary<string, object>();
		SendInfo.Add("isLunar", false);
		SendInfo.Add("isLeapMonth", true);
		SendInfo.Add("year", year);
		SendInfo.Add("month", month);
		SendInfo.Add("day", day);
		SendInfo.Add("hour", hour);
		var task = HttpNetUtils.Instance.AnsyGetRequest(url, SendInfo, result =>
		{
			ResponseS2C<TgdzResult> response = JsonToObject<ResponseS2C<TgdzResult>>(result);
			int code = response.GetErrorCode();
			if (code == 0)
			{
				successCallBack(response.result);
			}
			else
			{
				HandleFailCallBack(response.GetErrorCode(), response.GetErrorMsg(), failCallBack);
			}
		}, (maintenance) =>
		{
			HandleNetErrorCallBack(maintenance, failCallBack);
		});
		StartCoroutine(task);
	}

	/// <summary>
	/// Sends the same six fields as RequestTGDZ, plus faceId and the sex value under the key "sex".
	/// The parsed TgdzSubmitResult is forwarded.
	/// </summary>
	public void RequestTgdzSubmit(int year, int month, int day, int hour, long faceId, int sexType, SuccessCallBack<TgdzSubmitResult> successCallBack, FailCallBack failCallBack)
	{
		var url = HttpUtils.GetUrl(HttpUtils.GET_TGDZ_SUBMIT);
		Dictionary<string, object> SendInfo = new Dictionary<string, object>();
		SendInfo.Add("isLunar", false);
		SendInfo.Add("isLeapMonth", true);
		SendInfo.Add("year", year);
		SendInfo.Add("month", month);
		SendInfo.Add("day", day);
		SendInfo.Add("hour", hour);
		SendInfo.Add("faceId", faceId);
        SendInfo.Add("sex", sexType);
		var task = HttpNetUtils.Instance.AnsyGetRequest(url, SendInfo, result =>
        {
            ResponseS2C<TgdzSubmitResult> response = JsonToObject<ResponseS2C<TgdzSubmitResult>>(result);
            int code = response.GetErrorCode();
            if (code == 0)
            {
                successCallBack(response.result);
            }
            else
            {
                HandleFailCallBack(response.GetErrorCode(), response.GetErrorMsg(), failCallBack);
            }
        }, (maintenance) =>
        {
            HandleNetErrorCallBack(maintenance, failCallBack);
        });
        StartCoroutine(task);
	}

	/// <summary>
	/// Sends the three location strings under the keys sheng, shi and qu, matching the parameter
	/// names, and forwards the parsed Weather object.
	/// </summary>
	public void RequestWeather(string sheng, string shi, string qu, SuccessCallBack<Weather> successCallBack, FailCallBack failCallBack)
	{
		var url = HttpUtils.GetUrl(HttpUtils.GET_WEATHER);
		Dictionary<string, object> SendInfo = new Dictionary<string, object>();
		SendInfo.Add("sheng", sheng);
		SendInfo.Add("shi", shi);
		SendInfo.Add("qu", qu);
		var task = HttpNetUtils.Instance.AnsyGetRequest(url, SendInfo, result =>
		{
			ResponseS2C<Weather> response = JsonToObject<ResponseS2C<Weather>>(result);
			int code = response.GetErrorCode();
			if (code == 0)
			{
				successCallBack(response.result);
			}
			else
			{
				HandleFailCallBack(response.GetErrorCode(), response.GetErrorMsg(), failCallBack);
			}
		}, (maintenance) =>
		{
			HandleNetErrorCallBack(maintenance, failCallBack);
		});
		StartCoroutine(task);
	}

    /// <summary>
    /// Sends no parameters and forwards the string in result as is.
    /// </summary>
    public void RequestPayUserBenefit(SuccessCallBack<string> successCallBack, FailCallBack failCallBack)
    {
        var url = HttpUtils.GetUrl(HttpUtils.GET_PAY_USER_MONEY);
        var task = HttpNetUtils.Instance.AnsyGetRequest(url, null, result =>
        {
            ResponseS2C<string> response = JsonToObject<ResponseS2C<string>>(result);
            int code = response.GetErrorCode();
            if (code == 0)
            {
                successCallBack(response.result);
            }else{
                HandleFailCallBack(response.GetErrorCode(), response.GetErrorMsg(), failCallBack);
            }
        }, (maintenance) =>
        {
            HandleNetErrorCallBack(maintenance, failCallBack);
        });
        StartCoroutine(task);
    }
}
