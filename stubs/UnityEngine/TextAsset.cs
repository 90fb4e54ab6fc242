// Stand-in for UnityEngine.TextAsset: a text file of the project, its text set by the host.
namespace UnityEngine
{
	public class TextAsset : Object
	{
		/// <summary>
		/// This is writable here. Unity's text is read-only.
		/// </summary>
		public string text = "";
	}
}
