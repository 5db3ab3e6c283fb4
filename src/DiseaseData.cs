using System;
using System.Collections.Generic;

/// <summary>
/// 疾病数据: a disease, its description and the ids of the points that treat it.
/// </summary>
[Serializable]
public class DiseaseData
{
    public String diseaseName;
    public String[] points;
    public String describe;

    /// <summary>
    /// Looks each id up in App pointsDc; ids that are not found are dropped and order is kept.
    /// </summary>
    public List<PointData> GetDiseaseDataArray()
    {
        List<PointData> list = new List<PointData>();
        for (int i = 0; i < points.Length; i++)
        {
            if (App.getInstance().pointsDc.ContainsKey(points[i]))
            {
                list.Add(App.getInstance().pointsDc[points[i]]);
            }
        }
        return list;
    }
}
