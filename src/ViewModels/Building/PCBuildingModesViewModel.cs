/*
 * Fills a dropdown with a building's functions (its modes) and turns the player's choice into a
 * default function override or an index event. Set clears and refills the dropdown from
 * ListForDropdown, then selects DefaultModeOverrideIndex. Every dropdown map is rebuilt by
 * GetModesNames on each property read, with keys counted from 0 in insertion order, so a dropdown
 * option index equals its dictionary key. ListAlsoLockedModes switches between all functions and
 * only unlocked ones. ListOnlyModesUnlockableByTechOrLawTree drops perk-locked modes that no tech
 * tree perk or law unlocks.
 */
using System.Collections.Generic;
using System.Linq;
using PC.Buildings;
using PC.Extensions;
using PC.TechTree;
using TMPro;
using UnityEngine;
using UnityEngine.Events;
using Zenject;

namespace PC.ViewModels.Building
{
    /// <summary>
    /// A view model for the PC game building function (in Add-on window).
    /// </summary>
    public class PCBuildingModesViewModel : VM.MVVM.MVVMGenericDefaultViewModel<PCBuilding>
    {
        [SerializeField] private UnityEvent<int> EventIndexOnDropdownChanged;
        [SerializeField] private TMP_Dropdown ModesDropdown;
        [SerializeField] private bool ListAlsoLockedModes = false;
        [SerializeField] bool ListOnlyModesUnlockableByTechOrLawTree = false;
        [Inject] private PCTechTreeManager TechTreeManager;
        [Inject] private Laws.PCLawManager LawManager;
        [Inject] private ContentLock.PCContentLockManager ContentLockManager;

        public override void Set(PCBuilding model)
        {
            // Returns before base.Set, so without a dropdown the model stays unchanged.
            if (!ModesDropdown)
            {
                return;
            }
            base.Set(model);
            ModesDropdown.ClearOptions();
            ModesDropdown.AddOptions(ListForDropdown);
            // Setting the value without notify keeps this refill from firing the dropdown's
            // value-changed listeners.
            ModesDropdown.SetValueWithoutNotify(DefaultModeOverrideIndex);
        }

        /// <summary>
        /// A single option leaves nothing to choose, so the list shows only with two or more
        /// entries.
        /// </summary>
        [VM.MVVM.MVVMBidingAttribute]
        public bool ShowBuildingModesList => Model && ListForDropdown.IsNullOrEmpty() == false && ListForDropdown.Count > 1;

        /// <summary>
        /// When no entry's id matches the override, FirstOrDefault returns a default pair whose Key
        /// is 0, so the first entry is selected. It is also 0 with no model or no override.
        /// </summary>
        [VM.MVVM.MVVMBidingAttribute]
        public int DefaultModeOverrideIndex => Model && Model.DefaultFunctionOverride ?
            (DictionaryForDropdown.FirstOrDefault(kvp => kvp.Value.id == Model.DefaultFunctionOverride.ID)).Key : 0;
        
        /// <summary>
        /// Determine if the given building mode is locked by a perk or law
        /// and return true or false, plus put this locking perk/law in a given variable.
        /// </summary>
        /// <param name="modeName">the name of the mode we want to check if it is locked</param>
        /// <param name="perkThatUnlocksMode">the perk that unlocks this mode, null if it is not a perk</param>
        /// <param name="lawThatUnlocksMode">the law that unlocks this mode, null if it is not a law</param>
        /// <returns>if the given mode is locked by any perk</returns>
        public bool IsModeLocked(string modeName, out PCTechTreePerk perkThatUnlocksMode, out Laws.PCLaw lawThatUnlocksMode)
        {
            perkThatUnlocksMode = null;
            lawThatUnlocksMode = null;
            // A name that is not in the dropdown yields a default tuple with a null id, and then
            // no function is found unless one has a null ID.
            string functionID = DictionaryForDropdown.Values.FirstOrDefault(v => v.name == modeName).id;
            PCBuildingFunction relatedFunction = Model.Functions.FirstOrDefault(f => f.ID == functionID);
            if (relatedFunction == null)
            {
                return false;
            }
            PCBuildingModeInstance relatedMode = relatedFunction.RelatedBuildingMode;
            
            perkThatUnlocksMode = TechTreeManager.GetState().PerksById.Values.FirstOrDefault(perk => perk is PCTechTreePerkUnlock
                && ((PCTechTreePerkUnlock)perk).GetBuildingModesToUnlock().Contains(relatedMode));

            // The perk or law only fills the out parameters, and the result is always the mode's
            // IsPerkLocked. The law is searched only when no perk is found, so at most one out
            // value is non-null.
            if (perkThatUnlocksMode != null)
            {
                return relatedFunction.RelatedBuildingMode.IsPerkLocked();
            }

            lawThatUnlocksMode = LawManager.GetState().LawsById.Values.FirstOrDefault(
                    law => law.GatherUnlockedBuildingModesFromTrait().Contains(relatedMode));

            return relatedFunction.RelatedBuildingMode.IsPerkLocked();
        }

