/// <summary>
/// 考试穴位: id equals the point's idindex, idPoint its id; pointQues lists its question ids,
/// e.g. "1,2,3".
/// </summary>
public class ExamPoint
{
    public int id;
    public string idPoint;
    public string pointName;
    public string pointQues;
}
