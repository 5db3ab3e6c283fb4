// Stands in for the app's backend: the acupoint exam (the HttpUtils constant of each endpoint is
// named beside it) and the video host. The question bank is the one the app ships
// (src/Assets/Resources/Table): answers are scored against its questions, and each point's
// answers are kept as an ExamRecord of the user's ExamUser, from which the records, familiar
// points and rank lists are answered.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Text.Json;

namespace Server
{
    public partial class GameServer
    {
        /// <summary>A user's exam: identity (1 teacher, 2 student, ...), school, score and what was
        /// submitted.</summary>
        public class ExamUser
        {
            public int Type;
            public int SchoolId;
            public int Score;
            public readonly List<ExamRecord> Records = new List<ExamRecord>();
        }

        /// <summary>One point's answers in one submission.</summary>
        public class ExamRecord
        {
            public int PointId;
            public long Time;
            public int Num;
            public int CorrectNum;
            public int Score;
            public bool Random;
        }

        public const int QUESTION_SCORE = 2;   // a right answer
        public const int RANDOM_POINTS = 3;    // points of a dice round
        public const int RANDOM_TASK = 3;      // dice-round points a day for the daily task

        /// <summary>The exam of each account that took part.</summary>
        public readonly Dictionary<Account, ExamUser> ExamUsers = new Dictionary<Account, ExamUser>();

        /// <summary>The score a user may earn a day.</summary>
        public int DailyScoreLimit = 20;

        JsonElement[] examPoints, examQuestions, schools, levels, meridians;

        void AddExamEndpoints()
        {
            examPoints = Table("ExamPoint");
            examQuestions = Table("ExamQues");
            schools = Table("ExamSchool");
            levels = Table("ExamLevel");
            meridians = Table("MeriBase");
            Route("/meridian/exam/identity", PointStudy(ChangeIdentity));            // GET_EXAM_IDENTITY
            Route("/meridian/exam/schools", PointStudy((r, a) => Ok(schools.Select(s => new
            {
                id = s.GetProperty("id").GetInt32(),
                name = s.GetProperty("schoolName").GetString(),
                nameFirstEn = s.GetProperty("nameFirstEn").GetString()
            }).ToList())));                                                          // GET_EXAM_SCHOOL_LIST
            Route("/meridian/exam/range-points", PointStudy((r, a) => RangePoints(r)));           // GET_EXAM_RANGEPOINT
            Route("/meridian/exam/today", PointStudy((r, a) => Ok(Daily(a, 0))));    // GET_EXAM_TODAY_TASK
            Route("/meridian/exam/questions/submit", PointStudy((r, a) => Submit(r, a, false))); // POS_EXAM_QUES_SUBMIT
            Route("/meridian/exam/random/submit", PointStudy((r, a) => Submit(r, a, true)));     // POS_EXAM_RANDOM_SUBMIT
            Route("/meridian/exam/task", PointStudy((r, a) => Ok(new { daily = new[] { Daily(a, 0), Daily(a, 1) }, user = ExamUserInfo(a) }))); // GET_EXAM_TASK
            Route("/meridian/stats/learn", r => Ok());                               // ANALYSIS_LEARN
            Route("/video/", r => Content(Encoding.UTF8.GetBytes("video " + r.Path)));  // the video host: a small file a video
        }

        /// <summary>A point-study endpoint: the module's content, refused to an account that does
        /// not hold the module.</summary>
        AccountHandler PointStudy(AccountHandler handler)
        {
            return (r, a) => a.Modules.Contains(POINT_STUDY) ? handler(r, a) : Fail(CODE_FAIL, "请先开通穴位学习模块");
        }

        /// <summary>A table the app ships, found above this program.</summary>
        static JsonElement[] Table(string name)
        {
            for (var dir = new DirectoryInfo(AppContext.BaseDirectory); dir != null; dir = dir.Parent)
            {
                string file = Path.Combine(dir.FullName, "src", "Assets", "Resources", "Table", name + ".json");
                if (File.Exists(file)) return JsonDocument.Parse(File.ReadAllText(file)).RootElement.EnumerateArray().ToArray();
            }
            throw new FileNotFoundException("table " + name);
        }

        public ExamUser ExamOf(Account a)
        {
            if (!ExamUsers.TryGetValue(a, out ExamUser user)) ExamUsers[a] = user = new ExamUser();
            return user;
        }

        Reply ChangeIdentity(Request r, Account a)
        {
            int type = int.Parse(r.Get("type"));
            int schoolId = type == 2 ? int.Parse(r.Get("schoolId")) : 0;
            if (type < 1 || type > 4) return Fail(CODE_FAIL, "身份不存在");
            if (type == 2 && SchoolName(schoolId) == "") return Fail(CODE_FAIL, "学校不存在");
            ExamUser user = ExamOf(a);
            user.Type = type;
            user.SchoolId = schoolId;
            return Ok("");
        }

