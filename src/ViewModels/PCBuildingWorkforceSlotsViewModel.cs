/*
 * Lists the worker slot types of one building's workforce and keeps them refreshing together. Set
 * stores the building and workforce from the pair, subscribes to the workforce's stop-production
 * event, and cross-wires its skill slot sets. After that, a change in the opened count of any set
 * calls the refresh-only notifier of every other set. Slots turns each set with capacity into a
 * PCWorkerTypeData carrying the cluster's citizen manager, and those become the models of the
 * per-type view models.
 */
using System.Collections.Generic;
using PC.Citizens;
using PC.Traits;

namespace PC.ViewModels
{
    public class PCBuildingWorkforceSlotsViewModel :
        VM.MVVM.MVVMGenericDefaultViewModel<KeyValuePair<PCBuildingInstance, PCCitizenWorkforce>>
    {
        public PCBuildingInstance BuildingInstance { get; set; }

        [VM.MVVM.MVVMBiding] public PCCitizenWorkforce Workforce { get; set; }

        /// <summary>
        /// BuildingInstance and Workforce are assigned before binding, while Model still holds the
        /// previous pair that UnbindFromModel needs.
        /// </summary>
        public override void Set(KeyValuePair<PCBuildingInstance, PCCitizenWorkforce> model)
        {
            BuildingInstance = model.Key;
            Workforce = model.Value;
            BindToModel(model);
            base.Set(model);
        }

        private void BindToModel(KeyValuePair<PCBuildingInstance, PCCitizenWorkforce> model)
        {
            if (model.Value == null)
            {
                return;
            }

            // Compares against the previous workforce, so re-setting the same one keeps the
            // existing subscriptions instead of adding duplicates.
            if (model.Value == Model.Value)
            {
                return;
            }

            // Unbinding uses the old Model.Value; the new workforce is subscribed only after the
            // old wiring is removed.
            UnbindFromModel();
            model.Value.EventNonSerializedStopProductionChanged += Refresh;
            SubscribeWorkforceSlotsForEachOthersChanges(model.Value, true);
        }

        private void UnbindFromModel()
        {
            if (Model.Value == null)
            {
                return;
            }

            Model.Value.EventNonSerializedStopProductionChanged -= Refresh;
            SubscribeWorkforceSlotsForEachOthersChanges(Model.Value, false);
        }

        /// <summary>
        /// A pair counts as set only when both the building and the workforce are present.
        /// </summary>
        protected override bool IsModelNotNull()
        {
            return Model.Key != null && Model.Value != null;
        }

        private void Refresh()
        {
            InvokeEventModelViewChanged();
        }

        private void Refresh(PCCitizenWorkforceSkillSlots skillSlots)
        {
            InvokeEventModelViewChanged();
        }

        [VM.MVVM.MVVMBiding]
        public List<PCWorkerTypeData> Slots
        {
            get
            {
                var slots = new List<PCWorkerTypeData>();                
                // Without a cluster there is no citizen manager to hand to the slot types, so none
                // are listed.
                if (BuildingInstance == null || BuildingInstance.ClusterInfo == null || BuildingInstance.ClusterInfo.Cluster == null)
                {
                    return slots;
                }
                foreach (var slot in Workforce.WorkforceSkillsSlots)
                {
                    // A null slot set stands for the workforce as a whole and uses the workforce's
                    // total slot count; zero-capacity entries are skipped.
                    if ((slot?.MaxSlotsCount ?? Workforce.GetWorkforceSlots()) > 0)
                    {
                        slots.Add(new PCWorkerTypeData(
                            Workforce,
                            BuildingInstance.ClusterInfo.Cluster.ClusterCitizenManager,
                            slot));
                    }
                }

                return slots;
            }
        }

        /// <summary>
        /// Returns every other slot set of the workforce by reference comparison, keeping any null
        /// entries for the caller to skip.
        /// </summary>
        private static List<PCCitizenWorkforceSkillSlots> GetSkillsSlotsExceptSelected(
            PCCitizenWorkforceSkillSlots selectedSlot, PCCitizenWorkforce workforce)
        {
            var result = new List<PCCitizenWorkforceSkillSlots>();

            for (var i = 0; i < workforce.WorkforceSkillsSlots.Count; i++)
            {
                // Another entry equal to the selected one, for example the same set listed twice,
                // would also be excluded.
                if (selectedSlot != workforce.WorkforceSkillsSlots[i])
                {
                    result.Add(workforce.WorkforceSkillsSlots[i]);
                }
            }

            return result;
        }

        /// <summary>
        /// Pairs every non-null slot set with every other one, so three sets produce six
        /// subscriptions. Unsubscribing walks the same pairs, so it must receive the same workforce
        /// with the same slot list that was subscribed.
        /// </summary>
        private void SubscribeWorkforceSlotsForEachOthersChanges(PCCitizenWorkforce pcCitizenWorkforce,
            bool subscribeToEvent)
        {
            var skillsSlots = pcCitizenWorkforce.WorkforceSkillsSlots;
            // With one slot set or none there is no other set to notify.
            if (skillsSlots.Count <= 1)
            {
                return;
            }

            for (var i = 0; i < skillsSlots.Count; i++)
            {
                if (skillsSlots[i] == null)
                {
                    continue;
                }

                var exceptSelected = GetSkillsSlotsExceptSelected(skillsSlots[i], pcCitizenWorkforce);

                for (var j = 0; j < exceptSelected.Count; j++)
                {
                    if (exceptSelected[j] == null)
                    {
                        continue;
                    }

                    // The same loop either adds or removes each pairing, keeping subscribe and
                    // unsubscribe symmetric.
                    if (subscribeToEvent)
                    {
                        skillsSlots[i].EventOpenedSlotsCountChanged +=
                            exceptSelected[j].NotifyOpenedSlotsCountChangedRefreshOnly;
                    }
                    else
                    {
                        skillsSlots[i].EventOpenedSlotsCountChanged -=
                            exceptSelected[j].NotifyOpenedSlotsCountChangedRefreshOnly;
                    }
                }
            }
        }
    }
}
