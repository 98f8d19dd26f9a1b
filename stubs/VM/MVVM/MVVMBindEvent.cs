// Stand-in for the VM framework's MVVMBindEvent: a control's binding to a view-model action; InvokeEvent
// runs what it is bound to.
using UnityEngine;
using UnityEngine.Events;

namespace VM.MVVM
{
	public class MVVMBindEvent : MonoBehaviour
	{
		public UnityEvent Event = new UnityEvent();

		public void InvokeEvent() => Event.Invoke();
	}
}
