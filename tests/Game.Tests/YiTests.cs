/*
 * Exercises the Yi inquiry flow against a server whose clock is shifted to a fixed moment.
 * AtTheBirthWheels signs in, opens and starts the dial, and waits until the birth wheels show.
 * Pick drags each wheel by a row count, sets the sex and confirms. PickAgain reopens the picker
 * before picking. The tests check the dial's title, the birth reading, the face reading and result
 * notes, the parameters the picker sends to the bazi request, the messages for refused dates, and
 * YiUtils' angle lookups.
 */
using System;
using System.IO;
using System.Linq;
using Player;
using Server;
using UIFramework;
using UnityEngine;
using Xunit;

public class YiTests
{
    /// <summary>Logged in on 15 June 2025, the Yi dial opened and started: the birth wheels are up.</summary>
    private static Host AtTheBirthWheels(Session s)
    {
        // The offset is the fixed instant in UTC+8 minus now, so the server reports that instant
        // as the current time.
        s.Server.ClockOffsetMs = new DateTimeOffset(2025, 6, 15, 12, 0, 0, TimeSpan.FromHours(8)).ToUnixTimeMilliseconds() - DateTimeOffset.UtcNow.ToUnixTimeMilliseconds();
        s.SignedIn("13900000013", "pass1313");
        Host host = s.Launch();
        host.Execute("push YiInquiryView.YiInquiryContext");
        host.Execute("call YiInquiryView YiInquiryView.ClickStartButton");
        host.Execute("wait 16");
        return host;
    }

    /// <summary>From the wheels' first places (1985, June, the 16th, 辰时): a drag of so many rows
    /// on each, a sex, OK.</summary>
    private static void Pick(Host host, int years, int months, int days, int hours, int sex = 1)
    {
        // Each wheel is paired with its row count; wheels with zero rows are not dragged.
        var rows = new[] { ("one_Picker", years), ("two_Picker", months), ("three_Picker", days), ("four_Picker", hours) };
        foreach (var (wheel, n) in rows.Where(r => r.Item2 != 0))
        {
            // A drag from y 0 to y n*80 moves the wheel n rows, so n = -5 ends the drag at y -400.
            host.Execute("call " + wheel + " PickerListView.OnBeginDrag {\"position\":{\"x\":0,\"y\":0}}");
            host.Execute("call " + wheel + " PickerListView.OnEndDrag {\"position\":{\"x\":0,\"y\":" + n * 80 + "}}");
        }
        // A negative sex skips the switch and leaves the sex unchosen.
        if (sex >= 0) host.Execute("call pickerNewView PickerNewView.OnClickSwitchSex " + sex);
        host.Execute("call pickerNewView PickerNewView.OnClickOkBtn");
    }

    private static void PickAgain(Host host, int years, int months, int days, int hours, int sex = 1)
    {
        // The picker is shown directly on the view's picker, and the short wait comes before the
        // drags.
        UIManager.Instance.GetSingleUI(UIType.YiInquiryView).GetComponent<YiInquiryView>().pickerNewView.Show();
        host.Execute("wait 0.1");
        Pick(host, years, months, days, hours, sex);
    }

