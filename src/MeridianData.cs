using System;
using System.Collections.Generic;

/// <summary>
/// 经络数据. pointData lists the ids of its points, meridianName the paths of its line objects
/// under the figure.
/// </summary>
[Serializable]
public class MeridianData
{
    public String id;
    public String meridian;
    public String[] pointData;
    public String[] meridianName;
    public bool hideHead;

    /// <summary>
    /// Looks each id up in App pointsDc; ids that are not found are dropped and order is kept.
    /// </summary>
    public List<PointData> GetPointDataArray()
    {
        List<PointData> list = new List<PointData>();
        for (int i = 0; i < pointData.Length; i++)
        {
            if (App.getInstance().pointsDc.ContainsKey(pointData[i]))
            {
                list.Add(App.getInstance().pointsDc[pointData[i]]);
            }
        }
        return list;
    }

    public List<string> GetMeridianNameArray()
    {
        return new List<string>(meridianName);
    }

    /// <summary>
    /// True for a meridian that runs over the head, whose line the hair would cover.
    /// </summary>
    public bool isHideHead()
    {
        return hideHead;
    }
}
