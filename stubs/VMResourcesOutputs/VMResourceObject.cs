// Stand-in for the VM framework's VMResourceObject: an asset loaded on demand by its address for the
// holders that asked for it, and released when the last holder lets it go. A sprite loads as a blank
// placeholder named after its address.
using System;
using System.Collections.Generic;
using UnityEngine;
using Object = UnityEngine.Object;

namespace VMResourcesOutputs
{
	[Serializable]
	public class VMResourceObject
	{
		public string Address;

		readonly HashSet<object> Holders = new HashSet<object>();
		Object Loaded;

		public void LoadItem<T>(object holder) where T : Object
		{
			Holders.Add(holder);
			if (!Loaded)
			{
				Loaded = typeof(T) == typeof(Sprite) ? new Sprite { name = Address } : null;
			}
		}

		public T GetLoadedObject<T>() where T : Object => Loaded as T;

		public void ReleaseItem(object holder)
		{
			if (Holders.Remove(holder) && Holders.Count == 0)
			{
				Loaded = null;
			}
		}
	}
}
