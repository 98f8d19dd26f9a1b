// Stand-in for the VM save system's asset database: the checksums of the game's content as it was
// loaded. QuantityChecksum covers how many objects of each type the game holds, TotalChecksum which
// objects (type and id); field values (the game's state) count in neither, so every save of a game
// carries the checksums of its content.
using System;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using UnityEngine;
using Zenject;

namespace VM
{
	public class VMSerializationAssetDatabase : ScriptableObject
	{
		public string QuantityChecksum { get; private set; }
		public string TotalChecksum { get; private set; }

		[Inject]
		void Index(VMSerializationSaveData world)
		{
			var objects = world.ObjectsWithIds.Select(entry => (Type: entry.Value.GetType().FullName, Id: entry.Key)).ToList();
			QuantityChecksum = Checksum(objects.GroupBy(o => o.Type).Select(group => group.Key + "=" + group.Count()));
			TotalChecksum = Checksum(objects.Select(o => o.Type + ":" + o.Id));
		}

		static string Checksum(System.Collections.Generic.IEnumerable<string> lines) =>
			Convert.ToHexString(SHA256.HashData(Encoding.UTF8.GetBytes(string.Join("\n", lines.OrderBy(line => line, StringComparer.Ordinal)))), 0, 4);
	}
}
