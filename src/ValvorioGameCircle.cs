using UnityEngine;

public static class ValvorioGameCircle
{
	public static GameCircleStatus status { get; private set; }
	public static bool isAuthenticated { get; private set; }

	/// <summary>
	/// When VALVORIO_USE_GAMECIRCLE is not defined, the compiler removes calls to these methods.
	/// </summary>
	[System.Diagnostics.Conditional("VALVORIO_USE_GAMECIRCLE")]
	public static void initialize()
	{
	}

	[System.Diagnostics.Conditional("VALVORIO_USE_GAMECIRCLE")]
	public static void authenticate()
	{
	}
}
