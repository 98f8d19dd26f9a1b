/*
 * Turns one resource's efficiency value into icon, name, tooltip and signed number strings for
 * bound UI. The model is a plain pair of a resource and its efficiency. Set ignores null, so the
 * previously set model stays in place. Most properties fall back to 0, null or an empty string
 * when no model is set.
 */
using PC.Timeline;
using PC.UI;
using UnityEngine;
using VM.MVVM;
using PC.Extensions;

namespace PC.ViewModels
{
    public class PCProductionEfficiencyResourcesViewModel : MVVMGenericDefaultViewModel<PCProductionEfficiencyResourcesModel>
    {
        /// <summary>
        /// A null model is ignored instead of clearing the current one.
        /// </summary>
        public override void Set(PCProductionEfficiencyResourcesModel model)
        {
            if (model == null)
                return;

            base.Set(model);
        }

        /// <summary>
        /// Not bound itself; it is the shared source for the string properties below and reads 0
        /// when no model is set.
        /// </summary>
        public float EfficiencyAmount
        {
            get
            {
                if (Model != null)
                    return Model.Efficiency;
                else
                    return 0f;
            }
        }

        [MVVMBiding]
        public Sprite Icon
        {
            get
            {
                if (Model != null)
                    return Model.Resource.Icon;
                else
                    return null;
            }
        }

        [MVVMBiding]
        public string EfficiencyValueString
        {
            get
            {
                // Positive values get an explicit plus, so 1.2 shows as "+1.2"; negative values
                // get their minus from the format, so -0.5 shows as "-0.5".
                if(EfficiencyAmount > 0)
                {
                    return "+" + EfficiencyAmount.ToString("0.0");
                }
                return EfficiencyAmount.ToString("0.0");
            }
        }

        [MVVMBiding]
        public string EfficiencyValueStringNoPrefix => EfficiencyAmount.ToString("0.0");

        [MVVMBiding]
        public string DailyOutputMainPanelString
        {
            get
            {
                string dailyOutputText = "";

                // Exactly zero shows as "0/" plus the translated daily output label; any negative
                // efficiency matches neither branch and yields an empty string.
                if (EfficiencyAmount == 0f)
                {
                    dailyOutputText += EfficiencyAmount.ToString("0") + "/" + LocalizationStaticKeys.TIMEMANAGEMENT_DailyOutput_Label.GetTranslationFromId();
                }
                else if (EfficiencyAmount > 0f)
                {
                    dailyOutputText += "+" + EfficiencyAmount.ToString("0.0") + "/" + LocalizationStaticKeys.TIMEMANAGEMENT_DailyOutput_Label.GetTranslationFromId();
                }

                return dailyOutputText;
            }
        }

        [MVVMBiding]
        public string ResourceName
        {
            get 
            {
                if (Model != null)
                    return Model.Resource.GetName;
                else
                    return "";
            }
        }

        /// <summary>
        /// Translates the tooltip key stored in the resource asset's data.
        /// </summary>
        [MVVMBiding]
        public string ResourceTooltipText => Model.Resource.Asset.Data.TooltipKey.GetTranslationFromId();
    }

    /// <summary>
    /// Plain data pair handed to the view model; Efficiency is shown as a per-day amount by
    /// DailyOutputMainPanelString.
    /// </summary>
    public class PCProductionEfficiencyResourcesModel
    {
        public PCResource Resource;
        public float Efficiency;
    }
}
