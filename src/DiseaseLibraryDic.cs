using System;
using System.Collections.Generic;

/// <summary>
/// One category of the disease library: its name, its two images under img/disease/ and its
/// diseases.
/// </summary>
[Serializable]
public class DiseaseLibraryDic
{
    public String name;
    public String img1;
    public String img2;
    public List<DiseaseData> dc;
}
