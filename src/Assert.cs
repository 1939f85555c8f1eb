using UnityEngine;

/// <summary>
/// Soft assertion: a false condition logs its message as an error and the caller goes on.
/// </summary>
public static class Assert
{
    public static void True(bool condition, string message)
    {
        if (!condition)
        {
            Debug.LogError(message);
        }
    }
}
