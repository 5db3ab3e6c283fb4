using System;

/// <summary>
/// The backend's address and the path of every endpoint the scripts call. Each path is sent as
/// GetUrl(path); the comment tells how the callers send it (GET query, POST form, POST json) and
/// what the result parses into.
/// </summary>
public class HttpUtils
{
	// Setting: the backend's base address, e.g. http://127.0.0.1:8780. Unset means this machine's
	// loopback address and the backend stand-in's default port.
	public const string SERVER_SETTING = "GAME_SERVER";
	public const int DEFAULT_PORT = 8780;

	public static string IP
	{
		get
		{
			string server = Environment.GetEnvironmentVariable(SERVER_SETTING);
			if (string.IsNullOrEmpty(server)) {
				return "http://127.0.0.1:" + DEFAULT_PORT;
			}
			return server.TrimEnd('/');
		}
	}

	public static string GetUrl(string path)
	{
		return IP + path;
	}

	/// <summary>
	/// The part of a URL that the request signature covers: the path after the host, without the
	/// query. "http://127.0.0.1:8780/meridian-login/time?a=1" gives "/meridian-login/time".
	/// </summary>
	public static string GetPartUrl(string url)
	{
		int start = url.IndexOf("://", StringComparison.Ordinal);
		start = start < 0 ? 0 : start + 3;
		int slash = url.IndexOf('/', start);
		if (slash < 0) {
			return string.Empty;
		}
		string part = url.Substring(slash);
		int query = part.IndexOf('?');
		return query < 0 ? part : part.Substring(0, query);
	}

	#region start, accounts, modules
	public const string TIME_CHECK = "/meridian-login/time";                        // GET -> long (server time, ms)
	public const string GET_CONFIG_INFO = "/meridian-login/config";                 // GET -> ConfigInfo
	public const string CHECK_VERSION = "/meridian-login/version/check";           // POST form platform, system, manufacturer, isKEmulator -> CheckVersion
	public const string EQUIP_TYPE = "/meridian-login/device/report";              // POST json manufacturer, ip -> Response
	public const string TOKEN_LOGIN = "/meridian-login/login/token";               // POST form udid, token, pushType, system, manufacturer -> UserInfo
	public const string LOGIN_REQUEST = "/meridian-login/login/password";          // POST form phone, pwd, udid, type, pushType, system, manufacturer -> UserInfo
	public const string GETIPONE_VERCODE = "/meridian-login/sms/code";             // POST form phone -> Response
	public const string CODE_REGISTER_REQUEST = "/meridian-login/login/code";      // POST form phone, code, udid, type, pushType, system, manufacturer -> UserInfo
	public const string REGISTER_REQUEST = "/meridian-login/register";             // POST form phone, pwd, code, openId, type -> Response
	public const string RESET_PASSWORD = "/meridian-login/password/reset";         // POST form phone, pwd, code, openId, type -> Response
	public const string LOGIN_BIND_PHONE = "/meridian-login/phone/bind";           // POST form phone, pwd, code, openId, type, channel -> Response
	public const string BIND_BOSS = "/meridian-login/inviter/bind";                // GET phone -> string (new token)
	public const string LOG_OFF = "/meridian-login/account/close";                 // GET code -> string
	public const string UPDATE_USERINFO = "/meridian-login/user/update";           // POST form (caller's fields) -> Response
	public const string GET_MODULE_KEY = "/meridian-login/module/keys";            // GET typeApk -> List<string>
	public const string GET_MODULE_USER = "/meridian-login/module/user";           // GET -> List<string>
	#endregion

	#region statistics
	public const string GET_MODULE_OPENINFO = "/meridian/stats/module-open";       // GET type, udid -> Response
	public const string SEND_STATISTICAL_START = "/meridian/stats/report-start";   // GET (caller's fields), reply ignored
	public const string ANALYSIS_LEARN = "/meridian/stats/learn";                  // GET time, count (each optional), reply ignored
	#endregion

