/*
 * Wraps the payment and account HTTP endpoints in callback-style methods on a singleton
 * MonoBehaviour that persists across scene loads. Each request method builds an optional query map
 * and asks HttpNetUtils for a GET coroutine against a URL from HttpUtils.GetUrl. It then runs that
 * coroutine with StartCoroutine on this object. The response text is parsed into a ResponseS2C<T>
 * or a plain Response. Error code 0 hands the result to the success callback, any other code goes
 * with its message to HandleFailCallBack, and transport problems go to HandleNetErrorCallBack.
 * Order flows pair create-order calls with signing, status-refresh and delete calls that take an
 * order id string.
 */
using System.Collections;
using System.Collections.Generic;
using LitJson;
using static PayEntity;
using UnityEngine;

/// <summary>
/// Added with AddComponent and calling StartCoroutine, so HttpBaseManager is a MonoBehaviour; it
/// also supplies JsonToObject and the two failure handlers every request below relies on.
/// </summary>
public class HttpPayManager : HttpBaseManager
{
    /// <summary>
    /// Set only by the Instance getter and null until the first access.
    /// </summary>
    private static HttpPayManager _instance;

    /// <summary>
    /// On first access this creates a GameObject carrying this component and marks it
    /// DontDestroyOnLoad. The same instance, and any coroutines it is running, therefore survive
    /// scene loads such as LoginHelper's switch to the main scene.
    /// </summary>
    public static HttpPayManager Instance
    {
        get
        {
            if (_instance == null)
            {
                GameObject go = new GameObject("HttpPayManager");
                _instance = go.AddComponent<HttpPayManager>();
                DontDestroyOnLoad(go);
            }

            return _instance;
        }
    }

    /// <summary>
    /// Fetches the account balance with no query parameters; LoginHelper.GetUserMoney calls this
    /// during the post-login chain.
    /// </summary>
    public void RequestAccountMoney(SuccessCallBack<AccountInfo> successCallBack, FailCallBack failCallBack)
    {
        // AnsyGetRequest only builds the enumerator; nothing is sent until StartCoroutine below
        // runs it, so dropping that call would silently skip the request.
        IEnumerator enumerator = HttpNetUtils.Instance.AnsyGetRequest(HttpUtils.GetUrl(HttpUtils.GET_ACCOUNTMONEY), null, result =>
        {
            ResponseS2C<AccountInfo> response = JsonMapper.ToObject<ResponseS2C<AccountInfo>>(result);
            // Code 0 is the sole success value, and the result field is forwarded as is;
            // successCallBack is invoked without a null check, so callers must pass one.
            if (response.GetErrorCode() == 0)
            {
                successCallBack(response.result);
            }
            else
            {
                // Server-reported failures here and the network-error lambda that follows both
                // hand failCallBack to a base-class handler, giving callers one failure delegate
                // for either case.
                HandleFailCallBack(response.GetErrorCode(), response.GetErrorMsg(), failCallBack);
            }
        }, maintenance => { HandleNetErrorCallBack(maintenance, failCallBack); });
        StartCoroutine(enumerator);
    }

    /// <summary>
    /// Fetches the recharge product list, deserialized as a list of AppleStore entries, with no
    /// query parameters.
    /// </summary>
    public void RequestRechargeGoodsList(SuccessCallBack<List<AppleStore>> successCallBack,
        FailCallBack failCallBack)
    {
        IEnumerator enumerator = HttpNetUtils.Instance.AnsyGetRequest(HttpUtils.GetUrl(HttpUtils.GET_ApplePay_List),
            null, result =>
            {
                ResponseS2C<List<AppleStore>> response =
                    JsonMapper.ToObject<ResponseS2C<List<AppleStore>>>(result);
                if (response.GetErrorCode() == 0)
                {
                    successCallBack(response.result);
                }
                else
                {
                    HandleFailCallBack(response.GetErrorCode(), response.GetErrorMsg(), failCallBack);
                }
            }, maintenance => { HandleNetErrorCallBack(maintenance, failCallBack); });
        StartCoroutine(enumerator);
    }

