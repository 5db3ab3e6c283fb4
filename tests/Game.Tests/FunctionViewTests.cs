/*
 * Checks the timing result view built from one record that the HttpClientManager command returns:
 * its texts, which animation it shows, that its compass keeps turning, and where its two buttons
 * lead. The record is fetched first and parsed, so the expected texts come from the same data the
 * view is given.
 */
using UIFramework;
using Xunit;

public class FunctionViewTests
{
    [Fact]
    public void TheTimingResultOpensItsMeridianAndItsYiButtonSendsATouristToLogin()
    {
        var host = Session.Start();
        // Both callbacks are print, so the record comes back as the command's output and is parsed
        // with LitJson for the expected texts.
        string record = host.Execute("call HttpClientManager HttpClientManager.RequestZiWuPointInfo print print").Trim();
        HZiwuliuzhuExcel point = LitJson.JsonMapper.ToObject<HZiwuliuzhuExcel>(record);
        host.Execute("push FunctionView.FunctionContext " + record);
        string tree = host.Execute("tree FunctionView");
        // Labels are built from the record's fields with a suffix: kaixue followed by 穴, and
        // shiganzhi followed by 时.
        Assert.Contains("zwlzPoint [Text \"" + point.kaixue + "穴\"]", tree);
        Assert.Contains("time [Text \"" + point.shiganzhi + "时\"]", tree);
        Assert.Contains("tip3 [Text \"子午流注\"]", tree);
        Assert.Contains("anim2", tree);
        Assert.DoesNotContain("anim1", tree);
        UnityEngine.Transform compass = host.Find("FunctionView/bgAnim").transform;
        // The bgAnim angles 125 and 130 seconds after opening must differ, so the compass is still
        // turning that late.
        host.Wait(125);
        UnityEngine.Vector3 turned = compass.eulerAngles;
        host.Wait(5);
        Assert.NotEqual(turned, compass.eulerAngles);

        host.Execute("call FunctionView FunctionView.OnClickZwlzBtn");
        Assert.Equal("ZwlzSearchView", ContextManager.Instance.GetTopContext());
        Assert.Contains("[Text \"" + point.jingluo + "\"]", host.Execute("tree ZwlzSearchView"));
        host.Execute("call ZwlzSearchView ZwlzSearchView.OnClickReturnBtn");
        // The session was started without signing in, and the Yi button is expected to open
        // LoginView.
        host.Execute("call FunctionView FunctionView.OnClickYiBtn");
        Assert.Equal("LoginView", ContextManager.Instance.GetTopContext());
    }
}
