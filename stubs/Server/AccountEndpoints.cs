// Stands in for the app's backend: accounts by phone. The SMS gateway is a stand-in too: each code
// it would send is printed. A code is good once, for the phone it was sent to.
using System;
using System.Collections.Generic;

namespace Server
{
    public partial class GameServer
    {
        readonly Dictionary<string, string> smsCodes = new Dictionary<string, string>();
        readonly Random random = new Random();

        void AddAccountEndpoints()
        {
            Route("/meridian-login/sms/code", SendCode);                 // GETIPONE_VERCODE
            Route("/meridian-login/login/code", CodeLogin);              // CODE_REGISTER_REQUEST
            Route("/meridian-login/login/password", PasswordLogin);      // LOGIN_REQUEST
            Route("/meridian-login/register", r => SetPassword(r, true));        // REGISTER_REQUEST
            Route("/meridian-login/phone/bind", r => SetPassword(r, true));      // LOGIN_BIND_PHONE
            Route("/meridian-login/password/reset", r => SetPassword(r, false)); // RESET_PASSWORD
            Route("/meridian-login/inviter/bind", BindInviter);          // BIND_BOSS
            Route("/meridian-login/account/close", CloseAccount);        // LOG_OFF
        }

        /// <summary>The code last sent to a phone, as its owner reads it from the SMS.</summary>
        public string SentCode(string phone)
        {
            lock (gate) return smsCodes.TryGetValue(phone, out string code) ? code : null;
        }

        Reply SendCode(Request r)
        {
            string phone = r.Get("phone");
            string code = random.Next(1000, 10000).ToString();
            smsCodes[phone] = code;
            Console.WriteLine("SMS to " + phone + ": 验证码 " + code);
            return Ok();
        }

        bool TakeCode(string phone, string code)
        {
            if (!smsCodes.TryGetValue(phone, out string sent) || sent != code) return false;
            smsCodes.Remove(phone);
            return true;
        }

        Reply CodeLogin(Request r)
        {
            string phone = r.Get("phone");
            if (!TakeCode(phone, r.Get("code"))) return Fail(CODE_FAIL, "验证码错误");
            Account account = Accounts.ByPhone(phone);
            bool registered = account == null;
            if (registered)
            {
                account = Accounts.Add(phone, "");
            }
            else
            {
                Accounts.Renew(account);
            }
            var info = (Dictionary<string, object>)account.ToUserInfo();
            info["regist"] = registered ? 1 : 0;
            return Ok(info);
        }

        Reply PasswordLogin(Request r)
        {
            Account account = Accounts.ByPhone(r.Get("phone"));
            if (account == null) return Fail(CODE_FAIL, "该手机号未注册");
            if (account.Password == "" || account.Password != r.Get("pwd")) return Fail(CODE_FAIL, "密码错误");
            Accounts.Renew(account);
            return Ok(account.ToUserInfo());
        }

        /// <summary>Sets a phone's password with the code sent to it; a new phone is registered
        /// when isNew allows it.</summary>
        Reply SetPassword(Request r, bool isNew)
        {
            string phone = r.Get("phone");
            if (!TakeCode(phone, r.Get("code"))) return Fail(CODE_FAIL, "验证码错误");
            Account account = Accounts.ByPhone(phone);
            if (account == null && !isNew) return Fail(CODE_FAIL, "该手机号未注册");
            if (account == null) account = Accounts.Add(phone, "");
            account.Password = r.Get("pwd");
            return Ok();
        }

        Reply BindInviter(Request r, Account account)
        {
            Account inviter = Accounts.ByPhone(r.Get("phone"));
            if (inviter == null || inviter == account) return Fail(CODE_FAIL, "邀请人不存在");
            account.RelationPhone = inviter.Phone;
            return Ok(Accounts.Renew(account));
        }

        Reply CloseAccount(Request r, Account account)
        {
            if (!TakeCode(account.Phone, r.Get("code"))) return Fail(CODE_FAIL, "验证码错误");
            Accounts.Remove(account);
            return Ok("");
        }
    }
}
