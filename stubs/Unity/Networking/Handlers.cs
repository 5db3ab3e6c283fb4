// Stands in for Unity's UploadHandler, UploadHandlerRaw, DownloadHandler and DownloadHandlerBuffer.
using System.Text;

namespace UnityEngine.Networking
{
    public abstract class UploadHandler
    {
        internal byte[] payload;
    }

    public sealed class UploadHandlerRaw : UploadHandler
    {
        public UploadHandlerRaw(byte[] data)
        {
            payload = data;
        }
    }

    public abstract class DownloadHandler
    {
        // Set by UnityWebRequest on the main thread when the request is seen done.
        internal byte[] received;

        public byte[] data => received;

        public string text => received == null || received.Length == 0 ? "" : Encoding.UTF8.GetString(received);
    }

    public sealed class DownloadHandlerBuffer : DownloadHandler
    {
    }
}
