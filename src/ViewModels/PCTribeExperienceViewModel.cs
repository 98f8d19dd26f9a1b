/*
 * Turns a tribe's experience data into values the UI can bind to. Set caches the tribe's
 * experience object and subscribes to its value-changed event, its tier-achieved event and each
 * tier's commit event. Every one of these events re-raises the model-view-changed notification, so
 * bound properties are read again. The bound properties are computed on every read from the cached
 * experience object and keep no copies. A tier-achieved event also shows the level-up arrow and
 * plays its animation when a level-up is available. Handlers are removed before rebinding and when
 * the component is disabled.
 */
using PC.Citizens;
using UnityEngine;
using VM.MVVM;
using PC.Commands;
using UnityEngine.UI;
using Zenject;
using PC;
using PC.Extensions;

namespace PC.ViewModels
{
    public class PCTribeExperienceViewModel : MVVMGenericDefaultViewModel<PCCitizenTribe>
    {
        private PCCitizenTribeExperience TribeExperience;
        [SerializeField] private Animator LevelUpAnimation;

        [SerializeField] private GameObject LevelUpArrowObject;

        public override void Set(PCCitizenTribe model)
        {
            // This unsubscribes from the previous tribe's experience while TribeExperience still
            // points at it. After the reassignment below, the old handlers could no longer be
            // detached.
            ClearCallbacks();
            Model = model;
            TribeExperience = Model.TribeExperience;
            // BindCallbacks subscribes nothing while the GameObject is inactive in the hierarchy.
            // A view that is set while hidden gets no live updates from this call.
            BindCallbacks();
            // This only ever hides the arrow. Showing it is left to PlayLevelUpAnimation.
            if (LevelUpArrowObject != null && !CanLevelUp) LevelUpArrowObject.SetActive(false);
            InvokeEventModelViewChanged();
        }

        private void OnExperienceValueChanged(PCCitizenTribe _, int __)
        {
            InvokeEventModelViewChanged();
        }

        private void OnExperienceTierAchieved(PCCitizenTribeExperienceTier _)
        {
            InvokeEventModelViewChanged();
        }
        private void OnExperienceTierEventCommitted(PCCitizenTribeExperienceTier _, string __)
        {
            
            InvokeEventModelViewChanged();
        }

        [MVVMBidingAttribute]
        public int ExperienceValue => TribeExperience.ExperienceValue;
        [MVVMBidingAttribute]
        public string ExperienceValueString => TribeExperience.ExperienceValue.ToString();
        [MVVMBidingAttribute]
        public string ExperienceValueStringForTooltip => TribeExperience.ExperienceValue.ToString()  + (IsMaxLevelReached ? " (" + LocalizationStaticKeys.TRIBEPANEL_MaxLevelShort.GetTranslationFromId() + ")" : "");
        [MVVMBidingAttribute]
        public int MaxExperienceValue => TribeExperience.MaxExperienceValue;
        [MVVMBidingAttribute]
        public int ExperienceLevel => TribeExperience.ExperienceLevel;

        [MVVMBidingAttribute]
        public int MaxExperienceLevel => TribeExperience.MaxExperienceLevel;

        [MVVMBidingAttribute]
        public bool CanLevelUp => TribeExperience.CanLevelUp;

        [MVVMBidingAttribute]
        public PCCitizenTribeExperienceTier ExperienceTierToLevelUp => TribeExperience.FirstUncommittedExperienceTier;
        [MVVMBidingAttribute]
        public PCCitizenTribeExperienceTier CurrentExperienceTier => TribeExperience.ExperienceTiers.Find(t => t.IsCommitted && t.TierIndex == (ExperienceLevel - 1));
        [MVVMBidingAttribute]
        public int RequiredExperienceValue => TribeExperience.ExperienceTiers.Find(t=> !t.IsCommitted)?.Tier ?? TribeExperience.MaxExperienceValue;

        [MVVMBidingAttribute]
        public bool IsMaxLevelReached => ExperienceLevel == MaxExperienceLevel;
        [MVVMBidingAttribute]
        public float ExperienceBarCurrentProgress
        {
            get
            {
                // At max level the bar is full, whatever the values are.
                if (IsMaxLevelReached) return 1f;
                // InverseLerp clamps to the range 0..1. For example, a current tier threshold of
                // 100, a next threshold of 300 and experience of 200 give 0.5. With no current
                // tier, the lower bound is 0.
                return Mathf.InverseLerp(CurrentExperienceTier ? CurrentExperienceTier.Tier : 0, RequiredExperienceValue, ExperienceValue);
            }
        }

        private void OnDisable()
        {
            // Subscriptions are dropped while the component is disabled.
            ClearCallbacks();
        }

        private void ClearCallbacks()
        {
            if (TribeExperience != null)
            {
                TribeExperience.EventNonSerializedExperienceValueChanged -= OnExperienceValueChanged;
                TribeExperience.EventNonSerializedExperienceTierAchieved -= OnExperienceTierAchieved;
                // PlayLevelUpAnimation is a separate subscriber on the same event, so it has to be
                // removed together with the other handler.
                TribeExperience.EventNonSerializedExperienceTierAchieved -= PlayLevelUpAnimation;
                foreach (var tier in TribeExperience.ExperienceTiers)
                {
                    tier.EventCommitted -= OnExperienceTierEventCommitted;
                }
            }
        }

        private void BindCallbacks()
        {
            // Binding requires both an experience object and a GameObject that is active in the
            // hierarchy.
            if (TribeExperience != null && gameObject.activeInHierarchy)
            {
                TribeExperience.EventNonSerializedExperienceValueChanged += OnExperienceValueChanged;
                TribeExperience.EventNonSerializedExperienceTierAchieved += OnExperienceTierAchieved;
                TribeExperience.EventNonSerializedExperienceTierAchieved += PlayLevelUpAnimation;
                foreach (var tier in TribeExperience.ExperienceTiers)
                {
                    tier.EventCommitted += OnExperienceTierEventCommitted;
                }
            }
        }

        public void PlayLevelUpAnimation(PCCitizenTribeExperienceTier _) 
        {
            // Nothing happens when no level-up is available, or when either referenced component
            // is missing or destroyed (Unity's bool check).
            if (CanLevelUp == false || !LevelUpArrowObject || !LevelUpAnimation)
            {
                return;
            }
            LevelUpArrowObject.SetActive(true);
            // This plays the state named LevelUpAnimation on the referenced Animator.
            LevelUpAnimation.Play("LevelUpAnimation");
        }
    }
}
