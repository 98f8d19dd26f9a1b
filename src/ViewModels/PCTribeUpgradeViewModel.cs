/*
 * Drives a tribe's level-up window. It tracks the tribe's experience object, lets the player pick
 * a skill, and commits the first uncommitted experience tier with that skill. Set swaps its
 * experience event handlers from the old experience object to the new one. Both handlers only
 * refresh bindings, and OnDisable unsubscribes and clears the selection. Most bindings read
 * TribeExperience rather than Model, so they need Set to have run with a tribe first.
 * OnSkillToggle and SetCurrentSelectedSkill store the choice, and OnLevelUpButton passes it to
 * LevelUpTribe, which also raises EventSkillUpgraded and plays a splash animation.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using PC.Citizens;
using PC.Citizens.Needs;
using PC.Extensions;
using PC.Traits;
using UnityEngine;
using UnityEngine.Events;
using Zenject;

namespace PC.ViewModels
{
    /// <summary>
    /// A view model for the PC game tribe upgrade window.
    /// </summary>
    public class PCTribeUpgradeViewModel : VM.MVVM.MVVMGenericDefaultViewModel<PCCitizenTribe>
    {
        [SerializeField] private Animator SplashAnimator;

        [Inject] private PCCitizenManager CitizenManager;
        [Inject] private PCTraitsManager TraitsManager;

        /// <summary>
        /// Kept so ClearCallbacks can unsubscribe from the same object that was subscribed to, even
        /// after the model changes.
        /// </summary>
        private PCCitizenTribeExperience TribeExperience;
        private PCCitizenSkillAsset      SelectedSkillAsset;

        public UnityEvent EventDifferentTribeSelected;
        public event Action<PCCitizenSkillAsset> EventSkillUpgraded;

        public override void Set(PCCitizenTribe model)
        {
            // Unsubscribing first stops handlers from piling up when Set is called again,
            // including with the same tribe.
            ClearCallbacks();
            // A null model leaves TribeExperience pointing at the previous tribe's experience.
            if (model)
            {
                TribeExperience = model.TribeExperience;
            }

            // Compared before base.Set, while Model still holds the old tribe.
            if (Model != model)
            {
                EventDifferentTribeSelected?.Invoke();
            }
            
            base.Set(model);

            TribeExperience.EventNonSerializedExperienceValueChanged += OnExperienceValueChanged;
            TribeExperience.EventNonSerializedExperienceTierAchieved += OnExperienceTierAchieved;
        }

        private void OnExperienceValueChanged(PCCitizenTribe _1, int _2)
        {
            InvokeEventModelViewChanged();
        }

        private void OnExperienceTierAchieved(PCCitizenTribeExperienceTier tier)
        {
            InvokeEventModelViewChanged();
        }

        public void LevelUpTribe(PCCitizenSkillAsset skillAsset)
        {
            // With every tier committed, the commit is skipped, but the event still fires and the
            // animation still plays.
            Model.TribeExperience.FirstUncommittedExperienceTier?.Commit(skillAsset.Data.ID);
            EventSkillUpgraded?.Invoke(skillAsset);

            if (SplashAnimator)
            {
                SplashAnimator.gameObject.TrySetActive(true);
                // Layer -1 with normalized time 0 restarts the named state from its beginning on
                // each level-up.
                SplashAnimator.Play("LawStainAnimation", -1, 0);
            }
            InvokeEventModelViewChanged();
        }

        public void SetCurrentSelectedSkill(PCCitizenSkillAsset currentSelectedSkill)
        {
            SelectedSkillAsset = currentSelectedSkill;
            InvokeEventModelViewChanged();
        }

        [VM.MVVM.MVVMBidingAttribute]
        public PCCitizenSkillAsset CurrentSelectedSkillBinding => SelectedSkillAsset;
        
        /// <summary>
        /// Gives one pair per skill asset in the skill set, in set order. The instance is null when
        /// the tribe has no skill of that asset.
        /// </summary>
        [VM.MVVM.MVVMBidingAttribute]
        public List<(PCCitizenSkillAsset, PCCitizenSkillInstance)> SkillsBySkillAssets
        {
            get
            {
                List<(PCCitizenSkillAsset, PCCitizenSkillInstance)> perksByType =
                    new List<(PCCitizenSkillAsset, PCCitizenSkillInstance)>();
                foreach (PCCitizenSkillAsset skillAsset in CitizenManager.CitizenSkillsSet.GetAssets())
                {
                    PCCitizenSkillInstance firstSkill =
                        Model.GetSkills().FirstOrDefault(skill => skill.GetSkill().Asset == skillAsset);

                    var perksByTechTree = (skillAsset, firstSkill);
                    perksByType.Add(perksByTechTree);
                }
                return perksByType;
            }
        }

        [VM.MVVM.MVVMBidingAttribute]
        public bool HasSelectedSkill => SelectedSkillAsset != null;

        [VM.MVVM.MVVMBidingAttribute] public bool ActivateLevelUpButton => CanLevelUp && HasSelectedSkill;
        
        [VM.MVVM.MVVMBidingAttribute] public Color TribeColor => Model.MainColor;
        [VM.MVVM.MVVMBidingAttribute]
        public string Description => !SelectedSkillAsset ? 
            LocalizationStaticKeys.CITIZEN_Tribe_SelectSkillInstruction.GetTranslationFromId() : 
            SelectedSkillAsset.GetLocalizedDescription();

        /// <summary>
        /// Returns localization keys, not translated text.
        /// </summary>
        [VM.MVVM.MVVMBidingAttribute]
        public string LevelUpButtonTextKey => !IsDuringLevelUp
            ? LocalizationStaticKeys.TRIBEWINDOWVIEW_UpgradeSkill_Button
            : LocalizationStaticKeys.TOOLTIPDESCRIPTIONS_TribeViewLevelUpHeader;
        
        /// <summary>
        /// Simply mirrors CanLevelUp.
        /// </summary>
        [VM.MVVM.MVVMBidingAttribute]
        public bool IsDuringLevelUp => CanLevelUp;

        [VM.MVVM.MVVMBidingAttribute]
        public bool IsNotDuringLevelUp => !IsDuringLevelUp;

        public void OnLevelUpButton()
        {
            if (SelectedSkillAsset != null)
            {
                LevelUpTribe(SelectedSkillAsset);
            }
        }
        
        /// <summary>
        /// Always empty, so HasNeeds is always false.
        /// </summary>
        [VM.MVVM.MVVMBidingAttribute]
        public List<PCCitizenNeedAsset> NewHighNeeds => new List<PCCitizenNeedAsset>();
        
        /// <summary>
        /// Maps each trait ID of the first uncommitted tier to its asset, and an unknown ID gives a
        /// null entry. With no uncommitted tier the list is empty.
        /// </summary>
        [VM.MVVM.MVVMBidingAttribute]
        public List<PCTraitAsset> NewTraits => TribeExperience.FirstUncommittedExperienceTier?.TraitIds
            .Select(id => TraitsManager.TraitsSet.GetAssets().FirstOrDefault(asset => asset.Data.ID == id)).ToList()
            ?? new List<PCTraitAsset>();
        
        /// <summary>
        /// The target is the first uncommitted tier's value, or MaxExperienceValue once all tiers
        /// are committed. For example, 120 experience with the next tier at 200 shows "120/200".
        /// </summary>
        [VM.MVVM.MVVMBidingAttribute]
        public string ExperienceValueLabel
        {
            get
            {
                var current = TribeExperience.ExperienceValue;
                var required = (TribeExperience.ExperienceTiers.Find(t => !t.IsCommitted)
                    ?.Tier ?? TribeExperience.MaxExperienceValue);
                return $"{current}/{required}";
            }
        }
        
        [VM.MVVM.MVVMBidingAttribute]
        public string CurrentExperienceLabel => TribeExperience.ExperienceValue.ToString();
        
        /// <summary>
        /// Same target as ExperienceValueLabel with a leading slash, shown next to
        /// CurrentExperienceLabel.
        /// </summary>
        [VM.MVVM.MVVMBidingAttribute]
        public string RequiredExperienceLabel
        {
            get
            {
                var required = (TribeExperience.ExperienceTiers.Find(t => !t.IsCommitted)
                    ?.Tier ?? TribeExperience.MaxExperienceValue);
                return $"/{required}";
            }
        }
        [VM.MVVM.MVVMBidingAttribute]
        public bool HasNeeds => NewHighNeeds.Any(); 
        
        [VM.MVVM.MVVMBidingAttribute]
        public bool HasTraits => NewTraits.Any();
        
        [VM.MVVM.MVVMBidingAttribute]
        public string ExperienceLevelLabel => TribeExperience.ExperienceLevel.ToString();
        
        [VM.MVVM.MVVMBidingAttribute]
        public bool CanLevelUp => TribeExperience.CanLevelUp;
        [VM.MVVM.MVVMBidingAttribute]
        public PCCitizenTribeExperienceTier ExperienceTierToLevelUp => TribeExperience.FirstUncommittedExperienceTier;

        private void OnDisable()
        {
            ClearCallbacks();
            SelectedSkillAsset = null;
        }

        private void ClearCallbacks()
        {
            // Set may not have run yet, so there may be nothing to unsubscribe from.
            if (TribeExperience != null)
            {
                TribeExperience.EventNonSerializedExperienceValueChanged -= OnExperienceValueChanged;
                TribeExperience.EventNonSerializedExperienceTierAchieved -= OnExperienceTierAchieved;
            }
        }

        public void OnSkillToggle(KeyValuePair<PCCitizenSkillAsset, PCCitizenSkillInstance> skill)
        {
            // Only the asset is used, and the instance is ignored.
            SetCurrentSelectedSkill(skill.Key);
        }
    }
}
