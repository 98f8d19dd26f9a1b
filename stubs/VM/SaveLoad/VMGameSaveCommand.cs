// Stand-in for the VM save system's save command: here only the removal of a save file.
using System.IO;
using Zenject;

namespace VM
{
	public class VMGameSaveCommand : VMSerializableScriptableObject
	{
		[Inject] VMSaveLoadSettings Settings;

		public void RemoveSave(string saveId)
		{
			string path = Settings.GetSavePath(saveId);
			if (File.Exists(path)) File.Delete(path);
		}
	}
}
