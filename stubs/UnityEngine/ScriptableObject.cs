// Stand-in for the engine's UnityEngine.ScriptableObject: a data asset that gets Awake/OnEnable when created.
using System;

namespace UnityEngine
{
	public class ScriptableObject : Object
	{
		public static T CreateInstance<T>() where T : ScriptableObject => (T)CreateInstance(typeof(T));

		public static ScriptableObject CreateInstance(Type type)
		{
			var instance = CreateInstanceWithoutAwake(type);
			Engine.Awake(instance);
			return instance;
		}

		/// <summary>For the loader: an asset is filled first and woken after (Engine.Awake).</summary>
		public static ScriptableObject CreateInstanceWithoutAwake(Type type)
		{
			var instance = (ScriptableObject)Activator.CreateInstance(type, true);
			instance.name = type.Name;
			return instance;
		}
	}
}
