/*
 * Process-wide store for exam state: question and answer tables merged from their managers, the
 * user's record, examined points grouped by accuracy, unexamined points, rank data and progress
 * counters for a random exam. Access goes through Instance, which is created once under a lock.
 * The store itself takes no locks, and most collections are handed out by reference, so callers
 * share and change the same lists. Update methods replace entries matched by id instead of
 * appending duplicates. A stored flag and a module check decide whether exam content is shown.
 */
using System.Collections.Generic;
using UnityEngine;

public sealed class DataBaseManager
{
    //volatile 这个关键子作用是，防止编译器过度优化，及指令重排
    private static volatile DataBaseManager instance;
    /// <summary>
    /// Guards only the creation of the instance.
    /// </summary>
    private static readonly object syncRoot = new object();

    public const string questionVersion = "exam_Point_Version";
    public const string answerVersion = "exam_Answer_Version";

    public class ExamVersion
    {
        public int questionVersion;
        public int answerVersion;
    }

    public class ExamPointAddOrder
    {
        public string id;
        public string functionModule;
        public long accountId;
        public int status;
        public string payStyle;
        public object money;
        public bool IsPromotion;
        public long payTime;
        public long time;

    };

    //考长版用户记录
    public class ExamUserRecord
    {

        public long accountId;
        public int schoolId;
        public string unitName;

        public int type;
        public int score;
        public int levelId;
        public string levelName;

        public long time;
        public string picture;


        public string name;
        public int rank;
        public int pointNum;
    }
    //考长版每日记录

    public class ExamDaily
    {

        public int accountId;
        public int type;
        public long time;
        //剩余计划题
        public int plan;
        //标准题总数
        public int isStandard;
        public int score;
        public int randomNum;
    }
    //考长版每日记录

    public class ExamTaskInfo
    {
        public List<ExamDaily> daily;
        public ExamUserRecord user;
    }
    //获取已经考过的知识点
    public class ExamedPoint
    {
        public int total;
        /// <summary>
        /// Starts empty so the update methods can read Count without a null check; those methods
        /// change list but never total.
        /// </summary>
        public List<ExamedPointList> list = new List<ExamedPointList>();
    }
    //获取已经考过的知识点 list参数
    public class ExamedPointList
    {
        public int accountId;
        public int pointId;
        public int learnNum;
        public object accuracy;
        public long time;
        public int num;
        public int correctNum;
        public string name;

    }
    //获取已经考试记录
    public class ExamedRecord
    {
        public int total;
        public ExamedPointList point;

        public List<ExamedPointList> dailyList = new List<ExamedPointList>();

    }
    //获取排行榜 个人长版用户记录
    public class ExamPersonRank
    {
        public List<RankInfo> top;
        public List<RankInfo> list;
        public ExamUserRecord user;
    }
    //获取排行榜 个人用户记录
    public class RankInfo
    {
        public int accountId;
        public int levelId;
        public string levelName;
        public string picture;
        public string name;
        public int schoolId;
        public string unitName;
        public int score;
        public int rank;
    }
    //获取排行榜 学校榜单
    public class ExamSchoolRank
    {
        public List<RankInfo> list;
        public ExamUserRecord school;
    }

    public class ExamPointCommit
    {

        public int pointId;
        public List<QuesAndAns> quesAndAns;
    }

    public class QuesAndAns
    {
        public int quesId;
        public List<int> answerId;
    }


    public static DataBaseManager Instance
    {
        get
        {
            // Double-checked locking: the outer check skips the lock once the instance exists, and
            // the inner check stops two threads that both passed the outer check from each
            // building an instance.
            if (instance==null)
            {
            lock (syncRoot)
            {
                if (instance == null)
                instance = new DataBaseManager();
            }
            }
            return instance;
        }
    
    }

    //存储当前题号
    public int CurRandomPointIndex
    {
        get;
        set;
    }
    //考试总题数
    public int RandomAllCount
    {
        get;
        set;
    }
    //总正确数
    public int RandomRightCount
    {
        get;
        set;
    }
    //当前进度
    public int RandomSocreAdd
    {
        get;
        set;
    }


    private ExamPointAddOrder PointAddOrder = new ExamPointAddOrder();
    /// <summary>
    /// Read-only reference, so callers fill in the order's fields in place.
    /// </summary>
    public ExamPointAddOrder examPointAddOrder { get { return PointAddOrder; } }

    //存数学studyExamPointData
    private List<ExamPoint> Point = new List<ExamPoint>();

    /// <summary>
    /// Handed out by reference; AddExamPoint changes this same list in place.
    /// </summary>
    public List<ExamPoint> examPoint
    {
        get { return Point; }
    }
    //存数学exam_Answer

    private List<ExamAnswer> Answer = new List<ExamAnswer>();

    public List<ExamAnswer> examAnswer
    {
        get { return Answer; }

    }
    //考长版的用户记录
    private ExamUserRecord UserRecord = new ExamUserRecord();
    public ExamUserRecord examUserRecord
    {
        get { return UserRecord; }

        set
        {
            if (value != UserRecord)
            {
                UserRecord = value;
            }

        }

    }

