/*
 * Sends error text to the Unity console through Debug.LogError.
 */
using UnityEngine;

public static class Logger
{
    public static void LogError(string msg)
    {
        Debug.LogError(msg);
    }
}
