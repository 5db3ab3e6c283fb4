/*
 * Drives the coin shop, the transaction list and the payment client calls against the in-process
 * backend. Most steps are text commands sent to the host, checked against its UI tree and the
 * backend's request log. Each test builds a fresh Session, and LoggedIn saves a token first so the
 * app starts as that user. The signed-in account is kept in a static field so tests can read and
 * set its balances directly. PickGoods walks the shop to the pay-method panel, and Answer turns a
 * callback-style client call into a return value or an exception; RecordTests reuses it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using Player;
using Server;
using UnityEngine;
using Xunit;

public class PayTests
{
    /// <summary>
    /// Set by each LoggedIn call. Tests in one xUnit class run one after another, so this holds the
    /// account of the test that is running.
    /// </summary>
    private static Account account;

    private static Host LoggedIn(Session s)
    {
        // Must run before Launch: SignedIn stores the token the app reads when it starts, which is
        // what makes it open as this user.
        account = s.SignedIn("13800000016", "secret16");
        return s.Launch();
    }

    private static void PickGoods(Host host, int item, int method)
    {
        // Opens the shop, picks goods by their index in the content list, presses pay, then
        // chooses the pay method by number; each command targets the screen the one before it
        // opened.
        host.Execute("push CurrencyView.CurrencyViewContext");
        host.Execute("click CurrencyView/content/item" + item);
        host.Execute("call CurrencyView CurrencyView.OnClickPayBtn");
        host.Execute("call payThirdPanel PayThirdPanel.SelectPayMethod " + method);
    }

    [Fact]
    public void AliPayRechargeIsAnsweredUnpaidAndItsOrderDeleted()
    {
        var s = new Session();
        var host = LoggedIn(s);
        PickGoods(host, 1, 1);
        string goods = host.Execute("tree CurrencyView/content");
        Assert.Contains("[Text \"￥6\"]", goods);
        Assert.Contains("[Text \"<size=40>300</size> 子午币\"]", goods);
        host.Execute("call payThirdPanel PayThirdPanel.OnClickPayBtn");
        var order = s.Server.Received("/meridian/pay/recharge/order").Single();
        // Goods index 1 is expected to go out as commodity id 2, and method 1 as the payment type
        // zfb.
        Assert.Equal(new[] { "2", "zfb" }, new[] { order.Get("commodityId"), order.Get("payType") });
        // The backend names the first order PO1. The unpaid dialog is followed by a delete request
        // for that same order, leaving the backend with no orders and the balance at 0.
        Assert.Contains("[Text \"订单PO1未支付\"]", host.Execute("tree UIMsgDialog"));
        Assert.Equal("PO1", s.Server.Received("/meridian/pay/recharge/order/delete").Single().Get("orderId"));
        Assert.Empty(s.Server.Orders);
        // Host.Find throws ArgumentException when the object is gone, so this checks that the pay
        // panel was closed.
        Assert.Throws<ArgumentException>(() => host.Find("payThirdPanel"));
        Assert.Contains("[Text \"0\"]", host.Execute("tree CurrencyView/moneyText"));
    }

    [Fact]
    public void AnOrderPaidAtTheServerRaisesTheBalanceAndLogsATopUp()
    {
        var s = new Session();
        var host = LoggedIn(s);
        PickGoods(host, 0, 2);
        // The pay button is pressed on the component itself rather than through a host command, so
        // the order request may still be in flight when the call returns.
        host.Find("payThirdPanel").GetComponent<PayThirdPanel>().OnClickPayBtn();
        // Pumps frames with short sleeps until the backend holds the order; only then can the
        // order be marked paid.
        while (s.Server.Orders.Count == 0) { EngineLoop.Step(Host.FrameTime); Thread.Sleep(2); }
        s.Server.MarkPaid("PO1");
        // Lets the app see the paid order and show its result dialog.
        host.RunUntilIdle();
        Assert.Contains("[Text \"订单已支付\"]", host.Execute("tree UIMsgDialog"));
        host.Execute("click UIMsgDialog/okBtn");
        // Leaving and reopening the shop makes it read the balance again, which should now be 60.
        host.Execute("call CurrencyView CurrencyView.OnClickReturnBtn");
        host.Execute("push CurrencyView.CurrencyViewContext");
        Assert.Contains("moneyText [Text \"60\"]", host.Execute("tree CurrencyView"));
        host.Execute("call CurrencyView CurrencyView.OnClickRecordBtn");
        host.Execute("call CurrencyTransactionView CurrencyTransactionView.OnClickRechargeBtn");
        // The paid top-up is the first row of the recharge tab, with a plus sign and in blue.
        Assert.Equal("订单号：PO1 充值成功 +60 blue", Row(host, 0));
    }

    private static string Row(Host host, int i)
    {
        var row = host.Find("CurrencyTransactionView/listView/listView/item" + i).GetComponent<CurrencyTransactionItem>();
        // Any colour other than black is reported as blue, so the string only tells black rows
        // from the rest.
        return row.title.text + " " + row.status.text + " " + row.money.text + " " + (row.money.color == Color.black ? "black" : "blue");
    }

    [Fact]
    public void TransactionTabsEachPageOnTheirOwn()
    {
        var s = new Session();
        var host = LoggedIn(s);
        // Twelve top-ups of +60 (type 9) and three payments of -6 (type 1), all for the signed-in
        // account.
        for (int i = 0; i < 15; i++)
            s.Server.MoneyLogs.Add(new GameServer.MoneyLog { accountId = account.Id, id = i, money = i < 12 ? 60 : -6, type = i < 12 ? 9 : 1 });
        host.Execute("push CurrencyTransactionView.CurrencyTransactionViewContext");
        // The transaction tab the view opens on holds the three type 1 rows, item0 to item2.
        Assert.Contains("item2", host.Execute("tree CurrencyTransactionView/listView/listView"));
        host.Execute("call CurrencyTransactionView CurrencyTransactionView.OnClickRechargeBtn");
        // The recharge tab's first page of ten shows item0 to item9.
        Assert.Contains("item9", host.Execute("tree CurrencyTransactionView/listView/listView"));
        // Scrolling near the end loads the second page: the last two of twelve top-ups, item10 and
        // item11, and nothing past them.
        host.Execute("call CurrencyTransactionView/listView/FileScrollBar Scrollbar.set_value 0.1");
        string rows = host.Execute("tree CurrencyTransactionView/listView/listView");
        Assert.Contains("item11", rows);
        Assert.DoesNotContain("item12", rows);
        host.Execute("call CurrencyTransactionView/listView/FileScrollBar Scrollbar.set_value 0.2");
        host.Execute("call CurrencyTransactionView CurrencyTransactionView.OnClickTransactionBtn");
        Assert.DoesNotContain("item3", host.Execute("tree CurrencyTransactionView/listView/listView"));
        // Exactly three requests are logged: transaction page 1, then recharge pages 1 and 2.
        // Neither the second scroll nor the switch back sends another, and the transaction tab
        // still shows only three rows.
        Assert.Equal(new[] { "False 1", "True 1", "True 2" },
            s.Server.Received("/meridian/pay/transactions").Select(r => r.Get("isAdd") + " " + r.Get("page")));
    }

    /// <summary>
    /// Runs a callback-style client call and pumps the host until idle. It returns what the success
    /// callback gave, or throws with the failure message; if neither callback ran it returns
    /// default(T).
    /// </summary>
    internal static T Answer<T>(Host host, Action<HttpBaseManager.SuccessCallBack<T>, HttpBaseManager.FailCallBack> call)
    {
        T answer = default(T);
        string failed = null;
        call(result => answer = result, (code, msg) => failed = msg);
        host.RunUntilIdle();
        if (failed != null) throw new InvalidOperationException(failed);
        return answer;
    }

    [Fact]
    public void PayAndCashAccountCallsReachTheirEndpoints()
    {
        var s = new Session();
        var host = LoggedIn(s);
        var pay = HttpPayManager.Instance;
        var client = HttpClientManager.Instance;
        // Price for the module keyed child/report/1; the discounted 20 is what the single-module
        // request returns.
        s.Server.ModulePrices["child/report/1"] = new GameServer.ModulePrice { price = 30, priceDiscount = 20, memo = "儿童报告" };
        Assert.Equal(20, Answer<PayEntity.ModulePrice>(host, (ok, fail) => pay.RequestModulePrice("child", "report", "1", ok, fail)).priceDiscount);
        Assert.Equal("儿童报告", Answer<PayEntity.GroupModulePrice>(host, (ok, fail) => pay.RequestGroupModulePrice("child", "report", "1", ok, fail)).fee.memo);
        // The order created here for 20 through zfb supplies the id that the sign, WeChat and
        // delete calls use.
        string orderId = Answer<PayEntity.OrderInfo>(host, (ok, fail) => pay.RequestChildOrderId("child", "zfb", 20, ok, fail)).orderId;
        // The Alipay sign string carries the order id as out_trade_no, followed by a further
        // parameter.
        Assert.Contains("out_trade_no=" + orderId + "&", Answer<string>(host, (ok, fail) => pay.RequestChildSignAliPay(orderId, ok, fail)));
        Assert.Equal("wx" + orderId, Answer<PayEntity.WeChatPayItem>(host, (ok, fail) => pay.RequestChildSignWeChatPay(orderId, ok, fail)).prepayid);
        Answer<string>(host, (ok, fail) => pay.RequestChildDeleteOrder(orderId, ok, fail));
        // Deleting the same order a second time fails with the backend's message, which Answer
        // turns into the exception text.
        Assert.Equal("订单不存在", Assert.Throws<InvalidOperationException>(() => Answer<string>(host, (ok, fail) => pay.RequestChildDeleteOrder(orderId, ok, fail))).Message);
        // With no coins a 20 coin payment fails; at 30 it succeeds and leaves 30 - 20 = 10, logged
        // as a single -20 money row.
        Assert.Equal("子午币余额不足", Assert.Throws<InvalidOperationException>(() => Answer<string>(host, (ok, fail) => pay.RequestChildCurrencyPay("child", 20, ok, fail))).Message);
        account.Currency = 30;
        Answer<string>(host, (ok, fail) => pay.RequestChildCurrencyPay("child", 20, ok, fail));
        Assert.Equal(10, account.Currency);
        Assert.Equal(-20, Answer<List<PayEntity.MoneyLog>>(host, (ok, fail) => client.RequestMoneyLog(null, ok, fail)).Single().money);
        account.Money = 50;
        // The benefit request returns the money balance as a string.
        Assert.Equal("50", Answer<string>(host, (ok, fail) => client.RequestPayUserBenefit(ok, fail)));
        var fields = new Dictionary<string, object> { { "payType", "zfb" }, { "payAccount", "a@b.c" }, { "payName", "张三" } };
        Answer<int>(host, (ok, fail) => client.RequestAddAccount(fields, ok, fail));
        int id = Answer<List<PayEntity.AccountDetail>>(host, (ok, fail) => client.RequestAccountList(ok, fail)).Single().id;
        // The update call takes the same fields plus the id the account list returned.
        fields["id"] = id;
        fields["payName"] = "李四";
        Answer<string>(host, (ok, fail) => client.RequestUpdateCashAcc(fields, ok, fail));
        Assert.Equal("李四", s.Server.CashAccounts.Single().payName);
        var withdraw = new Dictionary<string, object> { { "id", id }, { "money", 80 } };
        // With money at 50, a withdrawal of 80 is refused; 30 goes through and leaves 50 - 30 =
        // 20.
        Assert.Equal("余额不足", Assert.Throws<InvalidOperationException>(() => Answer<string>(host, (ok, fail) => client.RequestApplyMoneyOut(withdraw, ok, fail))).Message);
        withdraw["money"] = 30;
        Answer<string>(host, (ok, fail) => client.RequestApplyMoneyOut(withdraw, ok, fail));
        Assert.Equal(20, account.Money);
        Answer<string>(host, (ok, fail) => client.RequestDeleteAccount(id, ok, fail));
        Assert.Empty(s.Server.CashAccounts);
    }

    [Fact]
    public void IapTypesMapToOrderCodesAndLogRowsShowStatusAndSign()
    {
        // An IapType value outside the named ones, such as 9, maps to none.
        Assert.Equal(new[] { "ios", "zfb", "wx", "none" },
            new[] { IapType.APPSTORE, IapType.ALIPAY, IapType.WECHAT, (IapType)9 }.Select(IapUtils.GetIapType));
        var s = new Session();
        var host = LoggedIn(s);
        // One log row per type, each with relation id PO plus its type, so the rows can be told
        // apart in the list.
        foreach ((int type, double money) in new[] { (1, -6.0), (11, 0.0), (10, -60.0), (9, 60.0), (3, 5.0) })
            s.Server.MoneyLogs.Add(new GameServer.MoneyLog { accountId = account.Id, type = type, money = money, relationId = "PO" + type });
        host.Execute("push CurrencyTransactionView.CurrencyTransactionViewContext");
        // The transaction tab holds types 10, 11 and 1, all in black; an amount of 0 is shown
        // without a sign.
        Assert.Equal(new[] { "订单号：PO10 充值退款 -60 black", "订单号：PO11 支付成功 0 black", "订单号：PO1 支付成功 -6 black" }, Enumerable.Range(0, 3).Select(i => Row(host, i)));
        host.Execute("call CurrencyTransactionView CurrencyTransactionView.OnClickRechargeBtn");
        // The recharge tab holds types 3 and 9. Positive amounts get a plus sign and blue, and
        // type 3 has an empty status, hence the double space.
        Assert.Equal(new[] { "订单号：PO3  +5 blue", "订单号：PO9 充值成功 +60 blue" }, Enumerable.Range(0, 2).Select(i => Row(host, i)));
    }
}