        string SchoolName(int id)
        {
            return schools.Where(s => s.GetProperty("id").GetInt32() == id).Select(s => s.GetProperty("schoolName").GetString()).FirstOrDefault() ?? "";
        }

        /// <summary>Random points of the exam table, of the meridian sent if any.</summary>
        Reply RangePoints(Request r)
        {
            string meridianId = r.Get("meridianId");
            return Ok(examPoints.Select(p => p.GetProperty("id").GetInt32())
                .Where(id => meridianId == "" || MeridianExamPoints("id", meridianId).Contains(id))
                .OrderBy(id => random.Next()).Take(RANDOM_POINTS).ToList());
        }

        /// <summary>Scores each point's answers; a quiz answers [score, today's score], a dice
        /// round's point [score, right answers, today's score].</summary>
        Reply Submit(Request r, Account a, bool isRandom)
        {
            ExamUser user = ExamOf(a);
            int score = 0, right = 0;
            using (JsonDocument body = JsonDocument.Parse(r.Body))
            {
                foreach (JsonElement point in body.RootElement.EnumerateArray())
                {
                    var record = new ExamRecord { PointId = point.GetProperty("pointId").GetInt32(), Time = NowMs(), Random = isRandom };
                    foreach (JsonElement answer in point.GetProperty("quesAndAnsMap").EnumerateArray())
                    {
                        record.Num++;
                        if (IsRight(answer.GetProperty("QuesId").GetInt32(), answer.GetProperty("SelectAns").EnumerateArray().Select(s => s.GetString()).ToList()))
                            record.CorrectNum++;
                    }
                    record.Score = Math.Min(record.CorrectNum * QUESTION_SCORE, Math.Max(0, DailyScoreLimit - TodayScore(user)));
                    user.Score += record.Score;
                    user.Records.Add(record);
                    score += record.Score;
                    right += record.CorrectNum;
                }
            }
            return Ok(isRandom ? new List<int> { score, right, TodayScore(user) } : new List<int> { score, TodayScore(user) });
        }

        /// <summary>Right when the options chosen are the right ones exactly.</summary>
        bool IsRight(int questionId, List<string> answers)
        {
            JsonElement question = examQuestions.FirstOrDefault(q => q.GetProperty("id").GetInt32() == questionId);
            if (question.ValueKind == JsonValueKind.Undefined) return false;
            return answers.OrderBy(x => x).SequenceEqual(question.GetProperty("correct_ans").GetString().Split(',').OrderBy(x => x));
        }

        IEnumerable<ExamRecord> Today(ExamUser user)
        {
            return user.Records.Where(x => Day(x.Time) == Day(NowMs()));
        }

        int TodayScore(ExamUser user)
        {
            return Today(user).Sum(x => x.Score);
        }

        /// <summary>The daily tasks: type 0 the day's score against the limit, type 1 the dice
        /// round's points.</summary>
        object Daily(Account a, int type)
        {
            ExamUser user = ExamOf(a);
            int plan = type == 0 ? TodayScore(user) : Today(user).Count(x => x.Random);
            int goal = type == 0 ? DailyScoreLimit : RANDOM_TASK;
            return new
            {
                accountId = a.Id,
                type,
                time = NowMs(),
                plan,
                isStandard = plan >= goal ? 1 : 0,
                score = type == 0 ? DailyScoreLimit : 0,
                randomNum = type == 0 ? 0 : RANDOM_TASK
            };
        }

        /// <summary>The user's exam record (DataBaseManager.ExamUserRecord). The level rises with
        /// the familiar points (80% right or better) as the level table asks; the rank is by
        /// score.</summary>
        object ExamUserInfo(Account a)
        {
            ExamUser user = ExamOf(a);
            int familiar = user.Records.GroupBy(x => x.PointId).Count(g => Familiar(g));
            JsonElement[] reached = levels.Where(l => l.GetProperty("NextScore").GetInt32() <= familiar).ToArray();
            return new
            {
                accountId = a.Id,
                name = a.Name,
                picture = a.Icon,
                time = a.CreatedMs,
                schoolId = user.SchoolId,
                unitName = SchoolName(user.SchoolId),
                type = user.Type,
                score = user.Score,
                levelId = reached.Length + 1,
                levelName = reached.Length == 0 ? "童生" : reached.Last().GetProperty("NextLevelName").GetString(),
                rank = 1 + ExamUsers.Values.Count(u => u.Score > user.Score),
                pointNum = user.Records.Select(x => x.PointId).Distinct().Count()
            };
        }
    }
}