    /// <summary>
    /// Sends the three type strings as query fields typeOne, typeTwo and typeThree, and parses the
    /// reply through the base JsonToObject rather than calling JsonMapper directly.
    /// </summary>
    public void RequestModulePrice(string typeOne, string typeTwo, string typeThree,
        SuccessCallBack<ModulePrice> successCallBack, FailCallBack failCallBack)
    {
        // A fresh map per call, so overlapping requests never share query state.
        Dictionary<string, object> map = new Dictionary<string, object>();
        map.Add("typeOne", typeOne);
        map.Add("typeTwo", typeTwo);
        map.Add("typeThree", typeThree);
        IEnumerator enumerator = HttpNetUtils.Instance.AnsyGetRequest(HttpUtils.GetUrl(HttpUtils.GET_Module_Price),
            map, result =>
            {
                ResponseS2C<ModulePrice> response =
                    JsonToObject<ResponseS2C<ModulePrice>>(result);
                if (response.GetErrorCode() == 0)
                {
                    successCallBack(response.result);
                }
                else
                {
                    HandleFailCallBack(response.GetErrorCode(), response.GetErrorMsg(), failCallBack);
                }
            }, maintenance => { HandleNetErrorCallBack(maintenance, failCallBack); });
        StartCoroutine(enumerator);
    }

    /// <summary>
    /// Same query shape as RequestModulePrice, but aimed at the group price endpoint and yielding a
    /// GroupModulePrice.
    /// </summary>
    public void RequestGroupModulePrice(string typeOne, string typeTwo, string typeThree,
        SuccessCallBack<GroupModulePrice> successCallBack, FailCallBack failCallBack)
    {
        Dictionary<string, object> map = new Dictionary<string, object>();
        map.Add("typeOne", typeOne);
        map.Add("typeTwo", typeTwo);
        map.Add("typeThree", typeThree);
        IEnumerator enumerator = HttpNetUtils.Instance.AnsyGetRequest(
            HttpUtils.GetUrl(HttpUtils.GET_Group_Module_Price), map, result =>
            {
                ResponseS2C<GroupModulePrice> response =
                    JsonToObject<ResponseS2C<GroupModulePrice>>(result);
                if (response.GetErrorCode() == 0)
                {
                    successCallBack(response.result);
                }
                else
                {
                    HandleFailCallBack(response.GetErrorCode(), response.GetErrorMsg(), failCallBack);
                }
            }, maintenance => { HandleNetErrorCallBack(maintenance, failCallBack); });
        StartCoroutine(enumerator);
    }

    /// <summary>
    /// Creates a recharge order and renames parameters on the wire: id becomes commodityId,
    /// realPrice becomes money, amount stays amount and orderType becomes payType. For example, id
    /// 3, realPrice 6.0, amount 60 and orderType "ali" send commodityId, money, amount and payType
    /// with those four values.
    /// </summary>
    public void RequestCreateRechargeOrder(int id, double realPrice, double amount, string orderType,
        SuccessCallBack<OrderInfo> successCallBack, FailCallBack failCallBack)
    {
        Dictionary<string, object> map = new Dictionary<string, object>();
        map.Add("commodityId", id);
        map.Add("money", realPrice);
        map.Add("amount", amount);
        map.Add("payType", orderType);

        IEnumerator enumerator = HttpNetUtils.Instance.AnsyGetRequest(
            HttpUtils.GetUrl(HttpUtils.GET_ApplePay_CreateOrder), map, result =>
            {
                ResponseS2C<OrderInfo> response = JsonMapper.ToObject<ResponseS2C<OrderInfo>>(result);
                if (response.GetErrorCode() == 0)
                {
                    successCallBack(response.result);
                }
                else
                {
                    HandleFailCallBack(response.GetErrorCode(), response.GetErrorMsg(), failCallBack);
                }
            }, maintenance => { HandleNetErrorCallBack(maintenance, failCallBack); });
        StartCoroutine(enumerator);
    }

