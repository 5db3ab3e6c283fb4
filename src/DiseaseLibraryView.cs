/*
 * Hosts the disease library panel and the disease detail panel, and SwitchPanel keeps exactly one
 * of them active. On entry it hides the 3D model, reports to the analytics server that the module
 * was opened, and fills the library panel. The return button goes from the detail panel back to
 * the library first, and pops the view only when the library is showing.
 */
using UnityEngine;
using UnityEngine.UI;
using UIFramework;

public class DiseaseLibraryView :BaseView
{

    public DiseaseLibraryPanelScript libraryPanel;

    public DiseaseDetailPanelScript detailPanel;

    public class DiseaseLibraryContext : BaseContext
    {
        public DiseaseLibraryContext() : base(UIType.DiseaseLibraryView)
        {

        }
    }


    public override void OnEnter(BaseContext context)
    {
        base.OnEnter (context);
        GetModelControl().ShowModel(false);
        SignSickOpen();

        libraryPanel.InitDataOne();
    }

    public override void OnExit(BaseContext context)
    {
        base.OnExit (context);
        DestroySelf();
    }

    /**
     * 让服务器知道我们开启了此功能
     **/
    private void SignSickOpen()
    {
        HttpAnalysisManager.Instance.RequestOpenModuleInfo("2");
    }

    /// <summary>
    /// true shows the library and hides the detail panel. false does the reverse.
    /// </summary>
    public void SwitchPanel(bool isLibrary){
        if(isLibrary){
            libraryPanel.gameObject.SetActive(true);
            detailPanel.gameObject.SetActive(false);
        }else{
            libraryPanel.gameObject.SetActive(false);
            detailPanel.gameObject.SetActive(true);
        }
    }

    
    public override void OnClickReturnBtn()
    {
        // While the detail panel is visible, return only goes back to the library panel, so the
        // view needs two returns from the detail panel.
        if(detailPanel.gameObject.activeSelf){
            SwitchPanel(true);
        }else{
            ContextManager.Instance.Pop(true);
        }
    }

}
