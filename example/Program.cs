// The start: does the engine's part of a run and no more. It points Application.persistentDataPath at a
// folder of its own, puts into each scene the root behaviours that the game's code names for it (the
// scenes themselves are engine assets and are not written), loads the first scene, runs the frame loop
// and delivers typed lines as a player's taps:
//   tap <Component>.<Method> [argument]   calls that handler on the live component
//   frames <n>                            runs n frames
//   show                                  prints the active scenes, the top view controller and every active Text
//   quit                                  ends
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.SceneManagement;

public static class Program
{
	// The root behaviours of each scene, by the names the game's code gives them.
	static readonly Dictionary<string, string[]> SceneRoots = new Dictionary<string, string[]>
	{
		{ "Boot", new[] { "ObbDownloader" } },
		{ "LaunchScene", new[] { "GameController" } },
	};

	static int failures;

	public static int Main(string[] args)
	{
		if (string.IsNullOrEmpty(Environment.GetEnvironmentVariable("UNITY_PERSISTENT_DATA_PATH")))
		{
			string folder = Path.Combine(Path.GetTempPath(), "game-start-" + Environment.ProcessId);
			Directory.CreateDirectory(folder);
			Environment.SetEnvironmentVariable("UNITY_PERSISTENT_DATA_PATH", folder);
		}
		foreach (var scene in SceneRoots)
		{
			string[] roots = scene.Value;
			SceneManager.SceneContent[scene.Key] = () => { foreach (string root in roots) AddRoot(root); };
		}
		SceneManager.LoadScene("Boot");
		EngineLoop.Step(1);

		string line;
		while ((line = Console.In.ReadLine()) != null)
		{
			line = line.Trim();
			if (line.Length == 0 || line.StartsWith("#")) continue;
			Console.WriteLine("> " + line);
			string[] words = line.Split(' ', 3, StringSplitOptions.RemoveEmptyEntries);
			switch (words[0])
			{
				case "tap": Tap(words.Length > 1 ? words[1] : "", words.Length > 2 ? words[2] : null); break;
				case "frames": EngineLoop.Step(words.Length > 1 ? int.Parse(words[1]) : 1); break;
				case "show": Show(); break;
				case "quit": return failures == 0 ? 0 : 1;
				default: Fail("unknown command: " + words[0]); break;
			}
		}
		return failures == 0 ? 0 : 1;
	}

	static void AddRoot(string typeName)
	{
		Type type = Type.GetType(typeName + ", Game");
		if (type == null)
		{
			Console.WriteLine("[start] " + typeName + " is not in the build yet");
			return;
		}
		new GameObject(typeName).AddComponent(type);
	}

	static void Tap(string target, string argument)
	{
		int dot = target.LastIndexOf('.');
		Type type = dot > 0 ? Type.GetType(target.Substring(0, dot) + ", Game") : null;
		MonoBehaviour component = type == null ? null : UnityEngine.Object.FindObjectsOfType<MonoBehaviour>()
			.FirstOrDefault(c => type.IsInstanceOfType(c) && c.isActiveAndEnabled);
		if (component == null)
		{
			Fail("no live component for " + target);
			return;
		}
		string methodName = target.Substring(dot + 1);
		MethodInfo method = type.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)
			.FirstOrDefault(m => m.Name == methodName && m.GetParameters().Length == (argument == null ? 0 : 1));
		if (method == null)
		{
			Fail("no handler " + target + (argument == null ? "()" : "(argument)"));
			return;
		}
		object[] values = argument == null ? new object[0] : new[] { Parse(argument, method.GetParameters()[0].ParameterType) };
		object result = method.Invoke(component, values);
		if (result is IEnumerator routine) component.StartCoroutine(routine);
	}

	static object Parse(string text, Type type)
	{
		if (type.IsEnum) return Enum.Parse(type, text, true);
		return Convert.ChangeType(text, type, System.Globalization.CultureInfo.InvariantCulture);
	}

	static void Show()
	{
		var scenes = new List<string>();
		for (int i = 0; i < SceneManager.sceneCount; i++) scenes.Add(SceneManager.GetSceneAt(i).name);
		Console.WriteLine("scenes: " + string.Join(", ", scenes) + " (active: " + SceneManager.GetActiveScene().name + ")");
		Type navigation = Type.GetType("TSGUI.TSNavigationController, Game");
		if (navigation != null)
		{
			foreach (MonoBehaviour controller in UnityEngine.Object.FindObjectsOfType<MonoBehaviour>().Where(navigation.IsInstanceOfType))
			{
				object top = navigation.GetProperty("TopViewController")?.GetValue(controller);
				if (top != null) Console.WriteLine("top view: " + top.GetType().Name);
			}
		}
		foreach (UnityEngine.UI.Text text in UnityEngine.Object.FindObjectsOfType<UnityEngine.UI.Text>())
		{
			if (text.gameObject.activeInHierarchy && !string.IsNullOrEmpty(text.text))
				Console.WriteLine("text " + text.name + ": " + text.text);
		}
	}

	static void Fail(string message)
	{
		failures++;
		Console.WriteLine("[start] " + message);
	}
}
