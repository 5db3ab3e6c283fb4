/*
 * Walks the disease library from the category grid to a category's disease list, then to a
 * disease's search view with its points on the male figure, and back out one panel at a time to
 * MainUIView. Tree dumps are checked for "[Text \"...\"]" nodes and for which panels are present.
 */
using UIFramework;
using Xunit;

public class DiseaseLibraryTests
{
    [Fact]
    public void ADiseaseOfACategoryShowsItsPointsAndReturnGoesBackThroughThePanels()
    {
        var host = Session.Start();
        host.Wait(8);
        host.Execute("push DiseaseLibraryView.DiseaseLibraryContext");
        string tree = host.Execute("tree libraryPanel");
        foreach (string category in new[] { "头面部", "腹部", "胃", "肠", "呼吸系统", "神经系统" })
            Assert.Contains("[Text \"" + category + "\"]", tree);

        // Opening a category swaps libraryPanel out for detailPanel within the same view.
        host.Execute("click grid2/item1");
        Assert.DoesNotContain("libraryPanel", host.Execute("tree DiseaseLibraryView"));
        tree = host.Execute("tree detailPanel");
        Assert.Contains("[Text \"便秘\"]", tree);
        Assert.Contains("[Text \"阑尾炎\"]", tree);

        host.Execute("click detailPanel/content1/item1");
        // Waits for DiseaseSearchView to take the top of the stack and load its points.
        host.Wait(6);
        Assert.Equal("DiseaseSearchView", ContextManager.Instance.GetTopContext());
        tree = host.Execute("tree DiseaseSearchView");
        Assert.Contains("[Text \"阑尾炎\"]", tree);
        Assert.Contains("[Text \"阑尾\"]", tree);
        Assert.Contains("[Text \"天枢\"]", tree);
        // The eye button shows the disease's point nodes under the figure's nan node.
        host.Execute("call DiseaseSearchView DiseaseSearchView.OnClickEyeBtn");
        tree = host.Execute("tree MAN(Clone)/nan");
        Assert.Contains("Llanwei01", tree);
        Assert.Contains("Ltianshu01", tree);

        host.Execute("click DiseaseSearchView/content/item1");
        host.Wait(3);
        // Selecting the first point in the list leaves only that point on the figure.
        tree = host.Execute("tree MAN(Clone)/nan");
        Assert.Contains("Lzusanli01", tree);
        Assert.DoesNotContain("Llanwei01", tree);

        // Each return steps back one level: search view to the disease list, the disease list to
        // the categories, then out to MainUIView.
        host.Execute("call DiseaseSearchView DiseaseSearchView.OnClickReturnBtn");
        Assert.Equal("DiseaseLibraryView", ContextManager.Instance.GetTopContext());
        Assert.Contains("便秘", host.Execute("tree DiseaseLibraryView"));
        host.Execute("call DiseaseLibraryView DiseaseLibraryView.OnClickReturnBtn");
        Assert.Contains("呼吸系统", host.Execute("tree DiseaseLibraryView"));
        Assert.DoesNotContain("detailPanel", host.Execute("tree DiseaseLibraryView"));
        host.Execute("call DiseaseLibraryView DiseaseLibraryView.OnClickReturnBtn");
        Assert.Equal("MainUIView", ContextManager.Instance.GetTopContext());
    }

    [Fact]
    public void AnotherCategoryReplacesTheListAndEachPanelsBackSwitchesOrLeaves()
    {
        var host = Session.Start();
        host.Execute("push DiseaseLibraryView.DiseaseLibraryContext");
        host.Execute("click grid1/item0");
        host.Execute("call detailPanel DiseaseDetailPanelScript.Back");
        Assert.DoesNotContain("detailPanel", host.Execute("tree DiseaseLibraryView"));
        host.Execute("click grid3/item1");
        string tree = host.Execute("tree detailPanel/content1");
        Assert.Contains("晕厥", tree);
        Assert.DoesNotContain("头痛", tree);
        // No item2 means the new category's list has at most two entries and none from the
        // category opened before.
        Assert.DoesNotContain("item2", tree);
        Assert.DoesNotContain("libraryPanel", host.Execute("tree DiseaseLibraryView"));

        host.Execute("call detailPanel DiseaseDetailPanelScript.Back");
        // Back on the category panel leaves the whole view.
        host.Execute("call libraryPanel DiseaseLibraryPanelScript.Back");
        Assert.Equal("MainUIView", ContextManager.Instance.GetTopContext());
    }
}
