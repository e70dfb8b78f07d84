/*
 * Passes a message straight to Unity's Debug.Log.
 */
using UnityEngine;

public static class DebugController
{
    public static void LogMessage(string message)
    {
        Debug.Log(message);
    }
}
