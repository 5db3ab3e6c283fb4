/*
 * Parses the model part table on the singleton's first access; GetAllItem returns that parsed
 * array itself.
 */
using LitJson;
using UnityEngine;

/// <summary>
/// 模型部件表 (Resources/Table/ModelBase)
/// </summary>
public class ModelBaseManager : PXSingleton<ModelBaseManager>
{
    private ModelBase[] items = JsonMapper.ToObject<ModelBase[]>(Resources.Load<TextAsset>("Table/ModelBase").text);

    public ModelBase[] GetAllItem()
    {
        return items;
    }
}
