/*
 * Feeds a UI row that describes one status affecting a tribe, along with its tooltip lines. The
 * row is built from a model that bundles the status, the tribe and that status's tribe-wide
 * entries. Set stores the model, computes the timeout percentage and the time-based flag once,
 * then raises the change event so bound views read the bindings. Every other binding is recomputed
 * on each read from the tribe's citizens, the tribe's last unrest results keyed by the status, and
 * the tribe-wide entries. Tribe-wide statuses are described per entry, grouped by days left; other
 * statuses are described by how many citizens carry them.
 */
using System.Collections.Generic;
using System.Linq;
using System.Text;
using PC.Citizens;
using PC.Citizens.Needs;
using PC.Extensions;
using PC.GameEvents;
using Sirenix.Utilities;
using UnityEngine;
using VM.MVVM;
using Zenject;

namespace PC.ViewModels
{
    public class PCTribeCurrentMatterViewModel : MVVMGenericDefaultViewModel<PCCitizenStatusInstanceModel>
    {
        /// <summary>
        /// Used only to map a relationship status to its relation level when building the status
        /// name.
        /// </summary>
        [Inject]
        private PCCitizenManager CitizenManager;
        
        [Inject]
        private PCUICommonVisualDefinition VisualDefinition;

        /// <summary>
        /// Supplies BaseTicksPerCycle, which turns tick counts into days for the tooltip.
        /// </summary>
        [Inject]
        private PCDefaults Defaults;
        
        /// <summary>
        /// Order matters here: the model must be stored before InitializeStatusInfo reads it, and
        /// the stored timeout values must be set before the change event makes views read them.
        /// </summary>
        public override void Set(PCCitizenStatusInstanceModel model)
        {
            base.Set(model);
            InitializeStatusInfo();
            InvokeEventModelViewChanged();
        }

        /// <summary>
        /// Leaves both stored values unchanged when the model, tribe or status is missing. The
        /// value -1 marks that no timed entry was found. The largest percent among the matching
        /// timeouts wins, so entries at 0.2 and 0.7 make the bar show 0.7.
        /// </summary>
        private void InitializeStatusInfo()
        {
            if (Model == null || Model.TribeModel == null || Model.CitizenStatusInstance == null)
            {
                return;
            }

            float percent = -1f;
            if (Model.CitizenStatusInstance.IsTribeWide)
            {
                // In the tribe-wide case, each tribe-wide entry contributes its timeout's percent,
                // or -1 when it has no timeout.
                percent = Model.CitizenTribeStatusInstance.Select(s => s.StatusTimeout).Max(x => x != null ? x.Percent : -1f);
            }
            else
            {
                // Otherwise each affected citizen contributes its timeout entry for this status,
                // if that entry has a non-null value. When no entry matches, FirstOrDefault yields
                // a default pair whose null Value maps to -1.
                percent = _CitizensAffected.Select(citizen => citizen.StatusManager.ActiveStatusesTimeouts.FirstOrDefault(timeout => timeout.Key == Model.CitizenStatusInstance && timeout.Value != null)).ToList().Max(x => x.Value != null ? x.Value.Percent : -1f);
            }

            // A negative result means no entry carried a timeout, so the status is shown as not
            // time-based with an empty bar.
            if (percent < 0f)
            {
                StatusTimeoutInPercentage = 0f;
                IsStatusTimeBased = false;
                return;
            }

            StatusTimeoutInPercentage = percent;
            IsStatusTimeBased = true;
        }
        
        [MVVMBiding]
        public bool IsTribeWide => Model != null && Model.CitizenStatusInstance.IsTribeWide;
        
        [MVVMBiding]
        public bool IsNotTribeWide => !IsTribeWide;

        /// <summary>
        /// Shows the number of tribe-wide entries prefixed with "x", so three entries give "x3";
        /// without a model it shows "x0".
        /// </summary>
        [MVVMBiding]
        public string CountOfTribeWideStatusesString => "x" + (Model != null ? Model.CitizenTribeStatusInstance.Count().ToString() : "0");

