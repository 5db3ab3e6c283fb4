using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The acupoint data the screens read, loaded from the data assets under Resources/Data on first
/// access: points (also by id and by idindex), meridians, point groups and the three lists of the
/// disease library, by body part, organ and system. It also keeps the viewed history.
/// </summary>
public class App
{
    private static App instance;

    public List<PointData> points;
    public Dictionary<string, PointData> pointsDc = new Dictionary<string, PointData>();
    public Dictionary<int, PointData> pointsIdIndexDc = new Dictionary<int, PointData>();
    public List<MeridianData> meridians;
    public List<PointDataGroup> pointDataGroups;
    public List<DiseaseLibraryDic> list_01;//部位
    public List<DiseaseLibraryDic> list_02;//器官
    public List<DiseaseLibraryDic> list_03;//系统
    /// <summary>
    /// Every disease of the three library lists.
    /// </summary>
    public List<DiseaseData> diseaseDatas = new List<DiseaseData>();

    /// <summary>
    /// Newest first.
    /// </summary>
    private List<HistoryData> historyDatas = new List<HistoryData>();

    public static App getInstance()
    {
        if (instance == null)
        {
            instance = new App();
        }
        return instance;
    }

    private App()
    {
        points = Resources.Load<PointElementHolder>("Data/PointElementHolder").points;
        for (int i = 0; i < points.Count; i++)
        {
            pointsDc.Add(points[i].id, points[i]);
            pointsIdIndexDc.Add(points[i].idindex, points[i]);
        }
        meridians = Resources.Load<MeridianHolder>("Data/MeridianHolder").meridianDatas;
        pointDataGroups = Resources.Load<PointDataGroupElementHolder>("Data/PointDataGroupElementHolder").pointDataGroup;

        list_01 = Resources.Load<DiseaseLibraryElementHolder>("Data/DiseaseLibrary01").disLibraryDc;
        list_02 = Resources.Load<DiseaseLibraryElementHolder>("Data/DiseaseLibrary02").disLibraryDc;
        list_03 = Resources.Load<DiseaseLibraryElementHolder>("Data/DiseaseLibrary03").disLibraryDc;
        foreach (List<DiseaseLibraryDic> list in new List<DiseaseLibraryDic>[] { list_01, list_02, list_03 })
        {
            for (int i = 0; i < list.Count; i++)
            {
                diseaseDatas.AddRange(list[i].dc);
            }
        }
    }

    /// <summary>
    /// Records a viewed point, disease or point group.
    /// </summary>
    public void InsetHistoryPoint(HistoryData data)
    {
        historyDatas.Insert(0, data);
    }
}
