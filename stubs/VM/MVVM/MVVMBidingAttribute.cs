// Stand-in for the VM framework's MVVMBiding attribute: marks a view-model member that views bind to.
using System;

namespace VM.MVVM
{
	[AttributeUsage(AttributeTargets.Class | AttributeTargets.Property | AttributeTargets.Field | AttributeTargets.Method)]
	public class MVVMBidingAttribute : Attribute
	{
	}
}