        /// <summary>
        /// Returns, as text, the count of citizens whose active timeouts contain this status as a
        /// key, or an empty string when the model is incomplete. It also fills the Value
        /// placeholder of the non-tribe-wide tooltip line.
        /// </summary>
        [MVVMBiding]
        public string AffectedCitizen
        {
            get
            {
                if (Model == null || Model.TribeModel == null || Model.CitizenStatusInstance == null)
                {
                    return "";
                }
                
                return _CitizensAffected.Count().ToString();
            }
        }

        [MVVMBiding]
        public float StatusTimeoutInPercentage { get; set; }

        [MVVMBiding]
        public bool IsStatusTimeBased { get; set; }

        /// <summary>
        /// Rebuilt on every read, so counts reflect the tribe's current citizens rather than their
        /// state when Set ran.
        /// </summary>
        private List<PCCitizen> _CitizensAffected =>
            Model.TribeModel.Citizens.Where(x => x.StatusManager.ActiveStatusesTimeouts.Keys.Contains(Model.CitizenStatusInstance))
                .ToList();

        [MVVMBiding]
        public string TotalCitizen => Model.TribeModel.Citizens.Count.ToString();

        /// <summary>
        /// The cap shown after the affected count; a tribe of 12 citizens gives "/12".
        /// </summary>
        [MVVMBiding]
        public string EventEffectCapString => "/" + TotalCitizen;

        [MVVMBiding]
        public string StatusName
        {
            get
            {
                // Relationship statuses list the tribes at the relation level tied to this status,
                // joined with ", " (two tribes give "A, B"), and insert that list into the Tribes
                // placeholder of the translated name.
                if (Model.CitizenStatusInstance.IsRelationshipStatus)
                {
                    List<PCCitizenTribe> tribes = Model.TribeModel.GetTribesWithRelationLvl(CitizenManager.TribeRelationManager.GetRelationLevelByStatus(Model.CitizenStatusInstance));
                    string tribesNames = "";
                    for (int i = 0; i < tribes.Count; i++)
                    {
                        if (i > 0)
                        {
                            tribesNames += ", ";
                        }
                        tribesNames += tribes[i].GetName();
                    }

                    return
                        Model.CitizenStatusInstance.NameKey.GetTranslationFromId(
                            new Dictionary<string, string>() { { "Tribes", tribesNames } }) ?? "";
                }
                return Model.CitizenStatusInstance.LocalizedName ?? "";
            }
        }

        /// <summary>
        /// True whenever the last unrest calculation holds an entry for this status.
        /// </summary>
        [MVVMBiding]
        public bool ShowUnrestChangeLabel => UnrestChangeLabel != "";
        
        [MVVMBiding]
        public string UnrestChangeLabel
        {
            get
            {
                // Only statuses present in the latest unrest results show a change. A sign is
                // added only for positive values, since negative numbers already carry one. The
                // value is rounded to a whole number, so 2.6 gives "+3" and -1.4 gives "-1".
                if (!Model.TribeModel.TribeUnrest.LastUnrestCalculationResults.ContainsKey(Model.CitizenStatusInstance))
                {
                    return "";
                }

                StringBuilder b = new StringBuilder();
                float value = Model.TribeModel.TribeUnrest.LastUnrestCalculationResults[Model.CitizenStatusInstance];
                b.Append(value > 0 ? "+" : "");
                b.Append(System.Math.Round(value));
                return b.ToString();
            }
        }
        
        [MVVMBiding]
        public string StatusDescription
        {
            get
            {
                // Non-tribe-wide statuses, and tribe-wide ones with no entries, use the category's
                // description. Otherwise the first tribe-wide entry's own status asset supplies
                // it.
                if (!Model.CitizenStatusInstance.IsTribeWide || Model.CitizenTribeStatusInstance.IsNullOrEmpty())
                {
                    return Model.CitizenStatusInstance.CategoryAsset.Data.DescriptionKey.GetTranslationFromId();
                }
                else
                {
                    return Model.CitizenTribeStatusInstance.FirstOrDefault().StatusInstance.Asset.Data.DescriptionKey.GetTranslationFromId();
                }
            }
        }

