/*
 * Shows one required skill as an icon, a required level and a colour. The colour is neutral when
 * any active tribe passes HasSufficientSkillLvl for this skill id at the required level. Otherwise
 * it is negative, so an unmet requirement stands out.
 */
using PC.Citizens;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using VM.MVVM;
using Zenject;

namespace PC.ViewModels
{
    public class PCSkillToSkillLevelViewModel : MVVMGenericDefaultViewModel<KeyValuePair<PCCitizenSkill, int>>
    {
        [Inject]
        private PCCitizenManager CitizenManager;

        [Inject]
        private PCUICommonVisualDefinition VisualDefinition;

        [MVVMBiding]
        public Sprite SkillIcon => Model.Key.Asset.GetIcon;

        [MVVMBiding]
        public string SkillLevel => Model.Value.ToString();

        [MVVMBiding]
        public Color SkillColor
        {
            get
            {
                bool anyTribeWithMatchingSkill = CitizenManager.GetActiveTribes().Any(tribe => tribe.TribeSkills.HasSufficientSkillLvl(Model.Key.GetId(), Model.Value));
                if (!anyTribeWithMatchingSkill)
                {
                    return VisualDefinition.NegativeColor;
                }
                else
                {
                    return VisualDefinition.NeutralColor;
                }
            }
        }

        [MVVMBiding]
        public PCCitizenSkillViewModel.SkillData SkillData => new PCCitizenSkillViewModel.SkillData(Model.Key);
    }
}
