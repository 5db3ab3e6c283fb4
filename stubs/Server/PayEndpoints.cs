// Stands in for the app's backend: payments (the HttpUtils constant of each endpoint is named
// beside it). The goods to recharge with, orders that stay unpaid until a test's own call marks
// one paid (MarkPaid), the money log, module prices, and the cash accounts money is withdrawn to.
// The payment providers are not here: an order's signed strings are computed from the order.
using System;
using System.Collections.Generic;
using System.Security.Cryptography;
using System.Text;

namespace Server
{
    public partial class GameServer
    {
        public class Goods
        {
            public int id;
            public double amount;
            public double scribingPrice;
            public double realPrice;
            public string type = "现金";
            public string productId;
        }

        public class Order
        {
            public string Id;
            public Account Account;
            public double Money;
            public double Amount;
            public string PayType;
            /// <summary>The module an order buys; null for a recharge.</summary>
            public string Module;
            public bool Paid;
        }

        public class MoneyLog
        {
            public int accountId;
            public int id;
            public string memoName;
            public double money;
            public string relationId;
            public long time;
            public int type;
        }

        public class CashAccount
        {
            public int id;
            public int accountId;
            public string idCard;
            public string payType;
            public string payAccount;
            public string payName;
        }

        public class ModulePrice
        {
            public double price;
            public double priceDiscount;
            public string memo = "";
            public string imgUrl = "";
        }

        const int LOG_PAGE = 10;
        // Money log types, as the app's CurrencyTransactionItem reads them.
        const int LOG_PAID = 1, LOG_TOP_UP = 9, LOG_ORDER_PAID = 11;

        /// <summary>The goods a recharge buys (GET_ApplePay_List).</summary>
        public readonly List<Goods> RechargeGoods = new List<Goods>
        {
            new Goods { id = 1, amount = 60, scribingPrice = 6, realPrice = 6, productId = "coin60" },
            new Goods { id = 2, amount = 300, scribingPrice = 30, realPrice = 28, productId = "coin300" }
        };

        /// <summary>Module prices by "typeOne/typeTwo/typeThree"; none until an admin sets one.</summary>
        public readonly Dictionary<string, ModulePrice> ModulePrices = new Dictionary<string, ModulePrice>();
        public readonly List<Order> Orders = new List<Order>();
        public readonly List<MoneyLog> MoneyLogs = new List<MoneyLog>();
        public readonly List<CashAccount> CashAccounts = new List<CashAccount>();
        int nextOrder = 1, nextLog = 1, nextCashAccount = 1;

        void AddPayEndpoints()
        {
            Route("/meridian/pay/recharge/goods", r => Ok(RechargeGoods));                // GET_ApplePay_List
            Route("/meridian/pay/recharge/order", CreateRechargeOrder);                   // GET_ApplePay_CreateOrder
            Route("/meridian/pay/recharge/alipay", AliPayOrder);                          // STORE_ALI_PAY
            Route("/meridian/pay/recharge/wechat", WeChatPayOrder);                       // STORE_WECHAT_PAY
            Route("/meridian/pay/recharge/alipay/state", OrderState);                     // STORE_Refresh_AliPay
            Route("/meridian/pay/recharge/wechat/state", OrderState);                     // STORE_Refresh_WeChatPay
            Route("/meridian/pay/recharge/order/delete", DeleteOrder);                    // DELETE_ApplePay_Order
            Route("/meridian/pay/transactions", Transactions);                            // STORE_Transaction_Detail
            Route("/meridian/pay/module/price", r => Price(r, p => new { price = p.price, priceDiscount = p.priceDiscount, memo = p.memo, typeOne = r.Get("typeOne"), typeTwo = r.Get("typeTwo"), typeThree = r.Get("typeThree") }));  // GET_Module_Price
            Route("/meridian/pay/module/group-price", r => Price(r, p => new { imgUrl = p.imgUrl, fee = new { price = p.price, priceDiscount = p.priceDiscount, memo = p.memo } }));  // GET_Group_Module_Price
            Route("/meridian/pay/module/order", CreateModuleOrder);                       // GET_CHILD_ORDER
            Route("/meridian/pay/module/alipay", AliPayOrder);                            // CHILD_ALI_PAY
            Route("/meridian/pay/module/wechat", WeChatPayOrder);                         // CHILD_WECHAT_PAY
            Route("/meridian/pay/module/order/delete", DeleteOrder);                      // DEL_CHILD_ORDER
            Route("/meridian/pay/module/currency", CurrencyPay);                          // STORE_Currency_Pay
            Route("/meridian/pay/money-log", (r, a) => Ok(MoneyLogs.FindAll(l => l.accountId == a.Id)));    // GET_MONEYLOG
            Route("/meridian/pay/benefit", (r, a) => Ok(a.Money.ToString()));             // GET_PAY_USER_MONEY
            Route("/meridian/pay/cash-accounts", (r, a) => Ok(CashAccounts.FindAll(c => c.accountId == a.Id)));  // GET_ACCOUNTLIST
            Route("/meridian/pay/cash-accounts/add", AddCashAccount);                     // ADD_ACCOUNT
            Route("/meridian/pay/cash-accounts/update", UpdateCashAccount);               // UPDATE_CASHACC
            Route("/meridian/pay/cash-accounts/delete", DeleteCashAccount);               // DEL_ACCOUNT
            Route("/meridian/pay/withdraw", Withdraw);                                    // APPLY_MONEYOUT
        }

