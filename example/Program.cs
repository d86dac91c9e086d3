// The start: does the engine's part of starting the game and no more. It loads the main scene (its root holds the game's
// context view) and the cover page, runs frames, and reads commands from standard input (see the README).
using System;
using System.Globalization;
using System.Reflection;
using System.Text;
using UnityEngine;
using UnityEngine.UI;
using TabTale.Zenmenia;

public static class Program
{
	static void Main()
	{
		RegisterScenes();
		EngineHost.LoadScene("Main");
		UnityEngine.Object.DontDestroyOnLoad(EngineHost.FindByPath("Main"));
		EngineHost.LoadScene("CoverPage");
		EngineHost.RunSeconds(1f);
		Console.WriteLine("Loaded: Main, " + EngineHost.CurrentScene);
		string line;
		while ((line = Console.ReadLine()) != null)
		{
			string[] words = line.Trim().Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
			if (words.Length == 0) continue;
			try
			{
				if (!Run(words)) break;
			}
			catch (Exception e)
			{
				Console.WriteLine("error: " + e);
			}
		}
		EngineHost.SendApplicationQuit();
	}

	// The scenes of the game, by the names that GameData.GetSceneName gives, each with its scene manager on its root.
	public static void RegisterScenes()
	{
		EngineHost.RegisterScene("Main", typeof(GameRoot));
		EngineHost.RegisterScene("CoverPage", typeof(GameCoverPageManager));
		EngineHost.RegisterScene("Map", typeof(GameMapSceneManager));
		EngineHost.RegisterScene("Home", typeof(GameRoleSceneManager));
		EngineHost.RegisterScene("Dressup", typeof(GameDressupSceneManager));
		EngineHost.RegisterScene("MakeUp", typeof(GameMakeupSceneManager));
		EngineHost.RegisterScene("Spa", typeof(GameSpaSceneManager));
		EngineHost.RegisterScene("Nail", typeof(GameNailSceneManager));
		EngineHost.RegisterScene("Party", typeof(GamePartySceneManager));
		EngineHost.RegisterScene("PhotoStudio", typeof(GamePhotoSceneManager));
	}

	static bool Run(string[] w)
	{
		switch (w[0])
		{
			case "quit":
				return false;
			case "wait":
				EngineHost.RunSeconds(float.Parse(w[1], CultureInfo.InvariantCulture));
				Console.WriteLine("scene: " + EngineHost.CurrentScene);
				break;
			case "tap":
				GameObject target = Find(w[1]);
				if (w.Length > 2) AddComponent(target, w);
				EngineHost.RunFrames(1);
				EngineHost.Tap(target);
				EngineHost.RunFrames(2);
				Console.WriteLine("tapped " + w[1]);
				break;
			case "drag":
				EngineHost.Drag(Find(w[1]), new Vector2(Num(w[2]), Num(w[3])), new Vector2(Num(w[4]), Num(w[5])), 10);
				Console.WriteLine("dragged " + w[1]);
				break;
			case "show":
				StringBuilder sb = new StringBuilder();
				if (w.Length > 1) Show(Find(w[1]).transform, 0, sb);
				else foreach (GameObject root in EngineHost.Roots()) Show(root.transform, 0, sb);
				Console.Write(sb);
				break;
			default:
				Console.WriteLine("commands: tap PATH [Component field=value ...], drag PATH X1 Y1 X2 Y2, wait SECONDS, show [PATH], quit");
				break;
		}
		return true;
	}

	static float Num(string s) { return float.Parse(s, CultureInfo.InvariantCulture); }

	static GameObject Find(string path)
	{
		GameObject go = EngineHost.FindByPath(path);
		if (go == null) throw new ArgumentException("no object at " + path);
		return go;
	}

	// The component that the scene would hold on a placeholder, with its inspector fields, added as the scene would have.
	static void AddComponent(GameObject go, string[] w)
	{
		Type type = FindType(w[2]);
		if (type == null) throw new ArgumentException("no component " + w[2]);
		Component c = go.GetComponent(type);
		if (c == null) c = go.AddComponent(type);
		for (int i = 3; i < w.Length; i++)
		{
			string[] kv = w[i].Split(new[] { '=' }, 2);
			FieldInfo f = type.GetField(kv[0], BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
			if (f == null) throw new ArgumentException("no field " + kv[0] + " on " + type.Name);
			f.SetValue(c, f.FieldType.IsEnum ? Enum.Parse(f.FieldType, kv[1]) : Convert.ChangeType(kv[1], f.FieldType, CultureInfo.InvariantCulture));
		}
	}

	static Type FindType(string name)
	{
		foreach (Assembly a in new[] { typeof(GameRoot).Assembly, typeof(GameObject).Assembly })
			foreach (Type t in a.GetTypes())
				if ((t.Name == name || t.FullName == name) && typeof(Component).IsAssignableFrom(t)) return t;
		return null;
	}

	static void Show(Transform t, int depth, StringBuilder sb)
	{
		sb.Append(' ', depth * 2).Append(t.gameObject.name);
		if (!t.gameObject.activeSelf) sb.Append(" (inactive)");
		sb.Append(" [");
		Component[] comps = t.gameObject.GetComponents<Component>();
		for (int i = 0; i < comps.Length; i++) sb.Append(i > 0 ? ", " : "").Append(comps[i].GetType().Name);
		sb.Append(']');
		foreach (Component c in comps)
		{
			if (c is Text) sb.Append(" text=\"").Append(((Text)c).text).Append('"');
			if (c is Image && ((Image)c).sprite != null) sb.Append(" sprite=").Append(((Image)c).sprite.name);
			if (c is RawImage && ((RawImage)c).texture != null) sb.Append(" texture=").Append(((RawImage)c).texture.name);
		}
		sb.AppendLine();
		for (int i = 0; i < t.childCount; i++) Show(t.GetChild(i), depth + 1, sb);
	}
}
