/// <summary>
/// 考试题目. type 1 single choice, 2 multiple choice, 3 pick the point on the figure (the options
/// are point ids), 4 typed answer. ans_option lists the options and correct_ans their positions
/// from 0, e.g. "0,2"; for type 4 correct_ans is the answer text.
/// </summary>
public class ExamAnswer
{
    public int id;
    public string que;
    public int type;
    public string ans_option;
    public string correct_ans;
}
