using System.Collections.Generic;

/// <summary>
/// A Yi (BaZi) report: the result of a submit, and an entry of the report list.
/// </summary>
public class TgdzSubmitResult
{
    public int id;                     //报告ID
    public int status;                 //1 = paid
    public List<string> baZiList;      //年 月 日 时
    public string shengxiao;           //属相
    public List<BaZiScore> baZiScore;  //脏腑打分
    public string jkfx;                //健康分析
    public string wxRg;                //五行: 金 木 水 火 土
}
