// Stand-in for the engine's HideInInspector attribute: hides a field from the inspector; no effect here.
using System;

namespace UnityEngine
{
	[AttributeUsage(AttributeTargets.Field | AttributeTargets.Property)]
	public sealed class HideInInspector : Attribute
	{
	}
}
