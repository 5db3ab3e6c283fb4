// Stands in for the app's backend: the accounts it knows, in memory.
using System;
using System.Collections.Generic;

namespace Server
{
    public class Account
    {
        public int Id;
        public string Phone;
        public string Password;
        public string Token;
        public bool TokenExpired;
        public string Name = "";
        public int Sex;
        public string Birthday = "";
        public string Address = "";
        public string Icon = "";
        public string RelationPhone = "";
        public long CreatedMs;
        /// <summary>The modules this account may use; only an admin call adds one.</summary>
        public readonly List<string> Modules = new List<string>();
        public double Money;
        public double Currency;

        /// <summary>The account as the app's UserInfo reads it.</summary>
        public object ToUserInfo()
        {
            return new Dictionary<string, object>
            {
                ["id"] = Id,
                ["phone"] = Phone,
                ["name"] = Name,
                ["token"] = Token,
                ["sex"] = Sex,
                ["birthday"] = Birthday,
                ["address"] = Address,
                ["icon"] = Icon,
                ["relationPhone"] = RelationPhone,
                ["regist"] = 0
            };
        }
    }

    public class AccountStore
    {
        readonly List<Account> accounts = new List<Account>();
        int nextId = 1;

        /// <summary>A new account, named after its phone; token null means a fresh one.</summary>
        public Account Add(string phone, string password, string token = null)
        {
            var account = new Account
            {
                Id = nextId++,
                Phone = phone,
                Password = password,
                Name = "用户" + phone.Substring(Math.Max(0, phone.Length - 4)),
                Token = token ?? NewToken(),
                CreatedMs = DateTimeOffset.UtcNow.ToUnixTimeMilliseconds()
            };
            accounts.Add(account);
            return account;
        }

        public void Remove(Account account)
        {
            accounts.Remove(account);
        }

        public Account ByPhone(string phone)
        {
            return accounts.Find(a => a.Phone == phone);
        }

        /// <summary>The account of a token that has not expired, else null.</summary>
        public Account ByToken(string token)
        {
            if (string.IsNullOrEmpty(token)) return null;
            return accounts.Find(a => a.Token == token && !a.TokenExpired);
        }

        /// <summary>Gives the account a fresh token (a new login) and returns it.</summary>
        public string Renew(Account account)
        {
            account.Token = NewToken();
            account.TokenExpired = false;
            return account.Token;
        }

        public static string NewToken()
        {
            return "tk" + Guid.NewGuid().ToString("N");
        }
    }
}
