// Stand-in for the VM save system's settings asset: the saves folder and the meta keys. The console
// player sets SavesFolder from --saves (default "saves" in the working directory).
using System.IO;
using UnityEngine;

namespace VM
{
	public class VMSaveLoadSettings : ScriptableObject
	{
		public string SavesFolder = "saves";
		public string SaveFileExtension = ".json";
		public string MetaKeyCreationDate = "CreationDate";
		public string MetaKeyAutosave = "Autosave";
		public string MetaKeyQuicksave = "Quicksave";
		public string MetaKeyLevelGeneratorSeed = "Seed";
		public string MetaKeyMapScreenshot = "MapScreenshot";
		public string QuantityChecksum = "QuantityChecksum";
		public string TotalChecksum = "TotalChecksum";

		public string GetSavePath(string saveId) => Path.Combine(SavesFolder, saveId + SaveFileExtension);
	}
}
