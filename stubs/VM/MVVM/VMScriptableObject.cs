// Stand-in for the VM framework's composite asset: a serialized asset made of child assets (a trait and
// the parts it is composed of).
using System.Collections.Generic;

namespace VM.MVVM
{
	public class VMScriptableObject : VMSerializableScriptableObject
	{
		public List<VMScriptableObject> Children = new List<VMScriptableObject>();
	}
}
