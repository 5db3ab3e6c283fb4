/*
 * Loads remote images into UI Image and RawImage components through a two-level cache. In memory,
 * sprites are kept per tag. On disk, raw bytes are saved in an ImageCache folder under the
 * persistent data path, named by the URL's hash code. A request first checks memory, then disk
 * (decoded through a file URL in a coroutine), and only then downloads with WWW, writing the bytes
 * to disk and caching the sprite. A separate path prefetches files to disk only, for one URL or
 * for a queue handled one URL at a time through Update and a coroutine that re-arms it. All of
 * this runs on one lazily created instance that survives scene loads.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class AsyncImageDownload : MonoBehaviour
{
    public delegate void OnDownloadImageFail ();

    public delegate void OnDownloadImageSuccess ();

    /// <summary>
    /// Shown while a request is pending; Init fills it from Resources when it was not set in the
    /// Inspector. The RawImage path reads its texture, so it has to be loaded before that path
    /// runs.
    /// </summary>
    public Sprite placeholder;

    /// <summary>
    /// Shown by SetRoleIcon when the URL is null or empty, with no request made.
    /// </summary>
    public Texture2D defaultRoleImg;

    enum DownLoadType
    {
        SINGLE,
        MULTI,
    }

    public delegate void OnDownloadMultiImageSuccess ();

    public delegate void OnDownloadMultiImageFail ();

    public OnDownloadMultiImageSuccess DownLoadMultiImageSuccess;

    public OnDownloadMultiImageFail DownLoadMultiImageFail;

    /// <summary>
    /// Decides whether a finished file download re-arms the queue: only MULTI does, SINGLE ends
    /// after one file.
    /// </summary>
    private DownLoadType curDownLoadType;

    /// <summary>
    /// The caller's own list, held by reference and consumed from the front by Update.
    /// </summary>
    private List<string> curUrls;

    /// <summary>
    /// Polled by Update; setting it asks for the next queued file to start on the following frame.
    /// </summary>
    private bool startDownload = false;

    /// <summary>
    /// Tag values name groups in dc, and ClearImageTexture2D frees one group at a time.
    /// </summary>
    public const string PIC_MAIN_TAG = "PIC_MAIN_TAG";

    public const string  PIC_ADVERT_TAG = "PIC_ADVERT_TAG";

    public const string  PIC_POINT_TAG = "PIC_POINT_TAG";

    public const string  PIC_CHILD_TAG = "PIC_CHILD_TAG";

    public const string  PIC_INQUIRY_TAG = "PIC_INQUIRY_TAG";

    public const string  PIC_EXAM_TAG = "PIC_EXAM_TAG";

    public const string  PIC_THERAPY_TAG = "PIC_THERAPY_TAG";

    /// <summary>
    /// Memory cache: tag to (URL hash as text to sprite). The same URL under two tags gets two
    /// separate entries.
    /// </summary>
    private Dictionary<string, Dictionary<string, Sprite>> dc = new Dictionary<string, Dictionary<string, Sprite>>();

    private static AsyncImageDownload _instance = null;

	public static AsyncImageDownload GetInstance() {
		return Instance;
	}

	public static AsyncImageDownload Instance
	{
		get
		{
			// Created on first access: a new GameObject carries the component, is kept across
			// scene loads, and runs Init before it is returned.
			if (AsyncImageDownload._instance == null)
			{
				GameObject go = new GameObject("AsyncImageDownload");
				AsyncImageDownload._instance = go.AddComponent<AsyncImageDownload>();
				GameObject.DontDestroyOnLoad(go);
                _instance.Init();
			}
			return AsyncImageDownload._instance;
		}
	}

    /// <summary>
    /// Makes sure the disk cache folder exists and loads fallback images only when none was
    /// assigned; it returns true in every case.
    /// </summary>
    public bool Init()
    {
        if (!Directory.Exists(Application.persistentDataPath+"/ImageCache/"))
        {
            Directory.CreateDirectory(Application.persistentDataPath+"/ImageCache/");
        }

        if (placeholder == null)
        {
            placeholder = Resources.Load("img/chucuo", typeof(Sprite)) as Sprite;
        }

        if (defaultRoleImg == null)
        {
            defaultRoleImg = Resources.Load("img/common/icon_default_role", typeof(Texture2D)) as Texture2D;
        }
            

        return true;
    }

    /// <summary>
    /// Shows the placeholder at once, then resolves the URL in the order memory, disk, network.
    /// Only a memory hit completes synchronously; the other two finish in a coroutine. The key is
    /// url.GetHashCode() as text, e.g. a hash of 1234 gives key "1234" and file ImageCache/1234, so
    /// one key serves both the dictionary and the file name. A null url throws at the hash call.
    /// </summary>
    public void SetImageFromNet(string tag, string url, Image image, OnDownloadImageSuccess SuccessCallBack = null, OnDownloadImageFail FailCallBack = null)
    {
        if (image != null)
        {
            image.sprite = placeholder;
        }

        string key = url.GetHashCode().ToString();
        if (dc.ContainsKey(tag) && dc[tag].ContainsKey(key))
        {
            if (image != null)
            {
                image.sprite = dc[tag][key];
            }
            if (SuccessCallBack != null)
            {
                SuccessCallBack();
            }
        }
        else
        {
            string fileName = url.GetHashCode().ToString();
            if (!File.Exists(path+fileName))
            {
                StartCoroutine(DownLoadImage(tag, url, image, SuccessCallBack, FailCallBack));
            }
            else
            {
                string filePath = path+fileName;
                // url is passed as fileName and LoadLocalImage hashes it again, so the key cached
                // there matches the one looked up above.
                LoadLocalImage(tag, url, filePath, image, SuccessCallBack, FailCallBack);
            }
        }
    }

    /// <summary>
    /// Adjusts the avatar URL before loading: one host is kept as is, the thirdwx host is rewritten
    /// to wx, and anything else goes through PathUtils.GetImagePath. The result is loaded through
    /// the private RawImage overload.
    /// </summary>
    public void SetRoleIcon(string tag,string url,RawImage userImage)
    {
        if (!string.IsNullOrEmpty(url))
        {
            if (url.Contains("http://media.example"))
            {
                url = url;
            }
            else if (url.Contains("http://thirdwx.qlogo.cn"))
            {
                url = url.Replace("thirdwx.qlogo.cn", "wx.qlogo.cn");
            }
            else
            {
                url = PathUtils.GetImagePath(url);
            }

            AsyncImageDownload.Instance.SetImageFromNet(tag,url, userImage);
        }
        else
        {
            userImage.texture = defaultRoleImg;
        }

    }

    /// <summary>
    /// RawImage twin of the public overload: same lookup order and keys, but it assigns the
    /// sprite's texture instead of the sprite.
    /// </summary>
    private void SetImageFromNet(string tag, string url, RawImage image, OnDownloadImageSuccess SuccessCallBack = null, OnDownloadImageFail FailCallBack = null)
    {
        if (image != null)
        {
            image.texture = placeholder.texture;
        }

        string key = url.GetHashCode().ToString();
        if (dc.ContainsKey(tag) && dc[tag].ContainsKey(key))
        {
            if (image != null)
            {
                image.texture = dc[tag][key].texture;
            }
            if (SuccessCallBack != null)
            {
                SuccessCallBack();
            }
        }
        else
        {
            string fileName = url.GetHashCode().ToString();
            if (!File.Exists(path+fileName))
            {
                StartCoroutine(DownLoadImage(tag, url, image, SuccessCallBack, FailCallBack));
            }
            else
            {
                string filePath = path+fileName;
                LoadLocalImage(tag, url, filePath, image, SuccessCallBack, FailCallBack);
            }
        }
    }

    /// <summary>
    /// Destroys the texture of every sprite cached under tag and empties that group; the tag entry
    /// itself stays. Any Image still showing one of these sprites loses its texture. Files on disk
    /// are kept, so the next request for the URL reloads from disk.
    /// </summary>
    public void ClearImageTexture2D(string tag)
    {
        if (!dc.ContainsKey(tag)) return;

        foreach (KeyValuePair<string, Sprite> item in dc[tag])
        {
          Destroy(item.Value.texture);
        }

        dc[tag].Clear();
    }

    /// <summary>
    /// Disk cache folder; it ends with a slash so a key can be appended directly.
    /// </summary>
    public string path{
         get {
             return Application.persistentDataPath+"/ImageCache/";
         }
     }

    //DownLoad 单个文件
    #region 

    public void DownLoadImageFile(string url)
    {
        // Queue callbacks are cleared first so they do not fire for this single download. A URL
        // whose file is already on disk is not fetched again.
        DownLoadMultiImageSuccess = null;
        DownLoadMultiImageFail = null;
        curDownLoadType = DownLoadType.SINGLE;
        if (!CheckFileExists(url))
        {

            StartCoroutine(DownLoadImageFileIEnumerator(url));
        }
    }

    public void DownLoadImageMultiFiles(List<string> urls)
    {
        // Clears both callbacks, so callers must assign DownLoadMultiImageSuccess after this call.
        // Files already on disk are downloaded again, and the work starts on the next Update.
        DownLoadMultiImageSuccess = null;
        DownLoadMultiImageFail = null;
        curDownLoadType = DownLoadType.MULTI;
        curUrls = urls;
        startDownload = true;
    }

    public bool CheckFileExists(string url)
    {
        return File.Exists(path+url.GetHashCode().ToString());
    }

    public void Update()
    {
        // startDownload is reset first so at most one download starts per re-arm, not one per
        // frame, and a download that ends at once (an empty url) can re-arm it.
        if (startDownload)
        {
            startDownload = false;
            if (curUrls != null && curUrls.Count > 0)
            {
                // The first URL is started and removed right away; the coroutine re-arms
                // startDownload when it ends, so files are fetched strictly one after another.
                // With 3 URLs, three re-arms start the downloads and a fourth finds the list empty
                // and fires the success delegate.
                string url = curUrls[0];

                StartCoroutine(DownLoadImageFileIEnumerator(url));

                curUrls.RemoveAt(0);
            }
            else
            {
                 // Reached when the queue is used up, and also at once for a null or empty list.
                 if (DownLoadMultiImageSuccess !=null)
                {
                    DownLoadMultiImageSuccess();
                }
            }
        }
    }


    /// <summary>
    /// Saves the downloaded bytes to disk only, without decoding them or caching a sprite. A
    /// response with no bytes leaves no file but still advances the queue. The file name is path
    /// plus the int hash, which string concatenation formats the same as ToString, so
    /// CheckFileExists finds the file.
    /// </summary>
    IEnumerator DownLoadImageFileIEnumerator(string url)
    {
        DebugUtils.Log("down load file : " +url);
        if (!string.IsNullOrEmpty(url))
        {
            WWW www = new WWW(url);
            yield return www;
            if (www.bytes != null && www.bytes.Length > 0)
            {
                File.WriteAllBytes(path+url.GetHashCode(), www.bytes);

            }
        }

        if (curDownLoadType == DownLoadType.MULTI)
        {
            startDownload = true;
        }
    }
    #endregion 下载

    /// <summary>
    /// Shows a loading indicator during the request. On success, it writes the raw bytes to disk
    /// before decoding them into a sprite, so later requests for this URL hit the disk cache. With
    /// a null image, the sprite is still cached and the success callback still runs.
    /// </summary>
    public IEnumerator DownLoadImage(string tag, string url, Image image, OnDownloadImageSuccess SuccessCallBack = null, OnDownloadImageFail FailCallBack = null)
    {
        DebugUtils.Log("download img by tag: " + tag+ "url: "+url);
        if (string.IsNullOrEmpty(url))
        {
            DebugUtils.Log("url is null");
            if (FailCallBack != null)
            {
                FailCallBack();
            }
            yield break;
        }
        UILoading.Display();
        WWW www = new WWW(url);
        yield return www;
        UILoading.Hide();
        Texture2D tex2d = www.texture;
        // A null texture or a non-empty error both count as failure; nothing is written or cached
        // in that case.
        if (tex2d == null || !string.IsNullOrEmpty(www.error))
        {
            if (FailCallBack != null)
            {
                FailCallBack();
            }
            yield break;
        }
        string key = url.GetHashCode().ToString();
        File.WriteAllBytes(path+key, www.bytes);

        DebugUtils.Log("create file : "+ path+key);

        // The rect covers the whole texture, and pivot (0,0) is its bottom-left corner.
        Sprite m_sprite = Sprite.Create(tex2d, new Rect(0, 0, tex2d.width, tex2d.height), new Vector2(0, 0));
        SetImageCache(tag, key, m_sprite);
        if (image != null )
        {
            image.sprite = m_sprite;
        }
        else
        {
            DebugUtils.Log("image is destoryed");
        }

        if (SuccessCallBack != null)
        {
            SuccessCallBack();
        }
    }
    //RawImage

    public IEnumerator DownLoadImage(string tag, string url, RawImage image, OnDownloadImageSuccess SuccessCallBack = null, OnDownloadImageFail FailCallBack = null)
    {
        // Same steps as the Image overload, but without the loading indicator, and it assigns the
        // texture rather than the sprite.
        DebugUtils.Log("download img by tag: " + tag + "url: " + url);
        if (string.IsNullOrEmpty(url))
        {
            DebugUtils.Log("url is null");
            if (FailCallBack != null)
            {
                FailCallBack();
            }
            yield break;
        }
        WWW www = new WWW(url);
        yield return www;
        Texture2D tex2d = www.texture;
        if (tex2d == null || !string.IsNullOrEmpty(www.error))
        {
            if (FailCallBack != null)
            {
                FailCallBack();
            }
            yield break;
        }

        string key = url.GetHashCode().ToString();
        File.WriteAllBytes(path+key, www.bytes);

        DebugUtils.Log("create file : "+ path+key);

        Sprite m_sprite = Sprite.Create(tex2d, new Rect(0, 0, tex2d.width, tex2d.height), new Vector2(0, 0));
        SetImageCache(tag, key, m_sprite);
        if (image != null )
        {
            image.texture = m_sprite.texture;
        }
        else
        {
            DebugUtils.Log("image is destoryed");
        }

        if (SuccessCallBack != null)
        {
            SuccessCallBack();
        }
    }

    /// <summary>
    /// Loads the local image.
    /// </summary>
    /// <param name="fileName">File name.</param>
    /// <param name="filePath">File path.</param>
    /// <param name="image">Image.</param>
    public void LoadLocalImage(string tag, string fileName, string filePath, Image image, OnDownloadImageSuccess SuccessCallBack = null, OnDownloadImageFail FailCallBack = null)
    {
        // The key is the hash of fileName, so callers pass the URL here, not the disk path, to
        // match the memory cache key.
        string key = fileName.GetHashCode().ToString();
        StartCoroutine(LoadLocalImageIEnumerator(tag, key, fileName, filePath, image, SuccessCallBack, FailCallBack));
    }

    public void LoadLocalImage(string tag, string fileName, string filePath, RawImage image, OnDownloadImageSuccess SuccessCallBack = null, OnDownloadImageFail FailCallBack = null)
    {
        string key = fileName.GetHashCode().ToString();
        StartCoroutine(LoadLocalImageIEnumerator(tag, key, fileName, filePath, image, SuccessCallBack, FailCallBack));
    }

    IEnumerator LoadLocalImageIEnumerator(string tag, string key, string fileName, string filePath, Image image, OnDownloadImageSuccess SuccessCallBack = null, OnDownloadImageFail FailCallBack = null)
    {
        DebugUtils.Log("load local img by tag: " + tag + "filePath: "+ filePath);
        // The cached file is read through a file URL so WWW can decode it into a texture inside a
        // coroutine.
        string fileUrl = "file:///" + filePath;
        WWW www = new WWW(fileUrl);
        yield return www;
        Texture2D texture = www.texture;

        Sprite m_sprite = Sprite.Create(texture, new Rect(0, 0, texture.width, texture.height), new Vector2(0, 0));
        SetImageCache(tag, key, m_sprite);
        if (image != null)
        {
            image.sprite = m_sprite;
        }
        else
        {
            DebugUtils.Log("image is destoryed");
        }
        if (SuccessCallBack != null)
        {
            SuccessCallBack();
        }
    }

    IEnumerator LoadLocalImageIEnumerator(string tag, string key, string fileName, string filePath, RawImage image, OnDownloadImageSuccess SuccessCallBack = null, OnDownloadImageFail FailCallBack = null)
    {
        DebugUtils.Log("load local img by tag: " + tag + "filePath: "+ filePath);
        string fileUrl = "file:///" + filePath;
        WWW www = new WWW(fileUrl);
        yield return www;
        Texture2D texture = www.texture;

        Sprite m_sprite = Sprite.Create(texture, new Rect(0, 0, texture.width, texture.height), new Vector2(0, 0));
        SetImageCache(tag, key, m_sprite);
        if (image != null)
        {
            image.texture = m_sprite.texture;
        }
        else
        {
            DebugUtils.Log("image is destoryed");
        }
        if (SuccessCallBack != null)
        {
            SuccessCallBack();
        }
    }

    /// <summary>
    /// Shows a sprite that is already in memory and records it in the cache; when image is null,
    /// nothing is shown or cached.
    /// </summary>
    public void LoadImageBySprite(string tag, string key, Sprite sprite, Image image)
    {
        if (image != null)
        {
            image.sprite = sprite;
            SetImageCache(tag, key, sprite);
        }
    }

    /// <summary>
    /// Stores sprite under tag and key, creating the tag's group when it is missing. If the key
    /// already exists, the earlier sprite stays and the new one is not stored.
    /// </summary>
    void SetImageCache(string tag, string key, Sprite sprite)
    {
        if (dc.ContainsKey(tag))
        {
            if (!dc[tag].ContainsKey(key))
                dc[tag].Add(key, sprite);
        }
        else
        {
            Dictionary<string, Sprite> tagDc = new Dictionary<string, Sprite>();
            tagDc.Add(key, sprite);

            dc.Add(tag, tagDc);
        }
    }
}
