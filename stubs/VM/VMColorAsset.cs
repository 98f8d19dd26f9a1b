// Stand-in for the VM framework's colour asset: a named colour with its variants, the first being the
// main one.
using System.Collections.Generic;
using UnityEngine;

namespace VM
{
	public class VMColorAsset : VMSerializableScriptableObject
	{
		[System.Serializable]
		public class Variant
		{
			public Color Color = Color.white;
		}

		public List<Variant> Variants = new List<Variant>();

		public Variant GetMainVariant() => Variants[0];
	}
}
