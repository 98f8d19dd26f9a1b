// Stand-in for the VM framework's JsonIgnoreSerialization attribute: marks a class that saves leave out.
using System;

namespace VM
{
	[AttributeUsage(AttributeTargets.Class | AttributeTargets.Struct)]
	public class JsonIgnoreSerializationAttribute : Attribute
	{
	}
}
