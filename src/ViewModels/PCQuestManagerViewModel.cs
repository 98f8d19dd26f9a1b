/*
 * Exposes the quest manager's state to bound UI: filtered quest lists, quest counts, the selected
 * quest, the current story chapter's objective and a quest/notes list switch. Most bindings are
 * computed anew from Model, EventsManager or StoryChaptersManager state on each read, so handlers
 * change fields and then call InvokeEventModelViewChanged so that views re-read them. Selection
 * flows from OnQuestInstanceSelected or OnQuestWindowOpenedWithoutSelectedQuest into
 * SelectedQuest, the quest's IsSelectedInQuestWindow flag and the matching toggle under
 * ToggleGroup. OnEnable and OnDisable subscribe and unsubscribe the open-quests input, and
 * OnDisable clears the selection.
 */
using System.Collections.Generic;
using System.Linq;
using static LocalizationStaticKeys;
using MVVM;
using PC.Actors;
using PC.Buildings;
using PC.Events;
using PC.Extensions;
using PC.GameEvents;
using PC.Quests;
using PC.StoryChapters;
using PC.PCInput;
using UnityEngine;
using UnityEngine.UI;
using VM;
using VM.MVVM;
using Zenject;

namespace PC.ViewModels
{
   public class PCQuestManagerViewModel : MVVMGenericDefaultViewModel<PCQuestManager>
   {
      [Inject]
      PCGameEventsManager EventsManager;

      [SerializeField] 
      PCDerelictEncounterManagerViewModel DerelictEncounterManagerViewModel;
      
      private enum EWindowListType
      {
         Quests,
         Notes
      }
      
      [MVVMBiding]
      public bool ShowQuestListComponents => CurrentlyDisplayedListOnWindow == EWindowListType.Quests;
      [MVVMBiding]
      public bool ShowNotesListComponents => CurrentlyDisplayedListOnWindow == EWindowListType.Notes;

      [MVVMBiding]
      public string CollectedEventsCountString
      {
         get
         {
            // Reads the collected count and the total from the events manager state, so 3
            // collected out of 10 renders as "3/10".
            return $"{EventsManager.GetState().CollectedCollectableEvents.Count}/{EventsManager.GetState().CollectableEventsCount}";
         }
      }

      [MVVMBiding]
      public bool AnyVisitedDerelicts => DerelictEncounterManagerViewModel && !DerelictEncounterManagerViewModel.ActiveDerelictEncounters.IsNullOrEmpty();
      

      

      [MVVMBiding]
      public string ListHeaderString
      {
         get
         {
            // Any list type other than Quests falls through to the notes label.
            if (ShowQuestListComponents)
            {
               return QUESTSPANEL_QuestList_Title.GetTranslationFromId();
            }
            else
            {
               return QUESTSPANEL_Notes_Label.GetTranslationFromId();
            }
         }
      }
      
      EWindowListType CurrentlyDisplayedListOnWindow;
      
      /// <summary>
      /// Casts the raw int straight to the enum, so 0 selects Quests and 1 selects Notes; any other
      /// value leaves both Show bindings false.
      /// </summary>
      public void SetWindowListType(int type)
      {
         CurrentlyDisplayedListOnWindow = (EWindowListType) type;
         InvokeEventModelViewChanged();
      }

      [Inject]
      PCStoryChaptersManager StoryChaptersManager;
      
      [SerializeField]
      private ToggleGroup ToggleGroup;
      
      #region Quests
      [MVVMBiding]
      public IReadOnlyList<PCQuestInstance> ActiveQuests => Model.GetState().ActiveQuestInstances;

      [MVVMBiding]
      public List<PCQuestInstance> ShownMainQuests => Model.GetState().ActiveQuestInstances
         .Where(q => 
            q.ShowOnQuestToolbar && 
            q.Quest.Asset.Data.Type == PCDataQuestsTuple.EType.Main)
         .ToList();
      
      [MVVMBiding]
      public List<PCQuestInstance> ShownSideQuests => Model.GetState().ActiveQuestInstances
         .Where(q =>
            q.ShowOnQuestToolbar && 
            q.Quest.Asset.Data.Type == PCDataQuestsTuple.EType.Side)
         .ToList();

      /// <summary>
      /// Counts only main quests shown on the toolbar; side quests do not affect this value.
      /// </summary>
      [MVVMBiding]
      public bool AnyShownQuests => ShownMainQuests.Count > 0;

      [MVVMBiding]
      public bool NoShownQuests
      {
         get
         {
            // True only when quests exist (active or completed) but no main quest is shown on the
            // toolbar.
            return (CompletedQuests.Count > 0 || ActiveQuests.Count > 0) && !AnyShownQuests;
         }
      }