    /// <summary>
    /// Requests the server-side signature for an existing recharge order; the signed payload comes
    /// back as a plain string in result.
    /// </summary>
    public void RequestRechargeSignAliPay(string orderId, SuccessCallBack<string> successCallBack,
        FailCallBack failCallBack)
    {
        Dictionary<string, object> map = new Dictionary<string, object>();
        map.Add("orderId", orderId);
        IEnumerator enumerator = HttpNetUtils.Instance.AnsyGetRequest(HttpUtils.GetUrl(HttpUtils.STORE_ALI_PAY), map,
            result =>
            {
                ResponseS2C<string> response = JsonMapper.ToObject<ResponseS2C<string>>(result);
                if (response.GetErrorCode() == 0)
                {
                    successCallBack(response.result);
                }
                else
                {
                    HandleFailCallBack(response.GetErrorCode(), response.GetErrorMsg(), failCallBack);
                }
            }, maintenance => { HandleNetErrorCallBack(maintenance, failCallBack); });
        StartCoroutine(enumerator);
    }

    /// <summary>
    /// WeChat counterpart of RequestRechargeSignAliPay: it sends the same orderId query, but the
    /// result is a structured WeChatPayItem.
    /// </summary>
    public void RequestRechargeSignWeChatPay(string orderId, SuccessCallBack<WeChatPayItem> successCallBack,
        FailCallBack failCallBack)
    {
        Dictionary<string, object> map = new Dictionary<string, object>();
        map.Add("orderId", orderId);
        IEnumerator enumerator =
            HttpNetUtils.Instance.AnsyGetRequest(HttpUtils.GetUrl(HttpUtils.STORE_WECHAT_PAY), map, result =>
            {
                ResponseS2C<WeChatPayItem> response =
                    JsonMapper.ToObject<ResponseS2C<WeChatPayItem>>(result);
                if (response.GetErrorCode() == 0)
                {
                    successCallBack(response.result);
                }
                else
                {
                    HandleFailCallBack(response.GetErrorCode(), response.GetErrorMsg(), failCallBack);
                }
            }, maintenance => { HandleNetErrorCallBack(maintenance, failCallBack); });
        StartCoroutine(enumerator);
    }

    /// <summary>
    /// Deletes a recharge order by id; the reply carries no payload, so it is parsed as a plain
    /// Response.
    /// </summary>
    public void RequestRechargeDeleteOrder(string orderId, SuccessCallBack<string> successCallBack,
        FailCallBack failCallBack)
    {
        Dictionary<string, object> map = new Dictionary<string, object>();
        map.Add("orderId", orderId);
        IEnumerator enumerator = HttpNetUtils.Instance.AnsyGetRequest(
            HttpUtils.GetUrl(HttpUtils.DELETE_ApplePay_Order), map, result =>
            {
                Response response = JsonToObject<Response>(result);
                if (response.GetErrorCode() == 0)
                {
                    // string.Empty only satisfies the SuccessCallBack<string> signature; callers
                    // get no order data from a delete.
                    successCallBack(string.Empty);
                }
                else
                {
                    HandleFailCallBack(response.GetErrorCode(), response.GetErrorMsg(), failCallBack);
                }
            }, maintenance => { HandleNetErrorCallBack(maintenance, failCallBack); });
        StartCoroutine(enumerator);
    }

    /// <summary>
    /// Creates an order for the child module flow from module, payType and money; the child sign
    /// and delete methods below each take an orderId string.
    /// </summary>
    public void RequestChildOrderId(string module, string payType, double money,
        SuccessCallBack<OrderInfo> successCallBack, FailCallBack failCallBack)
    {
        Dictionary<string, object> map = new Dictionary<string, object>();
        map.Add("module", module);
        map.Add("payType", payType);
        map.Add("money", money);
        IEnumerator enumerator = HttpNetUtils.Instance.AnsyGetRequest(HttpUtils.GetUrl(HttpUtils.GET_CHILD_ORDER), map,
            result =>
            {
                ResponseS2C<OrderInfo> response =
                    JsonToObject<ResponseS2C<OrderInfo>>(result);
                if (response.GetErrorCode() == 0)
                {
                    successCallBack(response.result);
                }
                else
                {
                    HandleFailCallBack(response.GetErrorCode(), response.GetErrorMsg(), failCallBack);
                }
            }, maintenance => { HandleNetErrorCallBack(maintenance, failCallBack); });
        StartCoroutine(enumerator);
    }

