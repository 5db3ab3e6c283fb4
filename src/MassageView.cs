using UIFramework;

/// <summary>
/// 全部推拿: the massage screen opened from the child massage.
/// </summary>
public class MassageView : BaseView
{
    public class MassageContext : BaseContext
    {
        public MassageContext()
            : base(UIType.MassageView)
        {
        }
    }
}
