/// <summary>
/// The angles that the Yi dial's rings turn to: a stem-branch (one of the sixty of the
/// sexagenary cycle, 6 degrees apart, 甲子 at 0) and a solar term (one of the twenty-four, 15
/// degrees apart, 立春 at 0).
/// </summary>
public class YiUtils : PXSingleton<YiUtils>
{
    private const string STEMS = "甲乙丙丁戊己庚辛壬癸";
    private const string BRANCHES = "子丑寅卯辰巳午未申酉戌亥";
    private static readonly string[] SOLAR_TERMS = { "立春", "雨水", "惊蛰", "春分", "清明", "谷雨", "立夏", "小满", "芒种", "夏至", "小暑", "大暑",
        "立秋", "处暑", "白露", "秋分", "寒露", "霜降", "立冬", "小雪", "大雪", "冬至", "小寒", "大寒" };

    /// <summary>
    /// 0 for anything that is not a stem-branch (an unknown hour), as for 甲子.
    /// </summary>
    public int GetTgdzAngle(string tgdz)
    {
        for (int i = 0; i < 60; i++)
        {
            if (tgdz == STEMS[i % 10] + "" + BRANCHES[i % 12])
            {
                return i * 6;
            }
        }
        return 0;
    }

    /// <summary>
    /// -1 for a name that is no solar term.
    /// </summary>
    public int GetSolarTermsAngle(string solarTerms)
    {
        int index = System.Array.IndexOf(SOLAR_TERMS, solarTerms);
        return index == -1 ? -1 : index * 15;
    }
}
