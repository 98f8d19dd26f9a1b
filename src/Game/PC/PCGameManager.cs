using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using PC.GameEvents;
using PC.LevelGenerator;
using PC.Mods;
using PC.Statistics;
using UnityEngine;
using VM;
using Zenject;

namespace PC
{
	/// <summary>
	/// The game's IGameManager: the game is ready to play once the scene has started. A save writes every
	/// object of the running game in the world format, with its meta (creation date, autosave flag, map
	/// seed, content checksums); it runs until the end of the frame, and no other save can start meanwhile
	/// nor while a game event is open. A load fills the running game's objects from the save, unless the
	/// save is missing or needs mods that are missing.
	/// </summary>
	public class PCGameManager : MonoBehaviour, IGameManager
	{
		[Inject] VMSerializationSaveData World;
		[Inject] VMSaveLoadSettings Settings;
		[Inject] VMSerializationAssetDatabase AssetDatabase;
		[Inject] PCLevelGeneratorManager LevelManager;
		[Inject] PCGameEventsManager GameEventsManager;
		[Inject] PCModsManager ModsManager;
		[Inject] PCStatisticsManager Statistics;

		bool GameReadyToPlay;
		bool IsSaving;

		public event Action EventGameReadyToPlay;
		public event Action EventBeforeGameSaved;
		public event Action EventAfterGameSaveCompleted;

		public bool IsGameReadyToPlay() => GameReadyToPlay;

		public void RemoveOnGameReadyToPlayListenerIfWasInvoked(Action listener)
		{
			if (GameReadyToPlay)
			{
				EventGameReadyToPlay -= listener;
			}
		}

		void Start()
		{
			GameReadyToPlay = true;
			EventGameReadyToPlay?.Invoke();
		}

		/// <summary>Manual and auto saves follow the same rule here.</summary>
		public bool CanSave(bool isAutoSave) => GameReadyToPlay && !IsSaving && GameEventsManager.GetState().GameEventsSelectionController.CurrentEvent == null;

		public bool IsSaveExist(string saveName) => File.Exists(Settings.GetSavePath(saveName));

		public void Save(string saveName, bool isAutoSave)
		{
			if (IsSaving)
			{
				return;
			}
			IsSaving = true;
			EventBeforeGameSaved?.Invoke();
			StartCoroutine(WriteSaveAtEndOfFrame(saveName, isAutoSave));
		}

		IEnumerator WriteSaveAtEndOfFrame(string saveName, bool isAutoSave)
		{
			yield return new WaitForEndOfFrame();
			var save = new VMSerializationSaveData();
			save.Meta[Settings.MetaKeyCreationDate] = DateTime.Now.Ticks.ToString(CultureInfo.InvariantCulture);
			save.Meta[Settings.MetaKeyAutosave] = isAutoSave.ToString();
			save.Meta[Settings.MetaKeyLevelGeneratorSeed] = LevelManager.CurrentBaseSeed.ToString(CultureInfo.InvariantCulture);
			save.Meta[Settings.QuantityChecksum] = AssetDatabase.QuantityChecksum;
			save.Meta[Settings.TotalChecksum] = AssetDatabase.TotalChecksum;
			foreach (var entry in World.ObjectsWithIds) save.Add(entry.Key, entry.Value);
			Directory.CreateDirectory(Settings.SavesFolder);
			File.WriteAllText(Settings.GetSavePath(saveName), VMSerializer.Write(save));
			IsSaving = false;
			EventAfterGameSaveCompleted?.Invoke();
		}

		public void Load(string saveName)
		{
			var neededMods = new Dictionary<string, Tuple<string, string>>();
			if (!IsSaveExist(saveName) || !ModsManager.AreSaveModsAvailable(saveName, ref neededMods, true))
			{
				return;
			}
			VMSerializer.ReadInto(File.ReadAllText(Settings.GetSavePath(saveName)), World);
		}

		public PCStatisticsManager StatisticsManager() => Statistics;
	}
}
