using System;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.EventSystems;
using Xunit;

// The tests share the engine stand-in's one running scene, so they run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>Plays the start, in a folder of its own for the saved data, and records what it prints.</summary>
public class Play
{
	public readonly string folder;

	/// <summary>A new run; given a folder, it goes on from the data saved there.</summary>
	public Play(string folder = null) => this.folder = folder ?? Directory.CreateTempSubdirectory("play").FullName;
	readonly StringWriter writer = new StringWriter();
	public string output => writer.ToString();

	/// <summary>Runs an input script through the start, as its command line would.</summary>
	public Play Run(string script)
	{
		Directory.SetCurrentDirectory(folder);
		Engine.Out = writer;
		Program.Run(script);
		return this;
	}

	public static string Script(string name) => File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "scripts", name));

	/// <summary>Saves data as an earlier run would have left it: "key=value", a float when it has a point.</summary>
	public Play Saved(params string[] values)
	{
		File.AppendAllLines(Path.Combine(folder, PlayerPrefs.FileName), values.Select(v =>
		{
			var (key, value) = (v.Split('=')[0], v.Split('=')[1]);
			return $"{(value.Contains('.') ? "float" : int.TryParse(value, out _) ? "int" : "string")}\t{key}\t{value}";
		}));
		return this;
	}

	/// <summary>Starts the start on Title and presses on to Scene1; the tutorial is taken as done unless saved otherwise.</summary>
	public Play Scene1(params string[] saved)
	{
		if (!saved.Any(s => s.StartsWith("Tutorial="))) Saved("Tutorial=1");
		Saved(saved);
		Directory.SetCurrentDirectory(folder);
		Engine.Out = writer;
		UnityEngine.Random.InitState(1);
		Program.Begin();
		Seconds(1.1f).Press("Jump").Until("scene loaded: Scene1");
		// The scene's Awake and Start run at the next frame.
		Engine.Frame();
		return this;
	}

	/// <summary>Presses a button or key for one frame.</summary>
	public Play Press(string name)
	{
		Input.Press(name);
		Engine.Frame();
		return this;
	}

	public Play Frames(int frames)
	{
		for (int i = 0; i < frames; i++) Engine.Frame();
		return this;
	}

	public Play Seconds(float seconds)
	{
		for (var end = Engine.clock + seconds; Engine.clock < end && !Engine.quit;) Engine.Frame();
		return this;
	}

	/// <summary>Plays on until text is printed anew.</summary>
	public Play Until(string text, float seconds = 20)
	{
		int from = output.Length;
		for (var end = Engine.clock + seconds; !output.Substring(from).Contains(text); Engine.Frame())
			Assert.True(Engine.clock < end, $"never printed: {text}, after:\n{output.Substring(from)}");
		return this;
	}

	/// <summary>Clicks the button on the active object of that name.</summary>
	public Play Click(string name)
	{
		EventSystem.Click(GameObject.Find(name));
		Engine.Frame();
		return this;
	}

	public Play Select(string name)
	{
		EventSystem.current.SetSelectedGameObject(GameObject.Find(name));
		Engine.Frame();
		return this;
	}

	/// <summary>Starts a normal game from the menu and waits until play has begun.</summary>
	public Play StartGame(string button = "Start") => Click(button).Until("hidden: Menu_Panel");

	/// <summary>Moves the boss up out of the player's way, for tests of the player's own moves.</summary>
	public Play BossAway()
	{
		Put("Boss", 0, 130);
		return this;
	}

	public static GameObject Object(string name) => Engine.Named(name);
	public static T Get<T>(string name) => Object(name).GetComponent<T>();
	public static Vector3 At(string name) => Object(name).transform.position;

	/// <summary>Moves an object, as a test's shortcut for travel that input would take long to do.</summary>
	public static void Put(string name, float x, float y) => Object(name).transform.position = new Vector3(x, y, 0);

	public static T Field<T>(object target, string field) =>
		(T)target.GetType().GetField(field, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic).GetValue(target);

	public bool Says(string text) => output.Contains(text);
	public int Count(string text) => output.Split('\n').Count(l => l.Contains(text));

	/// <summary>The time of the first printed line that holds text, or -1.</summary>
	public float When(string text)
	{
		var line = output.Split('\n').FirstOrDefault(l => l.Contains(text));
		return line == null ? -1 : float.Parse(line.Trim().Split(' ')[0], System.Globalization.CultureInfo.InvariantCulture);
	}

	public string Prefs() => File.ReadAllText(Path.Combine(folder, PlayerPrefs.FileName));
}
