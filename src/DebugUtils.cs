/*
 * Writes prefixed messages to Unity's log only while isDebug is true.
 */
using UnityEngine;

class DebugUtils
{
    static bool isDebug = false;

    public static void Log(string mess)
    {
        if (isDebug)
        {
            Debug.Log("Unity: " + mess);
        }
    }
}
