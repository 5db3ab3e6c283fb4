using UIFramework;

/// <summary>
/// A module's purchase screen, opened for a user who has not bought the module.
/// </summary>
public class AdsView : BaseView
{
    public class AdsContext : BaseContext
    {
        public string moduleKey;

        public AdsContext(string key) : base(UIType.AdsView)
        {
            moduleKey = key;
        }
    }

    public override void OnExit(BaseContext context)
    {
        base.OnExit(context);
        DestroySelf();
    }
}