	#region exam
	public const string GET_EXAM_USER_RECORD = "/meridian/exam/user-record";       // GET -> DataBaseManager.ExamUserRecord
	public const string GET_EXAM_IDENTITY = "/meridian/exam/identity";             // GET type, schoolId (type 2 only) -> string
	public const string GET_EXAMED_RECORD = "/meridian/exam/point-record";         // GET pointId, page, num -> DataBaseManager.ExamedRecord
	public const string GET_EXAMED = "/meridian/exam/points";                      // GET type (0 or 1 only), page, name, num, sort -> DataBaseManager.ExamedPoint
	public const string GET_EXAMED_ALLPOINT = "/meridian/exam/points/all";         // GET -> List<int>
	public const string GET_EXAM_RANGEPOINT = "/meridian/exam/range-points";       // GET meridianId (optional) -> List<int>
	public const string GET_EXAM_TODAY_TASK = "/meridian/exam/today";              // GET type -> DataBaseManager.ExamDaily
	public const string POS_EXAM_RANDOM_SUBMIT = "/meridian/exam/random/submit";   // POST json (caller's string) -> List<int>
	public const string POS_EXAM_QUES_SUBMIT = "/meridian/exam/questions/submit";  // POST json (caller's string) -> List<int>
	public const string GET_PERSON_RANK_TOP_THREE = "/meridian/exam/rank/top";     // GET -> DataBaseManager.ExamPersonRank
	public const string GET_PERSON_RANK = "/meridian/exam/rank/person";            // GET page, num -> List<DataBaseManager.RankInfo>
	public const string GET_SCHOOL_RANK = "/meridian/exam/rank/school";            // GET -> DataBaseManager.ExamSchoolRank
	public const string GET_EXAM_TASK = "/meridian/exam/task";                     // GET -> DataBaseManager.ExamTaskInfo
	public const string GET_EXAM_SCHOOL_LIST = "/meridian/exam/schools";           // GET -> List<ExamEntity.ExamSchool>
	#endregion

	#region inquiry, health records
	public const string FACE_INFO = "/meridian/inquiry/face";                      // POST form img, udid, reportId?, type?, id? -> InquiryEntity.FaceDetect
	public const string TONGUE_UP = "/meridian/inquiry/tongue";                    // POST form img, cameraType, udid, ... -> AIEntity.TongueDetect
	public const string REQUEST_QUESTION = "/meridian/inquiry/questions";          // POST form id, sex, age -> List<InquiryEntity.Question>
	public const string REQUEST_PRE_QUESTION = "/meridian/inquiry/pre-questions";  // POST form text -> List<InquiryEntity.PreQuestion>
	public const string SUBMIT_RESULT = "/meridian/inquiry/submit";                // POST json (caller's string) -> InquiryEntity.HealthFileInfo
	public const string GET_REPORTID = "/meridian/inquiry/report-id";              // GET type -> long
	public const string GET_PAINSICK_LIST = "/meridian/inquiry/pain-sicks";        // GET -> List<int>
	public const string GETHEALTH_RESULT = "/meridian/health/reports";             // POST form (caller's fields) -> List<InquiryEntity.HealthFileInfo>
	public const string DELETE_RESULT = "/meridian/health/reports/delete";         // POST form id, udid -> string
	public const string GET_Health_Num = "/meridian/health/count";                 // GET -> DocumentListNum
	#endregion

	#region yi (bazi)
	public const string FACE_YI_INFO = "/meridian/yi/face";                        // POST form img, udid, reportId?, type=6 -> InquiryEntity.FaceDetect
	public const string GET_SOLAR_TERMS = "/meridian/yi/solar-term";               // GET -> string
	public const string GET_TGDZ = "/meridian/yi/bazi";                            // GET isLunar, isLeapMonth, year, month, day, hour -> TgdzResult
	public const string GET_TGDZ_SUBMIT = "/meridian/yi/submit";                   // GET isLunar, isLeapMonth, year, month, day, hour, faceId, sex -> TgdzSubmitResult
	public const string GET_YI_LIST = "/meridian/yi/reports";                      // POST form (caller's fields) -> List<TgdzSubmitResult>
	public const string DELETE_YI_RESULT = "/meridian/yi/reports/delete";          // POST form id -> string
	#endregion