        /// <summary>
        /// Returns the description followed by two line breaks.
        /// </summary>
        [MVVMBiding]
        public string StatusDescriptionWithAffectedInfo
        {
            get
            {
                StringBuilder stringBuilder = new StringBuilder();
                stringBuilder.Append(StatusDescription);
                stringBuilder.Append("\n");
                stringBuilder.Append("\n");
                
                return stringBuilder.ToString();
            }
        }

        [MVVMBiding]
        public string TooltipUnrestOverallValue
        {
            get
            {
                // Uses the same presence check as UnrestChangeLabel. The resulting line is the
                // translated label, a rich-text unrest icon sprite tag, then the signed, rounded
                // value.
                if (!Model.TribeModel.TribeUnrest.LastUnrestCalculationResults.ContainsKey(Model.CitizenStatusInstance))
                {
                    return "";
                }

                StringBuilder b = new StringBuilder();
                float value = UnrestOverallValue;
                b.Append(LocalizationStaticKeys.TOOLTIPDESCRIPTIONS_CurrentMattersUnrestChangeLabel.GetTranslationFromId());
                b.Append(" <sprite name=\"IconUnrest\" color=\"#D9871A\"> ");
                b.Append(value > 0 ? "+" : "");
                b.Append(System.Math.Round(UnrestOverallValue));
                return b.ToString();
            }
        }

        /// <summary>
        /// Falls back to 0 when the latest unrest results have no entry for this status.
        /// </summary>
        private float UnrestOverallValue =>
            Model.TribeModel.TribeUnrest.LastUnrestCalculationResults.TryGetValue(Model.CitizenStatusInstance,
                out float unrestValue)
                ? unrestValue
                : 0;

        /// <summary>
        /// Collects the source events of the tribe-wide entries, skipping entries that have none.
        /// Returns an empty list when the entry list is null or empty.
        /// </summary>
        private List<PCGameEventInstance> EventSources
        {
            get
            {
                if (Model.CitizenTribeStatusInstance.IsNullOrEmpty())
                {
                    return new List<PCGameEventInstance>();
                }

                return Model.CitizenTribeStatusInstance
                    .Where(tribeStatus => tribeStatus.SourceEvent != null).Select(tribeStatus => tribeStatus.SourceEvent).ToList();
            }
        }

