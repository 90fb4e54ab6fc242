/*
 * Holds a public, inspector-set array of MenuElement components; it has no behaviour of its own.
 */
using UnityEngine;

public class MenuPage : MonoBehaviour {
	public MenuElement[] menuElements;
}
