// Stand-in for the VM save system's meta reader: lists the saves of the saves folder and reads a
// save's meta without loading the game.
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Zenject;

namespace VM
{
	public class VMReadMetaCommand : VMSerializableScriptableObject
	{
		[Inject] VMSaveLoadSettings Settings;

		/// <summary>Save ids, newest file first; with drop, saves whose meta can't be read are left out.</summary>
		public IEnumerable<string> ListSaves(bool drop = false)
		{
			if (!Directory.Exists(Settings.SavesFolder))
			{
				return Enumerable.Empty<string>();
			}
			var saveIds = new DirectoryInfo(Settings.SavesFolder).GetFiles("*" + Settings.SaveFileExtension)
				.OrderByDescending(file => file.LastWriteTimeUtc).ThenBy(file => file.Name)
				.Select(file => Path.GetFileNameWithoutExtension(file.Name));
			return drop ? saveIds.Where(saveId => Run(saveId) != null).ToList() : saveIds.ToList();
		}

		/// <summary>The save's meta, or null when the file is missing or unreadable.</summary>
		public VMSerializationSaveDataMeta Run(string saveId)
		{
			try
			{
				return VMSerializer.ReadMeta(File.ReadAllText(Settings.GetSavePath(saveId)));
			}
			catch (System.Exception e) when (e is IOException || e is System.Text.Json.JsonException || e is System.FormatException || e is System.UnauthorizedAccessException)
			{
				return null;
			}
		}
	}
}
