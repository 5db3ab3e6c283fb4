// Stands in for Unity's UnityEngine.WWW: a GET through UnityWebRequest, waited on by a coroutine.
using UnityEngine.Networking;

namespace UnityEngine
{
    public class WWW : CustomYieldInstruction
    {
        readonly UnityWebRequest request;
        readonly UnityWebRequestAsyncOperation operation;

        public WWW(string url)
        {
            request = UnityWebRequest.Get(url);
            operation = request.SendWebRequest();
        }

        public bool isDone => operation.isDone;

        public override bool keepWaiting => !isDone;

        public byte[] bytes => !isDone || request.isNetworkError ? new byte[0] : request.downloadHandler.data;

        public string text => !isDone || request.isNetworkError ? "" : request.downloadHandler.text;

        public string error
        {
            get
            {
                if (!isDone) return null;
                if (request.isNetworkError) return request.error;
                // Here the server's own reason phrase follows the code. Unity's WWW takes that
                // text from its own table of status names for the code.
                if (request.responseCode >= 400) return request.responseCode + " " + request.statusText;
                return null;
            }
        }

        /// <summary>Null after a network error; otherwise a texture loaded from the bytes.</summary>
        public Texture2D texture
        {
            get
            {
                if (!isDone) return new Texture2D(2, 2);
                if (request.isNetworkError) return null;
                var result = new Texture2D(2, 2);
                result.LoadImage(bytes);
                return result;
            }
        }

        public void Dispose()
        {
            request.Abort();
        }
    }
}
