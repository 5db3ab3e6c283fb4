/// <summary>
/// 常用推拿: diseaseList lists the ids of its topics (MassageInfoItem), e.g. "1,2".
/// </summary>
public class ChildCommonMassage
{
    public int CommonId;
    public string diseaseList;
}
