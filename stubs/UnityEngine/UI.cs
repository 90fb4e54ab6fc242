// Stand-in for the UnityEngine.UI namespace, which the menus import but whose types they don't use.
namespace UnityEngine.UI
{
	internal static class Namespace { }
}
