// The start: does the host's part that Unity plays for the game's scripts. It registers the
// scenes' builders and runs the engine stand-in's loop.
// dotnet run --project example -- [Scene] [seconds] [input file]
using System.Globalization;
using System.IO;
using UnityEngine;

public static class Program
{
	public static void Main(string[] args)
	{
		Scenes.Register();
		string scene = args.Length > 0 ? args[0] : "Intro";
		float seconds = args.Length > 1 ? float.Parse(args[1], CultureInfo.InvariantCulture) : 60;
		string[] input = args.Length > 2 ? File.ReadAllLines(args[2]) : new string[0];
		Engine.Run(scene, seconds, input);
	}
}
