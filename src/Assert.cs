/*
 * Editor-only checks that log a warning, Test also pausing the editor; without UNITY_EDITOR every
 * call and its arguments are skipped.
 */
using System.Diagnostics;
using Debug = UnityEngine.Debug;

public class Assert {
    [Conditional("UNITY_EDITOR")]
    public static void Test(bool comparison, string message) {
		if (!comparison)
		{
			Debug.LogWarning (message);
			Debug.Break ();
		}
    }
    
    [Conditional("UNITY_EDITOR")]
    public static void Throw(string message) {
        Debug.LogWarning(message);
    }
}
