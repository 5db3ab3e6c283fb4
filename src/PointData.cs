using System;

/// <summary>
/// 穴位数据. id names the point's object on the figure (e.g. Zrenzhong01) and idindex is the
/// point's number in the exam tables; belong is the id of its meridian.
/// </summary>
[Serializable]
public class PointData
{
    public String id;
    public int idindex;
    public String description_name;
    public int Animation_id;
    public String Animation_name;
    public String Full_path;
    public String NV_Full_path;
    public String URL;
    public String illustrate;
    public String image;
    public String time;
    public String belong;
    public int important;
}
