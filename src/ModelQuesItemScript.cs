/*
 * The answer button for model questions. It shows a letter for the answer id and swaps background
 * sprites loaded from Resources under img/exam/ for the normal, chosen, right and wrong states.
 * isChoose is changed only by SetChoosed; SetRight and SetError change the look and marks but
 * leave it alone. ShowVideo reveals a button that pushes a VideoView for the point's video.
 */
using UIFramework;
using UnityEngine;
using UnityEngine.UI;

public class ModelQuesItemScript : MonoBehaviour
{
    public Image quesBg;//0正常 1 对 2 错
    public GameObject quesSignRight;//正确标记
    public GameObject quesSignError;//错误标记
    public Text quesText;

    public Button quesItemBtn;

    public Button videoBtn;

    private bool isChoose;

    private string examPath = "img/exam/";
    private string normalImg = "icon_study_dati_moxing_weixuan";
    private string chooseImg = "icon_study_dati_moxing_xuanzhong";
    private string rightImg = "icon_study_dati_moxing_zhengque";
    private string errorImg = "icon_study_dati_moxing_cuowu";

    public void SetItemData(ExamEntity.AnswerInfo info)
    {
        // AnsId 0 shows 'A', 1 shows 'B', and so on.
        quesText.text = (char)(info.AnsId + 65) + string.Empty;
    }

    //是否选中
    public void SetChoosed(bool choose)
    {
        isChoose = choose;
        if (choose)
        {
            quesBg.sprite = Resources.Load(examPath + chooseImg, typeof(Sprite)) as Sprite;
        }
        else
        {
            quesBg.sprite = Resources.Load(examPath + normalImg, typeof(Sprite)) as Sprite;
        }
    }

    public bool isChoosed()
    {
        return isChoose;
    }

    public void SetRight()
    {
        // Result states turn the text white, and the right and error marks are never both shown.
        quesText.GetComponent<Text>().color = Color.white;
        quesSignRight.SetActive(true);
        quesBg.sprite = Resources.Load(examPath + rightImg, typeof(Sprite)) as Sprite;
        quesSignError.SetActive(false);

    }

    public void SetError()
    {
        quesText.GetComponent<Text>().color = Color.white;
        quesSignRight.SetActive(false);
        quesBg.sprite = Resources.Load(examPath + errorImg, typeof(Sprite)) as Sprite;
        quesSignError.SetActive(true);
    }
    public void ShowVideo(PointData pointData)
    {
        videoBtn.gameObject.SetActive(true);
        // Each call adds another listener, so calling it twice on one item pushes the video screen
        // twice per click.
        videoBtn.onClick.AddListener(() =>
        {
            MediaEntity.VideoInfo Vinfo = new MediaEntity.VideoInfo();
            Vinfo.videoName = pointData.description_name;
            Vinfo.videoUrL = pointData.URL;
            Vinfo.videoVer = 1;
            Vinfo.videoType = MediaEntity.VideoType.POINT;
            Singleton<ContextManager>.Instance.Push(new VideoView.VideoContext(Vinfo), true);
        });
    }
}
