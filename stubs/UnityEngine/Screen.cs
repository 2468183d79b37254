// Plain stand-in of the Unity engine's screen side: input read from the run's input file, the
// orthographic camera, the immediate-mode GUI and GUIText, on a 1024x768 screen.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;

namespace UnityEngine
{
	public static class Screen
	{
		public static int width => 1024;
		public static int height => 768;
	}

	public enum KeyCode { Mouse0 }

	// Input file lines: "T key NAME [SECONDS]" (held that long, else one frame), "T mouse X Y",
	// "T click" (mouse button 0 down for one frame).
	public static class Input
	{
		static List<(string key, int from, int to)> presses = new List<(string, int, int)>();
		static List<(int at, Vector3 pos)> moves = new List<(int, Vector3)>();

		internal static void Load(IEnumerable<string> lines)
		{
			presses.Clear();
			moves.Clear();
			foreach (string line in lines)
			{
				string[] f = line.Split((char[])null, StringSplitOptions.RemoveEmptyEntries);
				if (f.Length < 2) continue;
				int at = Frame(f[0]);
				if (f[1] == "key") presses.Add((f[2], at, at + (f.Length > 3 ? Math.Max(1, Frame(f[3])) : 1)));
				else if (f[1] == "click") presses.Add(("mouse 0", at, at + 1));
				else if (f[1] == "mouse") moves.Add((at, new Vector3(Float(f[2]), Float(f[3]), 0)));
			}
		}

		static float Float(string s) => float.Parse(s, CultureInfo.InvariantCulture);
		static int Frame(string seconds) => (int)Math.Ceiling(Float(seconds) * 60 - 1e-3);

		public static bool GetKey(string name) => presses.Any(p => p.key == name && Engine.frame >= p.from && Engine.frame < p.to);
		public static bool GetKeyDown(string name) => presses.Any(p => p.key == name && Engine.frame == p.from);
		public static bool GetKeyDown(KeyCode key) => GetKeyDown("mouse 0");
		public static Vector3 mousePosition => moves.LastOrDefault(m => m.at <= Engine.frame).pos;
	}

	// An orthographic camera: its x, y at the screen centre, orthographicSize world units to half
	// the screen height.
	public class Camera : Behaviour
	{
		public float orthographicSize = 5;
		public static Camera main => Engine.objects.Where(o => o.tag == "MainCamera").Select(o => o.GetComponent<Camera>()).FirstOrDefault(c => c != null);
		public Rect pixelRect => new Rect(0, 0, Screen.width, Screen.height);
		float PixelsPerUnit => Screen.height / 2f / orthographicSize;

		public Vector3 WorldToScreenPoint(Vector3 w)
		{
			Vector3 c = transform.position;
			return new Vector3((w.x - c.x) * PixelsPerUnit + Screen.width / 2f, (w.y - c.y) * PixelsPerUnit + Screen.height / 2f, w.z - c.z);
		}

		public Vector3 ScreenToWorldPoint(Vector3 s)
		{
			Vector3 c = transform.position;
			return new Vector3((s.x - Screen.width / 2f) / PixelsPerUnit + c.x, (s.y - Screen.height / 2f) / PixelsPerUnit + c.y, s.z + c.z);
		}
	}

	public enum TextAnchor { UpperLeft, UpperCenter }

	public class GUIStyle
	{
		public TextAnchor alignment;
	}

	public class GUISkin
	{
		public GUIStyle label = new GUIStyle();
	}

	public class GUIText : Behaviour
	{
		public string text = string.Empty;
	}

	public static class GUI
	{
		public static Matrix4x4 matrix = Matrix4x4.identity;
		public static GUISkin skin = new GUISkin();
		static List<string> texts = new List<string>();

		internal static void Draw(List<MonoBehaviour> scripts)
		{
			texts.Clear();
			foreach (MonoBehaviour b in scripts)
			{
				matrix = Matrix4x4.identity;
				Engine.Send(b, "OnGUI");
			}
			texts.AddRange(Engine.objects.SelectMany(o => o.components.OfType<GUIText>()).Select(t => t.text));
			Engine.Show(texts.Where(t => !string.IsNullOrEmpty(t)).ToList());
		}

		public static void Box(Rect position, Texture image) { }
		public static void Label(Rect position, string text) => texts.Add(text);

		// True when a click falls in the rect as the matrix maps it (y down from the top).
		public static bool Button(Rect position, string text)
		{
			texts.Add(text);
			if (!Input.GetKeyDown(KeyCode.Mouse0)) return false;
			Vector3 m = Input.mousePosition;
			return position.Contains(matrix.InversePoint2D(m.x, Screen.height - m.y));
		}
	}
}
