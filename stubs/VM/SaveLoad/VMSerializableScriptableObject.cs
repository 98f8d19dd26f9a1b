// Stand-in for the VM framework's serializable asset base and its generic factory, which creates
// injected assets such as the save commands.
using UnityEngine;
using Zenject;

namespace VM
{
	public class VMSerializableScriptableObject : ScriptableObject
	{
		public class VMGenericFactory
		{
			[Inject] DiContainer Container;

			public T Create<T>() where T : ScriptableObject => (T)Container.Instantiate(typeof(T));
		}
	}
}
