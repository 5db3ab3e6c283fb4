/// <summary>
/// The backend's configuration for the app, fetched at start.
/// </summary>
public class ConfigInfo
{
    public TxCosObj txCosObj;

    /// <summary>
    /// Where uploaded pictures go (handed to the native upload) and where they are read back from
    /// (ImgDomain + "/store/img" + path).
    /// </summary>
    public class TxCosObj
    {
        public long cosAppId;
        public string cosPoint;
        public string Nspace;
        public string ImgDomain;
    }
}
