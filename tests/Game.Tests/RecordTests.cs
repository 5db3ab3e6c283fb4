/*
 * Covers the lists of health reports, Yi readings and push messages, the advert carousel, image
 * downloads, and client calls made without a calling screen. Lists load ten items a page and fetch
 * the next when the scrollbar is moved down. Rows counts the item entries in the host's tree dump,
 * and PullDown fakes a drag and release on the list content. Data goes into the backend's
 * collections before the screen opens. One entry belongs to another account, to check that only
 * the signed-in user's data is listed or deleted.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Player;
using Server;
using UnityEngine;
using Xunit;

public class RecordTests
{
    private static int Rows(Host host, string list)
    {
        // Counts lines of the tree dump whose trimmed text starts with item, one per list row.
        return host.Execute("tree " + list).Split('\n').Count(l => l.Trim().StartsWith("item"));
    }

    /// <summary>Drags the list's content down by dy and lets it spring back.</summary>
    private static void PullDown(Host host, string list, int dy)
    {
        // Moving the content down by dy and then back to rest is seen by the list as a pull
        // followed by a release.
        host.Execute("call " + list + " Transform.set_localPosition {\"x\":0,\"y\":" + -dy + ",\"z\":0}");
        host.Execute("call " + list + " Transform.set_localPosition {\"x\":0,\"y\":0,\"z\":0}");
    }

    [Fact]
    public void HealthRecordsPageReloadAndDeleteAndTheYiTabListsReadings()
    {
        var s = new Session();
        Host host = InquiryTests.LoggedIn(s, "1990-5-12", out Account account);
        for (int i = 1; i <= 12; i++) s.Server.HealthFiles.Add(new GameServer.HealthFile { Owner = account, id = i });
        // Report 13 belongs to another account, so it is never listed and survives the deletes.
        s.Server.HealthFiles.Add(new GameServer.HealthFile { Owner = s.Server.AddAccount("13900000099", "pass9999"), id = 13 });
        for (int i = 1; i <= 12; i++) s.Server.YiReadings.Add(new Dictionary<string, object> { ["id"] = i, ["openId"] = account.Id.ToString() });
        host.Execute("push DocumentListView.DocumentListContext");
        const string list = "healthInfoView/listView/listView", bar = "healthInfoView/listView/FileScrollBar";
        // First page of ten.
        Assert.Equal(10, Rows(host, list));
        // Three moves down, with returns to the top between them, bring page 2 and then an empty
        // page 3. Twelve rows show and no more pages are requested.
        foreach (string value in new[] { "0.1", "1", "0.1", "1", "0.1" }) host.Execute("call " + bar + " Scrollbar.set_value " + value);
        Assert.Equal(12, Rows(host, list));
        // Deleting takes two calls: the client request removes report 12 on the backend, and
        // DeleteFileInfo drops its row from the list.
        host.Execute("call HttpClientManager HttpClientManager.RequestDeleteResult 12 ok fail");
        host.Execute("call DocumentListView DocumentListView.DeleteFileInfo 12");
        Assert.Equal(11, Rows(host, list));
        Assert.Equal(new[] { 1, 2, 3, 4, 5, 6, 7, 8, 9, 10, 11, 13 }, s.Server.HealthFiles.Select(f => f.id));
        // Only one of the two pulls appears in the page log as a reload of page 1. The scroll
        // after it loads page 2 again, and the list keeps the 11 remaining reports.
        PullDown(host, list, 100);
        PullDown(host, list, 200);
        host.Execute("call " + bar + " Scrollbar.set_value 1");
        host.Execute("call " + bar + " Scrollbar.set_value 0.1");
        Assert.Equal(new[] { "1", "2", "3", "1", "2" }, s.Server.Received("/meridian/health/reports").Select(r => r.Get("page")));
        Assert.Equal(11, Rows(host, list));

        // Type 1 switches to the Yi tab, which replaces the health list.
        host.Execute("call DocumentListView DocumentListView.ClickTypeBtn 1");
        Assert.DoesNotContain("healthInfoView", host.Execute("tree DocumentListView"));
        Assert.Equal(10, Rows(host, "yiInfoView/listView/listView"));
        // The port is kept so the backend can restart at the address the Session gave the app.
        int port = s.Server.Port;
        s.Server.Stop();
        // With the backend down, loading the next page fails with a dialog, which is dismissed
        // before the restart.
        host.Execute("call yiInfoView/listView/FileScrollBar Scrollbar.set_value 0.1");
        host.Execute("click UIMsgDialog/okBtn");
        s.Server.Start(port);
        host.Execute("call yiInfoView YiInfoView.UpdateFileItemStatus 12");
        host.Execute("call yiInfoView/listView/FileScrollBar Scrollbar.set_value 1");
        host.Execute("call yiInfoView/listView/FileScrollBar Scrollbar.set_value 0.1");
        // Once the backend is back, the second page loads and all twelve readings show.
        Assert.Equal(12, Rows(host, "yiInfoView/listView/listView"));
        host.Execute("call HttpClientManager HttpClientManager.RequestDeleteYiResult 1 ok fail");
        host.Execute("call yiInfoView YiInfoView.DeleteFileInfo 1");
        Assert.Equal(11, Rows(host, "yiInfoView/listView/listView"));
        // Only reading 1 is gone on the backend: ids 2 to 12 remain.
        Assert.Equal(Enumerable.Range(2, 11), s.Server.YiReadings.Select(y => (int)y["id"]));
    }

    [Fact]
    public void MessagesPageAreMarkedReadAndTheChosenOrAllAreDeleted()
    {
        var s = new Session();
        Host host = InquiryTests.LoggedIn(s, "", out Account account);
        // Twelve messages for the signed-in user and one for another account, which must survive
        // every delete.
        for (int i = 0; i < 12; i++) s.Server.AddMessage(account, "消息" + i, "内容");
        s.Server.AddMessage(s.Server.AddAccount("13900000099", "pass9999"), "别人的消息", "");
        host.Execute("push PushInfoView.PushInfoContext");
        const string list = "PushInfoView/listView/listView";
        Assert.Equal(10, Rows(host, list));
        // Marking message 5 read on the backend and in the view leaves 11 of 12 unread.
        host.Execute("call HttpClientManager HttpClientManager.changePushMessagesRead 5 " + account.Id + " ok fail");
        host.Execute("call PushInfoView PushInfoView.SetIsRead 5");
        Assert.Equal("11", host.Execute("call HttpClientManager HttpClientManager.requestIsUnreadPushMessages ok fail").Trim());

        host.Execute("call PushInfoView PushInfoView.OnClickManageBtn");
        PullDown(host, list, 200);
        host.Execute("call PushInfoView PushInfoView.OnClickDeleteBtn");
        // Deleting in manage mode with nothing chosen only shows a prompt.
        Assert.Contains("请选择需要删除的信息", host.Execute("tree UIMsgDialog/msgText"));
        host.Execute("click UIMsgDialog/okBtn");
        // Choosing message 3 and confirming deletes it: ten rows become nine, and the request
        // carries [3].
        host.Execute("call PushInfoView PushInfoView.NoticeChoosed 3 true");
        host.Execute("call PushInfoView PushInfoView.OnClickDeleteBtn");
        host.Execute("click UIMsgDialog/okBtn");
        Assert.Equal(9, Rows(host, list));
        host.Execute("call PushInfoView PushInfoView.OnClickChooseAllBtn");
        host.Execute("call PushInfoView PushInfoView.NoticeChoosed 4 false");
        // Choose-all followed by unchoosing one hides the choose-all mark; choosing it again
        // brings the mark back.
        Assert.DoesNotContain("chooseAllMark", host.Execute("tree PushInfoView"));
        host.Execute("call PushInfoView PushInfoView.NoticeChoosed 4 true");
        Assert.Contains("chooseAllMark", host.Execute("tree PushInfoView"));
        // All nine shown messages, ids 12 down to 4, are deleted, leaving an empty list.
        host.Execute("call PushInfoView PushInfoView.OnClickDeleteBtn");
        host.Execute("click UIMsgDialog/okBtn");
        Assert.Equal(0, Rows(host, list));

        host.Execute("call PushInfoView PushInfoView.OnClickFinishBtn");
        // Two rounds of scrolling down load the two messages of this account that were never
        // shown.
        for (int i = 0; i < 2; i++)
        {
            host.Execute("call PushInfoView/listView/FileScrollBar Scrollbar.set_value 1");
            host.Execute("call PushInfoView/listView/FileScrollBar Scrollbar.set_value 0.1");
        }
        Assert.Equal(2, Rows(host, list));
        host.Execute("call PushInfoView PushInfoView.OnClickManageBtn");
        host.Execute("call PushInfoView PushInfoView.OnClickChooseAllBtn");
        // This time choose-all is left as it is before deleting, and the request sends -1 instead
        // of a list of ids. The other account's message is kept.
        host.Execute("call PushInfoView PushInfoView.OnClickDeleteBtn");
        host.Execute("click UIMsgDialog/okBtn");
        Assert.Equal(new[] { "[3]", "[12,11,10,9,8,7,6,5,4]", "-1" }, s.Server.Received("/meridian/push/delete").Select(r => r.Get("ids")));
        Assert.Equal(3, s.Server.Received("/meridian/push/list").Count);
        Assert.Equal("别人的消息", s.Server.Messages.Single().title);
    }

    [Fact]
    public void TheAdvertCarouselShowsTheServersAdvertsWithTheirPictures()
    {
        var s = new Session();
        // Two adverts in category 1 and one in category 2. Each has a PNG of known size, so a
        // loaded picture can be matched by width and height.
        s.Server.AddAdvert("1", "冬季养生", "三伏贴", new Texture2D(64, 32).EncodeToPNG());
        s.Server.AddAdvert("2", "推拿课程", "小儿推拿", new Texture2D(8, 8).EncodeToPNG());
        s.Server.AddAdvert("1", "春季养生", "艾灸", new Texture2D(48, 16).EncodeToPNG());
        Host host = s.Launch();
        var adverts = PayTests.Answer<List<HAdvertiseAppLogin>>(host, (ok, fail) => HttpClientManager.Instance.RequestAdvert("1", ok, fail));
        // Select is lazy: the items are built and their pictures loaded only when Assert.Equal
        // enumerates the result.
        var sizes = adverts.Select((advert, i) =>
        {
            var item = Placeholder.Root("advert" + i, typeof(AdvertCarouselItem)).GetComponent<AdvertCarouselItem>();
            item.SetData(new AdvertEntity { img = advert.img, intro = advert.intro }, i, AsyncImageDownload.PIC_ADVERT_TAG);
            item.Refresh();
            host.RunUntilIdle();
            return (advert.intro, item.advertImg.sprite.texture.width, item.advertImg.sprite.texture.height);
        });
        Assert.Equal(new[] { ("三伏贴", 64, 32), ("艾灸", 48, 16) }, sizes);
        var missing = Placeholder.Root("advert2", typeof(AdvertCarouselItem)).GetComponent<AdvertCarouselItem>();
        // A picture the backend doesn't have leaves the placeholder sprite in place.
        missing.SetData(new AdvertEntity { img = "/advert/none.png" }, 2, AsyncImageDownload.PIC_ADVERT_TAG);
        missing.Refresh();
        host.RunUntilIdle();
        Assert.Equal(AsyncImageDownload.Instance.placeholder, missing.advertImg.sprite);
        // Only the two downloaded pictures are written to the image folder; the failed one isn't.
        Assert.Equal(2, Directory.GetFiles(AsyncImageDownload.Instance.path).Length);
    }

    [Fact]
    public void ABatchDownloadPassesOverAnEmptyUrl()
    {
        var s = new Session();
        s.Server.AddAdvert("1", "冬季养生", "三伏贴", new Texture2D(8, 8).EncodeToPNG());
        Host host = s.Launch();
        string url = PathUtils.GetImagePath("/advert/1.png");
        bool done = false;
        // The empty URL is passed over, and the batch still completes once the real picture is
        // saved.
        AsyncImageDownload.Instance.DownLoadImageMultiFiles(new List<string> { "", url });
        // The success action is set after the batch starts; it still runs because the batch
        // completes only while host.Wait pumps frames.
        AsyncImageDownload.Instance.DownLoadMultiImageSuccess = () => done = true;
        host.Wait(1);
        Assert.True(done);
        Assert.True(AsyncImageDownload.Instance.CheckFileExists(url));
    }

    [Fact]
    public void ClientCallsWithoutACallerReachTheirEndpoints()
    {
        var s = new Session();
        Host host = InquiryTests.LoggedIn(s, "", out Account account);
        s.Server.AddAdvert("1", "冬季养生", "三伏贴", new Texture2D(8, 8).EncodeToPNG());
        s.Server.AddMessage(account, "消息", "内容");
        s.Server.HealthFiles.Add(new GameServer.HealthFile { Owner = account, id = 1 });
        var client = HttpClientManager.Instance;
        // The advert list returns the picture path as stored, while the push advert list gives a
        // full URL ending in the store image path.
        Assert.Equal("/advert/1.png", PayTests.Answer<List<HAdvertiseAppLogin>>(host, (ok, fail) => client.RequestAds(ok, fail)).Single().img);
        Assert.EndsWith("/store/img/advert/1.png", PayTests.Answer<List<PushMessage>>(host, (ok, fail) => client.requestPushAdvertes(ok, fail)).Single().imgUrl);
        // One unread message until changePushMessagesRead marks it read.
        Assert.Equal(1, PayTests.Answer<int>(host, (ok, fail) => client.requestIsUnreadPushMessages(ok, fail)));
        PayTests.Answer<string>(host, (ok, fail) => client.changePushMessagesRead(1, account.Id, ok, fail));
        Assert.Equal(0, PayTests.Answer<int>(host, (ok, fail) => client.requestIsUnreadPushMessages(ok, fail)));
        DocumentListNum num = PayTests.Answer<DocumentListNum>(host, (ok, fail) => client.RequestHealthDocNum(ok, fail));
        // One health report and no ft records for this account.
        Assert.Equal((1, 0), (num.report, num.ft));
        Assert.Equal(new List<int> { 2, 3, 45, 54 }, PayTests.Answer<List<int>>(host, (ok, fail) => client.RequestClientPainInfo(ok, fail)));
        PayTests.Answer<string>(host, (ok, fail) => client.RequestUpdateUserInfo(new Dictionary<string, object> { { "name", "小李" } }, ok, fail));
        // Updating the name reaches the backend account.
        Assert.Equal("小李", account.Name);
    }
}
