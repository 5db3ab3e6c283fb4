/// <summary>
/// The payment channels of a recharge. APPSTORE comes first: a channel panel where nothing was
/// picked yet creates no order.
/// </summary>
public enum IapType
{
    APPSTORE,
    ALIPAY,
    WECHAT
}
