// Stand-in for the VM save system's save data: the meta and every object of the game, each under its id.
using System.Collections.Generic;
using System.Linq;

namespace VM
{
	public class VMSerializationSaveData : VMSerializationSaveDataMeta
	{
		readonly List<KeyValuePair<string, object>> Entries = new List<KeyValuePair<string, object>>();
		readonly Dictionary<string, object> ById = new Dictionary<string, object>();
		readonly Dictionary<object, string> IdByObject = new Dictionary<object, string>(ReferenceEqualityComparer.Instance);

		public IEnumerable<object> Objects => Entries.Select(entry => entry.Value);

		public IEnumerable<KeyValuePair<string, object>> ObjectsWithIds => Entries;

		public void Add(string id, object value)
		{
			Entries.Add(new KeyValuePair<string, object>(id, value));
			ById[id] = value;
			IdByObject[value] = id;
		}

		public bool TryGetObject(string id, out object value) => ById.TryGetValue(id, out value);

		/// <summary>The id of an object of this save, or null.</summary>
		public string GetId(object value) => value != null && IdByObject.TryGetValue(value, out var id) ? id : null;
	}
}
