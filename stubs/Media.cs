// A stand-in for the game engine: the display, camera, sound, animation and renderers. Nothing is drawn or
// heard; what a player would see or hear is printed.
using System.Linq;

namespace UnityEngine
{
	public struct Resolution
	{
		public int width, height;
		public override string ToString() => width + "x" + height;
	}

	/// <summary>A stand-in display with a short list of resolutions.</summary>
	public static class Screen
	{
		public static Resolution[] resolutions => new[]
		{
			new Resolution { width = 1280, height = 720 },
			new Resolution { width = 1600, height = 900 },
			new Resolution { width = 1920, height = 1080 },
		};

		public static Resolution currentResolution { get; private set; } = resolutions[2];

		public static void SetResolution(int width, int height, bool fullscreen)
		{
			currentResolution = new Resolution { width = width, height = height };
			Engine.Print($"screen: {width}x{height} {(fullscreen ? "fullscreen" : "windowed")}");
		}
	}

	public class Camera : Behaviour
	{
		/// <summary>The active camera tagged MainCamera.</summary>
		public static Camera main => Object.FindObjectsOfType<Camera>().FirstOrDefault(c => c.enabled && c.tag == "MainCamera");
	}

	/// <summary>A named placeholder for a sound.</summary>
	public class AudioClip : Object
	{
		public AudioClip(string name) { this.name = name; }
	}

	public class AudioSource : Behaviour
	{
		public AudioClip clip;
		public float volume = 1;
		bool playing, paused;

		public bool isPlaying => playing && !paused;

		public void Play()
		{
			playing = true;
			paused = false;
			Engine.Print($"music: {clip?.name} on {name} at volume {volume:0.##}");
		}

		public void PlayOneShot(AudioClip clip, float volumeScale) =>
			Engine.Print($"sound: {clip?.name} at volume {volume * volumeScale:0.##}");

		public void Pause() => paused = true;
		public void UnPause() => paused = false;
	}

	public class Animator : Behaviour
	{
		public float speed = 1;
		string state;

		/// <summary>Playing the state that is already playing goes on with it.</summary>
		public void Play(string stateName)
		{
			if (stateName == state) return;
			state = stateName;
			Engine.Print($"animation: {name} {stateName}");
		}
		public void StopPlayback() { }
	}

	public class Animation : Behaviour
	{
		/// <summary>The clip that Play with no name plays.</summary>
		public string clip;

		public bool Play() => Play(clip);

		public bool Play(string animation)
		{
			Engine.Print($"animation: {name} {animation}");
			return true;
		}
	}

	/// <summary>A named placeholder for a picture.</summary>
	public class Sprite : Object
	{
		public Sprite(string name) { this.name = name; }
	}

	public class Material
	{
		public void SetTextureOffset(string name, Vector2 offset) { }
	}

	public class Renderer : Component
	{
		public bool enabled = true;
		public Material material = new Material();
	}

	public class SpriteRenderer : Renderer
	{
		public Color color = Color.white;
		public Sprite sprite;
	}

	public class LineRenderer : Renderer
	{
		public float startWidth, endWidth;
		public Color startColor, endColor;
		public bool useWorldSpace = true;
		public int positionCount = 2;
		Vector3[] positions = new Vector3[2];

		public void SetPosition(int index, Vector3 position)
		{
			if (positions.Length < positionCount) System.Array.Resize(ref positions, positionCount);
			positions[index] = position;
		}
	}

	public class ParticleSystem : Component
	{
		public bool isPlaying { get; private set; }
		public void Play() => isPlaying = true;
		public void Stop() => isPlaying = false;
	}
}
