namespace UIFramework
{
    /// <summary>
    /// One lazily made instance per type; the managers derive from it, so both
    /// Singleton&lt;ContextManager&gt;.Instance and ContextManager.Instance reach the same object.
    /// </summary>
    public class Singleton<T> where T : new()
    {
        private static T _instance;

        public static T Instance
        {
            get
            {
                if (_instance == null)
                {
                    _instance = new T();
                }
                return _instance;
            }
        }
    }
}
