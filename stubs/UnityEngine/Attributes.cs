// Stand-in for UnityEngine's inspector attributes: markers only, there is no inspector here.
using System;

namespace UnityEngine
{
	[AttributeUsage(AttributeTargets.Field)]
	public sealed class HideInInspector : Attribute { }
}
