/*
 * Reply envelope holding an error code, a message type and the result as untyped LitJson data.
 */
using LitJson;

public class FaceDetectResponse
{
    public int errorCode;
    public int msgType;
    public JsonData result;
}
