using System.Collections.Generic;

/// <summary>
/// 模块权限: a module is shown when its key is among the app's module keys, and open to the user
/// only when its key is in the user's module list. Both lists come from the server.
/// </summary>
public class ModuleManager : PXSingleton<ModuleManager>
{
    public const string KEY_POINT_STUDY = "point_study";

    private List<string> moduleKeyList = new List<string>();
    private List<string> moduleUserList = new List<string>();

    public bool IsOpenModuleKey(string key)
    {
        return moduleKeyList.Contains(key);
    }

    public bool IsOpenModuleUser(string key)
    {
        return moduleUserList.Contains(key);
    }

    /// <summary>
    /// replace: the list becomes the one given; else the keys given are added to it.
    /// </summary>
    public void SetModuleKeyList(List<string> keys, bool replace)
    {
        moduleKeyList = Merge(moduleKeyList, keys, replace);
    }

    public void SetModuleUserList(List<string> keys, bool replace)
    {
        moduleUserList = Merge(moduleUserList, keys, replace);
    }

    private static List<string> Merge(List<string> list, List<string> keys, bool replace)
    {
        List<string> result = replace ? new List<string>() : new List<string>(list);
        foreach (string key in keys)
        {
            if (!result.Contains(key))
            {
                result.Add(key);
            }
        }
        return result;
    }
}
