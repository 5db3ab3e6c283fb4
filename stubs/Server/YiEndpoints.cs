// Stands in for the app's backend: the Yi (BaZi) reading (the HttpUtils constant of each endpoint
// is named beside it): the solar term of the day, the four pillars of a birth date and hour, the
// face analysis of the reading (the face service of PictureEndpoints), the weather of a place,
// and the readings submitted, each scored from the five elements of its pillars and the colour
// of its face.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Server
{
    public partial class GameServer
    {
        // From 小寒, two characters a term; the first of each month's pair opens on MonthOpens'
        // day, the second on MonthMiddles' day.
        const string SolarTerms = "小寒大寒立春雨水惊蛰春分清明谷雨立夏小满芒种夏至小暑大暑立秋处暑白露秋分寒露霜降立冬小雪大雪冬至";
        static readonly int[] MonthMiddles = { 20, 19, 21, 20, 21, 21, 23, 23, 23, 23, 22, 22 };
        // The five elements; each stem and branch has one, each element an organ and its bowel.
        const string Elements = "金木水火土";
        const string StemElements = "木木火火土土金金水水", BranchElements = "水土木木土火火土金金土水";
        static readonly string[][] ElementOrgans = { new[] { "肺", "大肠" }, new[] { "肝", "胆" }, new[] { "肾", "膀胱" }, new[] { "心", "小肠" }, new[] { "脾", "胃" } };
        const string Animals = "鼠牛虎兔龙蛇马羊猴鸡狗猪";

        /// <summary>The pictures of the Yi face analyses, by their id.</summary>
        readonly Dictionary<long, string> yiFaces = new Dictionary<long, string>();

        /// <summary>The readings submitted, as the app's TgdzSubmitResult reads them.</summary>
        public readonly List<Dictionary<string, object>> YiReadings = new List<Dictionary<string, object>>();
        int lastYiId;

        void AddYiEndpoints()
        {
            Route("/meridian/yi/solar-term", r => Ok(SolarTerm(BeijingNow())));    // GET_SOLAR_TERMS
            Route("/meridian/yi/bazi", Bazi);                                     // GET_TGDZ
            Route("/meridian/yi/face", YiFace);                                   // FACE_YI_INFO
            Route("/meridian/yi/submit", YiSubmit);                               // GET_TGDZ_SUBMIT
            Route("/meridian/content/weather", Weather);                          // GET_WEATHER
        }

        DateTime BeijingNow()
        {
            return DateTimeOffset.FromUnixTimeMilliseconds(NowMs()).UtcDateTime.AddHours(8);
        }

        static string SolarTerm(DateTime d)
        {
            int term = 2 * (d.Month - 1) + (d.Day < MonthOpens[d.Month - 1] ? -1 : d.Day < MonthMiddles[d.Month - 1] ? 0 : 1);
            return SolarTerms.Substring((term + 24) % 24 * 2, 2);
        }

        /// <summary>The birth's pillars (the hour's is 未知 for hour -1), or why there are none: a
        /// day that does not exist or has not come yet.</summary>
        string[] BirthPillars(Request r, out string refused)
        {
            int year = int.Parse(r.Get("year")), month = int.Parse(r.Get("month")), day = int.Parse(r.Get("day")), hour = int.Parse(r.Get("hour"));
            refused = month < 1 || month > 12 || day < 1 || day > DateTime.DaysInMonth(year, month) || hour < -1 || hour > 23 ? "出生日期不存在"
                : new DateTime(year, month, day) > BeijingNow().Date ? "出生日期不能晚于今天" : null;
            if (refused != null) return null;
            string[] pillars = Pillars(new DateTime(year, month, day).AddHours(hour + 1));
            if (hour == -1) pillars[3] = "未知";
            return pillars;
        }

        /// <summary>The element of the day stem (the day master).</summary>
        static string DayElement(string[] pillars)
        {
            return StemElements[Stems.IndexOf(pillars[2][0])] + "";
        }

        Reply Bazi(Request r)
        {
            string[] pillars = BirthPillars(r, out string refused);
            if (pillars == null) return Fail(CODE_FAIL, refused);
            return Ok(new { bazi = pillars, wx = DayElement(pillars) });
        }

        Reply YiFace(Request r)
        {
            Reply reply = FaceInfo(r);
            if (reply.ErrorCode == CODE_OK) yiFaces[lastAnalysisId] = r.Get("img");
            return reply;
        }

        /// <summary>The element whose colour the face shows (青 wood, 赤 fire, 黄 earth, 白 metal,
        /// 黑 water), from the mean colour of what stands out in the picture; -1 for no face.</summary>
        int FaceElement(string img)
        {
            Texture2D picture = Picture(img);
            if (picture == null) return -1;
            Color32[] pixels = picture.GetPixels32();
            Color32 back = Background(pixels);
            List<Color32> face = pixels.Where(c => StandsOut(c, back)).ToList();
            if (face.Count == 0) return -1;
            double red = face.Average(c => c.r), green = face.Average(c => c.g), blue = face.Average(c => c.b);
            if (red + green + blue > 600) return 0;
            if (red + green + blue < 240) return 2;
            if (red > green * 1.5 && red > blue * 1.5) return 3;
            return green > red ? 1 : 4;
        }

        /// <summary>Each element's organ scores its share of the pillars' characters against an even
        /// share (±50 for each even share more or less), the element the face's colour shows 20
        /// more; its bowel half of that. A score of 40 or more either way is noted.</summary>
        Reply YiSubmit(Request r, Account a)
        {
            string[] pillars = BirthPillars(r, out string refused);
            if (pillars == null) return Fail(CODE_FAIL, refused);
            if (!yiFaces.TryGetValue(long.Parse(r.Get("faceId")), out string img)) return Fail(CODE_FAIL, "请先完成面相分析");
            string signs = string.Concat(pillars.Where(p => p != "未知"));
            int[] counts = new int[5];
            for (int i = 0; i < signs.Length; i++)
                counts[Elements.IndexOf((i % 2 == 0 ? StemElements[Stems.IndexOf(signs[i])] : BranchElements[Branches.IndexOf(signs[i])]))]++;
            int faceElement = FaceElement(img);
            double even = signs.Length / 5.0;
            var scores = new List<object>();
            for (int e = 0; e < 5; e++)
            {
                int score = Math.Max(-100, Math.Min(100, (int)Math.Round((counts[e] - even) / even * 50) + (e == faceElement ? 20 : 0)));
                for (int k = 0; k < 2; k++)
                {
                    int s = k == 0 ? score : score / 2;
                    string organ = ElementOrgans[e][k];
                    scores.Add(new { qiGuan = organ, score = s, exception = s >= 40 ? organ + "气偏旺" : s <= -40 ? organ + "气不足" : "" });
                }
            }
            int strong = Array.IndexOf(counts, counts.Max()), weak = Array.IndexOf(counts, counts.Min());
            var reading = new Dictionary<string, object>
            {
                ["id"] = ++lastYiId,
                ["status"] = 0,
                ["baZiList"] = pillars,
                ["shengxiao"] = Animals[Branches.IndexOf(pillars[0][1])] + "",
                ["baZiScore"] = scores,
                ["jkfx"] = "八字五行" + string.Concat(Enumerable.Range(0, 5).Select(e => Elements[e] + counts[e].ToString())) + "，" + Elements[strong] + "偏旺，"
                    + Elements[weak] + "偏弱" + (faceElement < 0 ? "" : "；面色属" + Elements[faceElement]) + "。",
                ["wxRg"] = DayElement(pillars),
                ["openId"] = a.Id.ToString(),
                ["sex"] = int.Parse(r.Get("sex"))
            };
            YiReadings.Add(reading);
            return Ok(reading);
        }

        /// <summary>A plain stand-in for the weather service: the day's weather of a place, the same
        /// for the same place and day.</summary>
        Reply Weather(Request r)
        {
            string place = r.Get("sheng") + r.Get("shi") + r.Get("qu");
            if (place.Length == 0) return Fail(CODE_FAIL, "地区不能为空");
            DateTime today = BeijingNow().Date;
            int seed = place.Sum(c => c) + today.DayOfYear;
            string[] kinds = { "晴", "多云", "阴", "小雨", "雷阵雨" };
            int low = 5 + seed % 20;
            return Ok(new { date = today.ToString("yyyy-MM-dd"), weather = kinds[seed % kinds.Length], temphigh = (low + 8).ToString(), templow = low.ToString() });
        }
    }
}
