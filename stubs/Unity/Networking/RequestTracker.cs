// Stands in for no Unity class: it lets the headless player see the network activity of
// UnityWebRequest and WWW, so it knows when the app is idle.
namespace UnityEngine.Networking
{
    public static class RequestTracker
    {
        /// <summary>Requests started and not yet observed as done on the main thread.</summary>
        public static int InFlight { get; internal set; }
    }
}
