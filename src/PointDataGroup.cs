/*
 * A named group of point IDs with an animation id. GetPointDataArray resolves the IDs through the
 * app-wide pointsDc dictionary.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public class PointDataGroup
{
    public String name;
    public int animation_id;
    public String[] pointData;

    public List<PointData> GetPointDataArray()
    {
        List<PointData> list = new List<PointData>();
        for (int i = 0; i < pointData.Length; i++)
        {
            // IDs missing from pointsDc, or a null dictionary, are skipped, so the result can be
            // shorter than pointData.
            if (App.getInstance().pointsDc != null && App.getInstance().pointsDc.ContainsKey(pointData[i]))
            {
                list.Add(App.getInstance().pointsDc[pointData[i]]);
            }
        }
        return list;
    }
}
