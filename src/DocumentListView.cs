/*
 * Shows two record tabs, one backed by healthInfoView and one by yiInfoView. OnEnter hides the
 * model and initialises the health tab only. ClickTypeBtn swaps the visible tab, the label colours
 * and the underline. Payment and delete updates are forwarded to healthInfoView alone.
 */
using UIFramework;
using UnityEngine;
using UnityEngine.UI;

public class DocumentListView : BaseView
{
    public class DocumentListContext : BaseContext{
        public DocumentListContext():base(UIType.DocumentListView){}
    }
    public HealthInfoView healthInfoView;
    public YiInfoView yiInfoView;
    /// <summary>
    /// Starts at 0, matching the health tab that OnEnter initialises. A first ClickTypeBtn(0)
    /// therefore returns early.
    /// </summary>
    private int docType;

    public Text type0;
    public Text type1;
    public GameObject line0;
    public GameObject line1;
    public Color yellow;


    public override void OnEnter(BaseContext context)
    {
        base.OnEnter (context);
        GetModelControl().ShowModel(false);
        healthInfoView.Init();

    }
    public override void OnExit(BaseContext context)
    {
        base.OnExit (context);
        DestroySelf();
    }

    public override void OnResume(BaseContext context)
    {
        base.OnResume(context);
        
    }
    public override void OnPause(BaseContext context)
    {
        base.OnPause(context);
    }

    public void ClickTypeBtn(int type) {
        // Clicking the tab that is already active does nothing, so Show is not called again.
        if (docType == type) return;

        if (type == 0) {
            type0.color = yellow;
            type1.color = Color.white;
            healthInfoView.Show();
            yiInfoView.Hide();
            line0.SetActive(true);
            line1.SetActive(false);
        } else if (type == 1) {

            type0.color = Color.white;
            type1.color = yellow;
            yiInfoView.Show();
            healthInfoView.Hide();
            line0.SetActive(false);
            line1.SetActive(true);
        }

        // A type other than 0 or 1 changes nothing on screen but is still stored here.
        docType = type;
    }


    

    public override void OnClickReturnBtn()
    {
        ContextManager.Instance.Pop(true);
    }

    /// <summary>
    /// 用户支付了某项后 更新其相应的列表信息
    /// </summary>
    /// <param name="file_id"> 对应的档案 id  用作判断已支付了哪项 </param>
    public void UpdateFileItemStatus(int file_id) {
        // Only the health list is updated. The yiInfoView list is not touched by this call or by
        // DeleteFileInfo.
        healthInfoView.UpdateFileItemStatus(file_id);
    }

    /// <summary>
    /// 删除指定 file_id 项记录
    /// </summary>
    /// <param name="file_id">File identifier.</param>
    public void DeleteFileInfo(int file_id) {
        healthInfoView.DeleteFileInfo(file_id);
    }

}
