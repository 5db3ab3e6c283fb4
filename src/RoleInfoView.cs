using UIFramework;

/// <summary>
/// The user's role information screen.
/// </summary>
public class RoleInfoView : BaseView
{
    public class RoleInfoContext : BaseContext
    {
        public RoleInfoContext() : base(UIType.RoleInfoView)
        {
        }
    }
}
