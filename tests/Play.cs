using System;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using UnityEngine;
using Xunit;

// The tests share the engine stand-in's one running scene, so they run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>Plays the start on an input script, in a folder of its own for the saved data.</summary>
public class Play
{
	public readonly string folder = Directory.CreateTempSubdirectory("play").FullName;
	public string output;

	public Play Run(string script)
	{
		var writer = new StringWriter();
		Directory.SetCurrentDirectory(folder);
		Engine.Out = writer;
		try { Program.Run(script); }
		finally { Engine.Out = Console.Out; }
		output = writer.ToString();
		return this;
	}

	/// <summary>Saves data as an earlier run would have left it.</summary>
	public Play Saved(params string[] lines)
	{
		File.AppendAllLines(Path.Combine(folder, PlayerPrefs.FileName), lines);
		return this;
	}

	/// <summary>The time of the first printed line that holds text, or -1.</summary>
	public float When(string text)
	{
		var line = output.Split('\n').FirstOrDefault(l => l.Contains(text));
		return line == null ? -1 : float.Parse(line.Trim().Split(' ')[0], System.Globalization.CultureInfo.InvariantCulture);
	}

	public bool Says(string text) => output.Contains(text);
}
