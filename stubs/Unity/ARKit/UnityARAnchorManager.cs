// Stands in for the ARKit plug-in's UnityARAnchorManager, the one keeper of the plane anchors that
// the AR session reports. There is no AR session here, so no anchor is ever reported: the manager
// only exists until Destroy drops it.
namespace UnityEngine.XR.iOS
{
    public class UnityARAnchorManager
    {
        private static UnityARAnchorManager manager;

        private UnityARAnchorManager()
        {
        }

        /// <summary>The manager, made on first use.</summary>
        public static UnityARAnchorManager GetManager()
        {
            if (manager == null)
                manager = new UnityARAnchorManager();
            return manager;
        }

        /// <summary>Forgets the anchors found so far; with no AR session there are none.</summary>
        public void Reset()
        {
        }

        /// <summary>Stops listening for the session's anchor events; there are none here.</summary>
        public void UnsubscribeEvents()
        {
        }

        /// <summary>Drops the manager; the next GetManager makes a new one.</summary>
        public void Destroy()
        {
            if (manager == this)
                manager = null;
        }
    }
}
