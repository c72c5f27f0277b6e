using UnityEngine;

/// <summary>
/// Writes the app's trace lines to the log.
/// </summary>
public static class DebugLogController
{
	public static void Log(string message)
	{
		Debug.Log(message);
	}
}
