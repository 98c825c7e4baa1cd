// Stand-in for the Unity player: the host's part and no more. It builds the two scenes the editor held
// (level 0: the boot object with LoadNextSceneOnStart; level 1: the main camera and the game's objects),
// runs frames of 1/60 s and carries out the commands of a script, one a line.
using System;
using System.Globalization;
using System.IO;
using UnityEngine;

public class UnityPlayer
{
	public const float FRAME = 1f / 60f;
	TextWriter m_out;

	public UnityPlayer(TextWriter _out, int _width = 1024, int _height = 768, string _prefs = "playerprefs.txt", int _seed = 0)
	{
		m_out = _out;
		UnityHost.Reset();
		UnityHost.SetScreenSize(_width, _height);
		UnityHost.PlayerPrefsPath = _prefs;
		UnityHost.Platform = RuntimePlatform.Android;
		UnityEngine.Random.seed = _seed;
		UnityHost.LevelLoader = buildLevel;
		// The project's physics settings: power-ups (the items and the carried bomb) pass through each other.
		Physics.IgnoreLayerCollision(LayerMask.NameToLayer("Powerups"), LayerMask.NameToLayer("Powerups"));
		buildLevel(0);
	}

	static void buildLevel(int _level)
	{
		if (_level == 0) {
			new GameObject("Boot").AddComponent<LoadNextSceneOnStart>();
			return;
		}
		GameObject cam = new GameObject("Main Camera");
		cam.tag = "MainCamera";
		cam.AddComponent<Camera>();
		new GameObject("Main").AddComponent<Main>();
		new GameObject("AppSuspension").AddComponent<AppSuspension>();
		new GameObject("AndroidBackButton").AddComponent<AndroidBackButton>();
		new GameObject("ExtraStatistics").AddComponent<ExtraStatistics>();
		new GameObject("PerPlatformStoreSelector").AddComponent<PerPlatformStoreSelector>();
	}

	public bool quit { get { return UnityHost.QuitRequested; } }

	public void wait(float _seconds)
	{
		for (float t = 0; t < _seconds - 1e-4f && !quit; t += FRAME)
			UnityHost.Frame(FRAME);
	}

	public void tap(float _x, float _y)
	{
		UnityHost.TouchDown(0, _x, _y);
		wait(2 * FRAME);
		UnityHost.TouchUp(0);
		wait(2 * FRAME);
	}

	public void swipe(float _x1, float _y1, float _x2, float _y2)
	{
		const int STEPS = 10;
		UnityHost.TouchDown(0, _x1, _y1);
		wait(FRAME);
		for (int i = 1; i <= STEPS; i++) {
			UnityHost.TouchMove(0, _x1 + (_x2 - _x1) * i / STEPS, _y1 + (_y2 - _y1) * i / STEPS);
			wait(FRAME);
		}
		UnityHost.TouchUp(0);
		wait(2 * FRAME);
	}

	/// <summary>Carries out one script line; false when the line is not a command.</summary>
	public bool command(string _line)
	{
		string[] w = _line.Trim().Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
		if (w.Length == 0)
			return true;
		string rest = _line.Trim().Substring(w[0].Length).Trim();
		switch (w[0]) {
		case "wait": wait(num(w[1])); break;
		case "tap": tap(num(w[1]), num(w[2])); break;
		case "down": UnityHost.TouchDown(int.Parse(w[1]), num(w[2]), num(w[3])); wait(FRAME); break;
		case "move": UnityHost.TouchMove(int.Parse(w[1]), num(w[2]), num(w[3])); wait(FRAME); break;
		case "up": UnityHost.TouchUp(int.Parse(w[1])); wait(FRAME); break;
		case "swipe": swipe(num(w[1]), num(w[2]), num(w[3]), num(w[4])); break;
		case "key":
			if (w[1] != "escape")
				return false;
			UnityHost.KeyPress(KeyCode.Escape);
			wait(2 * FRAME);
			break;
		case "answer": if (!EtceteraAndroid.answer(rest)) m_out.WriteLine("No dialog has a button " + rest); wait(FRAME); break;
		case "type": if (!EtceteraAndroid.type(rest)) m_out.WriteLine("No prompt is open"); wait(FRAME); break;
		case "cancel": if (!EtceteraAndroid.cancel()) m_out.WriteLine("No dialog is open"); wait(FRAME); break;
		case "pause": UnityHost.Pause(true); wait(FRAME); break;
		case "resume": UnityHost.Pause(false); wait(FRAME); break;
		case "quit": UnityHost.Quit(); break;
		default: return false;
		}
		return true;
	}

	static float num(string _s)
	{
		return float.Parse(_s, CultureInfo.InvariantCulture);
	}

	/// <summary>Runs a script to its end (or the quit), then quits.</summary>
	public void run(TextReader _script)
	{
		string line;
		while (!quit && (line = _script.ReadLine()) != null)
			if (!command(line))
				m_out.WriteLine("Unknown command: " + line);
		if (!quit)
			UnityHost.Quit();
		m_out.WriteLine("Quit");
	}
}
