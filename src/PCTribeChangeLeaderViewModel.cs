/*
 * Backs a leader-change carousel for one tribe, with the candidate leaders as the model and the
 * tribe taken from the first candidate. Set starts the selection on the tribe's current leader.
 * Clicks and previous/next steps move CandidateSelectedOnCarousel, and the button label and
 * stepping flags are derived from it.
 */
using System.Collections.Generic;
using UnityEngine;
using I2.Loc;
using PC.Audio;
using PC.Citizens;
using PC.Interface.DialogueBox;
using PC.Interface.Widgets.CarouselItems;
using PC.Onboarding;
using PC.Sky;
using PC.World;
using UnityEngine.Rendering;
using UnityEngine.UI;
using VM;
using VM.MVVM;
using DG.Tweening.Core.Easing;
using PC.InputController;
using PC.Utils;
using PC.Widgets;
using TMPro;
using UnityEngine.Serialization;
using UnityEngine.EventSystems;
using VM.Colors;
using UnityEngine.Events;
using Zenject;

public class PCTribeChangeLeaderViewModel : MVVMGenericDefaultViewModel<List<PCCitizenLeader>>
{
    #region Dependencies

    [Inject] private PCCitizenManager CitizenManager;

    #endregion

    [MVVMBiding] public List<PCCitizenLeader> LeaderCandidates => Model;
    [SerializeField] private UnityEvent<int> EventLeaderCandidateSelected;
    public PCCitizenLeader CandidateSelectedOnCarousel;

    [MVVMBiding]
    public bool IsSelectedCandidateNotCurrentCandidate => CandidateSelectedOnCarousel != CurrentLeader;

    [MVVMBiding]
    public string MainButtonLocKey => IsSelectedCandidateNotCurrentCandidate
        ? LocalizationStaticKeys.TRIBEPANEL_ChangeLeader_Button
        : LocalizationStaticKeys.TRIBEPANEL_KeepCurrentLeader_Button;

    [MVVMBiding]
    public bool PreviousCandidateExists => Model.IndexOf(CandidateSelectedOnCarousel) > 0;

    [MVVMBiding]
    public bool NextCandidateExists => Model.IndexOf(CandidateSelectedOnCarousel) < Model.Count - 1;

    /// <summary>
    /// Null for a null or empty model; otherwise the first candidate's tribe stands for all
    /// candidates.
    /// </summary>
    public PCCitizenTribe Tribe => Model.IsNullOrEmpty() ? null : Model[0].Tribe;

    private PCCitizenLeader CurrentLeader => Tribe.TribeLeader;

    /// <summary>
    /// An index at or beyond the count leaves the selection unchanged, but views are notified
    /// either way.
    /// </summary>
    public void OnLeaderClickedOnCarousel(int index)
    {
        if (LeaderCandidates.Count > index)
        {
            CandidateSelectedOnCarousel = LeaderCandidates[index];
        }

        InvokeEventModelViewChanged();
    }

    public override void Set(List<PCCitizenLeader> model)
    {
        base.Set(model);

        CandidateSelectedOnCarousel = Tribe.TribeLeader;
        InvokeEventModelViewChanged();
    }

    public bool IsVMSet()
    {
        return IsSet;
    }

    /// <summary>
    /// Moves one place toward the start and does nothing at index 0; the carousel event and view
    /// notification fire only when a move happens. SelectNextCandidate mirrors this at the end of
    /// the list.
    /// </summary>
    public void SelectPreviousCandidate()
    {
        int currentIndex = Model.IndexOf(CandidateSelectedOnCarousel);
        if (currentIndex > 0)
        {
            CandidateSelectedOnCarousel = Model[currentIndex - 1];
            EventLeaderCandidateSelected?.Invoke(currentIndex - 1);
            InvokeEventModelViewChanged();
        }
    }

    public void SelectNextCandidate()
    {
        int currentIndex = Model.IndexOf(CandidateSelectedOnCarousel);
        if (currentIndex < Model.Count - 1)
        {
            CandidateSelectedOnCarousel = Model[currentIndex + 1];
            EventLeaderCandidateSelected?.Invoke(currentIndex + 1);
            InvokeEventModelViewChanged();
        }
    }
}
