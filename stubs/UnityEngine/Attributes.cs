// Stand-ins for the engine's inspector attributes: they only mark fields for the serializer.
using System;

namespace UnityEngine
{
	/// <summary>On a property it does nothing, as in the engine: only fields are serialized.</summary>
	[AttributeUsage(AttributeTargets.Field | AttributeTargets.Property)]
	public sealed class SerializeField : Attribute
	{
	}

	/// <summary>An inspector header over a field; no effect here.</summary>
	[AttributeUsage(AttributeTargets.Field)]
	public sealed class HeaderAttribute : Attribute
	{
		public HeaderAttribute(string header)
		{
		}
	}
}
