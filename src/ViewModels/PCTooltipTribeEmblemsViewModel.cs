/*
 * Gathers, for a tooltip, each active tribe in the citizen manager's state whose tribe skills
 * include the bound slot's skill, rebuilding the list on every read. IsAnyTribeWithSkill is true
 * when that list is non-empty, and it also rebuilds the list.
 */
using System.Collections.Generic;
using PC.Citizens;
using VM.MVVM;
using Zenject;

namespace PC.ViewModels
{
    public class PCTooltipTribeEmblemsViewModel : MVVMGenericDefaultViewModel<PCCitizenWorkforceSkillSlots>
    {
        [Inject]
        private PCCitizenManager CitizenManager;

        [MVVMBidingAttribute]
        public bool IsAnyTribeWithSkill
        {
            get
            {
                return Tribes.Count > 0;
            }
        }

        [MVVMBidingAttribute]
        public List<PCCitizenTribe> Tribes
        {
            get
            {
                var tribes = new List<PCCitizenTribe>();
                
                foreach (var activeTribe in CitizenManager.GetState().GetActiveTribes())
                {
                    if (activeTribe.TribeSkills.HasSkill(Model.Skill))
                    {
                        tribes.Add(activeTribe);
                    }
                }

                return tribes;
            }
        }
    }
}
