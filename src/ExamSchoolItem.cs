/// <summary>
/// 学校
/// </summary>
public class ExamSchoolItem
{
    public int id;
    public string schoolName;
}
