/*
 * A ScriptableObject asset that stores a serialized list of MeridianData.
 */
using System.Collections.Generic;
using UnityEngine;

public class MeridianHolder : ScriptableObject
{
    [UnityEngine.SerializeField]
    public List<MeridianData> meridianDatas;
}