    //存正确率低于百分之50
    private ExamedPoint OftenErrorPoint = new ExamedPoint();
    /// <summary>
    /// No accuracy test happens in this class; callers decide which points go in.
    /// </summary>
    public ExamedPoint examOftenErrorPoint
    {
        get { return OftenErrorPoint; }

        set
        {
            if (value != OftenErrorPoint)
            {
                OftenErrorPoint = value;
            }

        }
    }

    //存正确率高于百分之80
    private ExamedPoint FamiliarPoint = new ExamedPoint();

    public ExamedPoint examFamiliarPoint
    {
        get { return FamiliarPoint; }

        set
        {
            if (value != FamiliarPoint)
            {
                FamiliarPoint = value;
            }

        }
    }

    //存未考知识点
    private List<int> StrangePoint = new List<int>();
    public List<int> examStrangePoint
    {
        get { return StrangePoint; }

    }

    //存考过的知识点
    private ExamedPoint AllPoint = new ExamedPoint();

    public ExamedPoint examedAllPoint
    {
        get { return AllPoint; }

        set
        {
            if (value != AllPoint)
            {
                AllPoint = value;
            }

        }
    }

    //存考过的知识点

    private List<int> AllPointList = new List<int>();

    public List<int> examedAllPointList
    {
        get { return AllPointList; }

        set
        {
            if (value != AllPointList)
            {
                AllPointList = value;
            }

        }
    }
    //存考完的信息
    private ExamedRecord Record = new ExamedRecord();

    public ExamedRecord examedRecord
    {
        get { return Record; }

        set
        {
            if (value != Record)
            {
                Record = value;
            }

        }
    }
    //存个人排行信息
    private ExamPersonRank PersonRank = new ExamPersonRank();

    public ExamPersonRank examPersonRank
    {
        get { return PersonRank; }


    }

    //存学校排行信息

    private ExamSchoolRank SchoolRank = new ExamSchoolRank();
    public ExamSchoolRank examSchoolRank
    {
        get { return SchoolRank; }


    }


    /// <summary>
    /// 存储用户选择的随机知识点类型count>0
    /// </summary>
    public List<PointData> ExamRandomPointList = new List<PointData>();

    /// <summary>
    /// Starts with a comma, a layout that IsHaveQuestion relies on to match whole ids.
    /// </summary>
    string noQuestionPoints = ",Zrenzhong01,Ltaiyang01,Llanwei01";

    /// <summary>
    /// values and columns are parallel arrays, and columns[i] picks the field for values[i]: 0 schoolId, 1
    /// type, 2 score, 3 levelId, 4 picture, 5 name, 6 rank. Other codes are ignored. Int fields
    /// need a boxed int, or the cast throws. values must be at least as long as columns. For example,
    /// columns {2,6} with values {80,3} sets score 80 and rank 3.
    /// </summary>
    public void UpdateExamUserRecord(object[] values, int[] columns)

    {

        for (int i = 0; i < columns.Length; i++)
        {
            switch (columns[i])
            {

                case 0:
                    UserRecord.schoolId = (int)values[i];
                    break;
                case 1:
                    UserRecord.type = (int)values[i];
                    break;
                case 2:
                    UserRecord.score = (int)values[i];
                    break;
                case 3:
                    UserRecord.levelId = (int)values[i];
                    break;
                case 4:
                    UserRecord.picture = (string)values[i];
                    break;
                case 5:
                    UserRecord.name = (string)values[i];
                    break;
                case 6:
                    UserRecord.rank = (int)values[i];
                    break;
                default:
                    break;

            }

        }
    }

    /// <summary>
    /// Merges every item from ExamPointManager into Point by id. A match is replaced at its index,
    /// so existing order is kept, and new ids go to the end. Calling it twice adds no duplicates,
    /// and entries whose id the manager no longer returns are kept.
    /// </summary>
    public void AddExamPoint()
    {
        ExamPoint[] m_ExamPointArray = PXSingleton<ExamPointManager>.Instance.GetAllItem();

        if (m_ExamPointArray.Length > 0)
        {
            for (int i = 0; i < m_ExamPointArray.Length; i++)
            {
                ExamPoint m_info = Point.Find(o => o.id == m_ExamPointArray[i].id);
                if (m_info == null)
                {
                    Point.Add(m_ExamPointArray[i]);
                }
                else
                {
                    Point[Point.IndexOf(m_info)] = m_ExamPointArray[i];
                }
            }
        }
    }

    /// <summary>
    /// Upserts info into UpdateInfo.list by pointId, so the empty-list branch and the search give
    /// the same result. Only the first entry with that pointId is replaced.
    /// </summary>
    public void UpdateOrAddExamedPoint(ExamedPointList info, ExamedPoint UpdateInfo)
    {
        if (UpdateInfo.list.Count <= 0)
        {
            UpdateInfo.list.Add(info);
        }
        else
        {
            ExamedPointList m_info = UpdateInfo.list.Find(o => o.pointId == info.pointId);
            if (m_info != null)
            {
                UpdateInfo.list[UpdateInfo.list.IndexOf(m_info)] = info;
            }
            else
            {
                UpdateInfo.list.Add(info);
            }
        }
    }

