// The start's scenes, built in code the way the engine's scene files would hold them. Art and sound are
// named placeholders.
using System.Reflection;
using TMPro;
using UnityEngine;

public static partial class Scenes
{
	public static void Register()
	{
		Engine.AddScene("Title", Title);
		Engine.AddScene("Scene1", Scene1);
	}

	/// <summary>A new object, under parent when one is given.</summary>
	static GameObject Make(string name, Transform parent = null, int layer = 0, string tag = "Untagged")
	{
		var go = new GameObject(name) { layer = layer, tag = tag };
		if (parent != null) go.transform.parent = parent;
		return go;
	}

	/// <summary>Sets a field as the scene file would, private serialized fields too.</summary>
	static T Set<T>(this T component, string field, object value)
	{
		typeof(T).GetField(field, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic).SetValue(component, value);
		return component;
	}

	static void Title()
	{
		var canvas = Make("Canvas");
		var prompt = Make("txtAnyButton", canvas.transform);
		prompt.AddComponent<TextMeshProUGUI>().text = "PRESS ANY BUTTON";
		prompt.SetActive(false);
		var fade = Make("Fade", canvas.transform).AddComponent<Animation>();
		fade.clip = "Fade_In";
		var title = Make("EarlyAccess").AddComponent<EarlyAccess>();
		title.txtAnyButton = prompt;
		title.fadeObjAnim = fade;
	}

	static void Scene1()
	{
	}
}
