// Stands in for Unity's Android player class as the phone's Java side calls it:
// UnitySendMessage hands a message to the named GameObject's method, from any thread; it is
// delivered on the frame loop, at the start of the next frame.
namespace com.unity3d.player
{
    public static class UnityPlayer
    {
        public static void UnitySendMessage(string gameObject, string method, string message)
        {
            UnitySendMessages(gameObject, (method, message));
        }

        /// <summary>Messages that the phone sends one after another to the same object, delivered
        /// together: the object is found once, so a message that hides it does not lose the
        /// ones after it.</summary>
        internal static void UnitySendMessages(string gameObject, params (string method, string message)[] messages)
        {
            UnityEngine.EngineLoop.Post(() =>
            {
                UnityEngine.GameObject target = UnityEngine.GameObject.Find(gameObject);
                if (target == null) UnityEngine.Debug.LogWarning("SendMessage: object " + gameObject + " not found!");
                else foreach ((string method, string message) in messages) target.SendMessage(method, message);
            });
        }
    }
}
