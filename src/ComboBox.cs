using UnityEngine;

//the older menu's drop-down list (IMGUI)
public class ComboBox {
	private bool isClickedComboButton = false;
	private int selectedItemIndex = 0;

	//draws the button and, while open, the list; returns the selected index
	public int List(Rect rect, string buttonText, GUIContent[] listContent, GUIStyle listStyle) {
		return List(rect, new GUIContent(buttonText), listContent, listStyle);
	}

	public int List(Rect rect, GUIContent buttonContent, GUIContent[] listContent, GUIStyle listStyle) {
		//any click while the list is open closes it, on the release that the entry buttons answer
		bool done = isClickedComboButton && Input.GetMouseButtonUp(0);

		if(GUI.Button(rect, buttonContent)) {
			isClickedComboButton = true;
		}

		if(isClickedComboButton) {
			//the entries, one under the other below the button
			for(int i = 0; i < listContent.Length; i++) {
				// Entry i's top is one button height per row lower: a height of 20 puts entry 0 at
				// y+20 and entry 2 at y+60.
				if(GUI.Button(new Rect(rect.x, rect.y + rect.height * (i + 1), rect.width, rect.height), listContent[i])) {
					selectedItemIndex = i;
				}
			}
		}

		if(done) {
			isClickedComboButton = false;
		}
		return selectedItemIndex;
	}

	public int GetSelectedItemIndex() {
		return selectedItemIndex;
	}

	/// <summary>
	/// Taken as given, with no range check; List keeps returning it until an entry is clicked.
	/// </summary>
	public void SetSelectedItemIndex(int index) {
		selectedItemIndex = index;
	}

	//true while the list is open
	public bool IsClicked() {
		return isClickedComboButton;
	}
}
