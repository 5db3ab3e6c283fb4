using UIFramework;

/// <summary>
/// Tells the user to install the new version (the server's version error).
/// </summary>
public class NewVerView : BaseView
{
    public class NewVerContext : BaseContext
    {
        public NewVerContext() : base(UIType.NewVerView)
        {
        }
    }
}
