/// <summary>
/// A backend reply that carries a result: {"errorCode":0,"errorMsg":"","result":...}.
/// </summary>
public class ResponseS2C<T> : Response
{
    public T result;
}