    /// <summary>
    /// Child-flow AliPay signing, mirroring RequestRechargeSignAliPay against the CHILD_ALI_PAY
    /// endpoint and returning the signature string.
    /// </summary>
    public void RequestChildSignAliPay(string orderId, SuccessCallBack<string> successCallBack,
        FailCallBack failCallBack)
    {
        Dictionary<string, object> map = new Dictionary<string, object>();
        map.Add("orderId", orderId);
        IEnumerator enumerator = HttpNetUtils.Instance.AnsyGetRequest(HttpUtils.GetUrl(HttpUtils.CHILD_ALI_PAY), map,
            result =>
            {
                ResponseS2C<string> response = JsonMapper.ToObject<ResponseS2C<string>>(result);
                if (response.GetErrorCode() == 0)
                {
                    successCallBack(response.result);
                }
                else
                {
                    HandleFailCallBack(response.GetErrorCode(), response.GetErrorMsg(), failCallBack);
                }
            }, maintenance => { HandleNetErrorCallBack(maintenance, failCallBack); });
        StartCoroutine(enumerator);
    }

    /// <summary>
    /// Child-flow WeChat signing, mirroring RequestRechargeSignWeChatPay against CHILD_WECHAT_PAY.
    /// </summary>
    public void RequestChildSignWeChatPay(string orderId, SuccessCallBack<WeChatPayItem> successCallBack,
        FailCallBack failCallBack)
    {
        Dictionary<string, object> map = new Dictionary<string, object>();
        map.Add("orderId", orderId);
        IEnumerator enumerator =
            HttpNetUtils.Instance.AnsyGetRequest(HttpUtils.GetUrl(HttpUtils.CHILD_WECHAT_PAY), map, result =>
            {
                ResponseS2C<WeChatPayItem> response =
                    JsonMapper.ToObject<ResponseS2C<WeChatPayItem>>(result);
                if (response.GetErrorCode() == 0)
                {
                    successCallBack(response.result);
                }
                else
                {
                    HandleFailCallBack(response.GetErrorCode(), response.GetErrorMsg(), failCallBack);
                }
            }, maintenance => { HandleNetErrorCallBack(maintenance, failCallBack); });
        StartCoroutine(enumerator);
    }

    /// <summary>
    /// Child-flow order deletion; like RequestRechargeDeleteOrder, it reports string.Empty on
    /// success.
    /// </summary>
    public void RequestChildDeleteOrder(string orderId, SuccessCallBack<string> successCallBack,
        FailCallBack failCallBack)
    {
        Dictionary<string, object> map = new Dictionary<string, object>();
        map.Add("orderId", orderId);
        IEnumerator enumerator = HttpNetUtils.Instance.AnsyGetRequest(HttpUtils.GetUrl(HttpUtils.DEL_CHILD_ORDER), map,
            result =>
            {
                Response response = JsonToObject<Response>(result);
                if (response.GetErrorCode() == 0)
                {
                    successCallBack(string.Empty);
                }
                else
                {
                    HandleFailCallBack(response.GetErrorCode(), response.GetErrorMsg(), failCallBack);
                }
            }, maintenance => { HandleNetErrorCallBack(maintenance, failCallBack); });
        StartCoroutine(enumerator);
    }