      [VM.MVVM.MVVMBiding]
      public Dictionary<PCActorInstance, List<PCQuestInstance>> ShownActorsWithQuests
      {
         get
         {
            // Groups toolbar-visible quests by assigned actor, with main quests added before side
            // quests so each actor's list keeps that order.
            Dictionary<PCActorInstance, List<PCQuestInstance>> showActorsWithQuestsDic = new Dictionary<PCActorInstance, List<PCQuestInstance>>();
            
            var shownQuestsWithValidatedActors = Model.GetState()
               .ActiveQuestInstances
               .Where(q => q.ShowOnQuestToolbar && q.Quest.Asset.Data.Type == PCDataQuestsTuple.EType.Main)
               .ToList();

            IEnumerable<PCQuestInstance> shownSideQuestsWithValidatedActors =
               Model.GetState().ActiveQuestInstances.Where(q =>
               q.ShowOnQuestToolbar && q.Quest.Asset.Data.Type == PCDataQuestsTuple.EType.Side);
            
            shownQuestsWithValidatedActors.AddRange(shownSideQuestsWithValidatedActors);

            foreach (PCQuestInstance shownQuest in shownQuestsWithValidatedActors)
            {
               PCActorInstance actorInstance = shownQuest.GetAssignActor();
                  
               // A quest with no assigned actor is logged and left out of the grouping.
               if (!actorInstance)
               {
                  Debug.LogError($"Assigned Actor is NULL in Quest: {shownQuest.Quest.Name}");
                  continue;
               }
               // Example: main Q1 and side Q2 assigned to actor X, side Q3 assigned to Y, gives X
               // mapped to [Q1, Q2] and Y mapped to [Q3].
               if (showActorsWithQuestsDic.ContainsKey(actorInstance))
               {
                  showActorsWithQuestsDic[actorInstance].Add(shownQuest);
               }
               else
               {
                  showActorsWithQuestsDic.Add(actorInstance, new List<PCQuestInstance>() { shownQuest });
               }
            }

            return showActorsWithQuestsDic;
         }
      }

      [MVVMBiding]
      public bool NoShownSideQuests
      {
         get
         {
            return !Model.GetState().ActiveQuestInstances.Any(q => q.ShowOnQuestToolbar && q.Quest.Asset.Data.Type == PCDataQuestsTuple.EType.Side);
         }
      }

      [MVVMBiding]
      public List<PCQuestInstance> CompletedQuests
      {
         get
         {
            List<PCQuestInstance> outList = new List<PCQuestInstance>();
            outList.AddRange(Model.GetState().SucceededQuestInstances);
            // Only the succeeded quests are reversed before failed quests are appended, so
            // succeeded [A, B, C] and failed [D, E] give [C, B, A, D, E].
            outList.Reverse();
            outList.AddRange(Model.GetState().FailedQuestInstances);
            return outList;
         }
      }

      [MVVMBiding]
      public bool AnyCompletedQuests
      {
         get
         {
            return CompletedQuests.Count > 0;
         }
      }

      [MVVMBiding]
      public bool ShowCompletedQuests { get; set; }

      [MVVMBiding]
      public PCQuestInstance SelectedQuest { get; set; }
      
      /// <summary>
      /// Set only in OnQuestInstanceCheckCompleted and cleared only in OnQuestChanged.
      /// </summary>
      [MVVMBiding]
      public bool IsQuestReadyToFinish { get; private set; }
   #endregion

      #region StoryChapter

      [MVVMBiding]
      public bool AnyStoryChapterActive => !ChapterObjectiveText.IsNullOrEmpty();

      [MVVMBiding]
      public string ChapterObjectiveText
      {
         get
         {
            var returnValue = "";
            // Despite its name this holds the current chapter instance, or null when there is
            // none.
            var IsAnyActiveChapter = StoryChaptersManager.GetState().CurrentChapter;
            if (IsAnyActiveChapter != null)
            {
               returnValue+= IsAnyActiveChapter.StoryChapter.Asset.Data.ObjectiveKey.GetTranslationFromId();
            }
            
            return returnValue;
         }
      }

      public void OnEventNonSerializedStoryChapterEventChanged(PCStoryChapterInstance storyChapterInstance)
      {
         InvokeEventModelViewChanged();
      }
      #endregion
      

      void OnQuestChanged(PCQuestInstance questInstance)
      {
         // Defaults the selection to the first active quest when nothing is selected yet.
         if (SelectedQuest == null && !ActiveQuests.IsNullOrEmpty())
         {
            SelectedQuest = ActiveQuests[0];
         }

         // Removing the handler before adding it keeps one subscription per quest instance even
         // when the same quest changes many times.
         questInstance.EventNonSerializedCheckPerformed -= OnQuestInstanceCheckCompleted;
         questInstance.EventNonSerializedCheckPerformed += OnQuestInstanceCheckCompleted;

         // Clears the ready-to-finish flag once no active quest is both hidden from the toolbar
         // and manually returnable.
         if (!ActiveQuests.ToList().Find(q => !q.ShowOnQuestToolbar && q.CanManuallyReturnQuest))
         {
            IsQuestReadyToFinish = false;
         }
         
         // This is true when no active side quest is shown on the toolbar. In that
         // case the first side quest in the active list is made visible.
         if (NoShownSideQuests)
         {
            // Makes the first active side quest visible on the toolbar, so at least one side quest
            // is shown whenever any is active.
            if (!ActiveQuests.Where(qi => qi.Quest.Asset.Data.Type == PCDataQuestsTuple.EType.Side).IsNullOrEmpty())
            {
               ActiveQuests.FirstOrDefault(qi => qi.Quest.Asset.Data.Type == PCDataQuestsTuple.EType.Side).ShowOnQuestToolbar =
                  true;
            }
         }

         InvokeEventModelViewChanged();
      }

