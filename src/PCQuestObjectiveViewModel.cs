/*
 * View model for one quest objective row. It colours the row and its text according to the quest
 * state held by the injected quest manager. It also rewrites one sprite tag in the description.
 * Success and failure depend on EventInstance being assigned and on at least one quest being
 * active.
 */
using System.Collections.Generic;
using System.Linq;
using PC.Quests;
using UnityEngine;
using VM.MVVM;
using Zenject;

namespace PC {

    [MVVMBiding]
    public class PCQuestObjectiveViewModel : MVVMGenericDefaultViewModel<PCConditionDescriptionModel> {
        [Inject]
        PCQuestManager QuestManager;

        [SerializeField]
        PCGameEventViewModel EventInstance;

        #region Color

        [SerializeField]
        Color DefaultColor = new Color32(229, 215, 181, 255);

        [SerializeField]
        Color SuccessColor = new Color32(16, 184, 63, 255);

        [SerializeField]
        Color FailColor = new Color32(241, 85, 37, 255);

        [SerializeField]
        Color DefaultTextColor = new Color(0f, 0f, 0f, 255f);

        [SerializeField]
        Color SuccessOrFailTextColor = new Color(255f, 255f, 255f, 255f);
        #endregion

        #region Active Quests

        [MVVMBiding]
        public List<PCQuestInstance> ActiveQuests => new(QuestManager.GetState().ActiveQuestInstances);

        #endregion


        [MVVMBiding]
        public bool IsQuestCompleted =>
            ActiveQuests.IsNullOrEmpty() == false && EventInstance != null && QuestManager.GetState().SucceededQuestInstances.Any(quest => quest.Quest == EventInstance.Event.Quest);
        [MVVMBiding]
        public bool IsQuestFailed =>
            ActiveQuests.IsNullOrEmpty() == false && EventInstance != null && QuestManager.GetState().FailedQuestInstances.Any(quest => quest == EventInstance.QuestInstance);

        [MVVMBiding]
        public Color BackgroundColor {
            get {
                // Fulfilment is checked first, so a quest counted as both succeeded and failed
                // shows the success colour.
                if (IsObjectiveFulfilled) {
                    return SuccessColor;
                }
                if (IsObjectiveFailed) {
                    return FailColor;
                }
                return DefaultColor;
            }
        }

        [MVVMBiding]
        public Color ObjectiveTextColor {
            get {
                if (IsObjectiveFulfilled || IsObjectiveFailed) {
                    return SuccessOrFailTextColor;
                }
                return DefaultTextColor;
            }
        }

        [MVVMBiding]
        public string ObjectiveDescription {
            get {
                // A null model yields an empty string.
                string description = "";
                if (Model != null) {
                    description = Model.ObjectiveDescription;
                }

                // Adds the TextMeshPro tint attribute to the fortitude icon tag, so the icon is
                // drawn in the text colour.
                if (Model != null && Model.ObjectiveDescription.Contains("<sprite name=\"IconFortitude\">")) {
                    description = Model.ObjectiveDescription.Replace("<sprite name=\"IconFortitude\">", "<sprite name=\"IconFortitude\" tint>");
                }
                return description;
            }
        }

        /// <summary>
        /// Requires a model, whereas IsObjectiveFailed does not.
        /// </summary>
        [MVVMBiding]
        public bool IsObjectiveFulfilled => Model != null && IsQuestCompleted;
        [MVVMBiding]
        public bool IsObjectiveNotFulfilled => IsObjectiveFailed == false && IsQuestCompleted == false;
        [MVVMBiding]
        public bool IsObjectiveFailed => IsQuestFailed;
    }
}
