// Scene "loading": the loading screen between the menus and the game (a tip and the animated LOADING).
using UnityEngine;

static class LoadingScene
{
	public static void Build()
	{
		GameObject cam = new GameObject("Main Camera", typeof(Camera));
		cam.tag = "MainCamera";
		TextMesh tip = new GameObject("Tip", typeof(TextMesh)).GetComponent<TextMesh>();
		cam.AddComponent<Loading>().tip = tip;
		new GameObject("LoadingText", typeof(TextMesh), typeof(LoadingText));
	}
}
