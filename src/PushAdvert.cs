/// <summary>
/// Plain advert record whose string fields start empty rather than null.
/// </summary>
public class PushAdvert
{
    public long id;
    public int type;
    public string name = string.Empty;
    public string intro = string.Empty;
    public string imgUrl = string.Empty;
    public string goodsUrl = string.Empty;
}