    /// <summary>
    /// Same upsert as UpdateOrAddExamedPoint, fixed to OftenErrorPoint and written as a loop
    /// instead of Find.
    /// </summary>
    public void UpdateOrAddOftenErrorPoint(ExamedPointList info)
    {
        if (OftenErrorPoint.list.Count <= 0)
        {
            OftenErrorPoint.list.Add(info);
        }
        else
        {
            bool found = false;
            for (int i = 0; i < OftenErrorPoint.list.Count; i++)
            {
                if (OftenErrorPoint.list[i].pointId == info.pointId)
                {
                    OftenErrorPoint.list[i] = info;
                    found = true;
                    break;
                }

            }
            if (!found)
            {
                OftenErrorPoint.list.Add(info);
            }

        }
    }

    /// <summary>
    /// Same upsert for FamiliarPoint. A point can sit in this list and in OftenErrorPoint at once,
    /// since neither method removes from the other.
    /// </summary>
    public void UpdateOrAddFamiliarPoint(ExamedPointList info)
    {
        if (FamiliarPoint.list.Count <= 0)
        {
            FamiliarPoint.list.Add(info);
        }
        else
        {
            bool found = false;
            for (int i = 0; i < FamiliarPoint.list.Count; i++)
            {
                if (FamiliarPoint.list[i].pointId == info.pointId)
                {
                    FamiliarPoint.list[i] = info;
                    found = true;
                    break;
                }
            }
            if (!found)
            {
                FamiliarPoint.list.Add(info);
            }
        }
    }

    /// <summary>
    /// Same merge as AddExamPoint, for answers from ExamQuesManager, matched by id.
    /// </summary>
    public void AddExamAnswer()
    {
        ExamAnswer[] m_ExamAnswerArray = PXSingleton<ExamQuesManager>.Instance.GetAllItem();

        if (m_ExamAnswerArray.Length > 0)
        {
            for (int i = 0; i < m_ExamAnswerArray.Length; i++)
            {
                ExamAnswer m_info = Answer.Find(o => o.id == m_ExamAnswerArray[i].id);
                if (m_info == null)
                {
                    Answer.Add(m_ExamAnswerArray[i]);
                }
                else
                {
                    Answer[Answer.IndexOf(m_info)] = m_ExamAnswerArray[i];
                }
            }
        }
    }

    /// <summary>
    /// Rebuilds the unexamined ids from scratch on every call. With no examined ids, every point
    /// from ExamPointManager is listed, in the manager's order.
    /// </summary>
    public void UpdateStrangePoint()
    {
        StrangePoint.Clear();
        ExamPoint[] examAllPoint = PXSingleton<ExamPointManager>.Instance.GetAllItem();
        if (examedAllPointList.Count <= 0)
        {
            for (int i = 0; i < examAllPoint.Length; i++)
            {
                StrangePoint.Add(examAllPoint[i].id);
            }
        }
        else
        {
            for (int i = 0; i < examAllPoint.Length; i++)
            {
                if (!examedAllPointList.Contains(examAllPoint[i].id))
                {
                    StrangePoint.Add(examAllPoint[i].id);
                }
                else
                {
                    // List<int>.Find returns 0, not -1, when nothing matches, so for ids of zero
                    // or more the test below always passes and the Remove path runs; Remove does
                    // nothing when the value is absent.
                    int strangeId = StrangePoint.Find(o => o == examAllPoint[i].id);
                    if (strangeId >= 0)
                    {
                        StrangePoint.Remove(strangeId);
                    }
                    else
                    {
                        StrangePoint.Add(examAllPoint[i].id);
                    }

                }

            }
        }
    }

    public bool GetIsExam()
    {
        // Only a stored 1 means on; any other value reads as off.
        int isExam = PreferUtils.GetInt("is_exam");
        if (isExam == 1)
            return true;
        else
            return false;
    }

    public void SetIsExam(bool isOn)
    {
        if (isOn)
            PreferUtils.SetInt("is_exam", 1);
        else
            PreferUtils.SetInt("is_exam", 0);
    }

    /// <summary>
    /// 知识点有无题目
    /// </summary>
    /// <param name="pointData"></param>
    /// <returns></returns>
    public bool IsHaveQuestion(PointData pointData)
    {
        // Appending a comma closes the list, so searching for ",id," matches whole entries only:
        // Ltaiyang01 is found, but Ltaiyang0 is not, because ",Ltaiyang0," is not a substring.
        // pointData must not be null.
        if ((noQuestionPoints + ",").IndexOf("," + pointData.id + ",") != -1)
        { return false; }

        return true;
    }

    /// <summary>
    /// 有试卷相关
    /// </summary>
    public bool IsShowExamRelated()
    {
        // All three must hold: the point study module is open for the user, the stored exam flag
        // is on, and AR mode is off.
        if (ModuleManager.Instance.IsOpenModuleUser(ModuleManager.KEY_POINT_STUDY) && GetIsExam() && !GlobalInfo.Instance.IsARMode)
        {
            return true;
        }
        return false;
    }
}
