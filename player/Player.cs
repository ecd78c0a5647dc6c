// The start: does the engine's part. It registers the scene builders, loads the first scene and
// runs frames of the game on commands typed one a line.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Reflection;
using UnityEngine;
using Object = UnityEngine.Object;

public static class Player
{
	// The method each button is wired to, as the editor wires a button.
	public static readonly Dictionary<GameObject, string> Wires = new Dictionary<GameObject, string>();

	public static void Main()
	{
		Boot("Intro");
		Console.WriteLine("Commands: load SCENE | scene | show | click OBJECT [METHOD] | frames N | tilt X | swipe X1 Y1 X2 Y2 | quit");
		string line;
		while ((line = Console.ReadLine()) != null && Execute(line)) { }
	}

	public static void Boot(string firstScene)
	{
		Scenes.Register();
		Application.LoadLevel(firstScene);
		Engine.Frame();
	}

	public static bool Execute(string line)
	{
		string[] words = line.Trim().Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
		if (words.Length == 0) return true;
		Console.WriteLine("> " + line.Trim());
		try
		{
			switch (words[0])
			{
				case "quit": return false;
				case "scene": Console.WriteLine(Application.loadedLevelName); return true;
				case "show": Show(); return true;
				case "load": Application.LoadLevel(words[1]); Frames(2); return true;
				case "frames": Frames(int.Parse(words[1])); return true;
				case "tilt": Input.acceleration = new Vector3(Number(words[1]), 0, 0); return true;
				case "click": Click(words[1], words.Length > 2 ? words[2] : null); return true;
				case "swipe": Swipe(Number(words[1]), Number(words[2]), Number(words[3]), Number(words[4])); return true;
			}
		}
		catch (Exception e) when (e is IndexOutOfRangeException || e is FormatException)
		{
			Console.WriteLine("missing or wrong argument: " + line.Trim());
			return true;
		}
		Console.WriteLine("unknown command: " + words[0]);
		return true;
	}

	static float Number(string word) { return float.Parse(word, CultureInfo.InvariantCulture); }

	public static void Frames(int count)
	{
		for (int i = 0; i < count; i++) Engine.Frame();
	}

	// The active object of that name; NAME#k is the k-th of several.
	public static GameObject Find(string name)
	{
		string[] parts = name.Split('#');
		int index = parts.Length > 1 ? int.Parse(parts[1]) : 1;
		foreach (GameObject go in Object.FindObjectsOfType(typeof(GameObject)))
			if (go.name == parts[0] && --index == 0) return go;
		return null;
	}

	// The object gets OnClick; or METHOD (or the one it is wired to) goes, with the object as its
	// argument, to the scene's script that has it.
	public static void Click(string name, string method)
	{
		GameObject button = Find(name);
		if (button == null) { Console.WriteLine("no active object named " + name); return; }
		if (method == null) Wires.TryGetValue(button, out method);
		if (method == null) button.SendMessage("OnClick", SendMessageOptions.DontRequireReceiver);
		else
		{
			MonoBehaviour script = Array.Find((MonoBehaviour[])Object.FindObjectsOfType(typeof(MonoBehaviour)),
				b => b.GetType().GetMethod(method, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic) != null);
			if (script == null) { Console.WriteLine("no script in the scene has " + method); return; }
			script.gameObject.SendMessage(method, button, SendMessageOptions.DontRequireReceiver);
		}
		// A scene it loads comes in at the end of the first frame and starts in the second.
		Frames(2);
	}

	// One finger, in screen pixels, moved over a few frames and lifted.
	public static void Swipe(float x1, float y1, float x2, float y2)
	{
		for (int i = 0; i <= 4; i++)
		{
			Input.touches = new[] { new Touch { fingerId = 0, position = new Vector2(x1 + (x2 - x1) * i / 4, y1 + (y2 - y1) * i / 4) } };
			Frames(1);
		}
		Input.touches = new Touch[0];
		Frames(1);
	}

	// The screen: each active object with its label, sprite, button, animation and sound.
	public static void Show()
	{
		var seen = new Dictionary<string, int>();
		foreach (GameObject go in Object.FindObjectsOfType(typeof(GameObject)))
		{
			int n;
			seen[go.name] = n = seen.TryGetValue(go.name, out n) ? n + 1 : 1;
			Vector3 p = go.transform.position;
			string line = go.name + (n > 1 ? "#" + n : "") + string.Format(CultureInfo.InvariantCulture, " ({0:0.#}, {1:0.#})", p.x, p.y);
			foreach (UIWidget w in go.GetComponents<UIWidget>())
			{
				if (!w.enabled) continue;
				line += w is UILabel label ? " label \"" + label.text.Replace("\n", "\\n") + "\"" : " sprite " + ((UISprite)w).spriteName;
				if (w.alpha <= 0) line += " (alpha 0)";
			}
			UIImageButton image = go.GetComponent<UIImageButton>();
			if (image != null) line += " button " + image.normalSprite + (image.isEnabled ? "" : " (disabled)");
			tk2dSpriteAnimator anim = go.GetComponent<tk2dSpriteAnimator>();
			if (anim != null) line += " anim " + anim.CurrentClipName + ":" + anim.CurrentFrame;
			foreach (AudioSource a in go.GetComponents<AudioSource>())
				if (a.clip != null) line += " audio " + a.clip.name + string.Format(CultureInfo.InvariantCulture, " vol {0:0.###}", a.volume) + (a.isPlaying ? " playing" : " stopped");
			if (go.renderer != null && !go.renderer.enabled) line += " (hidden)";
			string method;
			if (Wires.TryGetValue(go, out method)) line += " -> " + method;
			Console.WriteLine(line);
		}
	}
}