        /// <summary>
        /// Keys run from 0 without gaps, and skipped functions shift the later ones down. For
        /// example, with A, B, C where B is filtered out, the result is {0: A, 1: C}. A null or
        /// empty list gives an empty dictionary.
        /// </summary>
        public static Dictionary<int, (string id, string name)> GetModesNames(PCTechTreeManager techTreeManager, 
            Laws.PCLawManager lawManager, List<PCBuildingFunction> functionsList, bool listOnlyModesUnlockableByTechOrLawTree = false)
        {
            Dictionary<int, (string, string)> buildingModesNames = new Dictionary<int, (string, string)>();
            if (functionsList.IsNullOrEmpty())
            {
                return buildingModesNames;
            }
            // The first function is always added at key 0, so the filter never removes it.
            buildingModesNames.Add(0, (functionsList[0].ID, functionsList[0].FunctionNameKey.GetTranslationFromId()));
            
            // A separate counter keeps keys contiguous when entries are skipped.
            int insertedFunctionIndex = 1;
            for (int i = 1; i < functionsList.Count; i++)
            {
                if (listOnlyModesUnlockableByTechOrLawTree)
                {
                    PCBuildingModeInstance relatedMode = functionsList[i].RelatedBuildingMode;
                    // Only modes flagged PerkLock are filtered. Every other mode is always listed.
                    if (relatedMode.Asset.Data.PerkLock)
                    {
                        PCTechTreePerk perkToUnlockMode = techTreeManager.GetState().PerksById.Values.FirstOrDefault(
                        perk => perk is PCTechTreePerkUnlock && 
                        ((PCTechTreePerkUnlock)perk).GetBuildingModesToUnlock().Contains(relatedMode));
                        Laws.PCLaw lawToUnlockMode = lawManager.GetState().LawsById.Values.FirstOrDefault(
                            law => law.GatherUnlockedBuildingModesFromTrait().Contains(relatedMode));

                        // Skipped when no law unlocks the mode and either no perk unlocks it or
                        // that perk is not part of the tech tree.
                        if ((!perkToUnlockMode || !perkToUnlockMode.IsPartOfTechTree) && !lawToUnlockMode)
                        {
                            continue;
                        }
                    }
                }

                buildingModesNames.Add(insertedFunctionIndex, (functionsList[i].ID, functionsList[i].FunctionNameKey.GetTranslationFromId()));
                insertedFunctionIndex++;
            }
            return buildingModesNames;
        }

        /// <summary>
        /// True while the law tree demo content lock is not active.
        /// </summary>
        public bool IsLawTreeUnlocked => !ContentLockManager.IsLockTypeActive(ContentLock.PCContentLockManagerState.EContentLockType.PCContentLock_LawTreeDemo);

        /// <summary>
        /// With no model a null list is passed, which yields an empty dictionary.
        /// </summary>
        private Dictionary<int, (string id, string name)> ModesIdToNameDictionary => Model? GetModesNames(TechTreeManager, LawManager, Model.GetUnlockedFunctions, ListOnlyModesUnlockableByTechOrLawTree) : GetModesNames(TechTreeManager, LawManager, null);

        private Dictionary<int, (string id, string name)> AllPossibleModesIdToNameDictionary => Model? GetModesNames(TechTreeManager, LawManager, Model.Functions, ListOnlyModesUnlockableByTechOrLawTree) : GetModesNames(TechTreeManager, LawManager, null);

        /// <summary>
        /// The dictionary and ListForDropdown read the same flag, so keys line up with dropdown
        /// option indices.
        /// </summary>
        private Dictionary<int, (string id, string name)> DictionaryForDropdown => ListAlsoLockedModes ? AllPossibleModesIdToNameDictionary : ModesIdToNameDictionary;
        
        private List<string> ListForDropdown => ListAlsoLockedModes ? AllPossibleModesNames.ToList() : ModesNames.ToList();

        private IEnumerable<string> ModesNames => ModesIdToNameDictionary.Values.Select(v => v.name);
        private IEnumerable<string> AllPossibleModesNames => AllPossibleModesIdToNameDictionary.Values.Select(v => v.name);

        public void OnModeSelected(int index)
        {
            if (Model && DictionaryForDropdown.ContainsKey(index))
            {
                // Searches only unlocked functions, so picking a locked mode listed through
                // ListAlsoLockedModes changes nothing.
                PCBuildingFunction buildingFunction = Model.GetUnlockedFunctions.FirstOrDefault(f => f.ID == DictionaryForDropdown[index].id);

                if(!buildingFunction)
                {
                    return;
                }
                Model.SetDefaultFunctionOverride(buildingFunction);
            }
        }
        
        /// <summary>
        /// Turns a dropdown index into the function's index in Model.Functions, and the two can
        /// differ because filtered keys are compacted. For example, with A, B, C where B is
        /// filtered out, dropdown index 1 is C, so 2 is raised.
        /// </summary>
        public void OnFunctionIndexChanged(int index)
        {
            if (Model && DictionaryForDropdown.ContainsKey(index))
            {
                PCBuildingFunction buildingFunction = Model.Functions.FirstOrDefault(f => f.ID == DictionaryForDropdown[index].id);

                if(!buildingFunction)
                {
                    return;
                }

                int functionIndex = Model.Functions.IndexOf(buildingFunction);
                EventIndexOnDropdownChanged?.Invoke(functionIndex < 0 ? 0 : functionIndex);
            }
        }
    }
}
