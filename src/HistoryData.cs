/*
 * Serializable history entry: a type number plus point, disease and group payloads.
 */
using System;
using UnityEngine;

[Serializable]
public class HistoryData
{
    public int type;
    public PointData pointData;
    public DiseaseData diseaseData;
    public PointDataGroup pointDataGroup;
}
