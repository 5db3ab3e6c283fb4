/*
 * Checks how the open point of the current period is shown. The point request runs against a
 * shifted server clock, and ZwlzSearchView shows the record's point, meridian, neighbouring point
 * and element icon. The model's acupoint gets the element effect, and each colour in the record
 * maps to an element. PushZwlz pushes the search view with the meridian looked up from App's
 * meridian list by the record's meridian_id, then the record itself, then waits 6 s.
 */
using System;
using LitJson;
using Player;
using UIFramework;
using Xunit;

public class ZiwuliuzhuTests
{
    /// <summary>
    /// COLOUR is replaced by a colour name in each test.
    /// </summary>
    private const string Record = "{\"id\":4,\"shiganzhi\":\"丁卯\",\"point_id\":\"Lshangyang01\",\"kaixue\":\"商阳\",\"wushu\":\"井\",\"meridian_id\":\"dachangjing\",\"jingluo\":\"手阳明大肠经\",\"ganzhijishi\":\"甲辰年 丙寅月 乙巳日 己卯时\",\"point_color\":\"COLOUR\"}";

    private static void PushZwlz(Host host, string record)
    {
        string meridian = JsonMapper.ToJson(App.getInstance().meridians.Find(m => m.id == JsonMapper.ToObject(record)["meridian_id"].ToString()));
        host.Execute("push ZwlzSearchView.ZwlzSearchContext " + meridian + " " + record + " FunctionView");
        host.Wait(6);
    }

    [Fact]
    public void TheOpenPointOfThePeriodIsShownOnItsMeridianMarkedByItsElement()
    {
        var s = new Session();
        s.Server.ClockOffsetMs = new DateTimeOffset(2024, 2, 10, 8, 30, 0, TimeSpan.FromHours(8)).ToUnixTimeMilliseconds() - DateTimeOffset.UtcNow.ToUnixTimeMilliseconds();
        var host = s.Launch();
        // The request's printed output is trimmed and taken as the record JSON.
        string record = host.Execute("call HttpClientManager HttpClientManager.RequestZiWuPointInfo print print").Trim();
        HZiwuliuzhuExcel point = JsonMapper.ToObject<HZiwuliuzhuExcel>(record);
        Assert.Equal("足三里", point.kaixue);
        Assert.Equal("weijing", point.meridian_id);
        Assert.Equal("甲辰年 丙寅月 甲辰日 戊辰时", point.ganzhijishi);

        PushZwlz(host, record);
        string tree = host.Execute("tree ZwlzSearchView");
        Assert.Contains("zwlzPoint [Text \"足三里穴\"]", tree);
        Assert.Contains("[Image icon_tu]", tree);
        Assert.Contains("[Text \"足阳明胃经\"]", tree);
        Assert.Contains("[Text \"天枢\"]", tree);
        Assert.Contains("Effect_tu(Clone)", host.Execute("tree MAN(Clone)/nan/xuewei/Lzusanli01"));
        Assert.Contains("weijing_zuo", host.Execute("tree MAN(Clone)/jingluo"));

        // Clicking the item leaves only the open point: the neighbouring point is gone while the
        // effect stays. Recover and return are then expected to clear every effect.
        host.Execute("click ZwlzSearchView/zwlzItem");
        host.Wait(3);
        tree = host.Execute("tree MAN(Clone)/nan");
        Assert.DoesNotContain("Ltianshu01", tree);
        Assert.Contains("Effect_tu(Clone)", tree);
        host.Execute("call ZwlzSearchView ZwlzSearchView.OnClickRecoverBtn");
        host.Execute("call ZwlzSearchView ZwlzSearchView.OnClickReturnBtn");
        Assert.Equal("MainUIView", ContextManager.Instance.GetTopContext());
        Assert.DoesNotContain("Effect", host.Execute("tree MAN(Clone)/nan"));
    }

    [Fact]
    public void EachColourMarksTheOpenPointWithItsElement()
    {
        var host = Session.Start();
        host.Wait(8);
        // Each pair is a colour and the element suffix expected on both the icon and the effect.
        string[][] colours = { new[] { "白", "jin" }, new[] { "青", "mu" }, new[] { "黑", "shui" }, new[] { "赤", "huo" }, new[] { "黄", "tu" } };
        foreach (string[] colour in colours)
        {
            PushZwlz(host, Record.Replace("COLOUR", colour[0]));
            Assert.Contains("zwlzPointImg [Image icon_" + colour[1] + "]", host.Execute("tree ZwlzSearchView"));
            Assert.Contains("Effect_" + colour[1] + "(Clone)", host.Execute("tree MAN(Clone)/nan/xuewei/Lshangyang01"));
            host.Execute("call ZwlzSearchView ZwlzSearchView.OnClickReturnBtn");
        }
        // A colour outside the five is expected to show the icon "none".
        PushZwlz(host, Record.Replace("COLOUR", "紫"));
        Assert.Contains("zwlzPointImg [Image none]", host.Execute("tree ZwlzSearchView"));
    }
}
