// Stand-in for the engine parts that the Unity 4 shortcuts (.audio, .light, .camera...) name.
namespace UnityEngine
{
	public class AudioSource : Behaviour { }
	public class Light : Behaviour { }
	public class Camera : Behaviour { }
	public class NetworkView : Behaviour { }
	public class Animation : Behaviour { }
	public class Collider : Component { }
	public class Rigidbody : Component { }
	public class ParticleSystem : Component { }

	public static class Physics
	{
		internal static void Step(System.Collections.Generic.List<Component> live) { }
	}
}
