// Stand-in for the VM framework's colour library: the named colours of the game's palette (in the
// world, "Colors": {"NAME": "@colour asset"}).
using System.Collections.Generic;

namespace VM
{
	public class VMColorLibrary : VMSerializableScriptableObject
	{
		public Dictionary<string, VMColorAsset> Colors = new Dictionary<string, VMColorAsset>();

		public bool TryGetColor(string colorName, out VMColorAsset colorAsset) => Colors.TryGetValue(colorName, out colorAsset);
	}
}
