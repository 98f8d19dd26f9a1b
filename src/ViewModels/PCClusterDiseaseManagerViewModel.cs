/*
 * Exposes a cluster's disease-spreading chance to bound UI as the model's own label, as a
 * whole-number percentage string, and as a 0–1 fraction, along with a colored list of what
 * influences it. The list joins globally activated traits of the disease-spread functional type
 * with the distinct status instances found on the related cluster's citizens. Each entry is tinted
 * by whether its modifier is at least 1. The label, percentage and fraction fall back to "-" or 0
 * when no model is set.
 */
using System.Text;
using System.Linq;
using System.Collections.Generic;
using PC.Citizens.Needs;
using PC.Traits;
using PC.Extensions;
using PC.Citizens;
using PC.ViewModels;
using VM.MVVM;
using Zenject;
using UnityEngine;
using PC;

namespace PC.ViewModels
{
    public class PCClusterDiseaseManagerViewModel : MVVMGenericDefaultViewModel<PCClusterDiseaseManager>
    {
        [Inject] PCTraitsManager TraitsManager;

        [MVVMBiding] public string DiseaseSpreadingChanceString => Model ? Model.GetDiseaseSpreadingChanceLabel() : "-";
        /// <summary>
        /// The "0" format rounds to a whole number with no decimals, so a chance of 37.4 is shown
        /// as "37".
        /// </summary>
        [MVVMBiding] public string FinalDiseaseSpreadingChanceString => FinalDiseaseSpreadingChance.ToString("0");
        /// <summary>
        /// Treats the chance as a 0–100 percentage, so 37.4 becomes 0.374 for fill-style bindings.
        /// </summary>
        [MVVMBiding] public float FinalDiseaseSpreadingChanceNormalized => (float) FinalDiseaseSpreadingChance / 100;

        // Negative & positive color
        [SerializeField] Color NegativeColor = new Color(226/255f, 118/255f, 93/255f);
        [SerializeField] Color PositiveColor = new Color(112/255f, 182/255f, 3/255f);

        double FinalDiseaseSpreadingChance => Model ? Model.FinalDiseaseSpreadingChance : 0;

        PCCluster RelatedCluster => Model.ProvideRelatedCluster;
        /// <summary>
        /// Falls back to the generic localized district label when the model reports no related
        /// cluster.
        /// </summary>
        [MVVMBiding] public string RelatedClusterName => RelatedCluster ? RelatedCluster.GetClusterName() : LocalizationStaticKeys.CLUSTERSVIEW_DistrictLabel.GetTranslationFromId();
        
        [MVVMBiding] public string GetListOfStatusesThatInfluenceTheDiseaseSpreadingChanceString
        {
            get
            {
                StringBuilder listBuilder = new StringBuilder();

                foreach (var traitInstance in ModifyDiseaseSpreadingChanceActiveTraitList)
                {
                    // The trait's first float value is taken as its modifier, which decides only
                    // the color of its entry.
                    float modifier = traitInstance.FloatValues[0];
                    listBuilder.Append(GetStatusNameWithProperColorBasedOnModifier(((string) traitInstance.NameKey).GetTranslationFromId(), modifier));
                }

                foreach (var instance in ModifyDiseaseSpreadingChanceCitizenStatusInstancesList)
                {
                    // Picks the effect whose id converts to ChanceToSpreadTheDisease; when none
                    // matches, the modifier becomes 0 and the name is drawn in the positive color.
                    var effectTuple = System.Array.Find(instance.Data.Effects, effect => EnumHelpers<PCCitizenStatusManager.StatusEffect>.Convert(effect.Item1) == PCCitizenStatusManager.StatusEffect.ChanceToSpreadTheDisease);
                    float modValue = effectTuple?.Item2 ?? 0;
                    listBuilder.Append(GetStatusNameWithProperColorBasedOnModifier(((string) instance.NameKey).GetTranslationFromId(), modValue));
                }

                string listString = listBuilder.ToString();

                // The localized template is used only when at least one entry was appended; with
                // no traits or statuses the binding gets an empty string.
                return !listString.IsNullOrEmpty() ? LocalizationStaticKeys.TOOLTIPDESCRIPTIONS_InfectedTooltipMattersListLabel.GetTranslationFromId(new Dictionary<string, string>() {{"ListOfStatuses", listString}}) : "";
            }
        }

        string GetStatusNameWithProperColorBasedOnModifier(string statusName, float modifier)
        {
            StringBuilder attributeStringBuilder = new StringBuilder();
            // A modifier of 1 or more (e.g. 1.2, or exactly 1) uses the negative color, and
            // anything below 1 (e.g. 0.8) uses the positive one.
            string hexColor = ColorUtility.ToHtmlStringRGBA(modifier >= 1 ? NegativeColor : PositiveColor);

            attributeStringBuilder.Append("<color=#" + hexColor + ">");
            attributeStringBuilder.Append(statusName);
            attributeStringBuilder.Append("</color>");
            // Each entry ends with a newline so that appended entries stack one per line.
            attributeStringBuilder.Append("\n");

            return attributeStringBuilder.ToString();
        }
        
        List<PCTraitInstance> ModifyDiseaseSpreadingChanceActiveTraitList => TraitsManager.GetActivatedTraitsByType(global::PCDataTraitsTuple.EFunctionalType.DiseaseSpreadChance);
        List<PCCitizenStatusInstance> ModifyDiseaseSpreadingChanceCitizenStatusInstancesList
        {
            get
            {
                List<PCCitizenStatusInstance> listOfStatuses = new List<PCCitizenStatusInstance>();

                // Gathers every status instance carrying the spread-chance effect from each
                // citizen of the related cluster.
                foreach (var citizen in RelatedCluster.ClusterCitizenManager.Citizens)
                {
                    List<PCCitizenStatusInstance> instances = citizen.StatusManager.GetCitizenStatusInstancesThatContainEffectById(PCCitizenStatusManager.StatusEffect.ChanceToSpreadTheDisease);

                    if (!instances.IsNullOrEmpty())
                        listOfStatuses.AddRange(instances);
                }

                // Drops repeats by the type's default equality, so an instance returned for
                // several citizens appears once in the tooltip.
                listOfStatuses = listOfStatuses.Distinct().ToList();

                return listOfStatuses;
            }
        }
        
        // EPIDEMIC
        [MVVMBiding] public string EpidemicPreInfo => Model.EpidemicPreInfo();
        [MVVMBiding] public string EpidemicSpreadingChanceLabel => Model.EpidemicSpreadingChanceLabel();
        [MVVMBiding] public string EpidemicTypeInfo => Model.EpidemicTypeInfo();
    }
}
