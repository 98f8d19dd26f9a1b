/*
 * Serves read-only bound values for a game statistics view: unrest, day count, citizen and death
 * totals, up to five tribes and the top one or two supported ideologies. Nothing is cached. Each
 * getter recomputes from the injected managers' current state every time it is read. OnEnable
 * raises the view-changed event so that bindings pull fresh values when the component becomes
 * active. Tribe and ideology items are indexed without bounds checks, so the view must pair each
 * one with its matching Has flag.
 */
using System.Linq;
using UnityEngine;
using Zenject;
using VM.MVVM;
using PC.Citizens;
using PC.GameEvents;
using PC.Statistics;

namespace PC.ViewModels
{
    public class PCGameStatsViewModel : MVVMViewModel
    {
        [Inject] private PCCitizenManager CitizenManager;
        [Inject] private IGameManager GameManager;
        [Inject] private PCGameEventsManager GameEventsManager;
        [Inject] private PCTimeManager TimeManager;

        /// <summary>
        /// The average is cast to int, which truncates toward zero, so 42.9 shows as "42%", not
        /// "43%".
        /// </summary>
        [MVVMBiding] public string AverageUnrestString => $"{(int) (GameManager.StatisticsManager().GetAvarageValue(PCStatisticsManager.StatusticValueType.Unrest))}%";
        [MVVMBiding] public string DaysPassedCount => TimeManager.GetCurrentDay().ToString();
        /// <summary>
        /// Both counts are cumulative totals kept in the citizen manager state, not the number of
        /// citizens currently alive.
        /// </summary>
        [MVVMBiding] public string CitizensCountString => CitizenManager.GetState().CumulativeCitizenCount.ToString();
        [MVVMBiding] public string DeathsCountString => CitizenManager.GetState().CumulativeKilledCitizenCount.ToString();

        /// <summary>
        /// The five Has flags compare CumulativeTribes.Count against 1 through 5. With three
        /// tribes, the one-, two- and three-tribe flags are true and the other two are false.
        /// </summary>
        [MVVMBiding] public bool HasOneTribe => CitizenManager.GetState().CumulativeTribes.Count > 0;
        
        [MVVMBiding] public bool HasTwoTribes => CitizenManager.GetState().CumulativeTribes.Count > 1;
        
        [MVVMBiding] public bool HasThreeTribes => CitizenManager.GetState().CumulativeTribes.Count > 2;
        
        [MVVMBiding] public bool HasFourTribes => CitizenManager.GetState().CumulativeTribes.Count > 3;
        
        [MVVMBiding] public bool HasFiveTribes => CitizenManager.GetState().CumulativeTribes.Count > 4;
        
        /// <summary>
        /// Each of these indexes CumulativeTribes directly, so it is only valid to read when the
        /// matching Has flag is true. With two tribes, reading ThirdTribe indexes past the end.
        /// </summary>
        [MVVMBiding] public PCCitizenTribe FirstTribe => CitizenManager.GetState().CumulativeTribes[0];
        [MVVMBiding] public PCCitizenTribe SecondTribe => CitizenManager.GetState().CumulativeTribes[1];
        [MVVMBiding] public PCCitizenTribe ThirdTribe => CitizenManager.GetState().CumulativeTribes[2];
        [MVVMBiding] public PCCitizenTribe FourthTribe => CitizenManager.GetState().CumulativeTribes[3];
        [MVVMBiding] public PCCitizenTribe FifthTribe => CitizenManager.GetState().CumulativeTribes[4];

        /// <summary>
        /// Shows the full tribe count, which can exceed the five tribes exposed individually above.
        /// </summary>
        [MVVMBiding] public string  TribesCountString => CitizenManager.GetState().CumulativeTribes.Count.ToString();
        
        /// <summary>
        /// True only when the most-supported list is neither null nor empty. This guards the First
        /// ideology name and icon below.
        /// </summary>
        [MVVMBiding] public bool HasOneMostSupportedIdeology => GameEventsManager.GetState().ChoicesStatisticsManager
            .GetMostSupportedIdeology().IsNullOrEmpty() == false;
        
        /// <summary>
        /// Maps the enum value to an IdeologyById key spelled the same as its member name, then
        /// returns that asset's localized name. A missing key or an unlisted enum value gives "".
        /// On an empty list, FirstOrDefault yields the enum's zero value, which may match one of
        /// these cases.
        /// </summary>
        [MVVMBiding] public string FirstMostSupportedIdeologyString => GameEventsManager.GetState().ChoicesStatisticsManager
            .GetMostSupportedIdeology().FirstOrDefault() switch {
                EIdeologyType.Autocracy => CitizenManager.GetState().IdeologyById.ContainsKey("Autocracy") ? 
                    CitizenManager.GetState().IdeologyById["Autocracy"].Asset.GetLocalizedName() : "",
                EIdeologyType.Liberty => CitizenManager.GetState().IdeologyById.ContainsKey("Liberty") ? 
                    CitizenManager.GetState().IdeologyById["Liberty"].Asset.GetLocalizedName() : "",
                EIdeologyType.NewWorld => CitizenManager.GetState().IdeologyById.ContainsKey("NewWorld") ? 
                    CitizenManager.GetState().IdeologyById["NewWorld"].Asset.GetLocalizedName() : "",
                EIdeologyType.OldWorld => CitizenManager.GetState().IdeologyById.ContainsKey("OldWorld") ? 
                    CitizenManager.GetState().IdeologyById["OldWorld"].Asset.GetLocalizedName() : "",
                _ => "",
            };

