namespace UIFramework
{
    /// <summary>
    /// What a screen is opened with: the screen's UIType, plus whatever a subclass carries.
    /// </summary>
    public class BaseContext
    {
        public UIType ViewType { get; private set; }

        public BaseContext(UIType viewType)
        {
            ViewType = viewType;
        }
    }
}
