// The start's scenes, built in code the way the engine's scene files would hold them. Art and sound are
// named placeholders.
using System;
using System.Reflection;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public static partial class Scenes
{
	public static void Register()
	{
		Engine.AddScene("Title", Title);
		Engine.AddScene("Scene1", Scene1);
		LayerMask.SetLayerName(8, "Player");
		LayerMask.SetLayerName(9, "Boss");
		LayerMask.SetLayerName(10, "Hazard");
		LayerMask.SetLayerName(11, "Orb");
		LayerMask.SetLayerName(12, "Stage");
		LayerMask.SetLayerName(13, "Edge");
		// The two players pass through each other.
		Physics2D.IgnoreLayerCollision(8, 8);
	}

	/// <summary>A new object at (x, y), under parent when one is given.</summary>
	static GameObject Make(string name, Transform parent = null, float x = 0, float y = 0, int layer = 0, string tag = "Untagged")
	{
		var go = new GameObject(name) { layer = layer, tag = tag };
		if (parent != null) go.transform.parent = parent;
		go.transform.localPosition = new Vector3(x, y, 0);
		return go;
	}

	static GameObject Hidden(this GameObject go)
	{
		go.SetActive(false);
		return go;
	}

	/// <summary>Sets fields as the scene file would, private serialized ones too: each property of values names one.</summary>
	static T Assign<T>(this T component, object values)
	{
		foreach (var p in values.GetType().GetProperties())
		{
			var f = component.GetType().GetField(p.Name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)
				?? throw new MissingFieldException(component.GetType().Name, p.Name);
			var v = p.GetValue(values);
			f.SetValue(component, v is IConvertible && f.FieldType.IsPrimitive ? Convert.ChangeType(v, f.FieldType) : v);
		}
		return component;
	}

	static BoxCollider2D Box(this GameObject go, float width, float height, bool trigger = false, float x = 0, float y = 0)
	{
		var box = go.AddComponent<BoxCollider2D>();
		box.size = new Vector2(width, height);
		box.offset = new Vector2(x, y);
		box.isTrigger = trigger;
		return box;
	}

	static TextMeshProUGUI Text(string name, Transform parent, string text = "")
	{
		var t = Make(name, parent).AddComponent<TextMeshProUGUI>();
		t.text = text;
		return t;
	}

	/// <summary>A button that runs click when clicked, and select when selected.</summary>
	static GameObject Button(string name, Transform parent, Action click, Action select)
	{
		var go = Make(name, parent);
		go.AddComponent<Button>().onClick.AddListener(click);
		go.AddComponent<EventTrigger>().select.AddListener(select);
		return go;
	}

	static Animation Animation(this GameObject go, string clip)
	{
		var a = go.AddComponent<Animation>();
		a.clip = clip;
		return a;
	}

	static AudioSource Audio(this GameObject go, string clip = null, float volume = 1)
	{
		var a = go.AddComponent<AudioSource>();
		a.clip = clip == null ? null : new AudioClip(clip);
		a.volume = volume;
		return a;
	}

	static void Title()
	{
		var canvas = Make("Canvas");
		var prompt = Make("txtAnyButton", canvas.transform).Hidden();
		prompt.AddComponent<TextMeshProUGUI>().text = "PRESS ANY BUTTON";
		var fade = Make("Fade", canvas.transform).Animation("Fade_In");
		Make("EarlyAccess").AddComponent<EarlyAccess>().Assign(new { txtAnyButton = prompt, fadeObjAnim = fade });
	}
}
