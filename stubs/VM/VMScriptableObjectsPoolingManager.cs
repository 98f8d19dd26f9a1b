// Stand-in for the VM framework's pool of runtime assets: Create<T>(owner) hands out a fresh asset.
using UnityEngine;

namespace VM
{
	public class VMScriptableObjectsPoolingManager
	{
		public static VMScriptableObjectsPoolingManager Instance { get; } = new VMScriptableObjectsPoolingManager();

		public T Create<T>(object owner) where T : ScriptableObject => ScriptableObject.CreateInstance<T>();
	}
}
