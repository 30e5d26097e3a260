/*
 * Logs an error on a false condition instead of throwing.
 */
using UnityEngine;

public static class Helper
{
    public static void Assert(bool condition)
    {
        if (!condition)
            Debug.LogError("Assertion failed");
    }
}
