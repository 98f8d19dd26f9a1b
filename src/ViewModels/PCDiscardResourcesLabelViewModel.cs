/*
 * Builds a summary label from a dictionary of resource discard models. It shows a header text when
 * nothing is picked; otherwise it lists each picked resource's text icon and count. Set subscribes
 * to every model's change event, so any pick change refreshes the label, and OnDisable or a later
 * Set detaches those subscriptions.
 */
using System.Collections.Generic;
using System.Linq;
using System.Text;
using PC.Extensions;
using VM.DecoratorPattern;
using VM.MVVM;

namespace PC.ViewModels
{
    public class PCDiscardResourcesLabelViewModel : MVVMGenericDefaultViewModel<Dictionary<PCResource, PCDiscardResourceModel>>
    {
        Dictionary<PCResource, PCDiscardResourceModel> _ResourcesToValueAndDiscardValue  => Model;

        [MVVMBiding]
        public bool AnyResourcesToDiscard => _ResourcesToValueAndDiscardValue.Any(r => r.Value.DiscardValue > 0);

        [MVVMBiding]
        public string ResourcesToDiscardString
        {
            get
            {
                // Shown when every model's discard amount is zero or below, which includes an
                // empty dictionary.
                if (!AnyResourcesToDiscard)
                    return LocalizationStaticKeys.BUILDINGPANEL_ScavCamp_ThrowResourcesHeader.GetTranslationFromId();

                var sb = new StringBuilder();
                foreach (var res in _ResourcesToValueAndDiscardValue)
                {
                    var val = res.Value.DiscardValue;

                    if (val > 0)
                    {
                        // Wraps icon and count in a no-break span so a pair is never split across
                        // lines; e.g. picks of 2 and 5 give two spans, each followed by two
                        // spaces, the trailing ones included.
                        sb.Append("<nobr>");

                        sb.Append(res.Key.Asset.TextIcon );
                        sb.Append(" ");
                        sb.Append(val);
                        sb.Append("</nobr>");

                        sb.Append("  ");
                    }
                }
                return sb.ToString();
            }
        }
        
        public override void Set(Dictionary<PCResource, PCDiscardResourceModel> resourceElements)
        {
            UnbindFromResources();

            // A null argument keeps the old model but leaves it unbound from its events.
            if (resourceElements == null) return;

            base.Set(resourceElements);

            foreach (var element in Model)
            {
                element.Value.EventDiscardValueChanged -= this.InvokeEventModelViewChanged;
                element.Value.EventDiscardValueChanged += this.InvokeEventModelViewChanged;
            }
        }

        void OnDisable()
        {
            UnbindFromResources();
        }

        void UnbindFromResources()
        {
            if (Model != null)
            {
                foreach (var element in Model)
                {
                    element.Value.EventDiscardValueChanged -= this.InvokeEventModelViewChanged;
                }
            }
        }
    }
}
