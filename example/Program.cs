// The start: does the engine's part of a run and no more. It points Application.persistentDataPath at a
// folder of its own, starts the game server stand-in and points the game at it (GAME_SERVER_URL, unless
// set already), lays the expansion file that the store would have installed, puts into each scene its
// root behaviours (Scenes.cs), loads the first scene, runs the frame loop and delivers typed lines as a
// player's taps:
//   tap <Component>[#n].<Method> [argument]   calls that handler on the live component (#n: the n-th, from 0)
//   frames <n>                                runs n frames
//   show                                      prints the active scenes, the top view controllers and every active Text
//   quit                                      ends
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using TSGUI;
using UnityEngine;
using UnityEngine.SceneManagement;

public static class Program
{
	static int failures;

	public static int Main(string[] args)
	{
		string folder = null;
		if (string.IsNullOrEmpty(Environment.GetEnvironmentVariable("UNITY_PERSISTENT_DATA_PATH")))
		{
			folder = Path.Combine(Path.GetTempPath(), "game-start-" + Environment.ProcessId);
			Directory.CreateDirectory(folder);
			Environment.SetEnvironmentVariable("UNITY_PERSISTENT_DATA_PATH", folder);
		}
		GameServer server = null;
		if (string.IsNullOrEmpty(Environment.GetEnvironmentVariable("GAME_SERVER_URL")))
		{
			server = GameServer.Start();
			Environment.SetEnvironmentVariable("GAME_SERVER_URL", server.Url);
		}
		Scenes.InstallExpansionFile();

		Scenes.Register();
		SceneManager.LoadScene(Scenes.First);
		Frames(1);
		int code = Play();
		server?.Stop();
		if (folder != null) try { Directory.Delete(folder, true); } catch (IOException) { }
		return code;
	}

	static int Play()
	{
		string line;
		while (!Application.QuitCalled && (line = Console.In.ReadLine()) != null)
		{
			line = line.Trim();
			if (line.Length == 0 || line.StartsWith("#")) continue;
			Console.WriteLine("> " + line);
			string[] words = line.Split(' ', 3, StringSplitOptions.RemoveEmptyEntries);
			switch (words[0])
			{
				case "tap": Tap(words.Length > 1 ? words[1] : "", words.Length > 2 ? words[2] : null); break;
				case "frames": Frames(words.Length > 1 ? int.Parse(words[1]) : 1); break;
				case "show": Show(); break;
				case "quit": return failures == 0 ? 0 : 1;
				default: Fail("unknown command: " + words[0]); break;
			}
		}
		return failures == 0 ? 0 : 1;
	}

	// Frames come at the engine's pace (EngineLoop.FrameTime of wall-clock time each), so the game's background
	// work (file reads, the server's answers) takes the frames it would take on a device.
	static void Frames(int count)
	{
		var clock = System.Diagnostics.Stopwatch.StartNew();
		for (int i = 1; i <= count && !Application.QuitCalled; i++)
		{
			EngineLoop.Step(1);
			int ahead = (int)(i * EngineLoop.FrameTime * 1000 - clock.ElapsedMilliseconds);
			if (ahead > 0) System.Threading.Thread.Sleep(ahead);
		}
	}

	static void Tap(string target, string argument)
	{
		int dot = target.LastIndexOf('.');
		string[] name = target.Substring(0, Math.Max(dot, 0)).Split('#');
		Type type = dot > 0 ? typeof(GameController).Assembly.GetTypes().FirstOrDefault(t => t.Name == name[0]) : null;
		MonoBehaviour component = type == null ? null : UnityEngine.Object.FindObjectsOfType<MonoBehaviour>()
			.Where(c => type.IsInstanceOfType(c) && c.isActiveAndEnabled).ElementAtOrDefault(name.Length > 1 && int.TryParse(name[1], out int n) ? n : 0);
		if (component == null)
		{
			Fail("no live component for " + target);
			return;
		}
		MethodInfo method = type.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)
			.FirstOrDefault(m => m.Name == target.Substring(dot + 1) && m.GetParameters().Length == (argument == null ? 0 : 1));
		if (method == null)
		{
			Fail("no handler " + target + (argument == null ? "()" : "(argument)"));
			return;
		}
		try
		{
			object[] values = argument == null ? new object[0] : new[] { Parse(argument, method.GetParameters()[0].ParameterType) };
			if (method.Invoke(component, values) is IEnumerator routine) component.StartCoroutine(routine);
		}
		catch (Exception e)
		{
			Fail((e.InnerException ?? e).ToString());
		}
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
		foreach (TSNavigationController navigation in UnityEngine.Object.FindObjectsOfType<TSNavigationController>())
			if (navigation.TopViewController != null && navigation.TopViewController.GetType() != typeof(TSViewController)) Console.WriteLine("top view: " + navigation.TopViewController.GetType().Name);
		foreach (PopupViewController popup in UnityEngine.Object.FindObjectsOfType<PopupViewController>())
			Console.WriteLine("popup: " + popup.name);
		foreach (UnityEngine.UI.Text text in UnityEngine.Object.FindObjectsOfType<UnityEngine.UI.Text>())
			if (!string.IsNullOrEmpty(text.text)) Console.WriteLine("text " + text.name + ": " + text.text);
	}

	static void Fail(string message)
	{
		failures++;
		Console.WriteLine("[start] " + message);
	}
}
