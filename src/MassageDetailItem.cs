/// <summary>
/// 推拿手法: one step, the child figure's animation for it and the path of the spot it is done on.
/// </summary>
public class MassageDetailItem
{
    public int Id;
    public string ActionName;
    public int animation_id;
    public string trigger_point;
}
