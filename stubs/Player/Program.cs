// Stand-in for the Unity player's start: reads the options, then plays the script from standard input.
using System;

static class Program
{
	static void Main(string[] _args)
	{
		int width = 1024, height = 768, seed = 0;
		string prefs = "playerprefs.txt";
		for (int i = 0; i + 1 < _args.Length; i += 2) {
			switch (_args[i]) {
			case "--width": width = int.Parse(_args[i + 1]); break;
			case "--height": height = int.Parse(_args[i + 1]); break;
			case "--prefs": prefs = _args[i + 1]; break;
			case "--seed": seed = int.Parse(_args[i + 1]); break;
			default: Console.Error.WriteLine("usage: Player [--width W] [--height H] [--prefs FILE] [--seed N] < script"); return;
			}
		}
		new UnityPlayer(Console.Out, width, height, prefs, seed).run(Console.In);
	}
}
