/*
 * Restores the button last recorded in Game_Flow. Whenever the event system ends up with no
 * selection, it reselects the previous one so the menu keeps a selected item.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class Main_Menu : MonoBehaviour {
	private GameObject currentObjectSelected;
	// Use this for initialization
	void Start () {
		if (Game_Flow.lastButtonSelected != null) {
			EventSystem.current.SetSelectedGameObject (Game_Flow.lastButtonSelected);
		}
		currentObjectSelected = EventSystem.current.currentSelectedGameObject;
	}
	
	// Update is called once per frame
	void Update () {
		if(EventSystem.current.currentSelectedGameObject == null) {
			EventSystem.current.SetSelectedGameObject (currentObjectSelected);
		}
		currentObjectSelected = EventSystem.current.currentSelectedGameObject;
	}
}
