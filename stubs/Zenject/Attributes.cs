// Stand-ins for Zenject's injection attributes: mark a field, property or method for DiContainer.Inject.
using System;

namespace Zenject
{
	[AttributeUsage(AttributeTargets.Field | AttributeTargets.Property | AttributeTargets.Method | AttributeTargets.Parameter)]
	public class InjectAttribute : Attribute
	{
		public object Id { get; set; }
		public bool Optional { get; set; }
	}

	[AttributeUsage(AttributeTargets.Field | AttributeTargets.Property | AttributeTargets.Parameter)]
	public class InjectOptionalAttribute : InjectAttribute
	{
		public InjectOptionalAttribute() => Optional = true;
	}
}
