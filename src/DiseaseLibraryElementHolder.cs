/*
 * A ScriptableObject asset that stores a serialized list of DiseaseLibraryDic.
 */
using System.Collections.Generic;
using UnityEngine;

public class DiseaseLibraryElementHolder : ScriptableObject
{
    public List<DiseaseLibraryDic> disLibraryDc;
}
