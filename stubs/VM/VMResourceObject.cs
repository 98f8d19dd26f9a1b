// Stand-in for the VM framework's on-demand resource (an asset loaded by address, GetPath, while someone
// holds it): LoadItem loads it for an owner, ReleaseItem lets the owner go, and it unloads when nobody holds
// it. The engine's art is not here: a sprite loads as a blank placeholder named after the address.
using System.Collections.Generic;
using UnityEngine;

namespace VM
{
	public class VMResourceObject : ScriptableObject
	{
		[SerializeField] string Address;

		readonly HashSet<object> Owners = new HashSet<object>();
		Object LoadedObject;

		/// <summary>The address the asset is loaded from.</summary>
		public string GetPath => Address;

		public void LoadItem<T>(object owner) where T : Object, new()
		{
			Owners.Add(owner);
			if (LoadedObject == null)
			{
				LoadedObject = new T { name = Address };
			}
		}

		/// <summary>The loaded asset, or null while nobody holds it.</summary>
		public T GetLoadedObject<T>() where T : Object => LoadedObject as T;

		public void ReleaseItem(object owner)
		{
			if (Owners.Remove(owner) && Owners.Count == 0)
			{
				LoadedObject = null;
			}
		}
	}
}
