// Stand-in for the Unity player: the console program that opens the title scene, runs frames and takes touches as
// typed commands (show, click NAME, press NAME, release, tap, wait SECONDS, focus off|on, quit). Execute can be
// called from a test.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text;
using UnityEngine;

/// <summary>
/// Reads one command a line and does Unity's part for it; end of input quits as quit does.
/// </summary>
public static class Player
{
	public const float FRAME = 1f / 30f;

	public static bool quit;

	/// The object that a press holds until release.
	static GameObject held;

	static void Main(string[] args)
	{
		// --save-server: the save-server stand-in at SAVE_URL, keeping its files beside the save.
		if (Array.IndexOf(args, "--save-server") >= 0)
			new SaveServer(SaveManager.ServerUrl, System.IO.Path.Combine(Application.persistentDataPath, "server"));
		Start();
		string line;
		while (!quit && (line = Console.ReadLine()) != null)
		{
			string output = Execute(line);
			if (output.Length > 0)
				Console.Write(output);
		}
		if (!quit)
			Execute("quit");
	}

	/// <summary>
	/// A fresh world with the title scene loaded.
	/// </summary>
	public static void Start()
	{
		Runtime.Reset();
		quit = false;
		held = null;
		Runtime.sceneLoader = Scenes.Build;
		Runtime.prefabLoader = Prefabs.Load;
		Application.LoadLevel(Scenes.TITLE);
		Runtime.Frame(FRAME);
	}

	/// <summary>
	/// Runs one command; returns what it prints (the screen for show, a complaint for a wrong command).
	/// </summary>
	public static string Execute(string line)
	{
		string[] words = line.Trim().Split(new[] { ' ' }, 2, StringSplitOptions.RemoveEmptyEntries);
		if (words.Length == 0)
			return "";
		string arg = words.Length > 1 ? words[1].Trim() : "";
		switch (words[0])
		{
			case "show":
				return Show();
			case "click":
				return Click(arg);
			case "press":
				return Press(arg);
			case "release":
				return Release();
			case "tap":
				Runtime.MouseDown();
				Runtime.Frame(FRAME);
				Runtime.MouseUp();
				Runtime.Frame(FRAME);
				return "";
			case "wait":
				float seconds;
				if (!float.TryParse(arg, NumberStyles.Float, CultureInfo.InvariantCulture, out seconds))
					return "wait takes seconds, e.g. wait 5\n";
				Wait(seconds);
				return "";
			case "focus":
				if (arg != "on" && arg != "off")
					return "focus takes on or off\n";
				Runtime.SendToAll("OnApplicationFocus", arg == "on");
				Runtime.Frame(FRAME);
				return "";
			case "quit":
				Runtime.SendToAll("OnApplicationQuit");
				quit = true;
				return "";
		}
		return "commands: show, click NAME, press NAME, release, tap, wait SECONDS, focus on|off, quit\n";
	}

	public static void Wait(float seconds)
	{
		for (int frames = (int)Math.Round(seconds / FRAME); frames > 0 && !quit; frames--)
			Runtime.Frame(FRAME);
	}

	/// <summary>
	/// Every active object that shows a label's text, a bar's fill or takes a click, by its path.
	/// </summary>
	public static string Show()
	{
		StringBuilder screen = new StringBuilder();
		foreach (KeyValuePair<string, GameObject> entry in Objects())
		{
			UILabel label = entry.Value.GetComponent<UILabel>();
			bool text = label != null && label.enabled && label.text.Length > 0;
			bool clickable = UICamera.IsClickable(entry.Value);
			// A bar (a life bar) shows its fill.
			UIProgressBar bar = entry.Value.GetComponent<UIProgressBar>();
			if (!text && !clickable && bar == null)
				continue;
			screen.Append(entry.Key);
			if (clickable)
				screen.Append(" [click]");
			if (text)
				screen.Append(": ").Append(label.text.Replace("\n", " / "));
			if (bar != null)
				screen.Append(": ").Append((int)System.Math.Round(bar.value * 100)).Append('%');
			screen.Append('\n');
		}
		return screen.ToString();
	}

	/// <summary>
	/// A touch on the active object of that name or path: the mouse button and what NGUI delivers, press in one
	/// frame, release and click in the next.
	/// </summary>
	public static string Click(string name)
	{
		string refused = Press(name);
		return refused.Length > 0 ? refused : Release();
	}

	/// <summary>
	/// The finger goes down on the object and stays there, through waits, until release.
	/// </summary>
	public static string Press(string name)
	{
		GameObject target = null;
		foreach (KeyValuePair<string, GameObject> entry in Objects())
		{
			if (entry.Key == name || entry.Key.EndsWith("/" + name))
			{
				if (target == null || (!UICamera.IsClickable(target) && UICamera.IsClickable(entry.Value)))
					target = entry.Value;
			}
		}
		if (target == null)
			return "no active object " + name + "\n";
		if (held != null)
			Release();
		if (!UICamera.Press(target))
			return name + " takes no touch\n";
		held = target;
		Runtime.MouseDown();
		Runtime.Frame(FRAME);
		return "";
	}

	/// <summary>
	/// The held finger comes up: release, then click if the object still takes touches.
	/// </summary>
	public static string Release()
	{
		if (held == null)
			return "nothing is pressed\n";
		GameObject target = held;
		held = null;
		Runtime.MouseUp();
		UICamera.Release(target);
		Runtime.Frame(FRAME);
		return "";
	}

	/// <summary>
	/// The active scene objects by path, depth first.
	/// </summary>
	public static List<KeyValuePair<string, GameObject>> Objects()
	{
		List<KeyValuePair<string, GameObject>> found = new List<KeyValuePair<string, GameObject>>();
		foreach (GameObject root in Runtime.Roots)
			Collect(root, root.name, found);
		return found;
	}

	static void Collect(GameObject go, string path, List<KeyValuePair<string, GameObject>> found)
	{
		if (!go.activeSelf)
			return;
		found.Add(new KeyValuePair<string, GameObject>(path, go));
		// A later sibling of the same name (a grid's copied cells) is told apart by its place: Cell(Clone)#2.
		Dictionary<string, int> seen = new Dictionary<string, int>();
		foreach (Transform child in go.transform)
		{
			int n;
			seen.TryGetValue(child.name, out n);
			seen[child.name] = ++n;
			Collect(child.gameObject, path + "/" + child.name + (n > 1 ? "#" + n : ""), found);
		}
	}
}
