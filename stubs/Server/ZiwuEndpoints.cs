// Stands in for the app's backend: the midnight-noon (ziwuliuzhu) point of the current two-hour
// period (GET_ZIWUPOINT_INFO), from a small table of its own: in each period the meridian whose
// flow is at its peak, and that meridian's own-element point. The four pillars of the moment
// (year, month, day, period) are counted in the sexagenary cycle on Beijing time, the months
// opening on the usual dates of their solar terms.
using System;

namespace Server
{
    public partial class GameServer
    {
        const string Stems = "甲乙丙丁戊己庚辛壬癸";
        const string Branches = "子丑寅卯辰巳午未申酉戌亥";

        /// <summary>The day of January..December on which the month of the next branch opens.</summary>
        static readonly int[] MonthOpens = { 6, 4, 6, 5, 6, 6, 7, 8, 8, 8, 7, 7 };

        /// <summary>Per period from 子 (23-1 h): meridian id, meridian, point id, point, its shu
        /// position, its colour (its element: 白 metal, 青 wood, 黑 water, 赤 fire, 黄 earth).</summary>
        static readonly string[][] ZiwuTable =
        {
            new[] { "danjing", "足少阳胆经", "Lzulinqi01", "足临泣", "输", "青" },
            new[] { "ganjing", "足厥阴肝经", "Ldadun01", "大敦", "井", "青" },
            new[] { "feijing", "手太阴肺经", "Ljingqu01", "经渠", "经", "白" },
            new[] { "dachangjing", "手阳明大肠经", "Lshangyang01", "商阳", "井", "白" },
            new[] { "weijing", "足阳明胃经", "Lzusanli01", "足三里", "合", "黄" },
            new[] { "pijing", "足太阴脾经", "Ltaibai01", "太白", "输", "黄" },
            new[] { "xinjing", "手少阴心经", "Lshaofu01", "少府", "荥", "赤" },
            new[] { "xiaochangjing", "手太阳小肠经", "Lyanggu01", "阳谷", "经", "赤" },
            new[] { "pangguangjing", "足太阳膀胱经", "Lzutonggu01", "足通谷", "荥", "黑" },
            new[] { "shenjing", "足少阴肾经", "Lyingu01", "阴谷", "合", "黑" },
            new[] { "xinbaojing", "手厥阴心包经", "Llaogong01", "劳宫", "荥", "赤" },
            new[] { "sanjiaojing", "手少阳三焦经", "Lzhigou01", "支沟", "经", "赤" },
        };

        void AddZiwuEndpoints()
        {
            Route("/meridian/content/ziwu-point", ZiwuPoint);                          // GET_ZIWUPOINT_INFO
        }

        Reply ZiwuPoint(Request r)
        {
            // One hour ahead, so that 23 h already counts as the 子 period of the next day.
            DateTime t = DateTimeOffset.FromUnixTimeMilliseconds(NowMs()).UtcDateTime.AddHours(8 + 1);
            int branch = t.Hour / 2;
            string[] pillars = Pillars(t);
            string hour = pillars[3];
            string[] row = ZiwuTable[branch];
            return Ok(new
            {
                id = branch + 1,
                shiganzhi = hour,
                point_id = row[2],
                kaixue = row[3],
                wushu = row[4],
                meridian_id = row[0],
                jingluo = row[1],
                ganzhijishi = pillars[0] + "年 " + pillars[1] + "月 " + pillars[2] + "日 " + hour + "时",
                point_color = row[5]
            });
        }

        /// <summary>The year, month, day and period pillars of a time that runs one hour ahead of
        /// Beijing time (so that 23 h already counts as the 子 period of the next day).</summary>
        static string[] Pillars(DateTime t)
        {
            int branch = t.Hour / 2;
            int day = (int)((t.Date - new DateTime(1949, 10, 1)).TotalDays % 60 + 60) % 60;   // a 甲子 day
            int year = t.Month < 2 || (t.Month == 2 && t.Day < MonthOpens[1]) ? t.Year - 1 : t.Year;
            int yearIndex = ((year - 4) % 60 + 60) % 60;                                       // 1984 was 甲子
            int month = (t.Day < MonthOpens[t.Month - 1] ? t.Month - 1 : t.Month) % 12;        // its branch
            int monthStem = (yearIndex % 5 * 2 + 2 + (month + 10) % 12) % 10;                  // from 寅
            int hourStem = (day % 5 * 2 + branch) % 10;
            return new[] { Stems[yearIndex % 10] + "" + Branches[yearIndex % 12], Stems[monthStem] + "" + Branches[month],
                Stems[day % 10] + "" + Branches[day % 12], Stems[hourStem] + "" + Branches[branch] };
        }
    }
}
