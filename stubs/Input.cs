// A stand-in for the game engine: input as the start's input script gives it, and PlayerPrefs kept in a text file.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;

namespace UnityEngine
{
	public enum KeyCode { UpArrow, DownArrow, RightArrow, LeftArrow }

	public static class Input
	{
		static readonly HashSet<string> down = new HashSet<string>();
		static readonly Dictionary<string, float> axes = new Dictionary<string, float>();
		static string[] joysticks = new string[0];

		/// <summary>The button or key goes down for this frame.</summary>
		public static void Press(string name) => down.Add(name);
		public static void SetAxis(string name, float value) => axes[name] = value;
		public static void SetJoysticks(string[] names) => joysticks = names;

		internal static void EndFrame() => down.Clear();

		internal static void Reset()
		{
			down.Clear();
			axes.Clear();
			joysticks = new string[0];
		}

		public static bool GetButtonDown(string buttonName) => down.Contains(buttonName);
		public static bool GetKeyDown(string name) => down.Contains(name);
		public static bool GetKeyDown(KeyCode key) => down.Contains(key.ToString());
		/// <summary>
		/// An axis never set gives 0 here. Unity throws for an axis not set up in its input
		/// settings.
		/// </summary>
		public static float GetAxisRaw(string axisName) => axes.TryGetValue(axisName, out var v) ? v : 0;
		public static string[] GetJoystickNames() => joysticks;
	}

	/// <summary>Saved data, kept in a text file in the working directory and written on each change.</summary>
	public static class PlayerPrefs
	{
		public const string FileName = "playerprefs.txt";
		static readonly Dictionary<string, object> values = new Dictionary<string, object>();

		internal static void Load()
		{
			values.Clear();
			if (!File.Exists(FileName)) return;
			foreach (var line in File.ReadAllLines(FileName))
			{
				var parts = line.Split('\t');
				if (parts.Length != 3) continue;
				values[parts[1]] = parts[0] switch
				{
					"int" => int.Parse(parts[2], CultureInfo.InvariantCulture),
					"float" => float.Parse(parts[2], CultureInfo.InvariantCulture),
					_ => parts[2],
				};
			}
		}

		static void Save()
		{
			File.WriteAllLines(FileName, values.Select(v =>
				$"{(v.Value is int ? "int" : v.Value is float ? "float" : "string")}\t{v.Key}\t{Convert.ToString(v.Value, CultureInfo.InvariantCulture)}"));
		}

		static void Set(string key, object value)
		{
			values[key] = value;
			// This writes on every change, while Unity saves prefs only on quit or
			// PlayerPrefs.Save.
			Save();
			Engine.Print($"saved: {key} = {Convert.ToString(value, CultureInfo.InvariantCulture)}");
		}

		static T Get<T>(string key, T defaultValue) => values.TryGetValue(key, out var v) && v is T t ? t : defaultValue;

		public static void SetInt(string key, int value) => Set(key, value);
		public static void SetFloat(string key, float value) => Set(key, value);
		public static void SetString(string key, string value) => Set(key, value);
		public static int GetInt(string key) => Get(key, 0);
		public static int GetInt(string key, int defaultValue) => Get(key, defaultValue);
		public static float GetFloat(string key) => Get(key, 0f);
		public static float GetFloat(string key, float defaultValue) => Get(key, defaultValue);
		public static string GetString(string key, string defaultValue) => Get(key, defaultValue);

		public static void DeleteAll()
		{
			values.Clear();
			Save();
			Engine.Print("saved data cleared");
		}
	}
}