        Reply CreateRechargeOrder(Request r, Account a)
        {
            Goods goods = RechargeGoods.Find(g => g.id.ToString() == r.Get("commodityId"));
            if (goods == null) return Fail(CODE_FAIL, "商品不存在");
            return Ok(NewOrder(a, goods.realPrice, goods.amount, r.Get("payType"), null));
        }

        Reply CreateModuleOrder(Request r, Account a)
        {
            double money;
            if (!double.TryParse(r.Get("money"), out money) || r.Get("module") == "") return Fail(CODE_FAIL, "订单信息错误");
            return Ok(NewOrder(a, money, 0, r.Get("payType"), r.Get("module")));
        }

        object NewOrder(Account a, double money, double amount, string payType, string module)
        {
            var order = new Order { Id = "PO" + nextOrder++, Account = a, Money = money, Amount = amount, PayType = payType, Module = module };
            Orders.Add(order);
            return new { orderId = order.Id, money = order.Money };
        }

        /// <summary>The caller's unpaid order named by orderId, or null with the reply saying why.</summary>
        Order Unpaid(Request r, Account a, out Reply refused)
        {
            Order order = Orders.Find(o => o.Id == r.Get("orderId") && o.Account == a);
            refused = order == null ? Fail(CODE_FAIL, "订单不存在") : order.Paid ? Fail(CODE_FAIL, "订单已支付") : null;
            return refused == null ? order : null;
        }

        Reply AliPayOrder(Request r, Account a)
        {
            Reply refused;
            Order order = Unpaid(r, a, out refused);
            if (order == null) return refused;
            string content = "out_trade_no=" + order.Id + "&total_amount=" + order.Money + "&subject=" + (order.Module ?? order.Amount + "子午币");
            return Ok(content + "&sign=" + Sign(content));
        }

        Reply WeChatPayOrder(Request r, Account a)
        {
            Reply refused;
            Order order = Unpaid(r, a, out refused);
            if (order == null) return refused;
            string nonce = Guid.NewGuid().ToString("N");
            long timestamp = NowMs() / 1000;
            string prepayId = "wx" + order.Id;
            return Ok(new
            {
                appid = "wxapp",
                partnerid = "wxpartner",
                prepayid = prepayId,
                package = "Sign=WXPay",
                noncestr = nonce,
                timestamp = timestamp,
                sign = Sign(prepayId + nonce + timestamp + order.Money)
            });
        }

        static string Sign(string content)
        {
            using (SHA256 sha = SHA256.Create())
                return Convert.ToHexString(sha.ComputeHash(Encoding.UTF8.GetBytes(content)));
        }

        Reply OrderState(Request r, Account a)
        {
            Order order = Orders.Find(o => o.Id == r.Get("orderId") && o.Account == a);
            if (order == null) return Fail(CODE_FAIL, "订单不存在");
            return Ok(order.Paid);
        }

        Reply DeleteOrder(Request r, Account a)
        {
            Reply refused;
            Order order = Unpaid(r, a, out refused);
            if (order == null) return refused;
            Orders.Remove(order);
            return Ok();
        }

