/// <summary>
/// Process-wide instance made on first access. Both PXSingleton&lt;T&gt;.Instance and T.Instance
/// reach it, since T derives from this class.
/// </summary>
public class PXSingleton<T> where T : class, new()
{
    private static T instance;

    public static T Instance
    {
        get
        {
            if (instance == null)
            {
                instance = new T();
            }
            return instance;
        }
    }
}
