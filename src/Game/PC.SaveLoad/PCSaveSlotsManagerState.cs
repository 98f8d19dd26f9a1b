using System;

namespace PC.SaveLoad
{
	/// <summary>
	/// The save slots: the names of manual saves. A typed name is used trimmed; an empty one becomes the
	/// default name, the prefix and the first number that no save has yet ("Save 3").
	/// </summary>
	[Serializable]
	public class PCSaveSlotsManagerState
	{
		public string DefaultSaveNamePrefix = "Save";

		/// <summary>Given by the manager when it is injected; not saved.</summary>
		[NonSerialized] internal IGameManager GameManager;

		public string GenerateDefaultSaveName()
		{
			int number = 1;
			while (GameManager.IsSaveExist($"{DefaultSaveNamePrefix} {number}")) number++;
			return $"{DefaultSaveNamePrefix} {number}";
		}

		public string GenerateManualSaveName(string saveName) => string.IsNullOrWhiteSpace(saveName) ? GenerateDefaultSaveName() : saveName.Trim();

		/// <summary>A name is valid when it is not blank and no save has it yet.</summary>
		public bool IsNameValid(string saveName) => !string.IsNullOrWhiteSpace(saveName) && !GameManager.IsSaveExist(GenerateManualSaveName(saveName));

		public void ManualSave(string saveName) => GameManager.Save(GenerateManualSaveName(saveName), false);
	}
}
