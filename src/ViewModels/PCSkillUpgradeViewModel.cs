/*
 * Drives one skill slot on a tribe upgrade screen. Its model is a skill asset paired with the
 * tribe's instance of that skill, and the instance may be absent. Toggling the slot marks it
 * selected and reports the asset and instance through EventSkillSelected, or a null pair on
 * deselect. When the level-up flag turns off, the selection is cleared. The linked upgrade view
 * model's skill-upgraded event plays the stain animation on the matching slot, and its
 * different-tribe event hides the animation. Enabling caches the Toggle and subscribes; disabling
 * unsubscribes and clears the model, flags and toggle.
 */
using PC.Citizens;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using VM;
using VM.MVVM;
using Zenject;

namespace PC.ViewModels
{
    public class PCSkillUpgradeViewModel : MVVMGenericDefaultViewModel<(PCCitizenSkillAsset, PCCitizenSkillInstance)>
    {
        public UnityEvent<KeyValuePair<PCCitizenSkillAsset, PCCitizenSkillInstance>> EventSkillSelected;
        public UnityEvent EventThisSkillUpgraded;

        [Inject]
        private PCCitizenManager CitizenManager;

        [SerializeField]
        private PCTribeUpgradeViewModel UpgradeViewModel;
        [SerializeField]
        private Animator StainAnimator;
        [SerializeField]
        private Sprite SkillLvl1Icon, SkillLvl2Icon, SkillLvl3Icon;

        private Color NormalColor = new Color(1f, 1f, 1f, 1f);
        private Color DisabledColor = new Color(0.5176471f, 0.5137255f, 0.4823529f, 1f);

        private bool _IsDuringLevelUp;
        private bool IsSelected;

        private Toggle Toggle;

        [MVVMBiding]
        public string SkillName => !Model.Item1 ? "" : Model.Item1.GetLocalizedName();

        [MVVMBiding]
        public Sprite SkillIcon => !Model.Item1 ? null : Model.Item1.GetIcon;

        [MVVMBiding]
        public string SkillLevelString => !Model.Item2 ? "" : Model.Item2.GetLevel().ToString();

        /// <summary>
        /// When selected, the icon shows one level above the current one: level 1 shows the level-2
        /// icon and level 2 shows the level-3 icon. Otherwise levels 2 and 3 show their own icons.
        /// No instance, level 0 or any other level falls back to the level-1 icon.
        /// </summary>
        [MVVMBiding]
        public Sprite SkillLevelIcon
        {
            get
            {
                if (Model.Item2)
                {
                    if (IsSelected)
                    {
                        switch (Model.Item2.GetLevel())
                        {
                            case 1:
                                return SkillLvl2Icon;
                            case 2:
                                return SkillLvl3Icon;
                        }
                    }

                    switch (Model.Item2.GetLevel())
                    {
                        case 2:
                            return SkillLvl2Icon;
                        case 3:
                            return SkillLvl3Icon;
                    }
                }

                return SkillLvl1Icon;
            }
        }

        /// <summary>
        /// A selected slot always counts as having the skill; otherwise it needs an instance whose
        /// level and max level are both above zero.
        /// </summary>
        [MVVMBiding]
        public bool HasSkill => IsSelected || Model.Item2 != null && Model.Item2.GetLevel() > 0 && Model.Item2.GetMaxLevel() > 0;

        [MVVMBiding]
        public PCCitizenSkill Skill => !Model.Item2 ? null : Model.Item2.GetSkill();

        [MVVMBiding]
        public PCCitizenSkillAsset SkillAsset => Model.Item1;

        /// <summary>
        /// With no instance the skill is not learned yet, so it counts as levelable.
        /// </summary>
        [MVVMBiding]
        public bool CanBeLeveled => Model.Item2 == null || (Model.Item2.GetLevel() < Model.Item2.GetMaxLevel());

        [MVVMBiding]
        public PCCitizenSkillAsset UnselectedSkillAsset => null;

        /// <summary>
        /// Null without an asset; otherwise the citizen manager's skill is looked up by the asset's
        /// data ID and paired with the instance.
        /// </summary>
        [MVVMBiding]
        public PCCitizenSkillViewModel.SkillData SkillData
        {
            get
            {
                if (Model.Item1 == null)
                {
                    return null;
                }
                else
                {
                    return new PCCitizenSkillViewModel.SkillData(CitizenManager.GetState().SkillsById[Model.Item1.Data.ID], Model.Item2);
                }
            }
        }

