/*
 * Shows one carousel advert: SetData stores the advert and resolves its image path, or shows the
 * default sprite if it has none, and Refresh then starts the network load at most once.
 */
using UnityEngine;
using UnityEngine.UI;

public class AdvertCarouselItem : MonoBehaviour
{

    public Image advertImg;

    public Sprite defaultImg;

    /// <summary>
    /// 数据
    /// </summary>
    private AdvertEntity data;

    /// <summary>
    /// 位置
    /// </summary>
    public int position;

    /// <summary>
    /// 按钮组件
    /// </summary>
    public Button item;

    public string img_url;

    /// <summary>
    /// Hides the inherited Component.tag; Refresh passes this value to the downloader.
    /// </summary>
    public new string tag;

    bool isSet = false;

    /// <summary>
    /// 设置数据
    /// </summary>
    public void SetData(AdvertEntity data, int position, string tag)
    {
        this.data = data;
        this.position = position;
        this.tag = tag;

        if (!string.IsNullOrEmpty(data.img))
        {
            this.img_url = PathUtils.GetImagePath(data.img);
        }
        else
        {
            advertImg.sprite = defaultImg;
        }
    }

    public void Refresh()
    {
        if (isSet)
        {
            return;
        }
        // Null when no image path was resolved, which leaves the default sprite in place.
        if (this.img_url != null)
        {
            AsyncImageDownload.Instance.SetImageFromNet(tag, this.img_url, this.advertImg, null, null);
        }
        isSet = true;
    }
}
