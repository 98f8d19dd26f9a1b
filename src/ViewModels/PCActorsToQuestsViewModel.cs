/*
 * Exposes one actor paired with a list of its quests to bound views, splitting the quests into
 * main and side lists that most of the other bound properties derive from. Set releases the
 * character images held for the previous actor, swaps the model, loads images for the new actor
 * and then notifies views. OnEnable and OnDisable repeat that load and release, so the images are
 * held only while the component is active. The filtered lists are rebuilt on every read, so the
 * header, description and first-quest properties each recompute them.
 */
using System.Collections.Generic;
using System.Linq;
using PC.Actors;
using PC.Extensions;
using PC.Quests;
using UnityEngine;

namespace PC.ViewModels
{
    public class PCActorsToQuestsViewModel : VM.MVVM.MVVMGenericDefaultViewModel<KeyValuePair<PCActorInstance, List<PCQuestInstance>>>
    {
        [VM.MVVM.MVVMBiding]
        public PCActorInstance Actor => Model.Key;

        public override void Set(KeyValuePair<PCActorInstance, List<PCQuestInstance>> model)
        {
            // The release has to run before the assignment, because Actor reads Model.Key and
            // after the swap the previous actor could no longer be reached.
            if (Actor != null)
                Actor.Actor.Asset.ReleaseImages(this);
            
            Model = model;
            
            if (Actor != null)
                Actor.Actor.Asset.LoadCharacterImages(this);
            
            InvokeEventModelViewChanged();
        }

        /// <summary>
        /// The model counts as present only when there is an actor and it has at least one quest.
        /// </summary>
        protected override bool IsModelNotNull() => Model.Key != null && !Model.Value.IsNullOrEmpty();

        [VM.MVVM.MVVMBiding]
        public List<PCQuestInstance> ShownMainQuests => Model.Value.Where(q => q.Quest.Asset.Data.Type == PCDataQuestsTuple.EType.Main).ToList();
        [VM.MVVM.MVVMBiding]
        public List<PCQuestInstance> ShownSideQuests => Model.Value.Where(q => q.Quest.Asset.Data.Type == PCDataQuestsTuple.EType.Side).ToList();

        [VM.MVVM.MVVMBiding]
        public Sprite ActorPortrait => Actor ? Actor.Actor.Asset.GetCharacterIcon : null;
        /// <summary>
        /// True only when both lists are non-empty, so the separator sits between two real groups.
        /// </summary>
        [VM.MVVM.MVVMBiding]
        public bool ShowSeparator => ShownMainQuests.Any() && ShownSideQuests.Any();
        [VM.MVVM.MVVMBiding]
        public PCQuestInstance FirstQuestInstanceToOpen
        {
            get
            {
                // Main quests take priority over side quests; the result is null when neither list
                // has entries, for example when every quest has some other type.
                if(ShownMainQuests.Any())
                    return ShownMainQuests.First();
                
                if(ShownSideQuests.Any())
                    return ShownSideQuests.First();
                
                return null;
            }
        }

        [VM.MVVM.MVVMBiding]
        public string ActorsAssignmentsHeader
        {
            get
            {
                Dictionary<string, string> variables = new Dictionary<string, string>();
                variables["ActorName"] = Actor.GetLocalizedName();
                // Only main and side quests are counted, so quests of any other type in the list
                // are left out; 2 main and 1 side give "3".
                variables["QuestsNumber"] = (ShownMainQuests.Count + ShownSideQuests.Count).ToString();
                return LocalizationStaticKeys.TOOLTIPDESCRIPTIONS_ActorsActiveQuestsDescription.GetTranslationFromId(variables);
            }
        }

        [VM.MVVM.MVVMBiding]
        public string ActorsAssignmentsDescription
        {
            get
            {
                System.Text.StringBuilder builder = new System.Text.StringBuilder();

                // i counts the names appended so far across both loops, so a newline goes before
                // every name except the very first; one main and two side quests yield three lines
                // with the main quest first.
                int i = 0;
                foreach (var mainQuest in ShownMainQuests)
                {
                    if (i != 0)
                        builder.Append("\n");
                    
                    builder.Append(mainQuest.Quest.Asset.Data.NameKey.GetTranslationFromId());

                    i++;
                }
                
                foreach (var sideQuest in ShownSideQuests)
                {
                    if (i != 0)
                        builder.Append("\n");
                    
                    builder.Append(sideQuest.Quest.Asset.Data.NameKey.GetTranslationFromId());

                    i++;
                }
                
                return builder.ToString();
            }
        }
        
        private void OnDisable()
        {
            if(Actor != null)
                Actor.Actor.Asset.ReleaseImages(this);
        }

        private void OnEnable()
        {
            if(Actor != null)
                Actor.Actor.Asset.LoadCharacterImages(this);
        }
    }
}
