// Stand-in for the VM save system's meta data of a save: string keys to string values.
using System.Collections.Generic;

namespace VM
{
	public class VMSerializationSaveDataMeta
	{
		public Dictionary<string, string> Meta = new Dictionary<string, string>();
	}
}
