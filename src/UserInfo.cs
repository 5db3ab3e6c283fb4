/// <summary>
/// Plain user record. id starts at -1 and every string starts empty, so a new instance carries id
/// -1 and no null strings.
/// </summary>
public class UserInfo
{
    public int adminType;
    public int countResult;
    public int doctorNumber;
    public string icon = string.Empty;
    public string name = string.Empty;
    public string phone = string.Empty;
    public string address = string.Empty;
    public string relationPhone = string.Empty;
    public string birthday = string.Empty;
    public int id = -1;
    public bool isGiveMoney;
    public int regist;
    public int sex;
    public string token = string.Empty;
    public string imName = string.Empty;
    public string imSign = string.Empty;
}
