// Stands in for the app's backend: the endpoints the app's start calls (the HttpUtils constant
// of each is named beside it), and the admin calls that act on them.
using System.Collections.Generic;

namespace Server
{
    public partial class GameServer
    {
        /// <summary>The point-study module, whose content endpoints need it.</summary>
        public const string POINT_STUDY = "point_study";

        /// <summary>The module keys the backend offers (GET_MODULE_KEY).</summary>
        public readonly List<string> ModuleKeys = new List<string> { POINT_STUDY };

        /// <summary>The lowest app version (header "ver") that may run; 0 lets every version run.</summary>
        public int RequiredVersion;

        void AddStartEndpoints()
        {
            Route("/meridian-login/time", r => Ok(NowMs()));                           // TIME_CHECK
            Route("/meridian-login/config", ConfigInfo);                               // GET_CONFIG_INFO
            Route("/meridian-login/version/check", CheckVersion);                      // CHECK_VERSION
            Route("/meridian-login/device/report", r => Ok());                         // EQUIP_TYPE
            Route("/meridian-login/login/token", TokenLogin);                          // TOKEN_LOGIN
            Route("/meridian-login/module/keys", r => Ok(new List<string>(ModuleKeys)));      // GET_MODULE_KEY
            Route("/meridian-login/module/user", (r, a) => Ok(new List<string>(a.Modules)));  // GET_MODULE_USER
            Route("/meridian/stats/module-open", r => Ok());                           // GET_MODULE_OPENINFO
            Route("/meridian/stats/report-start", r => Ok());                          // SEND_STATISTICAL_START
            Route("/meridian/pay/account", AccountMoney);                              // GET_ACCOUNTMONEY
            Route("/meridian/exam/user-record", PointStudy(ExamUserRecord));           // GET_EXAM_USER_RECORD
        }

        Reply ConfigInfo(Request r)
        {
            return Ok(new
            {
                txCosObj = new
                {
                    cosAppId = 1,
                    cosPoint = "local",
                    Nspace = "store",
                    ImgDomain = r.BaseUrl
                }
            });
        }

        Reply CheckVersion(Request r)
        {
            int version;
            int.TryParse(r.Header("ver"), out version);
            if (version < RequiredVersion) return Fail(CODE_VERSION_ERROR, "请安装新版本");
            return Ok(new { });
        }

        Reply TokenLogin(Request r)
        {
            Account account = Accounts.ByToken(r.Get("token"));
            if (account == null) return Fail(CODE_TOKEN_EXPIRE, "登录已过期,请重新登录");
            return Ok(account.ToUserInfo());
        }

        Reply AccountMoney(Request r, Account a)
        {
            return Ok(new
            {
                accountId = a.Id,
                money = a.Money,
                moneyCurr = a.Money,
                moneyTotal = a.Money,
                moneyBefore = 0,
                moneyFreeze = 0,
                androidCurrency = a.Currency,
                iosCurrency = 0
            });
        }

        Reply ExamUserRecord(Request r, Account a)
        {
            return Ok(ExamUserInfo(a));
        }

        // Admin calls: what a test does as the backend's operator.

        /// <summary>Adds an account (token null means a fresh one).</summary>
        public Account AddAccount(string phone, string password, string token = null)
        {
            lock (gate) return Accounts.Add(phone, password, token);
        }

        /// <summary>Lets an account use a module. Nothing else grants one.</summary>
        public void GrantModule(string phone, string moduleKey)
        {
            lock (gate)
            {
                Account account = Accounts.ByPhone(phone);
                if (!account.Modules.Contains(moduleKey)) account.Modules.Add(moduleKey);
            }
        }

        /// <summary>Makes an account's token expired: requests with it get CODE_TOKEN_EXPIRE.</summary>
        public void ExpireToken(string phone)
        {
            lock (gate) Accounts.ByPhone(phone).TokenExpired = true;
        }
    }
}
