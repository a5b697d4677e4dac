// A stand-in for the game engine's UI: text, images, buttons, and the event system that selects and clicks them.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	/// <summary>A list of calls made together, such as a button's click.</summary>
	public class UnityEvent
	{
		readonly List<Action> calls = new List<Action>();
		public void AddListener(Action call) => calls.Add(call);
		public void Invoke() { foreach (var call in calls) call(); }
	}
}

namespace UnityEngine.UI
{
	public class Image : Behaviour
	{
		public Sprite sprite;
	}

	public class Button : Behaviour
	{
		public UnityEvent onClick = new UnityEvent();
	}
}

namespace UnityEngine.EventSystems
{
	/// <summary>Holds the event that runs when its object is selected.</summary>
	public class EventTrigger : MonoBehaviour
	{
		public UnityEvent select = new UnityEvent();
	}

	public class EventSystem : MonoBehaviour
	{
		public static EventSystem current { get; private set; }
		public GameObject firstSelectedGameObject;
		GameObject selected;

		public GameObject currentSelectedGameObject => selected;

		void Awake() => current = this;

		void Start() => SetSelectedGameObject(firstSelectedGameObject);

		/// <summary>A new selection runs its select event.</summary>
		public void SetSelectedGameObject(GameObject selected)
		{
			if (selected == this.selected) return;
			this.selected = selected;
			if (selected == null) return;
			Engine.Print("selected: " + selected.name);
			selected.GetComponent<EventTrigger>()?.select.Invoke();
		}

		/// <summary>A Submit press clicks the selected button.</summary>
		void Update()
		{
			if (Input.GetButtonDown("Submit") && selected != null && selected.activeInHierarchy) Click(selected);
		}

		public static void Click(GameObject target)
		{
			var button = target.GetComponent<UI.Button>();
			if (button == null || !button.enabled) return;
			Engine.Print("clicked: " + target.name);
			button.onClick.Invoke();
		}
	}
}

namespace TMPro
{
	public class TMP_Text : UnityEngine.Behaviour
	{
		string shown = "";

		public string text
		{
			get => shown;
			set
			{
				shown = value;
				UnityEngine.Engine.Print($"text: {name} \"{value}\"");
			}
		}
	}

	public class TextMeshProUGUI : TMP_Text { }
}
