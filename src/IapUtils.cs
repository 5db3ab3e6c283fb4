/// <summary>
/// Maps a payment type to its short code: APPSTORE gives "ios", ALIPAY "zfb", WECHAT "wx", and any
/// other value "none".
/// </summary>
public class IapUtils
{
    public static string GetIapType(IapType iapType)
    {
        switch (iapType)
        {
            case IapType.APPSTORE:
                return "ios";
            case IapType.ALIPAY:
                return "zfb";
            case IapType.WECHAT:
                return "wx";
            default:
                return "none";
        }
    }
}
