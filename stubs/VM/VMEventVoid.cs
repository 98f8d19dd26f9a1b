// Stand-in for the VM framework's VMEventVoid: an event asset without an argument, which game code
// raises and listeners (audio, tutorials, achievements) subscribe to.
using System;

namespace VM
{
	public class VMEventVoid : VMSerializableScriptableObject
	{
		public event Action Event;

		public void Invoke() => Event?.Invoke();
	}
}
