using System.Collections.Generic;

/// <summary>
/// Container only; the nested types hold exam questions, options and the answers sent back.
/// </summary>
public class ExamEntity
{
    /// <summary>
    /// A question's type as the question table gives it: judgment picks one option, choice any.
    /// </summary>
    public enum QuestType
    {
        judgment = 1,
        choice = 2,
    }

    public class QuestionInfo
    {
        public int QuesId;                               //试题ID
        public int type;                                 //试题类型(1:单选  2:多选 3:填空)
        public string QuesInfo;                            //试题内容
        public string InputAnswer; 
        public string InputRightAnswer;
        public List<AnswerInfo> Answer = new List<AnswerInfo>();//试题选项列表
        public List<int> SelectAns = new List<int>();     //用户选写的选项列表
        public List<int> RightAnswer = new List<int>();   //试题选项的正确答案列表
    }


    public class AnswerInfo
    {
        public int AnsId;                             //选项ID
        public string AnsInfo;                         //选项内容
    }

    public class PostQuesInfo
    {
        public int pointId;
        /// <summary>
        /// Starts empty, so answers can be added without a null check.
        /// </summary>
        public List<QuesAndAns> quesAndAnsMap = new List<QuesAndAns>();
    }

    public class QuesAndAns
    {
        public int QuesId;
        /// <summary>
        /// Selections are sent as strings here, unlike the int lists in QuestionInfo.
        /// </summary>
        public List<string> SelectAns = new List<string>();
    }

    public class ExamSchool
    {
        public int id;
        public string name;
        public string nameFirstEn;
    }
}
