using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// 广告实体类
/// </summary>
public class AdvertEntity
{
    /// <summary>
    /// id
    /// </summary>
    public int id;

    /// <summary>
    /// 广告名
    /// </summary>
    public string name;

    /// <summary>
    /// 广告类型
    /// </summary>
    public string type;

    /// <summary>
    /// 广告指向
    /// </summary>
    public string target;

    /// <summary>
    /// 内容图片路径
    /// </summary>
    public string img;

    /// <summary>
    /// 简介
    /// </summary>
    public string intro;

    /// <summary>
    /// 限制的省列表
    /// </summary>
    public List<string> provinceList;

    public string memo;

    public long time;

    public bool forced;

    /// <summary>
    /// imgList, like provinceList, is null until assigned; no field has an initializer.
    /// </summary>
    public List<string> imgList;
}
