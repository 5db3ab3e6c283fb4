/// <summary>
/// 小儿推拿专题: diseaseList lists the ids of its steps (MassageDetailItem), e.g. "1,2,3".
/// </summary>
public class MassageInfoItem
{
    public int main_id;
    public string diseaseName;
    public string image;
    public string diseaseList;
}
