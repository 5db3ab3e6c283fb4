using System.Collections.Generic;

/// <summary>
/// 天干地支: the four pillars of a birth time and its element.
/// </summary>
public class TgdzResult
{
    public List<string> bazi; //年 月 日 时
    public string wx;         //五行: 金 木 水 火 土
}
