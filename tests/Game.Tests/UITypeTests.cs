using UIFramework;
using Xunit;

public class UITypeTests
{
    [Fact]
    public void NameIsThePathsLastSegment()
    {
        Assert.Equal("LoginView", UIType.LoginView.Name);
        Assert.Equal("View/Login/LoginView", UIType.LoginView.Path);
        Assert.Equal("TherapyListView", UIType.TherapyListView.Name);
        Assert.Equal("Plain", new UIType("Plain").Name);
        Assert.Equal("path : View/SetView name : SetView", UIType.SetView.ToString());
    }
}
