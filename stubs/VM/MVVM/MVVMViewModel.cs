// Stand-in for the VM framework's MVVMViewModel: a component that tells its views when to re-read
// its bindings. Views bind only while IsModelNotNull() holds.
using System;
using UnityEngine;

namespace VM.MVVM
{
	public abstract class MVVMViewModel : MonoBehaviour
	{
		public event Action EventViewModelChanged;

		public void InvokeEventModelViewChanged() => EventViewModelChanged?.Invoke();

		protected abstract bool IsModelNotNull();

		internal bool CanBind() => IsModelNotNull();
	}
}
