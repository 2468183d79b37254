// Runs the game as the start does: the example's scene builders in the engine stand-in, in a fresh
// folder of its own, with the settings, input and servers a test gives.
using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public static class Harness
{
	public static readonly int port = FreePort();
	public static readonly string site = Path.GetFullPath(Path.Combine(Root(), "stubs", "site"));

	// The game's static settings as a new process has them, restored before each run.
	static readonly (FieldInfo, object)[] settings = new[] { typeof(GUISettingss), typeof(GUIAbout) }
		.SelectMany(t => t.GetFields(BindingFlags.Static | BindingFlags.Public)).Select(f => (f, f.GetValue(null))).ToArray();

	static Harness()
	{
		Environment.SetEnvironmentVariable("http_proxy", "http://127.0.0.1:" + port);
		Scenes.Register();
	}

	static string Root()
	{
		string dir = AppContext.BaseDirectory;
		while (!File.Exists(Path.Combine(dir, "stubs", "site", "www.froggames.example", "CrazyToad", "downloads", "version.txt"))) dir = Path.GetDirectoryName(dir);
		return dir;
	}

	static int FreePort()
	{
		TcpListener l = new TcpListener(IPAddress.Loopback, 0);
		l.Start();
		int p = ((IPEndPoint)l.LocalEndpoint).Port;
		l.Stop();
		return p;
	}

	// A fresh folder as the current one, with PlayerPrefs.txt holding the given lines.
	public static string Folder(params string[] prefs)
	{
		string dir = Path.Combine(Path.GetTempPath(), "game-test-" + Guid.NewGuid().ToString("N"));
		Directory.CreateDirectory(dir);
		Directory.SetCurrentDirectory(dir);
		File.WriteAllLines("PlayerPrefs.txt", prefs);
		return dir;
	}

	static StringWriter output;

	// Runs a scene for that long from fresh static state and returns what the game printed.
	public static string Run(string scene, float seconds, params string[] input)
	{
		foreach (var (field, value) in settings) field.SetValue(null, value);
		Engine.output = output = new StringWriter();
		Engine.Run(scene, seconds, input);
		return output.ToString();
	}

	// Goes on with the running scene until that game time; returns all it printed so far.
	public static string Until(float seconds)
	{
		while (Time.time < seconds) Engine.Frame();
		return output.ToString();
	}

	// Runs a scene with the servers' stand-in listening.
	public static string RunServed(string scene, float seconds, params string[] input) => RunServedFrom(site, scene, seconds, input);

	public static string RunServedFrom(string site, string scene, float seconds, params string[] input)
	{
		TcpListener server = Servers.Start(site, port);
		try { return Run(scene, seconds, input); }
		finally { server.Stop(); }
	}

	// A copy of the servers' site in the current folder, with these files (host/path) written over.
	public static string Site(params (string path, string text)[] files)
	{
		string copy = Path.GetFullPath("site");
		foreach (string file in Directory.GetFiles(site, "*", SearchOption.AllDirectories))
		{
			string target = Path.Combine(copy, Path.GetRelativePath(site, file));
			Directory.CreateDirectory(Path.GetDirectoryName(target));
			File.Copy(file, target);
		}
		foreach (var (path, text) in files) File.WriteAllText(Path.Combine(copy, path), text);
		return copy;
	}

	public static BallController Ball() => Find<BallController>("Ball(Clone)");

	// Puts the ball in flight at a point, heading that way.
	public static BallController Aim(float x, float y, float dx, float dy)
	{
		BallController ball = Ball();
		ball.transform.position = new Vector3(x, y, 0);
		ball.direction = new Vector3(dx, dy, 0);
		return ball;
	}

	public static T Find<T>(string name) where T : Component => GameObject.Find(name).GetComponent<T>();
}