        [MVVMBiding]
        public Color SkillIconColor
        {
            get
            {
                // Because && binds tighter than ||, this reads as (learned and not levelable now)
                // or levelable now. For example, an unlearned skill outside level-up gets the
                // disabled colour.
                if (Model.Item2 != null && Model.Item2.GetLevel() > 0 && !CanLevelUp || CanLevelUp)
                {
                    return NormalColor;
                }
                else
                {
                    return DisabledColor;
                }
            }
        }

        [MVVMBiding]
        public Color SkillLevelIconColor
        {
            get
            {
                if (!IsSelected)
                {
                    return new Color(0f, 0f, 0f, 1f);
                }
                else
                {
                    return new Color(0.3058824f, 0.3176471f, 0.1568628f, 1f);
                }
            }
        }

        /// <summary>
        /// Requires level-up mode and either no instance or a level different from the max level.
        /// </summary>
        [MVVMBiding]
        public bool CanLevelUp => IsDuringLevelUp && (Model.Item2 == null || Model.Item2.GetLevel() != Model.Item2.GetMaxLevel());

        [MVVMBiding]
        public bool IsDuringLevelUp
        {
            get => _IsDuringLevelUp;
            set
            {
                // Turning level-up mode off also clears the selection and unchecks the Toggle
                // without notifying its listeners, so no deselection is reported.
                _IsDuringLevelUp = value;
                if (!_IsDuringLevelUp)
                {
                    IsSelected = false;
                    if (Toggle != null)
                    {
                        Toggle.SetIsOnWithoutNotify(false);
                    }
                }
                InvokeEventModelViewChanged();
            }
        }

        protected override bool IsModelNotNull()
        {
            // A model counts as set when the base check passes or a skill asset is present.
            return base.IsModelNotNull() || Model.Item1;
        }

        private void OnEnable()
        {
            // The Toggle is fetched before the early return, so the IsDuringLevelUp setter and
            // OnDisable can reset it even without an upgrade view model.
            Toggle = GetComponent<Toggle>();

            if (!UpgradeViewModel)
            {
                return;
            }

            UpgradeViewModel.EventSkillUpgraded += EventSkillUpgradedHandler;
            UpgradeViewModel.EventDifferentTribeSelected.AddListener(DisableStainAnimation);
        }

        private void OnDisable()
        {
            // The slot is left empty for reuse. Setting isOn, unlike the setter above, notifies
            // the toggle's listeners when the value changes.
            Model = (null, null);
            IsSelected = false;
            _IsDuringLevelUp = false;
            if (Toggle != null)
            {
                Toggle.isOn = false;
            }

            if (!UpgradeViewModel)
            {
                return;
            }

            UpgradeViewModel.EventSkillUpgraded -= EventSkillUpgradedHandler;
            UpgradeViewModel.EventDifferentTribeSelected.RemoveListener(DisableStainAnimation);
        }

        private void DisableStainAnimation()
        {
            if (StainAnimator)
            {
                StainAnimator.gameObject.TrySetActive(false);
            }
        }

        /// <summary>
        /// Upgrades of other skills are ignored. For this slot the stain object is activated and
        /// its animation restarts from normalized time 0.
        /// </summary>
        private void EventSkillUpgradedHandler(PCCitizenSkillAsset skillAsset)
        {
            if(skillAsset != Model.Item1)
            {
                return;
            }

            if (StainAnimator)
            {
                StainAnimator.gameObject.TrySetActive(true);
                StainAnimator.Play("LawNodeStainAnimation", -1, 0);
            }
            EventThisSkillUpgraded?.Invoke();
        }

        /// <summary>
        /// IsSelected changes only after the event fires, so listeners that read this slot during
        /// the event still see the previous state.
        /// </summary>
        public void OnSkillSelected(bool toggle)
        {
            if(toggle)
            {
                EventSkillSelected?.Invoke(new KeyValuePair<PCCitizenSkillAsset, PCCitizenSkillInstance>(Model.Item1, Model.Item2));
            }
            else
            {
                EventSkillSelected?.Invoke(new KeyValuePair<PCCitizenSkillAsset, PCCitizenSkillInstance>(null, null));
            }
            IsSelected = toggle;
            InvokeEventModelViewChanged();
        }
    }
}