    /// <summary>
    /// Sends module and money to the currency-pay endpoint; no order id is involved, and success
    /// carries no data.
    /// </summary>
    public void RequestChildCurrencyPay(string module, double money, SuccessCallBack<string> successCallBack,
        FailCallBack failCallBack)
    {
        Dictionary<string, object> map = new Dictionary<string, object>();
        map.Add("module", module);
        map.Add("money", money);
        IEnumerator enumerator = HttpNetUtils.Instance.AnsyGetRequest(HttpUtils.GetUrl(HttpUtils.STORE_Currency_Pay),
            map, result =>
            {
                // Logs the raw response before parsing, so the text is visible even if parsing
                // throws.
                Debug.Log("RequestChildCurrencyPay " + result);
                Response response = JsonToObject<Response>(result);
                if (response.GetErrorCode() == 0)
                {
                    successCallBack(string.Empty);
                }
                else
                {
                    HandleFailCallBack(response.GetErrorCode(), response.GetErrorMsg(), failCallBack);
                }
            }, maintenance => { HandleNetErrorCallBack(maintenance, failCallBack); });
        StartCoroutine(enumerator);
    }

    /// <summary>
    /// Queries the AliPay status of an order. Error code 0 only means the query itself succeeded;
    /// the bool in result is passed through unchanged, so success may be called with false.
    /// </summary>
    public void RequestRefreshAliPay(string orderId, SuccessCallBack<bool> successCallBack, FailCallBack failCallBack)
    {
        Dictionary<string, object> map = new Dictionary<string, object>();
        map.Add("orderId", orderId);
        IEnumerator enumerator =
            HttpNetUtils.Instance.AnsyGetRequest(HttpUtils.GetUrl(HttpUtils.STORE_Refresh_AliPay), map, result =>
            {
                ResponseS2C<bool> response = JsonMapper.ToObject<ResponseS2C<bool>>(result);
                if (response.GetErrorCode() == 0)
                {
                    successCallBack(response.result);
                }
                else
                {
                    HandleFailCallBack(response.GetErrorCode(), response.GetErrorMsg(), failCallBack);
                }
            }, maintenance => { HandleNetErrorCallBack(maintenance, failCallBack); });
        StartCoroutine(enumerator);
    }

    /// <summary>
    /// WeChat counterpart of RequestRefreshAliPay, which also logs the raw response text before
    /// parsing.
    /// </summary>
    public void RequestRefreshWeChatPay(string orderId, SuccessCallBack<bool> successCallBack,
        FailCallBack failCallBack)
    {
        Dictionary<string, object> map = new Dictionary<string, object>();
        map.Add("orderId", orderId);
        IEnumerator enumerator = HttpNetUtils.Instance.AnsyGetRequest(
            HttpUtils.GetUrl(HttpUtils.STORE_Refresh_WeChatPay), map,
            result =>
            {
                Debug.Log("RequestRefreshWeChatPay " + result);
                ResponseS2C<bool> response = JsonMapper.ToObject<ResponseS2C<bool>>(result);
                if (response.GetErrorCode() == 0)
                {
                    successCallBack(response.result);
                }
                else
                {
                    HandleFailCallBack(response.GetErrorCode(), response.GetErrorMsg(), failCallBack);
                }
            }, maintenance => { HandleNetErrorCallBack(maintenance, failCallBack); });
        StartCoroutine(enumerator);
    }

    /// <summary>
    /// Fetches one page of account transaction records, filtered by direction through type.
    /// </summary>
    public void GetBillsRunningWater(int type, int page, SuccessCallBack<MoneyLogInfo> successCallBack,
        FailCallBack failCallBack)
    {
        Dictionary<string, object> map = new Dictionary<string, object>();
        // type maps to isAdd: 1 gives false and every other value gives true, so type 0 or type 2
        // both send isAdd=true.
        map.Add("isAdd", type == 1 ? false : true);
        map.Add("page", page);
        IEnumerator enumerator = HttpNetUtils.Instance.AnsyGetRequest(
            HttpUtils.GetUrl(HttpUtils.STORE_Transaction_Detail), map, result =>
            {
                ResponseS2C<MoneyLogInfo> response = JsonMapper.ToObject<ResponseS2C<MoneyLogInfo>>(result);
                if (response.GetErrorCode() == 0)
                {
                    successCallBack(response.result);
                }
                else
                {
                    HandleFailCallBack(response.GetErrorCode(), response.GetErrorMsg(), failCallBack);
                }
            }, maintenance => { HandleNetErrorCallBack(maintenance, failCallBack); });
        StartCoroutine(enumerator);
    }
}
