/// <summary>
/// The organs whose regions the face analysis lays over the face, in the order of the organ models
/// (see FaceDetectUtils.GetOrganAnimGameObject).
/// </summary>
public enum OrganType
{
    Shen,      //肾
    Fei,       //肺
    Gan,       //肝
    Shengzhi,  //生殖
    DaChang,   //大肠
    XiaoChang, //小肠
    Dan,       //胆
    Wei,       //胃
    Xin,       //心
    Pi         //脾
}