        /// <summary>
        /// Uses the same mapping as the name above but returns the asset's icon sprite, or null
        /// when the key or case is missing.
        /// </summary>
        [MVVMBiding] public Sprite FirstMostSupportedIdeologyIcon => GameEventsManager.GetState().ChoicesStatisticsManager
            .GetMostSupportedIdeology().FirstOrDefault() switch {
                EIdeologyType.Autocracy => CitizenManager.GetState().IdeologyById.ContainsKey("Autocracy") ? 
                    CitizenManager.GetState().IdeologyById["Autocracy"].Asset.GetIcon : null,
                EIdeologyType.Liberty => CitizenManager.GetState().IdeologyById.ContainsKey("Liberty") ? 
                    CitizenManager.GetState().IdeologyById["Liberty"].Asset.GetIcon : null,
                EIdeologyType.NewWorld => CitizenManager.GetState().IdeologyById.ContainsKey("NewWorld") ? 
                    CitizenManager.GetState().IdeologyById["NewWorld"].Asset.GetIcon : null,
                EIdeologyType.OldWorld => CitizenManager.GetState().IdeologyById.ContainsKey("OldWorld") ? 
                    CitizenManager.GetState().IdeologyById["OldWorld"].Asset.GetIcon : null,
                 _ => null,
            };

        /// <summary>
        /// The Second name and icon index element 1 directly, so they require this flag to be true,
        /// meaning at least two entries are in the list.
        /// </summary>
        [MVVMBiding] public bool HasSecondMostSupportedIdeology =>
            GameEventsManager.GetState().ChoicesStatisticsManager.GetMostSupportedIdeology().Count > 1;

        /// <summary>
        /// Follows the same key lookup as the first ideology, but for index 1. The list is fetched
        /// again on each read rather than reused.
        /// </summary>
        [MVVMBiding] public string SecondMostSupportedIdeologyString => GameEventsManager.GetState().ChoicesStatisticsManager
            .GetMostSupportedIdeology()[1] switch {
                EIdeologyType.Autocracy => CitizenManager.GetState().IdeologyById.ContainsKey("Autocracy") ? 
                    CitizenManager.GetState().IdeologyById["Autocracy"].Asset.GetLocalizedName() : "",
                EIdeologyType.Liberty => CitizenManager.GetState().IdeologyById.ContainsKey("Liberty") ? 
                    CitizenManager.GetState().IdeologyById["Liberty"].Asset.GetLocalizedName() : "",
                EIdeologyType.NewWorld => CitizenManager.GetState().IdeologyById.ContainsKey("NewWorld") ? 
                    CitizenManager.GetState().IdeologyById["NewWorld"].Asset.GetLocalizedName() : "",
                EIdeologyType.OldWorld => CitizenManager.GetState().IdeologyById.ContainsKey("OldWorld") ? 
                    CitizenManager.GetState().IdeologyById["OldWorld"].Asset.GetLocalizedName() : "",
                _ => "",
            };

        /// <summary>
        /// Returns the icon for index 1, or null when no matching ideology entry exists.
        /// </summary>
        [MVVMBiding] public Sprite SecondMostSupportedIdeologyIcon => GameEventsManager.GetState().ChoicesStatisticsManager
            .GetMostSupportedIdeology()[1] switch {
                EIdeologyType.Autocracy => CitizenManager.GetState().IdeologyById.ContainsKey("Autocracy") ? 
                    CitizenManager.GetState().IdeologyById["Autocracy"].Asset.GetIcon : null,
                EIdeologyType.Liberty => CitizenManager.GetState().IdeologyById.ContainsKey("Liberty") ? 
                    CitizenManager.GetState().IdeologyById["Liberty"].Asset.GetIcon : null,
                EIdeologyType.NewWorld => CitizenManager.GetState().IdeologyById.ContainsKey("NewWorld") ? 
                    CitizenManager.GetState().IdeologyById["NewWorld"].Asset.GetIcon : null,
                EIdeologyType.OldWorld => CitizenManager.GetState().IdeologyById.ContainsKey("OldWorld") ? 
                    CitizenManager.GetState().IdeologyById["OldWorld"].Asset.GetIcon : null,
                 _ => null,
            };      
        
        /// <summary>
        /// Reports the model as always present, since every binding reads the injected managers
        /// rather than a model object.
        /// </summary>
        protected override bool IsModelNotNull() => true;
        
        /// <summary>
        /// Unity calls this when the component is enabled. Raising the change event makes the view
        /// re-read every binding at that moment.
        /// </summary>
        private void OnEnable() => InvokeEventModelViewChanged();
    }
}
