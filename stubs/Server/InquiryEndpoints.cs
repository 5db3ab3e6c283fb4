// Stands in for the app's backend: the profile fields, and the health inquiry (the HttpUtils
// constant of each endpoint is named beside it): report ids, the preliminary questions found in
// what the user said, the question sets by illness, sex and age band, and the health records built
// from the answers submitted.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.Json;
using System.Text.Json.Serialization;

namespace Server
{
    public partial class GameServer
    {
        /// <summary>A stored health record, in the shape of the app's InquiryEntity.HealthFileInfo.</summary>
        public class HealthFile
        {
            [JsonIgnore] public Account Owner;
            public int id;
            public long time;
            public int sex;
            public int age;
            public int level;
            public List<string> nameListCh;
            public string desc;
            public List<string> imgFace;
            public string openId;
            public int illnessId;
            public ReportExtend reportExtend;
        }

        public class ReportExtend
        {
            public List<int> answerIdList;
            public string tongueDes;
            public List<string> imgTongue;
        }

        /// <summary>The illnesses that have questions, by id (144: the constitution).</summary>
        public readonly Dictionary<int, string> Illnesses = new Dictionary<int, string>
        {
            { 144, "体质" }, { 2, "头痛" }, { 3, "感冒" }, { 45, "颈椎病" }, { 54, "小儿发热" }
        };

        // The question bank, one question a line: illness|title|multiple choice|sex (-1 both,
        // 0 male, 1 female)|lowest age band|option:syndrome;... A question's id is its line number;
        // an option's id is the question's id * 10 + its number. 平和质 is the balanced constitution.
        static readonly string[] QuestionBank =
        {
            "144|您平时怕冷、手脚发凉吗？|0|-1|0|是:阳虚质;否:平和质",
            "144|您容易疲乏、气短吗？|0|-1|0|是:气虚质;否:平和质",
            "144|您有以下哪些情况？|1|-1|0|口干咽燥:阴虚质;身体沉重:痰湿质;面部油腻:湿热质;都没有:平和质",
            "144|您经期是否有血块或痛经？|0|1|2|是:血瘀质;否:平和质",
            "2|头痛在哪个部位？|0|-1|0|前额:阳明头痛;两侧:少阳头痛;后枕:太阳头痛",
            "3|您更怕冷还是怕热？|0|-1|0|怕冷:风寒证;怕热:风热证",
            "3|您有以下哪些症状？|1|-1|0|鼻塞流清涕:风寒证;咽喉肿痛:风热证;身重困倦:暑湿证",
            "45|颈部有以下哪些感觉？|1|-1|2|僵硬酸痛:气滞血瘀证;手臂麻木:痰湿阻络证;遇冷加重:风寒湿证",
            "54|孩子发热时有以下哪些表现？|1|-1|0|怕冷无汗:风寒证;面红咽痛:风热证;不思饮食:食积证"
        };
        const string BALANCED = "平和质";

        public readonly List<HealthFile> HealthFiles = new List<HealthFile>();
        int lastReportId;

        void AddInquiryEndpoints()
        {
            Route("/meridian-login/user/update", UpdateUserInfo);                 // UPDATE_USERINFO
            Route("/meridian/inquiry/report-id", (r, a) => Ok(++lastReportId));    // GET_REPORTID
            Route("/meridian/inquiry/pre-questions", PreQuestions);               // REQUEST_PRE_QUESTION
            Route("/meridian/inquiry/questions", Questions);                      // REQUEST_QUESTION
            Route("/meridian/inquiry/submit", Submit);                            // SUBMIT_RESULT
        }

        Reply UpdateUserInfo(Request r, Account a)
        {
            if (r.Params.ContainsKey("name")) a.Name = r.Get("name");
            if (r.Params.ContainsKey("birthday")) a.Birthday = r.Get("birthday");
            if (r.Params.ContainsKey("address")) a.Address = r.Get("address");
            if (r.Params.ContainsKey("icon")) a.Icon = r.Get("icon");
            if (r.Params.ContainsKey("sex")) a.Sex = int.Parse(r.Get("sex"));
            return Ok();
        }

        /// <summary>The illnesses named in what the user said.</summary>
        Reply PreQuestions(Request r)
        {
            string text = r.Get("text");
            return Ok(Illnesses.Where(i => text.Contains(i.Value)).Select(i => new { id = i.Key, name1 = i.Value, name2 = i.Value + "问诊" }).ToList());
        }

        /// <summary>The bank's lines of an illness for a sex and an age band, as (id, fields).</summary>
        static IEnumerable<(int id, string[] fields)> BankQuestions(int illness, int sex, int age)
        {
            return QuestionBank.Select((line, i) => (id: i + 1, fields: line.Split('|')))
                .Where(q => q.fields[0] == illness.ToString() && (q.fields[3] == "-1" || q.fields[3] == sex.ToString()) && age >= int.Parse(q.fields[4]));
        }

        Reply Questions(Request r)
        {
            var questions = BankQuestions(int.Parse(r.Get("id")), int.Parse(r.Get("sex")), int.Parse(r.Get("age"))).Select(q => new
            {
                q.id,
                title = q.fields[1],
                isMultipleChoice = int.Parse(q.fields[2]),
                item = q.fields[5].Split(';').Select((option, n) => new { id = q.id * 10 + n + 1, subject = option.Split(':')[0] }).ToList()
            }).ToList();
            if (questions.Count == 0) return Fail(CODE_FAIL, "暂无该病症的问诊题目");
            return Ok(questions);
        }

        /// <summary>Builds the record from the options chosen: its syndromes, most chosen first, and
        /// its level: 0 (only the balanced constitution), else 1 to 3 by the other choices.</summary>
        Reply Submit(Request r, Account a)
        {
            var chosen = new List<int>();
            long tongueId = 0;
            using (JsonDocument extend = JsonDocument.Parse(r.Get("reportExtend")))
            {
                foreach (JsonElement answers in extend.RootElement.GetProperty("multipleAnswerIdList").EnumerateArray())
                    chosen.AddRange(answers.EnumerateArray().Select(e => e.GetInt32()));
                tongueId = extend.RootElement.GetProperty("diagnoseTongueId").GetInt64();
            }
            var syndromes = chosen.Select(id => QuestionBank[id / 10 - 1].Split('|')[5].Split(';')[id % 10 - 1].Split(':')[1]).ToList();
            var named = syndromes.GroupBy(s => s).OrderByDescending(g => g.Count()).Select(g => g.Key).ToList();
            if (named.Count > 1) named.Remove(BALANCED);
            int others = syndromes.Count(s => s != BALANCED);
            tongues.TryGetValue(tongueId, out string[] tongue);
            int.TryParse(r.Get("id"), out int id);
            var file = new HealthFile
            {
                Owner = a,
                id = id != 0 ? id : ++lastReportId,
                time = NowMs(),
                sex = int.Parse(r.Get("sex")),
                age = int.Parse(r.Get("age")),
                illnessId = int.Parse(r.Get("illnessId")),
                level = others == 0 ? 0 : Math.Min(3, others),
                nameListCh = named,
                desc = "主要证型：" + string.Join("、", named) + (tongue == null ? "" : "；" + tongue[1]),
                imgFace = JsonSerializer.Deserialize<List<string>>(r.Get("imgFace")),
                openId = a.Id.ToString(),
                reportExtend = new ReportExtend
                {
                    answerIdList = chosen,
                    tongueDes = tongue == null ? "" : tongue[1],
                    imgTongue = tongue == null ? new List<string>() : new List<string> { tongue[0] }
                }
            };
            HealthFiles.Add(file);
            return Ok(file);
        }
    }
}