      public void OnShowCompletedQuestsToggle(bool toggle)
      {
         ShowCompletedQuests = toggle;
         InvokeEventModelViewChanged();
      }
      
      #region Events
      [SerializeField]
      VMEventVoid EventOpenQuestWindow;
      #endregion

      [Inject]
      IInputManager InputManager;

      void OnEnable()
      {
         InputManager.EventOpenQuestsButtonDown -= OnQuestWindowButtonDown;
         InputManager.EventOpenQuestsButtonDown += OnQuestWindowButtonDown;
      }
      
      public void OnDisable()
      {
         // Clears the quest's own selection flag as well as the reference, so the next opening
         // picks a quest again through OnQuestWindowOpenedWithoutSelectedQuest.
         if (SelectedQuest != null)
         {
            SelectedQuest.IsSelectedInQuestWindow = false;
            SelectedQuest = null;
         }

         // Pairs with the subscription in OnEnable so input does not open the window while this
         // object is disabled.
         InputManager.EventOpenQuestsButtonDown -= OnQuestWindowButtonDown;
      }

      public void Refresh()
      {
         InvokeEventModelViewChanged();
      }

      #region QuestWindow

      public void OnQuestInstanceSelected(PCQuestInstance questInstance = null)
      {
         if (questInstance == null)
            return;

         // Selection is ignored while the notes list is displayed.
         if (CurrentlyDisplayedListOnWindow != EWindowListType.Quests)
         {
            return;
         }

         questInstance.IsSelectedInQuestWindow = true;
         this.SelectedQuest = questInstance;
         this.InvokeEventModelViewChanged();

         // Runs after the change notification so the visible toggle matches the newly selected
         // quest.
         SelectProperQuestToggle(questInstance);
      }

      void SelectProperQuestToggle(PCQuestInstance questInstance)
      {
         if (ToggleGroup)
         {
            // Finds the toggle whose PCQuestInstanceViewModel holds the given quest; if none
            // matches, the toggle states stay as they were.
            foreach (Toggle toggle in ToggleGroup.GetComponentsInChildren<Toggle>())
            {
               PCQuestInstanceViewModel instanceViewModel = toggle.GetComponent<PCQuestInstanceViewModel>();

               if (questInstance && instanceViewModel.QuestInstance == questInstance)
               {
                  var currentSelectedToggle = ToggleGroup.GetFirstActiveToggle();

                  if (currentSelectedToggle)
                  {
                     // SetIsOnWithoutNotify changes toggle state without firing onValueChanged, so
                     // the toggle listeners do not run again for this change.
                     currentSelectedToggle.SetIsOnWithoutNotify(false);
                  }
                  
                  toggle.SetIsOnWithoutNotify(true);
                  return;
               }
            }
         }
      }
      
      public void OnQuestWindowOpenedWithoutSelectedQuest()
      {
       
         if (this.SelectedQuest == null)
         {
            // Picks a default selection from active, then succeeded, then failed quests, taking
            // the first of the first non-empty list.
            if (!Model.GetState().ActiveQuestInstances.IsNullOrEmpty())
            {
               this.SelectedQuest = Model.GetState().ActiveQuestInstances.FirstOrDefault();
            }
            else if (!Model.GetState().SucceededQuestInstances.IsNullOrEmpty())
            {
               this.SelectedQuest = Model.GetState().SucceededQuestInstances.FirstOrDefault();
            }
            else if (!Model.GetState().FailedQuestInstances.IsNullOrEmpty())
            {
               this.SelectedQuest = Model.GetState().FailedQuestInstances.FirstOrDefault();
            }

            // With no quests in any list there is nothing to select or highlight.
            if (this.SelectedQuest == null)
               return;
            
            this.InvokeEventModelViewChanged();
         }


         // Reached both for a fresh default and for an existing selection, so the toggle is
         // re-synced on every opening.
         this.SelectedQuest.IsSelectedInQuestWindow = true;
         
         SelectProperQuestToggle(this.SelectedQuest);
      }

      public void OnQuestInstanceCheckCompleted(PCQuestInstance questInstance)
      {
         // Only a quest hidden from the toolbar that can be returned manually raises the flag;
         // other checks leave it unchanged.
         if (!questInstance.ShowOnQuestToolbar && questInstance.CanManuallyReturnQuest)
         {
            IsQuestReadyToFinish = true;
            InvokeEventModelViewChanged();
         }
         
      }
      
      void OnQuestWindowButtonDown()
      {
         if (this.EventOpenQuestWindow != null)
         {
            // The window opens only when there is at least one active or completed quest to
            // display.
            if(this.ActiveQuests.Count > 0 || CompletedQuests.Count > 0)
               this.EventOpenQuestWindow?.Invoke();
         }
      }

      #endregion

   }
}
