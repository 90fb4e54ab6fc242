using UnityEngine;

//the older menu's drop-down list (IMGUI)
public class ComboBox {

	//draws the button and, while open, the list; returns the selected index
	public int List(Rect rect, string buttonText, GUIContent[] listContent, GUIStyle listStyle) {
		return 0;
	}

	public int List(Rect rect, GUIContent buttonContent, GUIContent[] listContent, GUIStyle listStyle) {
		return 0;
	}

	public int GetSelectedItemIndex() {
		return 0;
	}

	public void SetSelectedItemIndex(int index) {
	}

	//true while the list is open
	public bool IsClicked() {
		return false;
	}
}
