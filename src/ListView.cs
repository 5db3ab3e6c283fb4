/*
 * Wraps a list view with pull-to-refresh and load-more. SetListener registers the callbacks and
 * hooks the scrollbar. Update runs a small state machine on the content's vertical offset to
 * detect a pull-down. Scrolling near the scrollbar's low end requests more data. isLoading blocks
 * repeat requests until SetData delivers the new rows, and SetLoadDataOver(true) stops load-more
 * entirely.
 */
#region using statements

using System;
using UnityEngine;
using UnityEngine.UI;

using System.Collections.Generic;
#endregion
public class ListView : MonoBehaviour {

    public delegate void RefreshData();
    public delegate void LoadMoreData();

    public Scrollbar FileScrollBar;

    //ListView 对象  
    public NSUListView.IUListView listView;

    private bool isLoading = false;//加载中  
    private bool isLoadingOver = false;//是否加载完成  
    private bool needRefresh = true;
    private bool needLoadMore = true;

    private RefreshData refreshData;
    private LoadMoreData loadMoreData;

    private GameObject content;

    private float top_position = 0.0f;
    /// <summary>
    /// NONE lasts only one frame, to record the resting offset as top_position; after that the
    /// state cycles WAIT, START, OVER, WAIT.
    /// </summary>
    private LoadStatus status = LoadStatus.NONE;

    private enum LoadStatus:int {
        NONE,
        REFRESH_WAIT,
        REFRESH_START,
        REFRESH_OVER,
    }

    void Start () {
    }

    void Update() {
        if (needRefresh && this.listView.GetContent() != null) {
            switch (this.status) {
                case LoadStatus.NONE:
                    this.top_position = this.listView.GetContent().localPosition.y;
                    this.status = LoadStatus.REFRESH_WAIT;
                    break;
                case LoadStatus.REFRESH_WAIT:
                    // Example: with top_position 0, pulling the content to y = -160 gives 160,
                    // which reaches the 150 threshold.
                    if (this.top_position - this.listView.GetContent().localPosition.y >= 150.0f) {
                        this.status = LoadStatus.REFRESH_START;
                    }
                    break;
                case LoadStatus.REFRESH_START:
                    // The refresh fires only after the content springs back to within 1 unit of
                    // its resting offset, not while it is still pulled.
                    if (Math.Abs(this.top_position - this.listView.GetContent().localPosition.y) < 1.0f) {
                        this.status = LoadStatus.REFRESH_OVER;
                    }
                    break;
                case LoadStatus.REFRESH_OVER:
                    this.status = LoadStatus.REFRESH_WAIT;
                    if (this.refreshData != null) {
                        this.refreshData();
                    }
                    break;
            }
        }

    }

    public void SetListener(RefreshData refresh = null,
         LoadMoreData load = null) {

        // Each call adds another listener; the extra calls that repeat listeners make are absorbed
        // by the isLoading check.
        FileScrollBar.onValueChanged.AddListener(delegate (float value) {
            this.OnScrollValueChanged(value);
        });
        this.refreshData = refresh;
        this.loadMoreData = load;
        this.needRefresh = this.refreshData == null ? false : true;
        this.needLoadMore = this.loadMoreData == null ? false : true;
    }

    public void SetNeedLoadMore(bool more)
    {
        this.needLoadMore = more;
    }

    /// <summary>  
    /// 更新数据完成  
    /// </summary>  
    public void SetData(List<object> listData) {
        this.listView.SetData(listData);
        this.isLoading = false;
    }

    void OnScrollValueChanged(float value) {
        if (this.needLoadMore) {

            if (this.isLoadingOver) {
                return;
            }
            else if (this.isLoading) {
                return;
            }

            // isLoading is set before the callback, so scroll events raised while loading,
            // including during the callback, return early until SetData clears it.
            if (value < 0.3f && this.isLoading == false) {
                this.isLoading = true;
                if (this.loadMoreData != null) {
                    this.loadMoreData();
                }
            }
        }
    }

    /// <summary>  
    /// 加载数据完成  
    /// </summary>  
    public void SetLoadDataOver(bool loadOver) {
        this.isLoadingOver = loadOver;
    }
}