        Reply Transactions(Request r, Account a)
        {
            bool isAdd;
            int page;
            bool.TryParse(r.Get("isAdd"), out isAdd);
            int.TryParse(r.Get("page"), out page);
            List<MoneyLog> logs = MoneyLogs.FindAll(l => l.accountId == a.Id && l.money > 0 == isAdd);
            logs.Reverse();
            int skip = Math.Min(Math.Max(page - 1, 0) * LOG_PAGE, logs.Count);
            return Ok(new { list = logs.GetRange(skip, Math.Min(LOG_PAGE, logs.Count - skip)), total = logs.Count });
        }

        Reply Price(Request r, Func<ModulePrice, object> shape)
        {
            ModulePrice price;
            if (!ModulePrices.TryGetValue(r.Get("typeOne") + "/" + r.Get("typeTwo") + "/" + r.Get("typeThree"), out price)) return Fail(CODE_FAIL, "模块不存在");
            return Ok(shape(price));
        }

        Reply CurrencyPay(Request r, Account a)
        {
            double money;
            if (!double.TryParse(r.Get("money"), out money) || money <= 0 || r.Get("module") == "") return Fail(CODE_FAIL, "订单信息错误");
            if (a.Currency < money) return Fail(CODE_FAIL, "子午币余额不足");
            a.Currency -= money;
            Log(a.Id, -money, r.Get("module"), "", LOG_PAID);
            return Ok();
        }

        void Log(int accountId, double money, string memo, string relationId, int type)
        {
            MoneyLogs.Add(new MoneyLog { accountId = accountId, id = nextLog++, memoName = memo, money = money, relationId = relationId, time = NowMs(), type = type });
        }

        Reply AddCashAccount(Request r, Account a)
        {
            var cash = new CashAccount { id = nextCashAccount++, accountId = a.Id };
            SetCashAccount(cash, r);
            CashAccounts.Add(cash);
            return Ok(cash.id);
        }

        void SetCashAccount(CashAccount cash, Request r)
        {
            cash.idCard = r.Get("idCard");
            cash.payType = r.Get("payType");
            cash.payAccount = r.Get("payAccount");
            cash.payName = r.Get("payName");
        }

        CashAccount OwnCashAccount(Request r, Account a)
        {
            return CashAccounts.Find(c => c.id.ToString() == r.Get("id") && c.accountId == a.Id);
        }

        Reply UpdateCashAccount(Request r, Account a)
        {
            CashAccount cash = OwnCashAccount(r, a);
            if (cash == null) return Fail(CODE_FAIL, "账户不存在");
            SetCashAccount(cash, r);
            return Ok("");
        }

        Reply DeleteCashAccount(Request r, Account a)
        {
            CashAccount cash = OwnCashAccount(r, a);
            if (cash == null) return Fail(CODE_FAIL, "账户不存在");
            CashAccounts.Remove(cash);
            return Ok("");
        }

        Reply Withdraw(Request r, Account a)
        {
            double money;
            if (OwnCashAccount(r, a) == null) return Fail(CODE_FAIL, "账户不存在");
            if (!double.TryParse(r.Get("money"), out money) || money <= 0) return Fail(CODE_FAIL, "金额错误");
            if (a.Money < money) return Fail(CODE_FAIL, "余额不足");
            a.Money -= money;
            return Ok("");
        }

        // Admin call: what a test does as the payment provider.

        /// <summary>Marks an order paid, as the payment provider's notice would: a recharge adds its
        /// amount to the balance, a module order opens the module; both are logged.</summary>
        public void MarkPaid(string orderId)
        {
            lock (gate)
            {
                Order order = Orders.Find(o => o.Id == orderId);
                Account account = order.Account;
                order.Paid = true;
                if (order.Module == null)
                {
                    account.Currency += order.Amount;
                    Log(account.Id, order.Amount, "充值" + order.Amount + "子午币", order.Id, LOG_TOP_UP);
                }
                else
                {
                    if (!account.Modules.Contains(order.Module)) account.Modules.Add(order.Module);
                    Log(account.Id, -order.Money, order.Module, order.Id, LOG_ORDER_PAID);
                }
            }
        }
    }
}
