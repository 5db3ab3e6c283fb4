/// <summary>
/// The kind of inquiry a photo or question set belongs to.
/// </summary>
public enum InquiryType
{
    BASIC,   //基础(儿童)
    ILLNESS, //疾病
    TIZHI,   //体质
    YI       //易
}
