using System;
using System.Diagnostics;
using System.IO;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Runtime.ExceptionServices;
using System.Runtime.Loader;

namespace GameTests;

// The game keeps its state in statics, as it does in a Unity process, so a test that boots the game runs
// as a new process would: `if (Fresh.elsewhere()) return;` at its top runs the test again in a new load
// context that holds its own copies of the game, the plug-ins, the stand-in and the player.
static class Fresh
{
	static readonly string[] OWN = { "Game", "UnityEngine", "Player", "Game.Tests" };

	class Context : AssemblyLoadContext
	{
		protected override Assembly Load(AssemblyName _name)
		{
			if (Array.IndexOf(OWN, _name.Name) < 0)
				return null;
			return LoadFromAssemblyPath(Path.Combine(AppContext.BaseDirectory, _name.Name + ".dll"));
		}
	}

	/// <summary>True when the calling test has been run in a new context (and passed there).</summary>
	[MethodImpl(MethodImplOptions.NoInlining)]
	public static bool elsewhere()
	{
		if (AssemblyLoadContext.GetLoadContext(typeof(Fresh).Assembly) != AssemblyLoadContext.Default)
			return false;
		MethodBase test = new StackFrame(1).GetMethod();
		Type type = new Context().LoadFromAssemblyName(typeof(Fresh).Assembly.GetName()).GetType(test.DeclaringType.FullName);
		try {
			type.GetMethod(test.Name).Invoke(Activator.CreateInstance(type), null);
		} catch (TargetInvocationException e) {
			ExceptionDispatchInfo.Capture(e.InnerException).Throw();
		}
		return true;
	}

	/// <summary>A new player with its own PlayerPrefs file; it builds the boot scene.</summary>
	public static UnityPlayer boot(string _prefs = null, TextWriter _out = null)
	{
		return new UnityPlayer(_out ?? TextWriter.Null, _prefs: _prefs ?? Path.GetTempFileName());
	}
}
