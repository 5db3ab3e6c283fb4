// Stands in for the app's backend: the acupoint exam's memory cards, point records and rank lists
// (the HttpUtils constant of each endpoint is named beside it), answered from the ExamRecords that
// the quizzes submitted (ExamEndpoints.cs). Lists page as the app asks (page from 1, num a page).
using System;
using System.Collections.Generic;
using System.Linq;

namespace Server
{
    public partial class GameServer
    {
        void AddExamRankEndpoints()
        {
            Route("/meridian/exam/points/all", PointStudy((r, a) => Ok(ExamOf(a).Records.Select(x => x.PointId).Distinct().ToList()))); // GET_EXAMED_ALLPOINT
            Route("/meridian/exam/points", PointStudy(ExamedPoints));                  // GET_EXAMED
            Route("/meridian/exam/point-record", PointStudy(PointRecord));             // GET_EXAMED_RECORD
            Route("/meridian/exam/rank/top", PointStudy((r, a) => Ok(new { top = PersonRanks().Take(3).ToList(), user = ExamUserInfo(a) }))); // GET_PERSON_RANK_TOP_THREE
            Route("/meridian/exam/rank/person", PointStudy((r, a) => Ok(PageInOrder(PersonRanks(), r)))); // GET_PERSON_RANK
            Route("/meridian/exam/rank/school", PointStudy(SchoolRank));               // GET_SCHOOL_RANK
        }

        /// <summary>A point is familiar when 80% or more of its answers were right.</summary>
        static bool Familiar(IEnumerable<ExamRecord> records)
        {
            return records.Sum(x => x.CorrectNum) * 5 >= records.Sum(x => x.Num) * 4;
        }

        static double Accuracy(IEnumerable<ExamRecord> records)
        {
            return Math.Round(records.Sum(x => x.CorrectNum) / (double)Math.Max(1, records.Sum(x => x.Num)), 2);
        }

        static DateTime Day(long ms)
        {
            return DateTimeOffset.FromUnixTimeMilliseconds(ms).LocalDateTime.Date;
        }

        /// <summary>The exam points of the meridian whose field ("id", or "meridian" its name) has
        /// the value.</summary>
        List<int> MeridianExamPoints(string field, string value)
        {
            var ids = meridians.Where(m => m.GetProperty(field).GetString() == value)
                .SelectMany(m => m.GetProperty("pointData").EnumerateArray().Select(id => id.GetString())).ToList();
            return examPoints.Where(p => ids.Contains(p.GetProperty("idPoint").GetString())).Select(p => p.GetProperty("id").GetInt32()).ToList();
        }

        /// <summary>Page "page" (from 1) of "num" items, in their order.</summary>
        static List<T> PageInOrder<T>(IEnumerable<T> items, Request r)
        {
            int num = int.Parse(r.Get("num"));
            return items.Skip((int.Parse(r.Get("page")) - 1) * num).Take(num).ToList();
        }

        /// <summary>A point's answers (DataBaseManager.ExamedPointList); learnNum counts the
        /// submissions.</summary>
        object PointSummary(Account a, int pointId, IEnumerable<ExamRecord> records)
        {
            return new
            {
                accountId = a.Id,
                pointId,
                learnNum = records.Count(),
                accuracy = Accuracy(records),
                time = records.Max(x => x.Time),
                num = records.Sum(x => x.Num),
                correctNum = records.Sum(x => x.CorrectNum),
                name = examPoints.Where(p => p.GetProperty("id").GetInt32() == pointId).Select(p => p.GetProperty("pointName").GetString()).FirstOrDefault()
            };
        }

        /// <summary>The examined points: all (no type), 0 the often wrong, 1 the familiar ones; of
        /// the meridian named if any; sort 0 by accuracy up, 1 down, else the latest first.</summary>
        Reply ExamedPoints(Request r, Account a)
        {
            string type = r.Get("type"), meridian = r.Get("name");
            IEnumerable<IGrouping<int, ExamRecord>> points = ExamOf(a).Records.GroupBy(x => x.PointId)
                .Where(g => type == "" || Familiar(g) == (type == "1"))
                .Where(g => meridian == "" || MeridianExamPoints("meridian", meridian).Contains(g.Key));
            string sort = r.Get("sort");
            points = sort == "0" ? points.OrderBy(Accuracy) : sort == "1" ? points.OrderByDescending(Accuracy) : points.OrderByDescending(g => g.Max(x => x.Time));
            List<IGrouping<int, ExamRecord>> list = points.ToList();
            return Ok(new { total = list.Count, list = PageInOrder(list, r).Select(g => PointSummary(a, g.Key, g)).ToList() });
        }

        /// <summary>A point's record: its summary and its answers day by day, the latest first.</summary>
        Reply PointRecord(Request r, Account a)
        {
            int pointId = int.Parse(r.Get("pointId"));
            List<ExamRecord> records = ExamOf(a).Records.Where(x => x.PointId == pointId).ToList();
            var days = records.GroupBy(x => Day(x.Time)).OrderByDescending(g => g.Key).ToList();
            return Ok(new
            {
                total = days.Count,
                point = records.Count == 0 ? null : PointSummary(a, pointId, records),
                dailyList = PageInOrder(days, r).Select(g => PointSummary(a, pointId, g)).ToList()
            });
        }

        /// <summary>Everyone who took the exam, by score (RankInfo).</summary>
        IEnumerable<object> PersonRanks()
        {
            return ExamUsers.OrderByDescending(u => u.Value.Score).Select(u => ExamUserInfo(u.Key));
        }

        /// <summary>The schools by the sum of their students' scores, and the caller's school.</summary>
        Reply SchoolRank(Request r, Account a)
        {
            var scores = ExamUsers.Values.Where(u => u.SchoolId != 0).GroupBy(u => u.SchoolId)
                .Select(g => new { schoolId = g.Key, score = g.Sum(u => u.Score) }).OrderByDescending(s => s.score).ToList();
            var list = scores.Select(s => new
            {
                s.schoolId,
                unitName = SchoolName(s.schoolId),
                name = SchoolName(s.schoolId),
                s.score,
                rank = 1 + scores.Count(o => o.score > s.score)
            }).ToList();
            var school = list.FirstOrDefault(s => s.schoolId == ExamOf(a).SchoolId);
            if (school == null) return Fail(CODE_FAIL, "请先选择学校");
            return Ok(new { list, school });
        }
    }
}
