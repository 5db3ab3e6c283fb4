/*
 * Sets birthday, address and sex through the profile screen's pickers, then checks that the
 * backend account, the client's user info and the shown text agree. AtTheProfile pins the backend
 * clock and starts the app signed in on the profile screen. The first test drags the wheels as a
 * user would. The second sets wheel positions directly and lets the picker group recompute the
 * wheels that depend on them.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Player;
using Server;
using UIFramework;
using Xunit;

public class PickerTests
{
    private static Host AtTheProfile(Session s, string birthday, out Account account)
    {
        // This offset from the real clock makes the backend's time 2025-06-15 12:00 at UTC+8, so
        // the date wheels don't depend on the day the test runs.
        s.Server.ClockOffsetMs = new DateTimeOffset(2025, 6, 15, 12, 0, 0, TimeSpan.FromHours(8)).ToUnixTimeMilliseconds() - DateTimeOffset.UtcNow.ToUnixTimeMilliseconds();
        account = s.SignedIn("13900000011", "pw11");
        // Set on the backend before launch so the profile loads it.
        account.Birthday = birthday;
        Host host = s.Launch();
        host.Execute("push RoleDetailView.RoleDetailContext");
        return host;
    }

    /// <summary>Drags a wheel of the picker by so many entries (up: later ones).</summary>
    private static void Drag(Host host, int wheel, int steps)
    {
        string picker = "call pickGroup/pickers" + wheel + " DatePicker.";
        host.Execute(picker + "OnBeginDrag {\"position\":{\"x\":0,\"y\":0}}");
        // Each OnDrag moves 80 units further from the start, in the direction of the sign, one
        // entry per call; steps of -3 send y = -80, -160, -240. Zero steps sends only begin and
        // end.
        for (int i = 1; i <= Math.Abs(steps); i++)
            host.Execute(picker + "OnDrag {\"position\":{\"x\":0,\"y\":" + i * Math.Sign(steps) * 80 + "}}");
        host.Execute(picker + "OnEndDrag {\"position\":{\"x\":0,\"y\":0}}");
    }

    [Fact]
    public void BirthdayCityAndSexSetThroughThePickersAreSavedOnTheServerAndKept()
    {
        var s = new Session();
        Host host = AtTheProfile(s, "", out Account account);
        host.Execute("call RoleDetailView RoleDetailView.OnClickBirthdayBtn");
        // Year three back, month one on and day two on are expected to end at 2022-7-3.
        Drag(host, 0, -3);
        Drag(host, 1, 1);
        Drag(host, 2, 2);
        host.Execute("call pickerView PickerView.ClickOkBtn");
        host.Execute("call RoleDetailView RoleDetailView.OnClickCityBtn");
        Drag(host, 0, 1);
        Drag(host, 1, 1);
        Drag(host, 2, 1);
        host.Execute("call pickerView PickerView.ClickOkBtn");
        host.Execute("call RoleDetailView RoleDetailView.OnClickSexBtn");
        // Choice 1 is saved as sex 1 and shown as 女.
        host.Execute("call sexChoosePanel SexChoosePanel.ClickChooseBtn 1");
        host.Execute("call sexChoosePanel SexChoosePanel.ClickOkBtn");
        Assert.Equal((1, "2022-7-3", "广东省-深圳市-福田区"), (account.Sex, account.Birthday, account.Address));
        UserInfo user = UserManager.Instance.userInfo;
        Assert.Equal((1, "2022-7-3", "广东省-深圳市-福田区"), (user.sex, user.birthday, user.address));
        string shown = host.Execute("tree RoleDetailView");
        Assert.Contains("birthdayText [Text \"2022-7-3\"]", shown);
        Assert.Contains("sexText [Text \"女\"]", shown);
    }

    [Fact]
    public void TheDayWheelFollowsTheMonthAndTheCityWheelsTheProvince()
    {
        Host host = AtTheProfile(new Session(), "1990-2-12", out Account account);
        PickerView picker = UIManager.Instance.GetSingleUI(UIType.RoleDetailView).GetComponent<RoleDetailView>().pickerView;
        // Looked up on every call rather than held, so asserts see the group's current list.
        List<DatePickerGroup.PickerData> Wheels() => picker.pickGroup.pickerDc;
        void Turn(int wheel, int pos)
        {
            Wheels()[wheel].selectPos = pos;
            // ValueChanged makes the group rebuild the wheels that depend on the one just set.
            host.Execute("call pickGroup DatePickerGroup.ValueChanged");
        }
        // The birthday is preselected; February has 29 days in any year; a new year changes no
        // day, a new month gives its days from the first.
        host.Execute("call RoleDetailView RoleDetailView.OnClickBirthdayBtn");
        // Positions are indexes. Year 90 is 1990, so the year wheel starts at 1900; month 1 is
        // February and day 11 is the 12th.
        Assert.Equal(new[] { 90, 1, 11 }, Wheels().Select(w => w.selectPos));
        Turn(2, 20);
        // Day index 20 (the 21st) fits February, so it stays. Year index 100 is 2000.
        Turn(0, 100);
        Assert.Equal((29, 20), (Wheels()[2].pickerData.Length, Wheels()[2].selectPos));
        Turn(1, 3);
        // April's 30 days replace February's and the day goes back to index 0, so OK saves
        // 2000-4-1.
        Assert.Equal((30, 0), (Wheels()[2].pickerData.Length, Wheels()[2].selectPos));
        host.Execute("call pickerView PickerView.ClickOkBtn");
        Assert.Equal("2000-4-1", account.Birthday);

        // A new province gives its cities and the first city's districts; a new city its districts.
        host.Execute("call RoleDetailView RoleDetailView.OnClickCityBtn");
        // Province index 2 is 浙江省.
        Turn(0, 2);
        Assert.Equal("杭州市 宁波市/西湖区 上城区", string.Join(" ", Wheels()[1].pickerData) + "/" + string.Join(" ", Wheels()[2].pickerData));
        // City 1 and district 2 of that province.
        Turn(1, 1);
        Turn(2, 2);
        host.Execute("call pickerView PickerView.ClickOkBtn");
        Assert.Equal("浙江省-宁波市-鄞州区", account.Address);
        host.Execute("call RoleDetailView RoleDetailView.OnClickCityBtn");
        // Unlike the birthday, the saved address is not preselected when the picker opens again.
        Assert.Equal(new[] { 0, 0, 0 }, Wheels().Select(w => w.selectPos));
    }
}
