// The start: does the host's part (builds the scenes, runs 1/30 s frames) and reads the player's commands from standard input.
using System;
using System.Globalization;
using UnityEngine;

public static class Program
{
	/// <summary>
	/// Scenes.Use must run before Host.Load so that loading "OpeningScene" reaches Scenes.Build.
	/// Calling it first also runs Scenes' static constructor before any scene is built.
	/// </summary>
	public static int Main(string[] args)
	{
		Scenes.Use();
		Host.Echo = line => Console.WriteLine(line);
		Host.SaveFile("playerprefs.txt");
		Host.Load("OpeningScene");
		InputDriver input = new InputDriver();
		string line;
		// The loop ends at end of input or once the host reports a quit request. Blank lines and
		// lines starting with "#" are skipped.
		while (!Host.QuitRequested && (line = Console.ReadLine()) != null)
		{
			string[] w = line.Split(new[] { ' ', '\t' }, StringSplitOptions.RemoveEmptyEntries);
			if (w.Length == 0 || w[0].StartsWith("#")) continue;
			try
			{
				// A missing argument raises IndexOutOfRangeException and a bad number or unknown
				// command raises FormatException. Both print the usage line. Any other exception
				// ends the program.
				Run(input, w);
			}
			catch (Exception e) when (e is FormatException || e is IndexOutOfRangeException)
			{
				Console.WriteLine("? " + line + "  (commands: tap NAME [N], drag DX, stick X Y, wait SECONDS, status)");
			}
		}
		// Unity writes the saved settings on quit too.
		PlayerPrefs.Save();
		return 0;
	}

	/// <summary>
	/// The invariant culture makes "0.5" parse the same under any locale.
	/// </summary>
	static float Number(string s) { return float.Parse(s, CultureInfo.InvariantCulture); }

	static void Run(InputDriver input, string[] w)
	{
		switch (w[0])
		{
			case "tap":
				// N defaults to 1. A non-integer N throws FormatException, which Main turns into
				// the usage message.
				if (!input.Tap(w[1], w.Length > 2 ? int.Parse(w[2]) : 1)) Console.WriteLine("? nothing named " + w[1] + " to tap");
				break;
			case "drag": input.Drag(Number(w[1])); break;
			case "stick": input.Stick(Number(w[1]), Number(w[2])); break;
			case "wait": input.Wait(Number(w[1])); break;
			case "status": Console.WriteLine(InputDriver.Status()); break;
			default: throw new FormatException();
		}
	}
}
