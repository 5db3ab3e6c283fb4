/// <summary>
/// Every backend reply: errorCode 0 means success, any other code is an error with errorMsg.
/// </summary>
public class Response
{
    public int errorCode;
    public string errorMsg;

    public int GetErrorCode()
    {
        return errorCode;
    }

    public string GetErrorMsg()
    {
        return errorMsg;
    }
}
