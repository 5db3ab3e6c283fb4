// Stands in for Unity's Android player class as the phone's Java side calls it:
// UnitySendMessage hands a message to the named GameObject's method, from any thread; it is
// delivered on the frame loop, at the start of the next frame.
namespace com.unity3d.player
{
    public static class UnityPlayer
    {
        public static void UnitySendMessage(string gameObject, string method, string message)
        {
            UnityEngine.EngineLoop.Post(() =>
            {
                UnityEngine.GameObject target = UnityEngine.GameObject.Find(gameObject);
                if (target == null) UnityEngine.Debug.LogWarning("SendMessage: object " + gameObject + " not found!");
                else target.SendMessage(method, message);
            });
        }
    }
}