    [Fact]
    public void TheDialTurnsToTheBirthThenTheFaceIsReadAndTheResultShowsItsNotes()
    {
        var s = new Session();
        Host host = AtTheBirthWheels(s);
        Assert.Contains("[Image luopan_", host.Execute("tree YiInquiryView/weatherImg"));
        Assert.Contains("[Text \"芒种\"]", host.Execute("tree YiInquiryView/title"));
        // Hours -5 moves the hour wheel to slot 0, the unknown hour, which is why the result later
        // shows the unknown-hour label.
        Pick(host, 5, 4, 0, -5);
        host.Execute("wait 60");
        Assert.Contains("您的生辰是庚午年丙戌月甲寅日", host.Execute("tree YiInquiryView/title"));

        host.Execute("call yiDetectView YiDetectView.ClickCaptureButton");
        // The photo is a picture of one flat colour.
        host.Execute("photo " + InquiryTests.Picture(new Color32(224, 172, 140, 255)));
        host.Execute("call takeHeadPhotoPanel TakePhotoPanel.OnClickTakePhotoBtn");
        host.Execute("call takeHeadPhotoPanel TakePhotoPanel.OnClickChooseBtn");
        host.Execute("wait 5");
        // Face labels are expected to appear over time: at least one after 5 s, and more 4 s
        // later.
        int early = host.Execute("tree yiDetectView/face").Split('\n').Count(l => l.Contains("_name [Text"));
        host.Execute("wait 4");
        int later = host.Execute("tree yiDetectView/face").Split('\n').Count(l => l.Contains("_name [Text"));
        Assert.InRange(early, 1, later - 1);

        host.Execute("wait 40");
        string result = host.Execute("tree yiDetectResultView");
        Assert.Contains("[Text \"未知时\"]", result);
        Assert.Contains("[Text \"属相: 马\"]", result);
        Assert.Contains("[Text \"肾气不足\"]", result);
        Assert.Equal(1, s.Server.YiReadings.Single()["sex"]);
        // The stored reading is round-tripped through JSON into a TgdzSubmitResult, its wxRg
        // changed and shown again; the five snop images are then expected in the listed order,
        // with a trailing 1 stripped from each name.
        var earth = LitJson.JsonMapper.ToObject<TgdzSubmitResult>(LitJson.JsonMapper.ToJson(s.Server.YiReadings.Single()));
        earth.wxRg = "土";
        host.Find("yiDetectResultView").GetComponent<YiDetectResultView>().ShowResult(earth);
        Assert.Equal(new[] { "mu", "shui", "huo", "jin", "tu" }, Enumerable.Range(1, 5).Select(i => host.Execute("tree yiDetectResultView/snop" + i).Split("luopan_shu")[1].Split(']')[0].TrimEnd('1')));
        var printed = new StringWriter();
        TextWriter console = Console.Out;
        Console.SetOut(printed);
        // Unlock is expected to print a web view line for the pay page of reading id 1.
        try { host.Execute("call yiDetectResultView YiDetectResultView.ClickUnLockBtn"); }
        finally { Console.SetOut(console); }
        Assert.Contains("web view: " + HttpUtils.IP + "/report/yi/pay.html?id=1", printed.ToString());
    }

    [Fact]
    public void HourSlotsAndDatesTheReadingRefusesAndTheDialAngles()
    {
        var s = new Session();
        Host host = AtTheBirthWheels(s);
        // Reads the hour parameter of the latest bazi request.
        string Hour() => s.Server.Received("/meridian/yi/bazi").Last().Params["hour"];
        // Slot 0 is the unknown hour; slot 1 (子) starts at 23, each later slot two hours on; a
        // drag past either end stops there.
        Pick(host, 0, 0, 0, 0);
        // Undragged, the hour wheel sits on slot 5 and sends 7. From there -5 reaches slot 0 (-1),
        // -4 slot 1 (23), -3 slot 2 (1) and +7 slot 12 (21), and ±20 clamp at the ends.
        Assert.Equal("7", Hour());
        foreach (var (rows, hour) in new[] { (-5, "-1"), (-4, "23"), (-3, "1"), (7, "21"), (20, "21"), (-20, "-1") })
        {
            PickAgain(host, 0, 0, 0, rows);
            Assert.Equal(hour, Hour());
        }
        // Sex -1 leaves the sex unset, which brings up the choose-sex message.
        PickAgain(host, 0, 0, 0, 0, -1);
        Assert.Contains("请选择您的性别", host.Execute("tree UIMsgDialog/msgText"));
        host.Execute("click UIMsgDialog/okBtn");
        // The year wheel ends at this year; December (its 16th) has not come yet.
        PickAgain(host, 60, 6, 0, 0);
        Assert.Contains("出生日期不能晚于今天", host.Execute("tree UIMsgDialog/msgText"));
        host.Execute("click UIMsgDialog/okBtn");
        // February always has a 29th on the wheel; 1985's does not exist.
        PickAgain(host, 0, -4, 13, 0);
        Assert.Equal(("1985", "2", "29"), (s.Server.Received("/meridian/yi/bazi").Last().Params["year"], s.Server.Received("/meridian/yi/bazi").Last().Params["month"], s.Server.Received("/meridian/yi/bazi").Last().Params["day"]));
        Assert.Contains("出生日期不存在", host.Execute("tree UIMsgDialog/msgText"));

        // In the expected angles the unknown ganzhi gives 0, while an unknown solar term gives -1.
        Assert.Equal(new[] { 0, 6, 354, 0 }, new[] { "甲子", "乙丑", "癸亥", "未知" }.Select(YiUtils.Instance.GetTgdzAngle));
        Assert.Equal(new[] { 0, 120, 345, -1 }, new[] { "立春", "芒种", "大寒", "春节" }.Select(YiUtils.Instance.GetSolarTermsAngle));
    }
}
