/*
 * Face detection reply: image and request ids, time used, error message and list of faces.
 */
using System.Collections.Generic;

public class FaceDetectResult
{    
    public string image_id;
    public string request_id;
    public int time_used;
    public string error_message;
    public List<FaceDetectData> faces;   
}
