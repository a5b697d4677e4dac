// The start: registers the game's two scenes, builds them in code as the engine's scene files would, and
// plays them on the engine stand-in from an input script (a file named as the argument, else standard input).
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.EventSystems;

public static class Program
{
	public static int Main(string[] args)
	{
		Run(args.Length > 0 ? File.ReadAllText(args[0]) : Console.In.ReadToEnd());
		return 0;
	}

	/// <summary>Plays the input script from scene Title until end, a quit, or the script's last time.</summary>
	public static void Run(string script)
	{
		var lines = script.Split('\n').Select(l => l.Trim()).Where(l => l != "" && !l.StartsWith("#")).ToList();
		if (lines.Count > 0 && lines[0].StartsWith("seed "))
		{
			UnityEngine.Random.InitState(int.Parse(lines[0].Substring(5)));
			lines.RemoveAt(0);
		}
		var commands = lines.Select(l => l.Split(' ', StringSplitOptions.RemoveEmptyEntries))
			.Select(w => (time: float.Parse(w[0], CultureInfo.InvariantCulture), name: w[1], args: w.Skip(2).ToArray()))
			.OrderBy(c => c.time).ToList();
		Begin();
		int next = 0;
		while (!Engine.quit && next < commands.Count)
		{
			for (; next < commands.Count && commands[next].time <= Engine.clock + 1e-4f; next++)
				if (!Command(commands[next].name, commands[next].args)) return;
			Engine.Frame();
		}
	}

	/// <summary>A new run on scene Title, with the saved data that the working directory holds.</summary>
	public static void Begin()
	{
		Engine.Reset();
		Scenes.Register();
		Engine.LoadScene(0);
	}

	static bool Command(string name, string[] args)
	{
		switch (name)
		{
			case "press": Input.Press(args[0]); break;
			case "axis": Input.SetAxis(args[0], float.Parse(args[1], CultureInfo.InvariantCulture)); break;
			case "joysticks": Input.SetJoysticks(args); break;
			case "select": EventSystem.current.SetSelectedGameObject(GameObject.Find(args[0])); break;
			case "click": EventSystem.Click(GameObject.Find(args[0])); break;
			case "where":
				var found = Engine.Named(args[0]);
				Engine.Print(found == null ? $"where: {args[0]} is not there"
					: $"where: {args[0]} at {(Vector2)found.transform.position} {(found.activeInHierarchy ? "active" : "inactive")}");
				break;
			case "end": Engine.Print("end"); return false;
			default: Engine.Print("unknown command: " + name); break;
		}
		return true;
	}
}
