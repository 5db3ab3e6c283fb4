/*
 * Parses the meridian table on the singleton's first access; GetAllItem returns that parsed array
 * itself.
 */
using LitJson;
using UnityEngine;

/// <summary>
/// 经络表 (Resources/Table/MeriBase)
/// </summary>
public class MeriBaseManager : PXSingleton<MeriBaseManager>
{
    private MeridianData[] items = JsonMapper.ToObject<MeridianData[]>(Resources.Load<TextAsset>("Table/MeriBase").text);

    public MeridianData[] GetAllItem()
    {
        return items;
    }
}
