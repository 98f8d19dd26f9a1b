// Stand-in for the VM framework's binding lookup: lists a view model's [MVVMBiding] members with their
// current values, as its views read them. The console player prints what it returns.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace VM.MVVM
{
	public sealed class MVVMBinding
	{
		public string Name;
		public object Value;
		/// <summary>What the getter threw, when it threw.</summary>
		public Exception Error;
	}

	public static class MVVMBindingReader
	{
		/// <summary>The bindings, base class members first; null when the view model has no model to bind.</summary>
		public static List<MVVMBinding> Read(MVVMViewModel viewModel)
		{
			if (!viewModel.CanBind())
			{
				return null;
			}
			var hierarchy = new List<Type>();
			for (var t = viewModel.GetType(); t != typeof(MVVMViewModel); t = t.BaseType) hierarchy.Insert(0, t);
			const BindingFlags flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
			var bindings = new List<MVVMBinding>();
			foreach (var type in hierarchy)
			{
				var members = type.GetFields(flags).Cast<MemberInfo>().Concat(type.GetProperties(flags).Where(p => p.GetIndexParameters().Length == 0))
					.Where(member => member.IsDefined(typeof(MVVMBidingAttribute)));
				foreach (var member in members)
				{
					var binding = new MVVMBinding { Name = member.Name };
					try
					{
						binding.Value = member is FieldInfo field ? field.GetValue(viewModel) : ((PropertyInfo)member).GetValue(viewModel);
					}
					catch (TargetInvocationException e)
					{
						binding.Error = e.InnerException;
					}
					bindings.Add(binding);
				}
			}
			return bindings;
		}
	}
}
