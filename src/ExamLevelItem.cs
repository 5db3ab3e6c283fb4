/// <summary>
/// 考试等级: the familiar points needed for the next level, and that level's name.
/// </summary>
public class ExamLevelItem
{
    public int id;
    public int NextScore;
    public string NextLevelName;
}
