/// <summary>
/// Every field is a string, temperatures included; parse before comparing values.
/// </summary>
public class Weather
{
    public string date;
    public string week;
    public string weather; //天气
    public string temp;
    public string temphigh; //高温
    public string templow; //低温
    public string img;
    public string humidity; //湿度
    public string pressure; //气压
    public string windspeed; //风速
    public string winddirect; //风向
    public string windpower; //风力
    public string updatetime; //更新时间
}
