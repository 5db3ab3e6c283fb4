/*
 * Groups the payment data shapes: module prices, order results, a WeChat payment request, account
 * balances, withdrawal details, store recharge items and money log pages. Each is a plain field
 * holder with no logic.
 */
using System.Collections.Generic;

public class PayEntity
{
    //模块价格
    public class ModulePrice
    {
        public long time;
        public string checkedType;
        public int fatherId;
        public double price;
        public double priceDiscount;
        public string memo;
        public string typeOne;
        public string typeTwo;
        public string typeThree;
        public int unitId;
    }

    //订单返回
    public class OrderInfo
    {
        public string orderId;
        /// <summary>
        /// money is typed as object, so it keeps whatever type the deserializer gives it and needs
        /// a check or conversion before any arithmetic.
        /// </summary>
        public object money;
    }

    public class WeChatPayItem
    {
        public string appid;
        public string noncestr;
        public string package;
        public string partnerid;
        public string prepayid;
        public string sign;
        /// <summary>
        /// timestamp is a long, while every other field in this class is a string.
        /// </summary>
        public long timestamp;
    }

    public class AccountInfo
    {
        /// <summary>
        /// accountId is a double here but an int in AccountDetail and MoneyLog, so moving it
        /// between them needs a cast.
        /// </summary>
        public double accountId;
        public double androidCurrency;
        public double iosCurrency;
        public double money;
        public double moneyBefore;
        public double moneyCurr;
        public double moneyFreeze;
        public double moneyTotal;
    }

    //账户提现相关详细信息
    public class AccountDetail
    {
        public int id;
        public int accountId;
        public string idCard;
        public string payType;
        public string payAccount;
        public string payName;
    }

    public class AppleStore
    {
        public int id;
        public double amount; //充值金额
        public double scribingPrice; //商品价格(¥)
        public double realPrice; //真实价格(¥)
        public string type;  //充值类别 现金/优惠券
        public string productId; //充值产品渠道code
    }

    public class MoneyLog
    {
        public int accountId;
        public int id;
        public string memoName;
        public double money;
        public int moneyType;
        public string relationId;
        public int status;
        public long time;
        public int type;
    }

    public class MoneyLogInfo
    {
        public List<MoneyLog> list = new List<MoneyLog>();
        /// <summary>
        /// total is a separate field from list.Count, and this class does not keep the two in step.
        /// </summary>
        public int total;
    }

    public class GroupModulePrice
    {
        public string imgUrl;
        public GroupModulePriceDetail fee;
    }

    public class GroupModulePriceDetail
    {
        public double price;
        public double priceDiscount;
        public string memo;
    }
}