	#region content, messages
	public const string GET_ADS = "/meridian/content/ads";                         // GET typeApk -> List<HAdvertiseAppLogin>
	public const string GET_ADVERT = "/meridian/content/adverts";                  // GET type -> List<HAdvertiseAppLogin>
	public const string GET_APPTENDPIC = "/meridian/content/pictures";             // GET typeSource, typeArr -> List<string>
	public const string GET_ZIWUPOINT_INFO = "/meridian/content/ziwu-point";       // GET -> HZiwuliuzhuExcel
	public const string GET_WEATHER = "/meridian/content/weather";                 // GET sheng, shi, qu -> Weather
	public const string GET_PUSH_LIST = "/meridian/push/list";                     // GET openId, start, end -> List<PushMessage>
	public const string GET_PUSH_ADVERT_LIST = "/meridian/push/adverts";           // GET typeApk -> List<PushMessage>
	public const string DELETE_PUSHINFO = "/meridian/push/delete";                 // GET openId, ids -> string
	public const string SIGN_PUSH_READ = "/meridian/push/read";                    // GET openId, id -> string
	public const string GET_IS_UNREAD = "/meridian/push/unread";                   // GET -> int
	#endregion

	#region money, payments
	public const string GET_ACCOUNTMONEY = "/meridian/pay/account";                // GET -> PayEntity.AccountInfo
	public const string GET_PAY_USER_MONEY = "/meridian/pay/benefit";              // GET -> string
	public const string GET_MONEYLOG = "/meridian/pay/money-log";                  // GET (caller's fields) -> List<PayEntity.MoneyLog>
	public const string APPLY_MONEYOUT = "/meridian/pay/withdraw";                 // POST json (caller's fields) -> string
	public const string GET_ACCOUNTLIST = "/meridian/pay/cash-accounts";           // GET -> List<PayEntity.AccountDetail>
	public const string ADD_ACCOUNT = "/meridian/pay/cash-accounts/add";           // POST json (caller's fields) -> int
	public const string UPDATE_CASHACC = "/meridian/pay/cash-accounts/update";     // POST json (caller's fields) -> string
	public const string DEL_ACCOUNT = "/meridian/pay/cash-accounts/delete";        // POST form id -> string
	public const string GET_ApplePay_List = "/meridian/pay/recharge/goods";        // GET -> List<PayEntity.AppleStore>
	public const string GET_ApplePay_CreateOrder = "/meridian/pay/recharge/order"; // GET commodityId, money, amount, payType -> PayEntity.OrderInfo
	public const string STORE_ALI_PAY = "/meridian/pay/recharge/alipay";           // GET orderId -> string
	public const string STORE_WECHAT_PAY = "/meridian/pay/recharge/wechat";        // GET orderId -> PayEntity.WeChatPayItem
	public const string STORE_Refresh_AliPay = "/meridian/pay/recharge/alipay/state";   // GET orderId -> bool
	public const string STORE_Refresh_WeChatPay = "/meridian/pay/recharge/wechat/state"; // GET orderId -> bool
	public const string DELETE_ApplePay_Order = "/meridian/pay/recharge/order/delete";  // GET orderId -> Response
	public const string STORE_Transaction_Detail = "/meridian/pay/transactions";   // GET isAdd, page -> PayEntity.MoneyLogInfo
	public const string GET_Module_Price = "/meridian/pay/module/price";           // GET typeOne, typeTwo, typeThree -> PayEntity.ModulePrice
	public const string GET_Group_Module_Price = "/meridian/pay/module/group-price"; // GET typeOne, typeTwo, typeThree -> PayEntity.GroupModulePrice
	public const string GET_CHILD_ORDER = "/meridian/pay/module/order";            // GET module, payType, money -> PayEntity.OrderInfo
	public const string CHILD_ALI_PAY = "/meridian/pay/module/alipay";             // GET orderId -> string
	public const string CHILD_WECHAT_PAY = "/meridian/pay/module/wechat";          // GET orderId -> PayEntity.WeChatPayItem
	public const string DEL_CHILD_ORDER = "/meridian/pay/module/order/delete";     // GET orderId -> Response
	public const string STORE_Currency_Pay = "/meridian/pay/module/currency";      // GET module, money -> Response
	#endregion

	/// <summary>
	/// The chat robot: a whole URL, posted by HttpNetUtils.PostWebRequest with a json body
	/// (RobotRequest); the reply is a RobotResponse, not the errorCode/result shape.
	/// </summary>
	public static string ROBOT_REQUEST
	{
		get { return IP + "/meridian/robot/chat"; }
	}
}