        /// <summary>
        /// For tribe-wide statuses, builds one tooltip label per group of entries that share the
        /// same whole days left, then adds a label listing the source events. For other statuses,
        /// builds a single label holding the affected count and the sources.
        /// </summary>
        [MVVMBiding]
        public List<PCCitizenStatusLabelModel> TooltipInformation
        {
            get
            {
                StringBuilder stringBuilder = new StringBuilder();
                Dictionary<int, List<PCCitizenTribeStatusInstance>> statusesPerDays =
                    new Dictionary<int, List<PCCitizenTribeStatusInstance>>();
                
                List<PCCitizenStatusLabelModel> labelModels = new List<PCCitizenStatusLabelModel>();

                if (Model.CitizenStatusInstance.IsTribeWide)
                {
                    string tribeWideAffectedString = "<sprite name=\"IconCitizens\"> " + LocalizationStaticKeys.TOOLTIPDESCRIPTIONS_CurrentMattersTribeWidePeople.GetTranslationFromId();
                    foreach (PCCitizenTribeStatusInstance tribeStatusInstance in Model.CitizenTribeStatusInstance)
                    {
                        // Only entries whose timeout converts to true are grouped; entries without
                        // one add no line.
                        if (tribeStatusInstance.StatusTimeout)
                        {
                            // Converts ticks left to days, rounded to the nearest whole day.
                            // Math.Round sends halves to the even number, so at 100 ticks per
                            // cycle, 250 ticks give 2 days and 350 give 4.
                            int daysLeft = (int)System.Math.Round((float) tribeStatusInstance.StatusTimeout.TimeLeft / Defaults.Data.BaseTicksPerCycle);
                            if (!statusesPerDays.ContainsKey(daysLeft))
                            {
                                statusesPerDays.Add(daysLeft, new List<PCCitizenTribeStatusInstance>(){tribeStatusInstance});
                            }
                            else
                            {
                                statusesPerDays[daysLeft].Add(tribeStatusInstance);
                            }
                        }
                    }
                    
                    foreach (KeyValuePair<int, List<PCCitizenTribeStatusInstance>> groupedStatuses in statusesPerDays)
                    {
                        stringBuilder.Clear();
                        PCCitizenTribeStatusInstance first = groupedStatuses.Value.First();
                        int count = groupedStatuses.Value.Count;

                        if (first.StatusTimeout)
                        {
                            var statusGroup = first.StatusInstance.Asset.Data.StatusGroup;
                            // Default-group statuses use the generic tribe-wide line. The Death,
                            // Exile and Unrest groups get their own stack text, and any other
                            // group falls back to the law stack text. Each stack text is followed
                            // by the remaining-time text, using the same DaysValue and StatusValue
                            // replacements.
                            if (statusGroup == PCDataCitizenStatusesTuple.EStatusGroup.Default)
                            {
                                stringBuilder.Append(GetDefaultTribeWideTooltipContent(groupedStatuses, tribeWideAffectedString));
                            }
                            else
                            {
                                string localizationKey;
                                switch (statusGroup)
                                {
                                    case PCDataCitizenStatusesTuple.EStatusGroup.Death:
                                        localizationKey = LocalizationStaticKeys.TOOLTIPDESCRIPTIONS_DeathStatusStack;
                                        break;
                                    case PCDataCitizenStatusesTuple.EStatusGroup.Exile:
                                        localizationKey = LocalizationStaticKeys.TOOLTIPDESCRIPTIONS_ExileStatusStack;
                                        break;
                                    case PCDataCitizenStatusesTuple.EStatusGroup.Unrest:
                                        localizationKey = LocalizationStaticKeys.TOOLTIPDESCRIPTIONS_UnrestStatusStack;
                                        break;
                                    default:
                                        localizationKey = LocalizationStaticKeys.TOOLTIPDESCRIPTIONS_LawStatusStack;
                                        break;
                                }
                                
                                int days = groupedStatuses.Key;
                                Dictionary<string, string> replacements = new Dictionary<string, string>()
                                    { { "DaysValue", days.ToString() }, { "StatusValue", count.ToString() } };
                                
                                stringBuilder.Append(localizationKey.GetTranslationFromId(replacements));
                                stringBuilder.Append(LocalizationStaticKeys.TOOLTIPDESCRIPTIONS_StatusRemainingTime.GetTranslationFromId(replacements));
                            }
                        }
                        else
                        {
                            Dictionary<string, string> replacements = new Dictionary<string, string>()
                                { { "Value", tribeWideAffectedString } };
                            stringBuilder.Append(LocalizationStaticKeys.TOOLTIPDESCRIPTIONS_CurrentMattersNumber.GetTranslationFromId(replacements));
                        }
                        
                        // Splits the overall unrest value evenly over all tribe-wide entries,
                        // truncates the share to an integer, then multiplies it by the group's
                        // size. For example, 10 over 3 entries gives 3 each, so a group of 2 shows
                        // 6.
                        labelModels.Add(new PCCitizenStatusLabelModel()
                        {
                            StatusLabel = stringBuilder.ToString(),
                            UnrestChange = (int)(UnrestOverallValue / Model.CitizenTribeStatusInstance.Count) * count             
                        });
                    }
                    
                    // Source events go in a separate label that carries no unrest change.
                    if (!EventSources.IsNullOrEmpty())
                    {
                        stringBuilder.Clear();
                        
                        stringBuilder.Append(LocalizationStaticKeys.TRIBEWINDOWVIEW_CitizenStatus_Source.GetTranslationFromId());
                        foreach (PCGameEventInstance eventInstance in EventSources)
                        {
                            stringBuilder.Append("\n");
                            stringBuilder.Append(eventInstance.GetHubHeader());
                        }
                        
                        labelModels.Add(new PCCitizenStatusLabelModel()
                        {
                            StatusLabel = stringBuilder.ToString(),
                            UnrestChange = 0 
                        });
                    }

                    return labelModels;
                }

                // Non-tribe-wide path: a single label with the affected citizen count and, if
                // there are any, the source event headers on the following lines.
                Dictionary<string, string> affectedString = new Dictionary<string, string>()
                    { { "Value", AffectedCitizen } };
                
                stringBuilder.Clear();
                stringBuilder.Append(LocalizationStaticKeys.TOOLTIPDESCRIPTIONS_CurrentMattersNumber.GetTranslationFromId(affectedString));

                if (!EventSources.IsNullOrEmpty())
                {
                    stringBuilder.Append("\n");
                    stringBuilder.Append(LocalizationStaticKeys.TRIBEWINDOWVIEW_CitizenStatus_Source.GetTranslationFromId());
                    foreach (PCGameEventInstance eventInstance in EventSources)
                    {
                        stringBuilder.Append("\n");
                        stringBuilder.Append(eventInstance.GetHubHeader());
                    }
                }
                
                labelModels.Add(new PCCitizenStatusLabelModel()
                {
                    StatusLabel = stringBuilder.ToString(),
                    UnrestChange = 0 
                });

                return labelModels;
            }
        }

