/*
 * Lists saved games for a save/load screen and runs the save, load, overwrite and delete requests
 * from its buttons. On enable it reads every save name, empties the model and builds cards for the
 * first 20; scrolling near the end of the list adds 4 at a time. Each card is built from a save's
 * metadata. Map screenshot sprites gathered on disable are refilled on the next visit instead of
 * new textures being made. IsSaving is set when a save starts and cleared by the game manager's
 * save-completed event; while it is set, further saves and paging are blocked.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DG.Tweening;
using MVVM.Extensions;
using PC.Extensions;
using PC.Mods;
using PC.SaveLoad;
using Rewired;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using VM;
using VM.MVVM;

namespace PC.ViewModels
{
    public class PCSaveLoadGameViewModel : MVVMGenericDefaultViewModel<List<PCSavedGameModel>>
    {
        /// <summary>
        /// Raised with the mods manager's dictionary, unchanged, when a load needs mods; its
        /// entries are not read here.
        /// </summary>
        [SerializeField]
        private UnityEvent<Dictionary<string, Tuple<string, string>>> EventLoadNotPossibleWithModsNeeded;

        [Zenject.Inject]
        protected VMSerializableScriptableObject.VMGenericFactory GenericFactory;
        [Zenject.Inject]
        public VM.VMSaveLoadSettings Settings;
        [Zenject.Inject]
        public IGameManager GameManager;
        [Zenject.Inject]
        public PCDefaults Defaults;
        [Zenject.Inject]
        private PCSaveSlotsManager SaveSlotsManager;
        [Zenject.Inject]
        private PCModsManager ModsManager;

        /// <summary>
        /// Keyed by texture. It is filled in ReturnVisualsToPool on disable and drained one entry
        /// per card by AddSaveModel. A drained entry belongs to that card alone, so the next Add in
        /// ReturnVisualsToPool meets no duplicate key.
        /// </summary>
        private Dictionary<Texture2D, Sprite> MapScreenshotPool = new Dictionary<Texture2D, Sprite>();

        [MVVMBidingAttribute]
        public List<PCSavedGameModel> Saves => Model;

        public ScrollRect ScrollRect;
        /// <summary>
        /// Save names in the order ListSaves returns them. LoadSaveCount and OnScroll work with
        /// positions in this list, so it is re-read after each delete.
        /// </summary>
        private List<string> SavesList = new List<string>();

        [MVVMBidingAttribute]
        public List<PCSavedGameModel> AutoSaves => Saves.Where(s => s.IsAutoSave || s.IsQuickSave).ToList();
        
        [MVVMBidingAttribute]
        public List<PCSavedGameModel> ManualSaves => Saves.Where(s => !s.IsAutoSave && !s.IsQuickSave).ToList();

        public UnityEvent<string> EventLoadFileName;
        [SerializeField]
        public UnityEvent EventGameSaved;
        [SerializeField]
        private UnityEvent EventBeforeGameSaved;

        #region MonoConfig

        /// <summary>
        /// Set when a save starts and cleared by OnSaveFinished; while it is set, new saves and
        /// paging are refused.
        /// </summary>
        private bool IsSaving;
        /// <summary>
        /// True only while LoadSaveCount runs, so OnScroll does nothing while a batch is being
        /// added.
        /// </summary>
        private bool IsLoadingSaves;
        private VMReadMetaCommand ReadMetaCommand;

        /// <summary>
        /// Order matters: SavesList must be refreshed and Model reset to empty before
        /// LoadSaveCount, which indexes SavesList from the last save in Model.
        /// </summary>
        private void OnEnable()
        {
            // Created on the first enable and kept across disables; OnDestroy destroys it. Unity's
            // bool test also treats a destroyed command as missing.
            if (!ReadMetaCommand)
            {
                ReadMetaCommand = GenericFactory.Create<VMReadMetaCommand>();
            }
            // Added on every enable. OnScroll removes it once every name has a card, and OnDisable
            // removes it too.
            ScrollRect.onValueChanged.AddListener(OnScroll);

            RefreshSavesList();
            Set(new List<PCSavedGameModel>());
            LoadSaveCount(20);
            GameManager.EventBeforeGameSaved += OnEventBeforeGameSaved;
            GameManager.EventAfterGameSaveCompleted += OnSaveFinished;
            ModsManager.EventLoadNotPossibleWithModsNeeded += HandleEventLoadNotPossibleWithModsNeeded;
        }

        private void HandleEventLoadNotPossibleWithModsNeeded(Dictionary<string, Tuple<string, string>> neededModsDictionary)
        {
            EventLoadNotPossibleWithModsNeeded?.Invoke(neededModsDictionary);
        }

        private void OnScroll(Vector2 a)
        {
            // A save in progress, or a batch already being read, blocks paging.
            if (IsLoadingSaves || IsSaving)
            {
                return;
            }
            
            // Stop listening if there are no more saves to load
            if (SavesList.IsNullOrEmpty() || Model.Count == SavesList.Count)
            {
                // Only the next OnEnable subscribes again, and that enable also re-reads the names
                // and restarts from 20 cards.
                ScrollRect.onValueChanged.RemoveListener(OnScroll);
                return;
            }

            // Paging starts once the scrollbar value drops to 0.2; on a default bottom-to-top
            // vertical scrollbar, 0 is the end of the list.
            if (ScrollRect.verticalScrollbar.value <= .2f)
            {
                LoadSaveCount(4);
            }
        }

        /// <summary>
        /// Reads up to value saves starting after the highest index among the saves in Model, so a card
        /// whose save was deleted meanwhile does not send the list back to the top. A save that gave no
        /// card (one that did not parse is logged as corrupted) is read, and logged, again by the next
        /// call when it ended the batch; e.g. with 25 names and the 20 first read, a call with 4 reads
        /// indices 20 to 23.
        /// </summary>
        private void LoadSaveCount(int value)
        {
            IsLoadingSaves = true;
            int totalSaves = SavesList.Count;
            // The start is the highest SavesList index among the cards, plus one. With no cards,
            // DefaultIfEmpty gives -1, so reading starts at 0; cards for names at indices 0, 1 and
            // 4 give a start of 5. A card whose name is no longer listed gives -1 and does not
            // move the start.
            int savesLoaded = Model.Select(save => SavesList.IndexOf(save.SaveName)).DefaultIfEmpty(-1).Max() + 1;

            // Load saves in chunks to avoid freeze while loading a lot of them at once
            for (int i = savesLoaded; i < savesLoaded + value; i++)
            {
                // The last batch may be short: with 25 names and a start of 24, a value of 4 reads
                // only index 24.
                if (i >= totalSaves)
                {
                    break;
                }

                AddSaveModel(SavesList[i]);
            }
            // The view refreshes once per batch, not once per card.
            InvokeEventModelViewChanged();

            IsLoadingSaves = false;
        }

        private void OnDisable()
        {
            ModsManager.EventLoadNotPossibleWithModsNeeded -= HandleEventLoadNotPossibleWithModsNeeded;
            ScrollRect.onValueChanged.RemoveListener(OnScroll);
            GameManager.EventBeforeGameSaved -= OnEventBeforeGameSaved;
            GameManager.EventAfterGameSaveCompleted -= OnSaveFinished;
            // This must run while Model is still set, since it reads each card's sprite before the
            // next line drops the list.
            ReturnVisualsToPool();
            Model = null;
        }

        private void OnDestroy()
        {
            // Destroys the command made in OnEnable.
            DestroyImmediate(ReadMetaCommand);
            ReadMetaCommand = null;

            Model = null;
        }

        #endregion

        #region LogicAndData

        private void ReturnVisualsToPool()
        {
            if (Model == null)
            {
                return;
            }

            // Sprites left from an earlier pass are forgotten first, so only the cards of the
            // current list are pooled.
            MapScreenshotPool.Clear();
            for (int i = 0; i < Model.Count(); i++)
            {
                if (Model[i].MapScreenshot)
                {
                    // Keyed by texture so AddSaveModel can load new image data into it and reuse
                    // the sprite built on it.
                    MapScreenshotPool.Add(Model[i].MapScreenshot.texture, Model[i].MapScreenshot);
                }
            }
        }

        public override void Set(List<PCSavedGameModel> saveList)
        {
            base.Set(saveList);
            // Bindings refresh right after each new list, including the empty one set on enable.
            InvokeEventModelViewChanged();
        }

        public void OnLoadGameButtonClick(PCSavedGameModel saveModel)
        {
            if (saveModel == null)
            {
                Debug.LogWarning("Unable to load game, provided Save Model is null.");
                return;
            }

            // A save that GameManager reports missing is ignored without a warning.
            if (GameManager.IsSaveExist(saveModel.SaveName))
            {
                GameManager.Load(saveModel.SaveName);
            }
        }

        public void OnLoadGameButtonClickForMainMenu(PCSavedGameModel saveModel)
        {
            if (saveModel == null)
            {
                Debug.LogWarning("Unable to load game, provided Save Model is null.");
                return;
            }

            if (GameManager.IsSaveExist(saveModel.SaveName))
            {
                // In the main menu the name is only handed to the listeners of EventLoadFileName
                // instead of being loaded here.
                EventLoadFileName?.Invoke(saveModel.SaveName);
            }
        }

        public void OnDeleteSaveButtonClick(PCSavedGameModel saveModel)
        {
            // Deletes are ignored while the object is hidden or while no model is set, as after
            // OnDisable.
            if (Model == null || !gameObject.activeInHierarchy)
            {
                return;
            }

            if (saveModel == null)
            {
                Debug.LogWarning("Unable to delete save, provided Save Model is null");
                return;
            }

            if (GameManager.IsSaveExist(saveModel.SaveName))
            {
                // A temporary save command removes the file and is destroyed at once.
                var commandRemoveSave = GenericFactory.Create<VM.VMGameSaveCommand>();
                commandRemoveSave.RemoveSave(saveModel.SaveName);
                DestroyImmediate(commandRemoveSave);
                if (Model.Contains(saveModel))
                {
                    Model.Remove(saveModel);
                }
            }

            // The names are re-read even when the save was already missing, so SavesList matches
            // the disk and later paging stays in step with the cards that remain.
            RefreshSavesList();
            InvokeEventModelViewChanged();
        }

        private void RefreshSavesList()
        {
            // Replaces the whole name list; cards already in Model are kept.
            SavesList = ReadMetaCommand.ListSaves().ToList();
        }

        public void OnNewSaveButtonClick(string saveName)
        {
            // The existence check uses the name the slots manager will generate from the entered
            // text, so an entry that maps to an existing save is refused. A refusal is not
            // reported back.
            if (GameManager.CanSave(false) && !GameManager.IsSaveExist(SaveSlotsManager.GetState().GenerateManualSaveName(saveName)) && !IsSaving)
            {
                IsSaving = true;
                SaveSlotsManager.GetState().ManualSave(saveName);
            }
        }

        public void OnOverwriteSaveButtonClick(PCSavedGameModel saveModel)
        {
            // An overwrite needs the target to exist already, the reverse of the new-save check;
            // the save is written under the card's name.
            if (GameManager.CanSave(false) && GameManager.IsSaveExist(saveModel.SaveName) && !IsSaving)
            {
                IsSaving = true;
                GameManager.Save(saveModel.SaveName, false);
            }
        }

        private void AddSaveModel(string save)
        {
            // Used only to size a freshly made texture; LoadImage then resizes the texture to the
            // decoded image.
            Vector2 resolution = Defaults.CommonVisualDefinition.MapScreenshotSize;
            var saveData = ReadMetaCommand.Run(save);
            // Run returns null for a save it cannot read, and that name gets no card.
            if (saveData == null)
            {
                Debug.LogError("Corrupted save: " + save);
                return;
            }

            var saveModel = new PCSavedGameModel();
            // Both the creation date and the autosave flag are required; a save lacking either
            // gets no card and no log entry. The other keys are optional.
            if (saveData.Meta.ContainsKey(Settings.MetaKeyCreationDate) && saveData.Meta.ContainsKey(Settings.MetaKeyAutosave))
            {
                saveModel.SaveName = save;
                // The date is stored as a tick count, so new DateTime(long) restores it exactly.
                saveModel.SaveDate = new DateTime(long.Parse(saveData.Meta[Settings.MetaKeyCreationDate]));
                // In a .NET custom format the / is the current culture's date separator, so the
                // separator shown can differ from a slash.
                saveModel.SaveDateText = saveModel.SaveDate.ToString("dd/MM/yyyy HH:mm");
                saveModel.IsAutoSave = bool.Parse(saveData.Meta[Settings.MetaKeyAutosave]);
                // A missing quicksave key counts as false; a missing checksum or seed shows as
                // N/A.
                saveModel.IsQuickSave = saveData.Meta.TryGetValue(Settings.MetaKeyQuicksave, out var quickSaveMeta) && bool.Parse(quickSaveMeta);
                saveModel.QuantityChecksum = saveData.Meta.TryGetValue(Settings.QuantityChecksum, out var quantityChecksumMeta) ? quantityChecksumMeta : "N/A";
                saveModel.TotalChecksum = saveData.Meta.TryGetValue(Settings.TotalChecksum, out var totalChecksumMeta) ? totalChecksumMeta : "N/A";
                if (!saveData.Meta.ContainsKey(Settings.MetaKeyLevelGeneratorSeed))
                {
                    saveModel.SaveMapSeed = "N/A";
                }
                else
                {
                    saveModel.SaveMapSeed = saveData.Meta[Settings.MetaKeyLevelGeneratorSeed];
                }

                if (saveData.Meta.ContainsKey(Settings.MetaKeyMapScreenshot))
                {
                    // An empty pool means a new texture and sprite are made. Otherwise the first
                    // pooled pair is taken, its texture is refilled with this save's image and its
                    // sprite is reused.
                    if (MapScreenshotPool.IsNullOrEmpty())
                    {
                        var texture = new Texture2D((int)resolution.x, (int)resolution.y);
                        texture.wrapMode = TextureWrapMode.Clamp;
                        texture.LoadImage(Convert.FromBase64String(saveData.Meta[Settings.MetaKeyMapScreenshot]));
                        saveModel.MapScreenshot = Sprite.Create(texture, new Rect(0, 0, texture.width, texture.height), Vector2.zero);
                    }
                    else
                    {
                        // Removing the entry hands the sprite to this card only, so no two cards
                        // share a texture.
                        var pair = MapScreenshotPool.First();
                        MapScreenshotPool.Remove(pair.Key);
                        pair.Key.LoadImage(Convert.FromBase64String(saveData.Meta[Settings.MetaKeyMapScreenshot]));
                        saveModel.MapScreenshot = pair.Value;
                    }
                }
                // A card is added only when the required keys were present, so Model can hold
                // fewer cards than the names read.
                Model.Add(saveModel);
            }
        }

        private void OnSaveFinished()
        {
            // Listeners run before IsSaving clears, so a save started from a listener is still
            // refused.
            EventGameSaved?.Invoke();
            IsSaving = false;
        }

        private void OnEventBeforeGameSaved()
        {
            EventBeforeGameSaved?.Invoke();
        }
        #endregion
    }

    /// <summary>
    /// Data for one card, filled from save metadata in AddSaveModel. SaveName is also the value
    /// matched against SavesList when paging.
    /// </summary>
    public class PCSavedGameModel
    {
        public string SaveName;
        public string SaveDateText;
        public DateTime SaveDate;
        public string SaveMapSeed;
        public bool IsAutoSave;
        public bool IsQuickSave;
        public Sprite MapScreenshot;
        public string QuantityChecksum;
        public string TotalChecksum;
    }
}
