// Stand-in for the engine parts that only the Unity 4 shortcuts name so far (.networkView, .animation, .rigidbody, .particleSystem).
namespace UnityEngine
{
	public class NetworkView : Behaviour { }
	public class Animation : Behaviour { }
	public class Rigidbody : Component { }
	public class ParticleSystem : Component { }
}