        /// <summary>
        /// Builds the days text: below 1 it uses the less-than-one text with the singular word, 1
        /// gives "1" with the singular, and 2 or more use the plural, so 3 gives "3" plus the
        /// plural word. The multiplier is "x" plus the group size only when the group has more than
        /// one entry, so a single entry leaves it empty.
        /// </summary>
        private string GetDefaultTribeWideTooltipContent(
            KeyValuePair<int, List<PCCitizenTribeStatusInstance>> statusesGroupedByDaysLeft, string tribeWideAffectedString)
        {
            StringBuilder stringBuilder = new StringBuilder();
            int days = statusesGroupedByDaysLeft.Key;
            stringBuilder.Append(days < 1 ? LocalizationStaticKeys.TOOLTIPDESCRIPTIONS_CurrentMattersTimeLeftLessThanOne.GetTranslationFromId() : days.ToString());
            stringBuilder.Append(" ").Append(days >= 2 ? LocalizationStaticKeys.TIMEMANAGEMENT_DayPlural.GetTranslationFromId() :
                LocalizationStaticKeys.TIMEMANAGEMENT_DaySingular.GetTranslationFromId());
            string daysString = stringBuilder.ToString();

            int count = statusesGroupedByDaysLeft.Value.Count;
            string countString = "";
            if (count > 1)
            {
                stringBuilder.Clear();
                stringBuilder.Append("x").Append(count);
                countString = stringBuilder.ToString();
            }

            Dictionary<string, string> replacements = new Dictionary<string, string>()
            {
                { "Value", tribeWideAffectedString },
                { "Days", daysString },
                { "Multiplier", countString }
            };

            return LocalizationStaticKeys.TOOLTIPDESCRIPTIONS_CurrentMattersTribeWideLine
                .GetTranslationFromId(replacements);
        }

        [MVVMBiding]
        public Sprite StatusIcon => Model.CitizenStatusInstance.CategoryAsset.GetIcon;

        /// <summary>
        /// A positive unrest change gets a red-orange tint; a zero or negative change, or a missing
        /// result, gets green.
        /// </summary>
        [MVVMBiding]
        public Color UnrestChangeValueColor =>
            Model.TribeModel.TribeUnrest.LastUnrestCalculationResults.ContainsKey(Model.CitizenStatusInstance) &&
            Model.TribeModel.TribeUnrest.LastUnrestCalculationResults[Model.CitizenStatusInstance] > 0
                ? new Color(1f, 0.34901959f, 0.2627451f, 1f)
                : new Color(0.16470589f, 0.7176471f, 0.4431373f, 1f);
    }

    /// <summary>
    /// Plain data holder for the view model. CitizenTribeStatusInstance may be null or empty, which
    /// StatusDescription and EventSources check before using it.
    /// </summary>
    public class PCCitizenStatusInstanceModel
    {
        public PCCitizenStatusInstance CitizenStatusInstance;
        public PCCitizenTribe TribeModel;
        public List<PCCitizenTribeStatusInstance> CitizenTribeStatusInstance;
    }
}
