/// <summary>
/// Results of the backend's picture analysis.
/// </summary>
public class AIEntity
{
    //舌象检测
    public class TongueDetect
    {
        public long id; //舌象ID
    }
}
