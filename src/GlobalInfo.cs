/// <summary>
/// 全局信息: the figure's models, the server's config, and the app's state that outlives screens.
/// </summary>
public class GlobalInfo : PXSingleton<GlobalInfo>
{
    public enum ModelType
    {
        MAN,
        WOMAN,
        OLD_DOC,
        CHILD
    }

    public bool IsARMode;
    public ConfigInfo configInfo = new ConfigInfo();
    /// <summary>
    /// The uploaded cut face picture, sent with the next inquiry's answers.
    /// </summary>
    public string CutFaceImage = string.Empty;
    public bool isShowAds = true;
    public int PayType;
    /// <summary>
    /// 0 for a real device; the version check sends it as isKEmulator.
    /// </summary>
    public int EquipType;

    /// <summary>
    /// Back to a fresh install: the saved settings go and the user is a tourist again.
    /// </summary>
    public void Init()
    {
        UnityEngine.PlayerPrefs.DeleteAll();
        UserManager.Instance.Init();
        IsARMode = false;
        CutFaceImage = string.Empty;
        isShowAds = true;
    }
}
